/*
 * Models a consumable item on top of ItemBase. It holds a type code, a stack count kept as an
 * ObscuredInt, two description strings, and flags for stacking and use. GetTotalPrice gives the
 * stack's total value as count times the base price.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ConsumeItem : ItemBase
{
	/// <summary>
	/// Values fall into blocks: 0–17, closed by ConsumeItemTypeCount; chests and others from 100;
	/// gems from 200 up to GemEnd; and the HanBing group from 300. Gems go four colours per tier:
	/// tier 3 yellow is 200 + (3−1)·4 + 2 = 210.
	/// </summary>
	public enum ConsumeItemType
	{
		AddHP = 0,
		AddMP = 1,
		AddHPMP = 2,
		TiShenMuBei = 3,
		NanGuaDeng = 4,
		XingYunLiHe = 5,
		FeiDao = 6,
		FeiChui = 7,
		FeiJian = 8,
		YinShenDouPeng = 9,
		ZhenShiZhiTong = 10,
		ChuanSongJuanZhou = 11,
		HuPo = 12,
		TaLuoPai = 13,
		XueShiZhiShu = 14,
		LongZhiYi = 15,
		HongLian = 16,
		HanBing = 17,
		ConsumeItemTypeCount = 18,
		HongLianChest = 100,
		DaKongQi = 101,
		BattleChestBlue = 102,
		BattleChestPurple = 103,
		BattleChestGreen = 104,
		BattleChestYellow = 105,
		
		GemRed1 = 200,	GemGreen1 = 201,	GemYellow1 = 202,	GemPurple1 = 203,
		GemRed2 = 204,	GemGreen2 = 205,	GemYellow2 = 206,	GemPurple2 = 207,
		GemRed3 = 208,	GemGreen3 = 209,	GemYellow3 = 210,	GemPurple3 = 211,
		GemRed4 = 212,	GemGreen4 = 213,	GemYellow4 = 214,	GemPurple4 = 215,
		GemRed5 = 216,	GemGreen5 = 217,	GemYellow5 = 218,	GemPurple5 = 219,
		LianJingHongYu = GemRed1,	JinGangSuiPian = GemPurple5,	// first and last gem, old names
		GemEnd = 220,
		HanBingWeiLi = 300,
		HanBingJingHua = 301,
		HanBingJingCui = 302,
		HanBingZhiXin = 303,
	}
	
	public ConsumeItemType _type;
	/// <summary>
	/// ObscuredInt keeps the count encoded in memory and converts implicitly to int when read.
	/// </summary>
	public ObscuredInt _count;

	public string _detailDesc;
	public string _desc;
	//可否堆叠
	public bool _overlap = true;//可堆叠
	public bool _can_use = true;
	
	public int GetTotalPrice()
	{
		// For example, a count of 3 at a _price of 50 gives 150.
		return _count * _price;
	}
	
	public void CalculationAttribute(CharControl hero)
	{
		if (hero == null)
			return;
	}
}
