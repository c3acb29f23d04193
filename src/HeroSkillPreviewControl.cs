using UnityEngine;

/// <summary>
/// Store dialog listing the skills of a hero that may not be bought yet, one SkillItemPreviewControl
/// row per skill.
/// </summary>
public class HeroSkillPreviewControl : MonoBehaviour
{
	public static HeroSkillPreviewControl Instance;

	public GameObject _preview_dlg;
	public UILabel _name;
	public UILabel _class;
	public UITexture _draw;
	public GameObject _skill_item_obj;
	public UIGrid _skill_list_parent;

	public HeroSkillPreviewControl()
	{
		Instance = this;
	}

	public void ShowHeroSkillPreview(CharControl hero)
	{
		_preview_dlg.SetActive(true);
		_name.text = hero.GetName();
		_class.text = hero.GetClass();
		_draw.mainTexture = hero._img;
		// A hero not bought yet has no skill list built, so the rows come from the skill prefabs
		Utils.ClearChildren(_skill_list_parent.transform);
		foreach (GameObject skill_obj in hero._skillTree._skillPrefab)
		{
			GameObject row = Utils.Instance.QuickInstantiate(_skill_item_obj, _skill_list_parent.transform);
			row.GetComponent<SkillItemPreviewControl>().Setup(skill_obj.GetComponent<SkillBase>());
		}
		Utils.RefreshUIGrid(_skill_list_parent);
	}

	public void OnClickClose()
	{
		_preview_dlg.SetActive(false);
	}
}
