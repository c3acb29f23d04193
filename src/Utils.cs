/*
 * Declares the game's shared enums and a scene-wide helper component reached through the static
 * Instance. The component handles UI chores: tips, NGUI list refreshes, and dialog scaling on wide
 * screens. It also formats numbers and strings, runs the purchase, ad and gift-card flows, and
 * refreshes the server time on a timer. Several of these are coroutines started on this component,
 * so static helpers such as RefreshUITable need it alive in the scene. Buy and RestorePurchases
 * hide the purchase button, and OnBuySuccess or OnBuyFailed show it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public enum eTileType
{
	Ground,             //空地
	Wall,               //墙壁
	GroundBlock,        //可击破的石头
	LadderUp,           //上楼梯
	LadderDown          //下楼梯
}
public enum eTrapType
{
	CutHP,      //扣血
	CutMP,      //扣蓝
	CutHPMP,    //掉血掉蓝
	Stun, 		//眩晕
    Poison      //中毒
}

public enum eEventType
{
	JoinTeam,       //加入队伍
	DestroySomeThing, //打碎某物品
	GetItem,            //获得某物品
	GetEquipment,       //获得某装备
	GetHuFu,            //获得某护符
	GetPet,             //获得某宠物
	ClearAllStage,      //清扫所有区域
	TriggeGuide,        //触发某个引导过关
	GetRuneStone,        //获得某符石
	TriggeLast10Map,    //最后地图开启progress
	TransportBack,      //传回初始村庄
    TransportTo60,      //传送到fake 60层
    TransportTo61,      //传送到61层
    AbortHanBing        //绝版寒冰剑
}

public enum eMapBuffType
{
	AddLucky,     //幸运
	AddAtk,       //攻击
	AddDef,       //防御
	AddMoveSpeed, //移动速度
	AddBattleSpeed, //战斗速度
    AddMoney,     //金币
    AddExp,       //经验
    ShowTrap,     //显示陷阱
    Invisible,    //无形
    End//place holder  只用来统计上面地图BUFF总数，不要删除 不要插在它前面
}
public enum eMapItemType
{
	Hp,
	Mp
}

public enum eDropSpringItemType
{
	Equipment,      //装备
    ConsumeItem,    //消耗品
	Gem,   			//宝石
	HuFu,     		//护符
}
public enum eBattleChestType
{
	Blue,           //蓝箱子
	Purple,         //紫箱子
	Green,          //绿箱子
	Yellow          //金箱子
}
public enum eMapType
{
	NormalMaps,     //普通地城
	/// <summary>
	/// Normal is an alias of NormalMaps, so both are 0. HongLian follows as 1 and HanBing as 2.
	/// </summary>
	Normal = NormalMaps,
	HongLian,       //绯莲地城
    HanBing         //寒冰地城
}
public enum GameProgress
{
	FirstRun,           //首次启动
	MoveGuide,          //完成移动指示
	MeetVillage,        //遭遇村庄
	FirstGoToDungeon,   //第一次回地城
	FirstShowHeroInfoBtn,  //第一次显示英雄属性按钮
	FirstShowHeroInfoDetail,  //第一次显示英雄属性界面
	GuideOver,                //始村引导结束
	Map50Clear,               //50层顺利通过
}
public enum JiTanContent
{
	/// <summary>
	/// Values start at 1, so the default value 0 matches no named member.
	/// </summary>
	OnlyHuFu = 1,
	OnlyEquipment = 2,
	OnlyPotion = 3,
	All = 4
}
public enum MoveDir
{
	NotMove=0,
	Up=1,
	Down=2,
	Left=3,
	Right=4,
}




public class Utils : MonoBehaviour
{
    /// <summary>
    /// Set by the constructor. The static helpers below start their coroutines on this object.
    /// </summary>
    public static Utils Instance;
    public GameObject _tip_dlg;
    public GameObject _tip_obj;
    public GameObject _tip_buff_obj;
    public GameObject _req_comment_dlg;
    public GameObject _ios6_dlg;
    public GameObject _purchase_panel;
    public UILabel    _purchase_lable;
    public UILabel    _purchase_state;
    public GameObject _purchase_btn;
    public GameObject _environment;
	public GameObject _map_kill_effect;
    public Texture2D[] _equip_type_tex2ds;
    public Texture2D[] _equip_type_tex2ds_white;
    public Transform  _bag_dlg;
    public Transform  _hero_detail_dlg;
    public Transform  _team_dlg;
    public Transform  _pet_dlg;
    public Transform  _hufu_dlg;
    public Transform  _sel_equipment_dlg;
    public Transform  _single_equipment_dlg;
    public Transform  _ui_bottom_btn;
    public Transform  _joy_stick;
    public GameObject _game_clear_dlg;
    public GameObject _game_clear_dlg_mask;

    /// <summary>
    /// RefreshTime fills this through GlobalUtils.GetTime, and GetSvrTime hands the same object
    /// out.
    /// </summary>
    SelfDate _svr_date = new SelfDate();
    /// <summary>
    /// Seconds until the next server-time refresh. The first refresh fires about 10 s after start,
    /// and later ones every 300 s.
    /// </summary>
    float _checktime_cd = 10.0f;
    
    public Utils()
    {
        Instance = this;
    }
    void Start()
    {
        float r = (float)Screen.width / (float)Screen.height;
        // Only screens wider than this aspect ratio get the smaller dialogs and the moved bottom
        // buttons and joystick. Other screens keep the scene layout.
        if (r > 1.8777778f)
        {
            //1280 x 640
            _bag_dlg.localScale = new Vector3(0.95f, 0.95f, 0.95f);
            _hero_detail_dlg.localScale= new Vector3(0.90f, 0.90f, 0.90f);
            _team_dlg.localScale = new Vector3(0.95f, 0.95f, 0.95f);
            _pet_dlg.localScale = new Vector3(0.95f, 0.95f, 0.95f);
            _hufu_dlg.localScale = new Vector3(1.05f, 1.05f, 1.05f);
            _sel_equipment_dlg.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            _single_equipment_dlg.localScale = new Vector3(0.90f, 0.90f, 0.90f);
            _ui_bottom_btn.localPosition = new Vector3(540.0f, _ui_bottom_btn.localPosition.y, _ui_bottom_btn.localPosition.z);
            _joy_stick.localPosition = new Vector3(-1039.0f, _joy_stick.localPosition.y, _joy_stick.localPosition.z);
        }
    }
	
	void OnApplicationFocus(bool hasFocus)
	{
		print("OnApplicationFocus");
		if(hasFocus)
		{
			// Regaining focus pulls the countdown down to at most 20 s, so the server time is
			// checked again soon after return instead of up to 300 s later.
			_checktime_cd = Mathf.Min(_checktime_cd,20.0f);
		}
	}

    void Update()
    {
        // deltaTime is scaled by timeScale, so dividing by it gives real seconds and game speed
        // changes do not alter the refresh interval.
        _checktime_cd -= Time.deltaTime / Time.timeScale;
        if (_checktime_cd < 0.0f)
        {
            // The countdown is reset before the coroutine starts, so a slow request does not
            // trigger more refreshes on the following frames.
            _checktime_cd = 300.0f;
            StartCoroutine(RefreshTime());
        }
    }

    IEnumerator RefreshTime()
    {
        // Waits for the time request to finish, then notifies UIControl and after it
        // GambleControl.
        yield return StartCoroutine(GlobalUtils.GetTime(_svr_date));
        UIControl.Instance.OnSvrTimeRefreshed();
        GambleControl.Instance.OnSvrTimeRefreshed();
    }

    public SelfDate GetSvrTime()
    {
        return _svr_date;
    }

    public GameObject QuickInstantiate(GameObject obj,Transform parent)
    {
        // Setting parent keeps the world transform, so scale and position are reset to unit scale
        // at the parent's origin. The layer is copied so layer-based cameras treat the copy like
        // its parent.
        GameObject new_obj = (GameObject)Instantiate(obj);
        new_obj.transform.parent = parent;
        new_obj.transform.localScale = Vector3.one;
        new_obj.transform.localPosition = Vector3.zero;
        new_obj.layer = parent.gameObject.layer;
        return new_obj;
    }
    public static void ClearChildren(Transform t)
    {
		ClearChildren(t,string.Empty);
    }
	//except obj name
	public static void ClearChildren(Transform t, string except)
	{
		// Destroy is deferred to the end of the frame, so childCount and the indices stay fixed
		// during this forward loop. Children named except are kept.
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (c != t.transform && c.name != except)
			{
				Destroy(c.gameObject);
			}
		}
	}
	//editor api: no need to care the delay time
	public static void ClearChildrenInEditor(Transform t)
	{
		// DestroyImmediate removes the child at once, so the loop runs backward to keep the
		// remaining indices valid.
		for (int i = t.childCount - 1; i >= 0; --i)
		{
			Transform c = t.GetChild(i);
			DestroyImmediate(c.gameObject);
		}
	}
    public void ShowTip(string tip,float delay=0)
    {
        StartCoroutine(ShowTipDelay(tip,  delay));
    }
    IEnumerator ShowTipDelay(string tip, float delay)
    {
        // With no delay the tip is created within the ShowTip call itself, before any yield.
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }
        // Tips are parented under _tip_dlg. Plain tips pass a null texture to TipControl.Setup,
        // while ShowTipBuff passes an icon.
        GameObject newtip = QuickInstantiate(_tip_obj, _tip_dlg.transform);
        newtip.GetComponent<TipControl>().Setup(tip, null);
        SoundManager.Instance.PlaySound("tip");
    }

    public void ShowTipBuff(Texture2D tex,string name)
    {
        GameObject newtip = QuickInstantiate(_tip_buff_obj, _tip_dlg.transform);
        newtip.GetComponent<TipControl>().Setup(name, tex);
        SoundManager.Instance.PlaySound("tip");
    }


    //Content Parse
    public static List<string> StringToList(string content)
    {
        // An empty string gives an empty list rather than one empty entry. "a,b" gives two
        // entries, and "a," gives "a" plus an empty one.
        List<string> list = new List<string>();
        if (content != string.Empty)
            list.AddRange(content.Split(','));	//Get All Data

        return list;
    }
    //List to String
    public static string ListToString(List<string> list)
    {
        // Joins the entries with commas and strips the last comma, so {"a","b"} becomes "a,b" and
        // an empty list becomes "". A list holding one empty string also yields "", which
        // StringToList reads back as an empty list.
        string ret = string.Empty;

        foreach (var v in list)
        {
            ret += v + ",";
        }
        if (ret != string.Empty)
            ret = ret.Substring(0, ret.Length - 1);
        return ret;
    }

    public static void RefreshUITable(UITable table)
    {
        Instance.StartCoroutine(Instance.RefreshUITableAsyc(table));
    }
    public IEnumerator RefreshUITableAsyc(UITable table)
    {
        // The table's parent must carry a UIScrollView. The scroll position and vertical bar go
        // back to the start, then the table is disabled and re-enabled after the end of the frame.
        table.repositionNow = true;
        table.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        if(table.transform.parent.GetComponent<UIScrollView>().verticalScrollBar!=null)
        {
            table.transform.parent.GetComponent<UIScrollView>().verticalScrollBar.value = 0;
        }
        table.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        table.gameObject.SetActive(true);
    }


    public static void RefreshUIGrid(UIGrid grid)
    {
        Instance.StartCoroutine(Instance.RefreshUIGridAsyc(grid));
    }

    public static GameObject FindChild(GameObject parent, string name)
    {
        // Depth-first search that tests each child before descending into it and returns the first
        // match. The parent itself is never compared, and null means no descendant has the name.
        foreach (Transform child in parent.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = FindChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
    public IEnumerator RefreshUIGridAsyc(UIGrid grid)
    {
        // Same steps as RefreshUITableAsyc, for a UIGrid whose parent holds a UIScrollView.
        grid.repositionNow = true;
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        if (grid.transform.parent.GetComponent<UIScrollView>().verticalScrollBar != null)
        {
            grid.transform.parent.GetComponent<UIScrollView>().verticalScrollBar.value = 0;
        }
        grid.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        grid.gameObject.SetActive(true);
    }

    //按钮刷新 屏蔽按钮UV问题
    public void RefreshGO(GameObject go)
    {
        StartCoroutine(RefreshGOAsyc(go));
    }
    IEnumerator RefreshGOAsyc(GameObject go)
    {
        go.SetActive(false);
        yield return new WaitForEndOfFrame();
        go.SetActive(true);
    }

    public void SetLayerRecursive(GameObject go, string layername)
    {
        // GetComponentsInChildren includes go itself. Without the includeInactive flag it skips
        // inactive descendants, which keep their old layer.
        Transform[] tarr = go.transform.GetComponentsInChildren<Transform>();
        foreach (Transform t in tarr)
        {
            t.gameObject.layer = LayerMask.NameToLayer(layername);
        }
    }

    public static string GetBattleNumberStr(float numb)
    {
        // English uses K and M on a base of 1,000, and other languages use 万 (10,000) and 亿
        // (100,000,000). Above ten units one decimal is shown, otherwise two. For example,
        // 2,500,000 gives 2.50M, 15,000,000 gives 15.0M, and 123,456 gives 12.3万.
        if(Localization.language=="English")
        {

            if (numb > 10000000)
            {
                return (numb / 1000000.0f).ToString("0.0") + "M";
            }
            else if (numb > 1000000)
            {
                return (numb / 1000000.0f).ToString("0.00") + "M";
            }
            else if (numb > 10000)
            {
                return (numb / 1000.0f).ToString("0.0") + "K";
            }
            else if (numb > 1000.0f)
            {
                return (numb / 1000.0f).ToString("0.00") + "K";
            }
            else
            {
                return numb.ToString("0");
            }
        }
        if (numb > 1000000000)
        {
            return (numb / 100000000.0f).ToString("0.0") + "亿";
        }
        else if (numb > 100000000)
        {
            return (numb / 100000000.0f).ToString("0.00") + "亿";
        }
        else if (numb > 100000)
        {
            return (numb / 10000.0f).ToString("0.0") + "万";
        }
        else if (numb > 10000.0f)
        {
            return (numb / 10000.0f).ToString("0.00") + "万";
        }
        else
        {
            return numb.ToString("0");
        }
    }

    public static string GetNumberStr(int numb,bool one_decimal=false)
    {
       
        // Here the number of decimals depends only on one_decimal. For example, 2,500 in English
        // gives 2.50K, or 2.5K with one_decimal. Values up to 1,000 and all negative numbers print
        // as plain integers.
        if (Localization.language == "English")
        {
            if (numb > 10000000)
            {
                float tmpf = (float)numb / 1000000.0f;

                return tmpf.ToString(one_decimal ? "0.0" : "0.00") + "M";
            }
            else if (numb > 1000)
            {
                float tmpf = (float)numb / 1000.0f;
                return tmpf.ToString(one_decimal ? "0.0" : "0.00") + "K";
            }
            else
            {
                return numb.ToString();
            }
        }
        if (numb > 100000000)
        {
            float tmpf = (float)numb / 100000000.0f;
            return tmpf.ToString(one_decimal ? "0.0" : "0.00") + "亿";
        }
        else if (numb > 10000)
        {
            float tmpf = (float)numb / 10000.0f;
            return tmpf.ToString(one_decimal ? "0.0" : "0.00") + "万";
        }
        else
        {
            return numb.ToString();
        }

    }

    public void ReqComment()
    {
        string id = null;
               
        if (id == null)
        {
            return;
        }
        if (id != "1")
        {
            return;
        }
        if (DataControl.Instance.HasShowCommentGift())
        {
            return;
        }
        if (UnityEngine.Random.Range(0.0f, 1.0f) >= 0.2f)
        {
            return;
        }
        StartCoroutine(ReqCommentEquipAsyc());
    }

    IEnumerator ReqCommentEquipAsyc()
    {
        // The shown flag is saved before the dialog opens, so the prompt counts as shown even if
        // the player never answers it.
        yield return new WaitForSeconds(1.0f);
        DataControl.Instance.SetHasShowCommentGift();
        _req_comment_dlg.SetActive(true);
    }

    public void OnCloseReqComment()
    {
        // Invoke finds SendGift by its name, so renaming that method silently stops the gift. Both
        // closing and confirming grant the gift one second later.
        Invoke("SendGift", 1.0f);
        _req_comment_dlg.SetActive(false);
    }
    public void OnConfirmReqComment()
    {
        // Only English and Chinese open a review page. Other languages just close the dialog and
        // still get the gift.
        if (Localization.language == "English")
        {
            Application.OpenURL(DataControl.Instance._review_url_en);
        }
        else if (Localization.language == "Chinese")
        {
            Application.OpenURL(DataControl.Instance._review_url_cn);
        }
        Invoke("SendGift", 1.0f);
        _req_comment_dlg.SetActive(false);
    }
    void SendGift()
    {
        {
            MapControl.Instance.DropEquipmentToMap(EquipmentGenerator.Instance.GeneratorFixedEquipmentById(19, 12, false),Vector3.zero);
        }
    }


    public void OnCloseIos6Dlg()
    {
        _ios6_dlg.SetActive(false);
    }

    void PrepareProductData()
	{
	}
	public void ShowBuyDiamondDlg()
	{
		if(IsIOS6())
		{
			_ios6_dlg.SetActive(true);
		}else{
			PrepareProductData();
		}
	}
    void Buy(string productIdentifier)
    {
        // Opens the purchase panel in its connecting state with the button hidden. OnBuyFailed and
        // OnBuySuccess show the button again with a result and close text.
        _purchase_panel.SetActive(true);
        _purchase_btn.SetActive(false);
        _purchase_lable.text = Localization.Get("ui_linking");
        _purchase_state.text = Localization.Get("ui_cancel");
    }
    void OnBuyFailed()
    {
        _purchase_btn.SetActive(true);
        _purchase_lable.text = Localization.Get("ui_buy_failed");
        _purchase_state.text = Localization.Get("ui_close");
    }
    public void OnBuySuccess(string productIdentifier)
    {
        _purchase_btn.SetActive(true);
        _purchase_lable.text = Localization.Get("ui_buy_suc");
        _purchase_state.text = Localization.Get("ui_close");
        // Each product id grants a fixed number of diamonds: 10, 100, 500 or 4000. An unknown id
        // still shows the success text but grants nothing.
        if (productIdentifier == "m2_1yuan")
        {
            Umeng.GA.Pay(1.0, Umeng.GA.PaySource.AppStore, 10);
            DataControl.Instance.AddDiamond(10);
            Utils.Instance.ShowTip(Localization.Get("tip_got_diamond_10"));
        }
        else if (productIdentifier == "m2_6yuan")
        {
            Umeng.GA.Pay(6, Umeng.GA.PaySource.AppStore, 100);
            DataControl.Instance.AddDiamond(100);
            Utils.Instance.ShowTip(Localization.Get("tip_got_diamond_100"));
        }
        else if (productIdentifier == "m2_18yuan")
        {
            Umeng.GA.Pay(18, Umeng.GA.PaySource.AppStore, 500);
            DataControl.Instance.AddDiamond(500);
            Utils.Instance.ShowTip(Localization.Get("tip_got_diamond_500"));
        }
        else if (productIdentifier == "m2_88yuan")
        {
            Umeng.GA.Pay(88.0, Umeng.GA.PaySource.AppStore, 4000);
            DataControl.Instance.AddDiamond(4000);
            Utils.Instance.ShowTip(Localization.Get("tip_got_diamond_4000"));
        }
    }

    public void OnBuyDiamond_1yuan()
    {
        PluginManager.Instance.OnPay("m2_1yuan", "水晶x10", 1);
    }
    public void OnBuyDiamond_6yuan()
    {
        PluginManager.Instance.OnPay("m2_6yuan", "水晶x100", 6);
    }
    public void OnBuyDiamond_18yuan()
    {
        PluginManager.Instance.OnPay("m2_18yuan", "水晶x500", 18);
    }
    public void OnBuyDiamond_90yuan()
    {
        // Sends the m2_88yuan product at price 88, which OnBuySuccess pairs with 4000 diamonds.
        PluginManager.Instance.OnPay("m2_88yuan", "水晶x4000", 88);
    }
	public void BuyHero(string iap_name)
	{
        StartCoroutine(BuyHeroAsyc(iap_name));
	}

    IEnumerator BuyHeroAsyc(string iap_name)
    {
        PrepareProductData();
        // Checks every half second until any open purchase panel is closed, so a new purchase
        // never starts over a running one.
        while(_purchase_panel.activeSelf)
        {
            yield return new WaitForSeconds(0.5f);
        }
        Buy(iap_name);
    }

    public void OnClosePurchase()
    {
        _purchase_panel.SetActive(false);
        // Closing the purchase panel also reopens the store screen.
        UIControl.Instance.OnClickStoreOpen();
    }
	
	public bool IsIOS6()
	{	
		return false;
	}
	
    static Dictionary<string, int> m_buyStoneNumberDict;
    static Dictionary<string, int> m_buyRuneStoneNumberDict;

    //Texture Util
    public static void SetUITexturePercent(UITexture uitex, float percent)
    {
        // Scales the texture horizontally by percent and crops its UVs to the same fraction, so
        // 0.4 shows the left 40% unstretched. The 0.001 floor keeps the scale above zero at 0,
        // while the UV width can still reach 0.
        uitex.transform.localScale = new Vector3(Mathf.Max(0.001f, percent), 1.0f, 1.0f);
        uitex.uvRect = new Rect(0, 0, percent, 1);
    }


    public void ShowEnvironment(bool isshow)
    {
        _environment.SetActive(isshow);
    }
	
 public void RestorePurchases()
    {
        // In the editor nothing happens. On devices the panel opens in the same connecting state
        // as Buy.
        if (Application.platform == RuntimePlatform.OSXEditor||Application.platform ==RuntimePlatform.WindowsEditor )
        {
            //do nothing in editor
            return;
        }
        _purchase_panel.SetActive(true);
        _purchase_btn.SetActive(false);
        _purchase_lable.text = Localization.Get("ui_linking");
        _purchase_state.text = Localization.Get("ui_cancel");
    }
	
	
	public static int GetMapItemDepth(float y,bool ground =false)
	{
		// The (int) cast binds to y before the division, so depth falls by 1 per 10 units of y:
		// y=500 gives 1950, or 950 with ground. Ground items always sit 1000 below other items at
		// the same y.
		return 2000-(int)y/10-(ground?1000:0);	//y 最大1920吧？
	}

	public void ShowAd()
	{
		ShowUnityAd();
	}
	void ShowUnityAd()
	{
		// Each guard returns silently when ads are unsupported, not yet initialized or already
		// showing. ShowAdFinish is the completion callback.
		if (!UnityAdsHelper.isSupported)
		{
			return;
		}
		if (!UnityAdsHelper.isInitialized)
		{
			return;
		}
		if (UnityAdsHelper.isShowing)
		{
			return;
		}
		UnityAdsHelper.ShowAd(null, Utils.Instance.ShowAdFinish);
	}
    void ShowAdFinish()
    {
        //奖励价值5颗钻石
        DataControl.Instance.AddDiamond(5);
        Utils.Instance.ShowTip(Localization.Get("tip_got_diamond_5"));
        Umeng.Analytics.Event("AD_Display_U3d"); 
    }




    public IEnumerator CheckGiftCardCode(string code,GiftCardResult result)
    {       
        // Waits two seconds before checking. Null or empty codes and lengths outside 5 to 30 end
        // silently. The length check runs before the prefix is added, so a 5-character code
        // becomes 8 long.
        yield return new WaitForSeconds(2);
        if (string.IsNullOrEmpty(code))
        {
            yield break;
        }
        if (code.Length < 5 || code.Length > 30)
        {
            yield break;
        }
        // Codes without the m2m prefix get it, so code[3] is always the first character after the
        // prefix.
        if (!code.StartsWith("m2m"))
        {
            code = code.Insert(0, "m2m");
        }
        //只能使用一次
        int subnum = 0;
        // A non-digit leaves subnum at 0 and skips the reuse check. For a digit of 6 or more, the
        // last two characters are the key: m2m6abcd checks "cd", the same key SaveGiftCardState
        // stores for m6 cards.
        int.TryParse(code[3].ToString(), out subnum );
        if(subnum >= 6)
        {
            string subcode = code.Substring(code.Length - 2);
            if(DataControl.Instance.IsGiftCardUsed(subcode))
            {
                ShowTip(Localization.Get("tip_giftcard_code_failed"));
                yield break;
            }
        }
        // The server step writes into result only on DATA_SUCCESS. Every other outcome leaves
        // result unchanged for the caller to read.
        yield return StartCoroutine(CheckGiftCardCodeFromServer(code, result));
    }
    IEnumerator CheckGiftCardCodeFromServer(string code,GiftCardResult result)
    {
        WWWForm form = new WWWForm();
        // The JSON body carries the code, a fixed OS type and the device's unique identifier. It
        // is sent with JSON content-type and API-version headers.
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("card", code);
        json.AddField("ostype", "IOS");
        string udid = SystemInfo.deviceUniqueIdentifier;
        json.AddField("devnum",udid);
        string jsonbody = json.ToString();

        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("Content-Type", "application/json");
        header.Add("Api-Version", "1.0");

        WWW www = null;
        try
        {
            string url = null;
            if (string.IsNullOrEmpty(url) || url == "0")
            {
                url = "http://www.giftcard-service.example/index.php/index/act";
            }
            www = new WWW(url, System.Text.Encoding.Default.GetBytes(jsonbody), header);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.ToString());
        }
        yield return www;
        if (www.error != null)
        {
            Debug.Log("错误:" + www.error);
            ShowTip(Localization.Get("ui_link_failed"));
        }
        else
        {
            Debug.Log(www.text);
            JSONObject jsonResponse = new JSONObject(www.text);
            // DATA_FAIL and DATA_FAIL_LIMITED show the same failure tip. Any other code except
            // DATA_SUCCESS does nothing.
            if (jsonResponse.GetField("rsp_code").str == "DATA_FAIL")
            {
                ShowTip(Localization.Get("tip_giftcard_code_failed"));
            }
            else if (jsonResponse.GetField("rsp_code").str == "DATA_FAIL_LIMITED")
            {
                ShowTip(Localization.Get("tip_giftcard_code_failed"));
            }
            else if (jsonResponse.GetField("rsp_code").str == "DATA_SUCCESS")
            {
                result._success = true;
                // Success defaults to 100 diamonds. cardtype m1, m2, m3 and m6 give 100, 500, 4000
                // and 100, and only m6 records the code's last two characters as used.
                result._diamond_count = 100;
                if (jsonResponse.HasField("cardtype"))
                {
                    string diamond = jsonResponse.GetField("cardtype").str;
                    if (diamond == "m1")
                    {
                        result._diamond_count = 100;
                    }
                    else if (diamond == "m2")
                    {
                        result._diamond_count = 500;
                    }
                    else if (diamond == "m3")
                    {
                        result._diamond_count = 4000;
                    }
                    else if (diamond == "m6")
                    {
                        result._diamond_count = 100;
                        DataControl.Instance.SaveGiftCardState(code.Substring(code.Length - 2));
                    }
                }
            }
        }
    }

    //获得幸运值
    public float GetMf()
    {
        float ret=0;
        // Sums magic find over heroes whose position is 0 or more, so a hero at -1 adds nothing.
        // The charm and pet-skill bonuses are added only when they are positive.
        foreach(var v in DataControl.Instance._heros)
        {
            if(v._charState._position <= -1)
            {
                continue;
            }
            ret += v._charAttribute.Magic_find;
        }

        if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.XingYunSaiZi) > 0)
        {
            ret += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.XingYunSaiZi);
        }

        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XunBao) > 0)
        {
            ret += PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XunBao);
        }
        return ret;
    }

    public string ToString1(float value)
    {
        // Formats to one decimal and drops a trailing ".0", so 4.0 gives "4" and 2.5 stays "2.5".
        string ret = value.ToString("f1");
        if (ret.EndsWith(".0"))
        {
            ret = ret.Substring(0, ret.Length - 2);
        }
        return ret;
    }


    //显示游戏通梗界面
    public IEnumerator ShowGameClear()
    {
        _game_clear_dlg.SetActive(true);
        // Fades the clear dialog in over one second and holds it for five seconds. The mask then
        // fades in, and 1.5 s later the Start scene loads.
        TweenAlpha.Begin(_game_clear_dlg, 1.0f, 1.0f);
        yield return new WaitForSeconds(5.0f);
        TweenAlpha.Begin(_game_clear_dlg_mask, 1.0f, 1.0f);
        yield return new WaitForSeconds(1.5f);
        Application.LoadLevel("Start");
    }

    public Texture2D GetEquipmentTypeIcon(Equipment.EquipmentType type, bool black_or_white)
    {
        // Indices 0 to 5 map to Shield, Head, Body, Foot, Ring and Neck, and any other type uses
        // index 6, so both arrays need at least seven entries. true selects _equip_type_tex2ds and
        // false the white set.
        switch(type)
        {
            case Equipment.EquipmentType.Shield:
                return black_or_white ? _equip_type_tex2ds[0] : _equip_type_tex2ds_white[0];
            case Equipment.EquipmentType.Head:
                return black_or_white ? _equip_type_tex2ds[1] : _equip_type_tex2ds_white[1];
            case Equipment.EquipmentType.Body:
                return black_or_white ? _equip_type_tex2ds[2] : _equip_type_tex2ds_white[2];
            case Equipment.EquipmentType.Foot:
                return black_or_white ? _equip_type_tex2ds[3] : _equip_type_tex2ds_white[3];
            case Equipment.EquipmentType.Ring:
                return black_or_white ? _equip_type_tex2ds[4] : _equip_type_tex2ds_white[4];
            case Equipment.EquipmentType.Neck:
                return black_or_white ? _equip_type_tex2ds[5] : _equip_type_tex2ds_white[5];
        }
        return black_or_white?_equip_type_tex2ds[6]:_equip_type_tex2ds_white[6];
    }
}
