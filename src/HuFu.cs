/*
 * Defines a star-levelled collectible item: each HuFuType gets fixed base and per-star numbers
 * from the table in SetupHuFuByType, and GetHuFuValue combines them with the stored extra value,
 * the star count and a DataControl-based multiplier. That value is formatted into a colored,
 * localized description cached in _detailDesc, written at creation and rewritten by StarUp.
 * GenerateHuFu chooses a random type by map level. Save and Load persist only type, extra value
 * and star, so everything else is rebuilt from the table on load.
 */
using System;
using UnityEngine;

public class HuFu : ItemBase{
	public enum HuFuType
	{
		/// <summary>
		/// Values run 1 to 28, with HuFuTypeCount at 29; saves and GenerateHuFu use these ints, so
		/// inserting or reordering entries changes which type a saved or rolled index means.
		/// </summary>
		HuiFuYaoJi = 1,
		MoFaGuoZhi,
		WuGuiLinPian,
		YeNiuJiao,
		YuanGuXueShi,
		CunQianGuan,
		NengLiangPing,
		ShengMingLvYe,
		XingYunSaiZi,
		FengBaoZhiQiu,
		DuPingGuo,
		JianGuo,
		JinYuMao,
		LieBaoDiaoXiang,
		AoFaZhiShu,
		ZhanGu,
		YanDou,
		YangPiJuan,
		FeiZao,
		WoNiuKe,
		LongXueZhuiShi,
		NengLiangMoFang,
		BingHanHeXin,
		YuanGuMianJu,
		HuoYanZhiShu,
		HanBingZhiShu,
		LengDongYaoShui,
		HanBingZhuiShi,
		HuFuTypeCount,
	};
    /// <summary>
    /// Cap enforced by StarUp; SetupHuFuByType and Load take the given star without checking it.
    /// </summary>
    public static int _max_star = 5;
	
	/// <summary>
	/// True makes the value grow by _star_add_value per star; false multiplies by it per star,
	/// which only WuGuiLinPian selects.
	/// </summary>
	private bool add_or_mul = true;
	
	public int _star = 1;
	public HuFuType _type;
	public string _detailDesc;
	/// <summary>
	/// Per-item extra on top of the base, stored by Save; the Generate methods pass 0.
	/// </summary>
	public float _add_value = 0;
	/// <summary>
	/// _base_value and _star_add_value come only from the SetupHuFuByType table, never from saved
	/// data.
	/// </summary>
	private float _base_value = 0;
	private float _star_add_value = 0;
	/// <summary>
	/// Stays 0 unless the table sets it, so only WuGuiLinPian, YeNiuJiao and FengBaoZhiQiu scale
	/// with GetZhoumu.
	/// </summary>
	private float ratioZhoumu;

	/// <summary>
	/// Default Red, replaced by every listed type in SetupHuFuByType.
	/// </summary>
	public RuneStone.RuneType _rune_type = RuneStone.RuneType.Red;

	void Start () {
	
	}

	void Update () {
	
	}
	
	/// <summary>
	/// Linear example: HuiFuYaoJi at star 3 with no extra gives 10+0+2*3=16. Geometric example:
	/// WuGuiLinPian at star 2 gives 80*4^1=320.
	/// </summary>
	public float GetHuFuValue()
	{
		float value = 0;
		if(add_or_mul)
			value = _base_value + _add_value + (_star-1)*_star_add_value;
		else
		{
			float starValue = Mathf.Pow(_star_add_value,_star-1);
			value = (_base_value + _add_value)*starValue;
		}
		// With ratioZhoumu 1 and GetZhoumu() returning 2, the value triples, so 320 becomes 960;
		// with ratio 0 it is unchanged. DataControl.Instance must exist whenever this runs,
		// including during SetupHuFuByType.
		int times = DataControl.Instance.GetZhoumu();
		value += times*value*ratioZhoumu;
		return value;
	}
	
	private static string GenColoredValue(HuFu hufu)
	{
		string tmp = string.Empty;
		float fValue = hufu.GetHuFuValue();
		// A fractional part prints one decimal, so JianGuo at star 2 shows 1.5 while 16 shows 16;
		// the number is wrapped in color markup that switches back to white after it.
		if(fValue - (int)fValue > 0)
		{
			tmp =  fValue.ToString("f1");
		}
		else
		{
			tmp =  fValue.ToString("f0");
		}
		
		return "[00ff00]" + tmp + "[ffffff]";
	}

	/// <summary>
	/// Picks the localization key for the type and inserts value as format argument 0; an unlisted
	/// value such as 0 or HuFuTypeCount returns an empty string.
	/// </summary>
	public static string GetHuFuDesc(HuFuType type, string value)
	{
		string hufu_desc = string.Empty;
		switch(type)
		{
		case HuFuType.HuiFuYaoJi:
			hufu_desc = string.Format(Localization.Get("hufu_desc_HuiFuYaoJi"),value);
			break;
		case HuFuType.MoFaGuoZhi:
			hufu_desc = string.Format(Localization.Get("hufu_desc_MoFaGuoZhi"),value);
			break;
		case HuFuType.WuGuiLinPian:
			hufu_desc = string.Format(Localization.Get("hufu_desc_WuGuiLinPian"),value);
			break;
		case HuFuType.YeNiuJiao:
			hufu_desc = string.Format(Localization.Get("hufu_desc_YeNiuJiao"),value);
			break;
		case HuFuType.YuanGuXueShi:
			hufu_desc = string.Format(Localization.Get("hufu_desc_YuanGuXueShi"),value);
			break;
		case HuFuType.CunQianGuan:
			hufu_desc = string.Format(Localization.Get("hufu_desc_CunQianGuan"),value);
			break;
		case HuFuType.NengLiangPing:
			hufu_desc = string.Format(Localization.Get("hufu_desc_NengLiangPing"),value);
			break;
		case HuFuType.ShengMingLvYe:
			hufu_desc = string.Format(Localization.Get("hufu_desc_ShengMingLvYe"),value);
			break;
		case HuFuType.XingYunSaiZi:
			hufu_desc = string.Format(Localization.Get("hufu_desc_XingYunSaiZi"),value);
			break;
		case HuFuType.FengBaoZhiQiu:
			hufu_desc = string.Format(Localization.Get("hufu_desc_FengBaoZhiQiu"),value);
			break;
		case HuFuType.DuPingGuo:
			hufu_desc = string.Format(Localization.Get("hufu_desc_DuPingGuo"),value);
			break;
		case HuFuType.JianGuo:
			hufu_desc = string.Format(Localization.Get("hufu_desc_JianGuo"),value);
			break;
		case HuFuType.JinYuMao:
			hufu_desc = string.Format(Localization.Get("hufu_desc_JinYuMao"),value);
			break;
		case HuFuType.LieBaoDiaoXiang:
			hufu_desc = string.Format(Localization.Get("hufu_desc_LieBaoDiaoXiang"),value);
			break;
		case HuFuType.AoFaZhiShu:
			hufu_desc = string.Format(Localization.Get("hufu_desc_AoFaZhiShu"),value);
			break;
		case HuFuType.ZhanGu:
			hufu_desc = string.Format(Localization.Get("hufu_desc_ZhanGu"),value);
			break;
		case HuFuType.YanDou:
			hufu_desc = string.Format(Localization.Get("hufu_desc_YanDou"),value);
			break;
		case HuFuType.YangPiJuan:
			hufu_desc = string.Format(Localization.Get("hufu_desc_YangPiJuan"),value);
			break;
		case HuFuType.FeiZao:
			hufu_desc = string.Format(Localization.Get("hufu_desc_FeiZao"),value);
			break;
		case HuFuType.WoNiuKe:
			hufu_desc = string.Format(Localization.Get("hufu_desc_WoNiuKe"),value);
			break;
		case HuFuType.LongXueZhuiShi:
			hufu_desc = string.Format(Localization.Get("hufu_desc_LongXueZhuiShi"),value);
			break;
		case HuFuType.NengLiangMoFang:
			hufu_desc = string.Format(Localization.Get("hufu_desc_NengLiangMoFang"),value);
			break;
		case HuFuType.BingHanHeXin:
			hufu_desc = string.Format(Localization.Get("hufu_desc_BingHanHeXin"),value);
			break;
		case HuFuType.YuanGuMianJu:
			hufu_desc = string.Format(Localization.Get("hufu_desc_YuanGuMianJu"),value);
			break;
		case HuFuType.HuoYanZhiShu:
			hufu_desc = string.Format(Localization.Get("hufu_desc_HuoYanZhiShu"),value);
			break;
		case HuFuType.HanBingZhiShu:
			hufu_desc = string.Format(Localization.Get("hufu_desc_HanBingZhiShu"),value);
			break;
		case HuFuType.LengDongYaoShui:
			hufu_desc = string.Format(Localization.Get("hufu_desc_LengDongYaoShui"),value);
			break;
		case HuFuType.HanBingZhuiShi:
			hufu_desc = string.Format(Localization.Get("hufu_desc_HanBingZhuiShi"),value);
			break;
		}
		return hufu_desc;
	}

	/// <summary>
	/// Fills the item from the type table first, because GenColoredValue reads the base and
	/// per-star values set here; an unlisted type keeps zero values, empty names and Red.
	/// </summary>
	public static HuFu SetupHuFuByType(HuFuType type, float add_value, int star)
	{
		// Fields a case does not set keep their declared defaults, such as add_or_mul true and
		// ratioZhoumu 0.
		HuFu hufu = new HuFu();
		hufu._type = type;
		hufu._add_value = add_value;
		hufu._star = star;
		string name = string.Empty;
		string descName = string.Empty;
		switch(type)
		{
		case HuFuType.HuiFuYaoJi:
			// name becomes _iconName and descName the localized display name.
			name = "恢复药剂";
			descName = Localization.Get("hufu_HuiFuYaoJi");
			hufu._base_value = 10;
			hufu._star_add_value = 3;
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.MoFaGuoZhi:
			name = "魔法果汁";
			hufu._base_value = 10;
			hufu._star_add_value = 3;
			descName = Localization.Get("hufu_MoFaGuoZhi");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.WuGuiLinPian:
			name = "乌龟鳞片";
			hufu._base_value = 80;
			hufu._star_add_value = 4;
			// Geometric growth: star 1 gives 80 and star 5 gives 80*4^4=20480, before the
			// ratioZhoumu scaling.
			hufu.add_or_mul = false;
			hufu.ratioZhoumu = 1.0f;
			descName = Localization.Get("hufu_WuGuiLinPian");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.YeNiuJiao:
			name = "野牛角";
			hufu._base_value = 8;
			hufu._star_add_value = 3;
			hufu.ratioZhoumu = 1.0f;
			descName = Localization.Get("hufu_YeNiuJiao");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.YuanGuXueShi:
			name = "远古学识";
			hufu._base_value = 15;
			hufu._star_add_value = 2;
			descName = Localization.Get("hufu_YuanGuXueShi");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.CunQianGuan:
			name = "存钱罐";
			hufu._base_value = 10;
			hufu._star_add_value = 2;
			descName = Localization.Get("hufu_CunQianGuan");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.NengLiangPing:
			name = "能量瓶";
			hufu._base_value = 20;
			hufu._star_add_value = 4;
			descName = Localization.Get("hufu_NengLiangPing");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.ShengMingLvYe:
			name = "生命绿叶";
			hufu._base_value = 60;
			hufu._star_add_value = 30;
			descName = Localization.Get("hufu_ShengMingLvYe");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.XingYunSaiZi:
			name = "幸运骰子";
			hufu._base_value = 20;
			hufu._star_add_value = 5;
			descName = Localization.Get("hufu_XingYunSaiZi");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.FengBaoZhiQiu:
			name = "风暴之球";
			hufu._base_value = 8;
			hufu._star_add_value = 3;
			hufu.ratioZhoumu = 1.0f;
			descName = Localization.Get("hufu_FengBaoZhiQiu");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.DuPingGuo:
			name = "毒苹果";
			hufu._base_value = 30;
			hufu._star_add_value = 5;
			descName = Localization.Get("hufu_DuPingGuo");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.JianGuo:
			name = "坚果";
			hufu._base_value = 1;
			// Half-step per star: stars 1 to 5 give 1, 1.5, 2, 2.5 and 3.
			hufu._star_add_value = 0.5f;
			descName = Localization.Get("hufu_JianGuo");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.JinYuMao:
			name = "金羽毛";
			hufu._base_value = 15;
			hufu._star_add_value = 4;
			descName = Localization.Get("hufu_JinYuMao");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.LieBaoDiaoXiang:
			name = "猎豹雕像";
			hufu._base_value = 80;
			hufu._star_add_value = 5;
			descName = Localization.Get("hufu_LieBaoDiaoXiang");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.AoFaZhiShu:
			name = "奥法之书";
			hufu._base_value = 10;
			hufu._star_add_value = 3;
			descName = Localization.Get("hufu_AoFaZhiShu");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.ZhanGu:
			name = "战鼓";
			hufu._base_value = 10;
			hufu._star_add_value = 3;
			descName = Localization.Get("hufu_ZhanGu");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.YanDou:
			name = "烟斗";
			hufu._base_value = 20;
			hufu._star_add_value = 4;
			descName = Localization.Get("hufu_YanDou");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.YangPiJuan:
			name = "羊皮卷";
			hufu._base_value = 15;
			hufu._star_add_value = 5;
			descName = Localization.Get("hufu_YangPiJuan");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.FeiZao:
			name = "肥皂";
			hufu._base_value = 7;
			hufu._star_add_value = 3f;
			descName = Localization.Get("hufu_FeiZao");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.WoNiuKe:
			name = "蜗牛壳";
			hufu._base_value = 15;
			hufu._star_add_value = 5f;
			descName = Localization.Get("hufu_WoNiuKe");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.LongXueZhuiShi:
			name = "龙血坠饰";
			hufu._base_value = 80;
			hufu._star_add_value = 10f;
			descName = Localization.Get("hufu_LongXueZhuiShi");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.NengLiangMoFang:
			name = "能量魔方";
			hufu._base_value = 10;
			hufu._star_add_value = 5f;
			descName = Localization.Get("hufu_NengLiangMoFang");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		case HuFuType.BingHanHeXin:
			name = "冰寒核心";
			hufu._base_value = 10;
			hufu._star_add_value = 5f;
			descName = Localization.Get("hufu_BingHanHeXin");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.YuanGuMianJu:
			name = "远古面具";
			hufu._base_value = 15;
			hufu._star_add_value = 7f;
			descName = Localization.Get("hufu_YuanGuMianJu");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.HuoYanZhiShu:
			name = "火焰之书";
			hufu._base_value = 30;
			hufu._star_add_value = 15f;
			descName = Localization.Get("hufu_HuoYanZhiShu");
			hufu._rune_type = RuneStone.RuneType.Red;
			break;
		case HuFuType.HanBingZhiShu:
			name = "寒冰之书";
			hufu._base_value = 30;
			hufu._star_add_value = 14f;
			descName = Localization.Get("hufu_HanBingZhiShu");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.LengDongYaoShui:
			name = "冷冻药水";
			hufu._base_value = 10;
			hufu._star_add_value = 7f;
			descName = Localization.Get("hufu_LengDongYaoShui");
			hufu._rune_type = RuneStone.RuneType.Blue;
			break;
		case HuFuType.HanBingZhuiShi:
			name = "寒冰坠饰";
			hufu._base_value = 10;
			hufu._star_add_value = 7f;
			descName = Localization.Get("hufu_HanBingZhuiShi");
			hufu._rune_type = RuneStone.RuneType.Yellow;
			break;
		}
		// _detailDesc holds the text for the current star and GetZhoumu count; only StarUp
		// recomputes it afterwards.
		hufu._detailDesc = GetHuFuDesc(hufu._type, GenColoredValue(hufu));
		
		hufu._iconName = name;
		hufu._descname = descName;
		return hufu;
	}
	
	/// <summary>
	/// The index is cast straight to HuFuType, so only 1..28 yields a filled item.
	/// </summary>
	public static HuFu GenerateHuFuByIndex(int index, int star)
	{
		return SetupHuFuByType((HuFuType)index,0,star);
	}
	
	public static HuFu GenerateHuFuByIndex(int index)
	{
		float add_value = 0;
		return SetupHuFuByType((HuFuType)index,add_value,1);
	}
	
	public static HuFu GenerateHuFu(int map_level)
	{
		int rarerank = 1;
		int range = 1;
		if(rarerank < 1 && map_level < 20)
		{
			range = UnityEngine.Random.Range(1,9);
		}
		else if(rarerank < 1 && map_level < 40)
		{
			range = UnityEngine.Random.Range(1,13);
		}
		else if(rarerank < 1 && map_level < 50)
		{
			range = UnityEngine.Random.Range(1,22);
		}
		else
		{
			// A rare roll draws indexes 1..28, otherwise 1..21, since the int Random.Range
			// excludes its upper bound; types 22..28 thus appear only on a rare roll, with chance
			// 0.2 below map level 60 and 0.4 from 60, so at level 60 each rare-only type drops
			// with chance 0.4/28.
			float rareProb = 0.2f;
			if(map_level >= 60)
				rareProb = 0.4f;
			if(UnityEngine.Random.Range(0f, 1f) < rareProb)
				range = UnityEngine.Random.Range(1,29);
			else
				range = UnityEngine.Random.Range(1,22);
		}
		
		// Drops start at star 1 with no extra value.
		return GenerateHuFuByIndex(range);
	}
	
	/// <summary>
	/// Only type, extra value and star are stored; the table values and the description come back
	/// through Load.
	/// </summary>
	public static JSONObject Save(HuFu hufu)
	{
		JSONObject svObj = new JSONObject();
		svObj.AddField("hufu_index", (int)hufu._type);
		svObj.AddField("hufu_add_value", hufu._add_value);
		svObj.AddField("hufu_star", hufu._star);
		return svObj;
	}
	
	/// <summary>
	/// Rebuilds through SetupHuFuByType, so table values in effect at load time apply and the
	/// description is regenerated.
	/// </summary>
	public static HuFu Load(int type, int add_value, int star)
	{
		return SetupHuFuByType((HuFuType)type, add_value, star);
	}
	
	/// <summary>
	/// Raises the star by one up to _max_star and rewrites the description, doing nothing at the
	/// cap; HuiFuYaoJi moving from star 4 to 5 shows 22.
	/// </summary>
	public void StarUp()
	{
	    if(_star >= _max_star)
			return;

		_star ++;
		_detailDesc = GetHuFuDesc(_type, GenColoredValue(this));
	}
}
