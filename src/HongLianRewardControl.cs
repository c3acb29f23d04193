using UnityEngine;

/// <summary>
/// HongLian reward chest: its level, and the progress toward the next level, saved through DataControl.
/// </summary>
public class HongLianRewardControl : MonoBehaviour
{
	public UILabel _level_lb;
	public UILabel _progress_lb;
	public UITexture _progress_bar;

	// chest level
	public int _level;
	private int _progress;

	public void SetupHongLianReward(int level, int progress)
	{
		_level = level;
		_progress = progress;
		RefreshShow();
	}

	public void ShowHongLianReward()
	{
		gameObject.SetActive(true);
		RefreshShow();
	}

	// Each full bar raises the chest one level; the rest carries over
	public void AddProgress(int progressAdd)
	{
		_progress += progressAdd;
		while (_progress >= Economicystem.GetHongLianRewardLevelupValue(_level))
		{
			_progress -= Economicystem.GetHongLianRewardLevelupValue(_level);
			_level++;
		}
		DataControl.Instance.SetHongLianRewardLevel(_level);
		DataControl.Instance.SetHongLianRewardProgress(_progress);
		RefreshShow();
	}

	void RefreshShow()
	{
		int levelup_value = Economicystem.GetHongLianRewardLevelupValue(_level);
		_level_lb.text = Localization.Get("ui_level") + _level;
		_progress_lb.text = _progress + "/" + levelup_value;
		Utils.SetUITexturePercent(_progress_bar, (float)_progress / levelup_value);
	}
}
