using UnityEngine;

/// <summary>
/// Picks the hint shown on the title screen while the game loads. Tips are the Localization keys
/// loading_tip_0 .. loading_tip_(TIP_COUNT-1).
/// </summary>
public class LoadingTipsManager
{
	static int TIP_COUNT = 10;

	static LoadingTipsManager instance;

	public static LoadingTipsManager GetInstance()
	{
		if(instance == null)
		{
			instance = new LoadingTipsManager();
		}
		return instance;
	}

	public string GetRadomTip()
	{
		return Localization.Get("loading_tip_" + Random.Range(0, TIP_COUNT));
	}
}
