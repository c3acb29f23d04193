/*
 * Tracks points toward opening a battle chest and shows them as a fill bar and a percentage. Setup
 * chooses the chest type and the points that type needs, then saves the progress through
 * DataControl. AddPoint counts only while _in_effect is set. When the total is reached it clears
 * that flag, resets the points, starts UIControl's GetBattleChest with this control and deletes
 * the saved info.
 */
using UnityEngine;

public class BattleChestControl : MonoBehaviour
{
	public UILabel _progress_lb;
	public UILabel _count_lb;
	public UITexture _filled_img;
	public eBattleChestType _chest_type;
	public Texture2D[] _chest_imgs;
	
	private int _cur_point;
	public bool _in_effect;
	
	int _full_point = 300;
	
	void Start()
	{
	}

	void Update()
	{
	}
	
	public void OnClicked()
	{
	}
	
	/// <summary>
	/// Odds: Green 10%, Yellow 15%, Purple 25%, Blue 50%.
	/// </summary>
	public static eBattleChestType GetRandomChestType()
	{
		float tmp = Random.Range(0, 1f);
		if(tmp <= 0.1f)
			return eBattleChestType.Green;
		else if(tmp <= 0.25f)
			return eBattleChestType.Yellow;
		else if(tmp <= 0.5f)
			return eBattleChestType.Purple;
		else
			return eBattleChestType.Blue;
	}
	
	public void Setup(eBattleChestType type, int point)
	{
		_in_effect = true;
		gameObject.SetActive(true);
		_cur_point = point;
		_chest_type = type;
		// A type not listed here keeps the previous total.
		switch(_chest_type)
		{
		case eBattleChestType.Blue:
			_full_point = 100;
			break;
		case eBattleChestType.Purple:
			_full_point = 150;
			break;
		case eBattleChestType.Yellow:
			_full_point = 200;
			break;
		case eBattleChestType.Green:
			_full_point = 300;
			break;
		default:
			break;
		}
		
		// The array is indexed by the enum's integer value.
		_filled_img.mainTexture = _chest_imgs[(int)_chest_type];
		
		RefreshProgress((float)_cur_point/(float)_full_point);
		DataControl.SetCurBattleChestInfo((int)_chest_type, _cur_point);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", 580, "islocal", true, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeInOutQuad));
		
	}
	
	public void SetCount(int count)
	{
		_count_lb.text = "(" + count + ")";
	}

	
	public void RefreshProgress(float progress)
	{
		// Zero shows an empty bar. Below 0.95 the fill is 0.2 + progress × 0.5, so 0.5 gives 0.45.
		// From 0.95 up it is 0.3 + progress × 0.7, so 1 fills the bar exactly.
		if(progress == 0)
			_filled_img.fillAmount = 0;
		else if(progress < 0.95f)
			_filled_img.fillAmount = 0.2f + progress * 0.5f;
		else
			_filled_img.fillAmount = 0.3f + progress * 0.7f;
		_progress_lb.text = (progress * 100).ToString("f0") + "%";
	}
	
	public void AddPoint(int point)
	{
		if(!_in_effect)
			return;
		
		_cur_point += point;
		// Clamping makes progress exactly 1 when the chest is full, which the check below needs.
		_cur_point = Mathf.Min(_cur_point, _full_point);
		
		float progress = (float)_cur_point/(float)_full_point;
		
		RefreshProgress(progress);
		
		if(progress == 1)
		{
			_in_effect = false;
			_cur_point = 0;
			StartCoroutine(UIControl.Instance.GetBattleChest(this));
			DataControl.DeleteCurBattleChestInfo();
		}
		else
		{
			DataControl.SetCurBattleChestInfo((int)_chest_type, _cur_point);
		}
	}
}
