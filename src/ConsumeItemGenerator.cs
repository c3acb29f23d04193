using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes consumables and reads and writes their save records; the consumable counterpart of
/// EquipmentGenerator. Name, description, icon and price all follow from the type, so a record
/// keeps only the type and the count ("itemtype" 2 marks a consumable in the bag).
/// </summary>
public class ConsumeItemGenerator
{
	static ConsumeItemGenerator instance;

	public static ConsumeItemGenerator GetInstance()
	{
		if(instance == null)
		{
			instance = new ConsumeItemGenerator();
		}
		return instance;
	}

	// Keys by type: Localization "consume_item_name_<key>" / "consume_item_desc_<key>", icon
	// "Items/ConsumeItem_<key>" (as the HanBing icons in SingleConsumeItemControl).
	static string[] _item_keys = new string[]
	{
		"addhp", "addmp", "addhpmp", "tishenmubei", "nanguadeng", "xingyunlihe", "feidao", "feichui",
		"feijian", "yinshendoupeng", "zhenshizhitong", "chuansongjuanzhou", "hupo", "taluopai",
		"xueshizhishu", "longzhiyi", "honglian", "hanbing"
	};
	static string[] _chest_keys = new string[]
	{
		"honglianchest", "dakongqi", "battlechestblue", "battlechestpurple", "battlechestgreen", "battlechestyellow"
	};
	// Gem order inside a tier, as in ConsumeItemType: red, green, yellow, purple.
	static string[] _gem_colors = new string[] { "red", "green", "yellow", "purple" };
	static string[] _hanbing_keys = new string[] { "hanbingweili", "hanbingjinghua", "hanbingjingcui", "hanbingzhixin" };

	static string GetTypeKey(ConsumeItem.ConsumeItemType type)
	{
		int t = (int)type;
		if(t >= 0 && t < _item_keys.Length)
			return _item_keys[t];
		if(t >= (int)ConsumeItem.ConsumeItemType.HongLianChest && t < (int)ConsumeItem.ConsumeItemType.HongLianChest + _chest_keys.Length)
			return _chest_keys[t - (int)ConsumeItem.ConsumeItemType.HongLianChest];
		if(IsGem(type))
		{
			int g = t - (int)ConsumeItem.ConsumeItemType.GemRed1;
			return "gem" + _gem_colors[g % 4] + (g / 4 + 1);
		}
		if(t >= (int)ConsumeItem.ConsumeItemType.HanBingWeiLi && t < (int)ConsumeItem.ConsumeItemType.HanBingWeiLi + _hanbing_keys.Length)
			return _hanbing_keys[t - (int)ConsumeItem.ConsumeItemType.HanBingWeiLi];
		return string.Empty;
	}

	static bool IsGem(ConsumeItem.ConsumeItemType type)
	{
		return type >= ConsumeItem.ConsumeItemType.GemRed1 && type < ConsumeItem.ConsumeItemType.GemEnd;
	}

	// Chests keep their level in _count, so they never stack.
	static bool IsChest(ConsumeItem.ConsumeItemType type)
	{
		return type == ConsumeItem.ConsumeItemType.HongLianChest || (type >= ConsumeItem.ConsumeItemType.BattleChestBlue && type <= ConsumeItem.ConsumeItemType.BattleChestYellow);
	}

	public static string GetConsumeItemName(ConsumeItem.ConsumeItemType type)
	{
		return Localization.Get("consume_item_name_" + GetTypeKey(type));
	}

	/// <summary>
	/// A gem's bag icon ends in "_item"; without it, it is the gem shown in a socket.
	/// </summary>
	public static string GetConsumeItemIconName(ConsumeItem.ConsumeItemType type)
	{
		string icon = "ConsumeItem_" + GetTypeKey(type);
		if(IsGem(type))
		{
			icon += "_item";
		}
		return icon;
	}

	public ConsumeItem GenerateByType(ConsumeItem.ConsumeItemType type)
	{
		ConsumeItem item = new ConsumeItem();
		item._type = type;
		item._count = 1;
		item._descname = GetConsumeItemName(type);
		item._detailDesc = Localization.Get("consume_item_desc_" + GetTypeKey(type));
		item._iconName = GetConsumeItemIconName(type);
		item._price = Economicystem.GetConsumeItemValue(type);
		item._overlap = !IsChest(type);
		// Gems are socketed, DaKongQi opens a socket and the HanBing materials are combined or
		// spent on awakening: none of them has a use of its own.
		item._can_use = !IsGem(type) && type != ConsumeItem.ConsumeItemType.DaKongQi && type < ConsumeItem.ConsumeItemType.HanBingWeiLi;
		item._isnew = true;
		return item;
	}

	/// <summary>
	/// A random gem of that tier (1 to 5, clamped): one of its four colours.
	/// </summary>
	public ConsumeItem GenerateGemByLevel(int level)
	{
		level = Mathf.Clamp(level, 1, 5);
		int type = (int)ConsumeItem.ConsumeItemType.GemRed1 + (level - 1) * 4 + Random.Range(0, 4);
		return GenerateByType((ConsumeItem.ConsumeItemType)type);
	}

	// Random drops come from the ordinary items before the two map keys (HongLian, HanBing).
	static bool IsRandomPool(ConsumeItem.ConsumeItemType type)
	{
		return type >= ConsumeItem.ConsumeItemType.AddHP && type < ConsumeItem.ConsumeItemType.HongLian;
	}

	/// <summary>
	/// A random ordinary item, count n. The cheaper an item (Economicystem.GetConsumeItemValue),
	/// the more often it drops: potions (500) are four times as likely as a 2000 item.
	/// </summary>
	public ConsumeItem GeneratorRandom(int n)
	{
		float total = 0f;
		for(ConsumeItem.ConsumeItemType t = ConsumeItem.ConsumeItemType.AddHP; IsRandomPool(t); t++)
		{
			total += 1f / Economicystem.GetConsumeItemValue(t);
		}
		float draw = Random.Range(0f, total);
		ConsumeItem.ConsumeItemType type = ConsumeItem.ConsumeItemType.AddHP;
		float sum = 0f;
		for(ConsumeItem.ConsumeItemType t = ConsumeItem.ConsumeItemType.AddHP; IsRandomPool(t); t++)
		{
			type = t;
			sum += 1f / Economicystem.GetConsumeItemValue(t);
			if(draw <= sum)
				break;
		}
		ConsumeItem item = GenerateByType(type);
		item._count = n;
		return item;
	}

	/// <summary>
	/// Quality 0 to 3 (clamped) is the price step of the ordinary items, cheapest first: 0 the
	/// potions (500), 1 the 1000 items, 2 FeiJian (1500), 3 the 2000 items. One of that step at
	/// random.
	/// </summary>
	public ConsumeItem GeneratorByQuality(int quality)
	{
		List<int> steps = new List<int>();
		for(ConsumeItem.ConsumeItemType t = ConsumeItem.ConsumeItemType.AddHP; IsRandomPool(t); t++)
		{
			int value = Economicystem.GetConsumeItemValue(t);
			if(!steps.Contains(value))
				steps.Add(value);
		}
		steps.Sort();
		int price = steps[Mathf.Clamp(quality, 0, steps.Count - 1)];

		List<ConsumeItem.ConsumeItemType> types = new List<ConsumeItem.ConsumeItemType>();
		for(ConsumeItem.ConsumeItemType t = ConsumeItem.ConsumeItemType.AddHP; IsRandomPool(t); t++)
		{
			if(Economicystem.GetConsumeItemValue(t) == price)
				types.Add(t);
		}
		return GenerateByType(types[Random.Range(0, types.Count)]);
	}

	/// <summary>
	/// deltaLevel is the strongest hero's level minus the map's enemy level. The further the heroes
	/// are above the map, the lower the quality: under 5 gives 3, 5 to 9 gives 2, 10 to 14 gives 1,
	/// 15 and more gives 0.
	/// </summary>
	public ConsumeItem GeneratorByDeltaLevel(int deltaLevel)
	{
		int quality = 3 - Mathf.Max(0, deltaLevel) / 5;
		return GeneratorByQuality(quality);
	}

	public JSONObject Save(ConsumeItem item, bool isBag)
	{
		JSONObject json = new JSONObject();
		json.AddField("type", (int)item._type);
		json.AddField("count", (int)item._count);
		if(isBag)
		{
			json.AddField("itemtype", 2);
		}
		return json;
	}

	public ConsumeItem Load(JSONObject json)
	{
		ConsumeItem item = GenerateByType((ConsumeItem.ConsumeItemType)(int)json["type"].n);
		if(json.HasField("count"))
		{
			item._count = (int)json["count"].n;
		}
		item._isnew = false;
		return item;
	}
}
