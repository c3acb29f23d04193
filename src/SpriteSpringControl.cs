/*
 * Runs the sprite spring dialog: a progress bar plus a row of drop items whose contents and
 * progress are stored through DataControl. Start loads the saved state, generating and saving a
 * random item for any slot with nothing stored. Each AddProgress call from an item adds 34 points,
 * blocks touches and animates the bar. One second later it either rerolls just that item or, at
 * 100, rerolls every item, resets progress to zero, drops a 2- or 3-star pet on the map and closes
 * the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteSpringControl : MonoBehaviour 
{
    public static SpriteSpringControl Instance;
	
	public GameObject _dlg;

    public DropSpringItemControl[] _drop_spring_items;

    int _progress = 0;
    public UITexture _progress_bar;
    public UITexture _progress_shine;

    public GameObject _forbid_touch_mask;

    public UILabel _left_count;
    public GameObject _no_count_tip;
    public GameObject _no_count_confirm;
    public GameObject _no_count_connecting;

    private int _count = -1;
	
	public SpriteSpringControl()
	{
		Instance = this;
	}

    void Start()
    {
        _left_count.text = "今日剩余" + _count + "次";
        _progress = DataControl.Instance.GetSpriteSpringProgress();
        OnProgressUpdate(_progress);

        for (int i = 0; i < _drop_spring_items.Length; i++)
        {
            JSONObject item = DataControl.Instance.GetSpriteSpringItem(i);
            if (item != null)
            {
                _drop_spring_items[i].Setup(DropSpringItemInfo.Load(item), i);
            }
            else
            { 
                //随机一个
                DropSpringItemInfo rd_item_info = DropSpringItemInfo.GetRandomDropSpringItem();
                DataControl.Instance.SetSpriteSpringItem(i , DropSpringItemInfo.Save(rd_item_info) );
                _drop_spring_items[i].Setup(rd_item_info, i);
            }
        }
    }

    void Update()
    {
	
	}
   
	public void Show()
	{
		_dlg.SetActive(true);
		PlayerControl.Instance.ShowTopUI(true);

        // The shine, faded in when progress fills, starts hidden each time the dialog opens.
        _progress_shine.alpha = 0f;
        for (int i = 0; i < _drop_spring_items.Length; i++)
		{
			_drop_spring_items[i].RefreshState();
		}
	}
	
	public void OnClickClose()
	{
		_dlg.SetActive(false);
        PlayerControl.Instance.ShowTopUI(false);
	}
	
	public void AddProgress( DropSpringItemControl source )
    {
		// The 2 s touch block covers the 1 s check plus the extra 1 s wait on the full path.
		StartCoroutine( ForbidTouch( 2.0f ) );
        int old_progress = _progress;
        // Three calls fill the bar: 34, 68, then 102 clamped to 100.
        _progress += 34;
        if (_progress >= 100)
            _progress = 100;
        DataControl.Instance.SetSpriteSpringProgress(_progress);
        iTween.ValueTo(this.gameObject, iTween.Hash(new object[] { "from", old_progress, "to", _progress, "time", 0.25f, "delay", 0.4f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnProgressUpdate" }));

        StartCoroutine(CheckIsFull( source ));
    }

    private IEnumerator CheckIsFull( DropSpringItemControl item )
    {
        yield return new WaitForSeconds(1f);
        if (_progress == 100)
        {
            TweenAlpha.Begin(_progress_shine.gameObject, 0.25f, 1f);
            for (int i = 0; i < _drop_spring_items.Length; i++)
            {
                DropSpringItemInfo rd_item_info = DropSpringItemInfo.GetRandomDropSpringItem();
                DataControl.Instance.SetSpriteSpringItem(i, DropSpringItemInfo.Save(rd_item_info));
                _drop_spring_items[i].Setup(rd_item_info, i);
            }

            yield return new WaitForSeconds(1f);
            _progress = 0;
            DataControl.Instance.SetSpriteSpringProgress(_progress);
            OnProgressUpdate(_progress);

            int petstar = 2;
            // 30% chance of a 3-star pet, otherwise 2 stars.
            if (UnityEngine.Random.Range(0f, 1f) < 0.3f)
                petstar = 3;
            MapControl.Instance.DropPetToMap(Pet.GeneratePet( petstar ), Vector3.zero , true);

            SetCount(_count - 1);
            OnClickClose();
        }
        else
        {
            DropSpringItemInfo rd_item_info = DropSpringItemInfo.GetRandomDropSpringItem();
            DataControl.Instance.SetSpriteSpringItem(item._index, DropSpringItemInfo.Save(rd_item_info));
            item.Setup(rd_item_info, item._index);
        }
    }

	private IEnumerator ForbidTouch( float time )
	{
		_forbid_touch_mask.SetActive(true);
		yield return new WaitForSeconds( time );
		_forbid_touch_mask.SetActive(false);
	}

    /// <summary>
    /// Receives the tweened int; the floor of 0.01 keeps the bar from being drawn at zero width.
    /// </summary>
    private void OnProgressUpdate(int value)
    {
        Utils.SetUITexturePercent(_progress_bar, Mathf.Max( 0.01f, value / 100f ));
    }

    public void SetCount(int count)
    {
    }

    public int GetCount()
    {
        return _count;
    }
}
