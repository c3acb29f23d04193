using System.Collections.Generic;

/// <summary>
/// A hero's relic: ten bonuses unlocked in list order (ArtifactManager builds, prices and saves
/// it). Only unlocked bonuses count.
/// </summary>
public class Artifact
{
	public int _ownerCharIndex = -1;
	public string _name = string.Empty;
	public string _iconName = string.Empty;
	public List<ArtifactAttr> _attrs = new List<ArtifactAttr>();

	public void CalculationBasicAttribute(List<SkillBase> skillList, CharControl self)
	{
		foreach(ArtifactAttr attr in _attrs)
		{
			if(!attr._isLocked)
			{
				attr.CalculationBasicAttribute(skillList, self);
			}
		}
	}

	/// <summary>
	/// Unlocks the first locked bonus and saves its position as the last unlocked one. Does
	/// nothing when all are unlocked.
	/// </summary>
	public void UnlockNextArtifact()
	{
		for(int i = 0; i < _attrs.Count; i++)
		{
			if(_attrs[i]._isLocked)
			{
				_attrs[i]._isLocked = false;
				ArtifactManager.Instance.SaveArtifact(_ownerCharIndex, i);
				return;
			}
		}
	}
}
