/*
 * Holds one equipment item's level, star, forge level, kind, style, quality and rolled attributes,
 * and supplies static lookups for display colors, type names, star names and the attribute a
 * socketed gem grants. EquipmentType is a bit mask, so single kinds combine into group masks such
 * as Weapon or Armor that are tested with bitwise AND. The gem table depends on which group the
 * item falls in, with GemRatio scaling a per-color base amount by gem level. An item has at most
 * one gem slot, which OpenSlot creates and SetSlotGem fills.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Equipment : ItemBase
{
	/// <summary>
	/// ObscuredInt from the CodeStage AntiCheat library keeps these numbers obscured in memory and
	/// converts implicitly to and from int.
	/// </summary>
	public ObscuredInt _equipLevel;
	public ObscuredInt _level;
	public ObscuredInt _star;
	public ObscuredInt _forgeLevel;
	public EquipmentType _type;
	public EquipmentStyle _style;
	public EquipmentQuality _quality;
	public int _setId;
	public int _gs;
	public List<EquipmentAtt> _equipmentAttList = new List<EquipmentAtt>();
	/// <summary>
	/// Holds one gem type per socket; OpenSlot adds a single entry of 0 and SetSlotGem only writes
	/// index 0.
	/// </summary>
	public List<int> _slot_list = new List<int>();

	/// <summary>
	/// Each single kind owns one bit, so a group mask such as Weapon matches any weapon kind under
	/// AND, while switch statements and == comparisons match one exact value only.
	/// </summary>
	public enum EquipmentType
	{
		None			=0,
		Shield			=1<<0,
		Head			=1<<1,
		Body			=1<<2,
		Foot			=1<<3,
		Ring			=1<<4,
		Neck			=1<<5,
		Weapon_Staff	=1<<6,
		Weapon_Sword	=1<<7,
		Weapon_Bow		=1<<8,
		Weapon_Pike		=1<<9,
		Weapon_Gun		=1<<10,
		Guard_Weapon	=1<<11,
		Guard_Misc		=1<<12,
		// Another slot scheme's names (AttTemplate files, BagControl): the same slot or the weapon kinds, else a bit of its own.
		Boots			=Foot,	Amulet	=Neck,	Weapon_Spear	=Weapon_Pike,	Weapon_Dagger	=Weapon_Sword,
		/// <summary>
		/// All of these equal the combined Weapon mask, so IsSupport matches any weapon kind for
		/// them, and a switch cannot list two of them because duplicate case values do not compile.
		/// </summary>
		InitiativeWeapon=Weapon,	SubWeapon	=Weapon,	SubWeapon_Lc	=Weapon,	TwoHandedWeapon	=Weapon,	TwoHandedWeapon_Lc	=Weapon,	TwoHandedWeapon_Nc	=Weapon,
		/// <summary>
		/// Bits 13 to 18 lie outside the Weapon, Armor and Misc masks, so GetGemAtt returns an
		/// empty attribute for these kinds.
		/// </summary>
		Gloves			=1<<13,	Bracelet	=1<<14,	Orbs	=1<<15,	Offhand1	=1<<16,	Offhand2	=1<<17,	Offhand3	=1<<18,

		Weapon_Phy		=(Weapon_Sword|Weapon_Bow|Weapon_Pike|Weapon_Gun),
		Weapon_Mag		=Weapon_Staff,
		Weapon			=(Weapon_Phy|Weapon_Mag),
		Armor			=(Shield|Head|Body|Foot),
		Misc			=(Ring|Neck),
		/// <summary>
		/// 0x7ff sets bits 0 through 10, that is Shield through Weapon_Gun; Guard_Weapon,
		/// Guard_Misc and the later bits are not part of it.
		/// </summary>
		All				=0x7ff,
	}
	
	public enum EquipmentQuality
	{
		/// <summary>
		/// The attribute templates cast this to int in their star and quality multiplier, where
		/// each quality step adds 0.4.
		/// </summary>
		Normal			=0x00,
		Excellent		=0x01,
		Ancient			=0x02,
	}

	public enum EquipmentStyle
	{
		Normal			=0,
		Unique,
		Set
	}

	/// <summary>
	/// Unique and Set styles take priority over star; otherwise stars 1 to 5 each have a fixed
	/// color, and any other star yields black.
	/// </summary>
	public static Color GetColor(EquipmentStyle style, int star)
	{
		if(style == EquipmentStyle.Unique)
			return new Color(200.0f/255.0f, 30.0f/255.0f, 30.0f/255.0f);
		else if (style == EquipmentStyle.Set)
			return new Color(30.0f/255.0f, 180.0f/255.0f, 43.0f/255.0f);

		switch(star)
		{
		case 1:
			return new Color(80.0f/255.0f, 80.0f/255.0f, 80.0f/255.0f);
		case 2:
			return new Color(150.0f/255.0f, 150.0f/255.0f, 150.0f/255.0f);
		case 3:
			return new Color(34.0f/255.0f, 130.0f/255.0f, 220.0f/255.0f);
		case 4:
			return new Color(176.0f/255.0f, 051.0f/255.0f, 187.0f/255.0f);
		case 5:
			return new Color(0.7f, 0.4f, 0.12f);
		default:
			return Color.black;
		}
	}

	/// <summary>
	/// Converts a 1-based gem level to a multiplier: levels 1 to 5 give 1, 2, 4, 7 and 10, and any
	/// level outside that range falls back to 1.
	/// </summary>
	static float GemRatio(int level)
	{
		level--;
		float[] rate = new float[]{1.0f, 2.0f, 4.0f, 7.0f, 10.0f};
		if(level >= 0 && level < rate.Length)
			return rate[level];
		return 1;
	}

	/// <summary>
	/// Only the first matching group counts, checked as weapon, then armor, then ring or neck. An
	/// item kind outside all three, or a gem type not listed, returns att with type None and value
	/// 0.
	/// </summary>
	public static EquipmentAtt GetGemAtt(EquipmentType type, ConsumeItem.ConsumeItemType gemtype)
	{
		EquipmentAtt att = new EquipmentAtt();
		// On weapons, GemRed3 gives 20 * 4 = 80 crit damage, and GemPurple1 gives 6 * 1 = 6 mana
		// per hit.
		if((type & EquipmentType.Weapon) != 0)
		{
			float red = 20;
			float yellow = 8;
			float green = 4;
			float purple = 6;
			switch(gemtype)
			{
			case ConsumeItem.ConsumeItemType.GemRed1:
				att._type = EquipmentAtt.EquipmentAttType.Crit_damage;
				att._value = red * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemRed2:
				att._type = EquipmentAtt.EquipmentAttType.Crit_damage;
				att._value = red * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemRed3:
				att._type = EquipmentAtt.EquipmentAttType.Crit_damage;
				att._value = red * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemRed4:
				att._type = EquipmentAtt.EquipmentAttType.Crit_damage;
				att._value = red * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemRed5:
				att._type = EquipmentAtt.EquipmentAttType.Crit_damage;
				att._value = red * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemYellow1:
				att._type = EquipmentAtt.EquipmentAttType.Ignore_dodge;
				att._value = yellow * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow2:
				att._type = EquipmentAtt.EquipmentAttType.Ignore_dodge;
				att._value = yellow * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow3:
				att._type = EquipmentAtt.EquipmentAttType.Ignore_dodge;
				att._value = yellow * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow4:
				att._type = EquipmentAtt.EquipmentAttType.Ignore_dodge;
				att._value = yellow * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow5:
				att._type = EquipmentAtt.EquipmentAttType.Ignore_dodge;
				att._value = yellow * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemGreen1:
				att._type = EquipmentAtt.EquipmentAttType.Speed;
				att._value = green * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen2:
				att._type = EquipmentAtt.EquipmentAttType.Speed;
				att._value = green * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen3:
				att._type = EquipmentAtt.EquipmentAttType.Speed;
				att._value = green * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen4:
				att._type = EquipmentAtt.EquipmentAttType.Speed;
				att._value = green * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen5:
				att._type = EquipmentAtt.EquipmentAttType.Speed;
				att._value = green * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemPurple1:
				att._type = EquipmentAtt.EquipmentAttType.Mana_per_hit;
				att._value = purple * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple2:
				att._type = EquipmentAtt.EquipmentAttType.Mana_per_hit;
				att._value = purple * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple3:
				att._type = EquipmentAtt.EquipmentAttType.Mana_per_hit;
				att._value = purple * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple4:
				att._type = EquipmentAtt.EquipmentAttType.Mana_per_hit;
				att._value = purple * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple5:
				att._type = EquipmentAtt.EquipmentAttType.Mana_per_hit;
				att._value = purple * GemRatio(5);
				break;
			}
		}
		else if((type & EquipmentType.Armor) != 0)
		{
			// Armor kinds, shields included, share one base of 60 for every color, so GemYellow5
			// gives 60 * 10 = 600 Dex.
			float basic = 60;
			switch(gemtype)
			{
			case ConsumeItem.ConsumeItemType.GemRed1:
				att._type = EquipmentAtt.EquipmentAttType.Str;
				att._value = basic * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemRed2:
				att._type = EquipmentAtt.EquipmentAttType.Str;
				att._value = basic * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemRed3:
				att._type = EquipmentAtt.EquipmentAttType.Str;
				att._value = basic * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemRed4:
				att._type = EquipmentAtt.EquipmentAttType.Str;
				att._value = basic * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemRed5:
				att._type = EquipmentAtt.EquipmentAttType.Str;
				att._value = basic * GemRatio(5);
				break;
				

			case ConsumeItem.ConsumeItemType.GemYellow1:
				att._type = EquipmentAtt.EquipmentAttType.Dex;
				att._value = basic * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow2:
				att._type = EquipmentAtt.EquipmentAttType.Dex;
				att._value = basic * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow3:
				att._type = EquipmentAtt.EquipmentAttType.Dex;
				att._value = basic * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow4:
				att._type = EquipmentAtt.EquipmentAttType.Dex;
				att._value = basic * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow5:
				att._type = EquipmentAtt.EquipmentAttType.Dex;
				att._value = basic * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemGreen1:
				att._type = EquipmentAtt.EquipmentAttType.Vit;
				att._value = basic * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen2:
				att._type = EquipmentAtt.EquipmentAttType.Vit;
				att._value = basic * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen3:
				att._type = EquipmentAtt.EquipmentAttType.Vit;
				att._value = basic * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen4:
				att._type = EquipmentAtt.EquipmentAttType.Vit;
				att._value = basic * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen5:
				att._type = EquipmentAtt.EquipmentAttType.Vit;
				att._value = basic * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemPurple1:
				att._type = EquipmentAtt.EquipmentAttType.Int;
				att._value = basic * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple2:
				att._type = EquipmentAtt.EquipmentAttType.Int;
				att._value = basic * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple3:
				att._type = EquipmentAtt.EquipmentAttType.Int;
				att._value = basic * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple4:
				att._type = EquipmentAtt.EquipmentAttType.Int;
				att._value = basic * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple5:
				att._type = EquipmentAtt.EquipmentAttType.Int;
				att._value = basic * GemRatio(5);
				break;
			}
		}
		else if((type & EquipmentType.Misc) != 0)
		{
			// GemGreen2 gives 4000 * 2 = 8000 Life, against 8 * 2 = 16 all resistance for GemRed2.
			float red = 8;
			float yellow = 4;
			float green = 4000f;
			float purple = 50;
			switch(gemtype)
			{
			case ConsumeItem.ConsumeItemType.GemRed1:
				att._type = EquipmentAtt.EquipmentAttType.All_res;
				att._value = red * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemRed2:
				att._type = EquipmentAtt.EquipmentAttType.All_res;
				att._value = red * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemRed3:
				att._type = EquipmentAtt.EquipmentAttType.All_res;
				att._value = red * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemRed4:
				att._type = EquipmentAtt.EquipmentAttType.All_res;
				att._value = red * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemRed5:
				att._type = EquipmentAtt.EquipmentAttType.All_res;
				att._value = red * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemYellow1:
				att._type = EquipmentAtt.EquipmentAttType.Magic_find;
				att._value = yellow * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow2:
				att._type = EquipmentAtt.EquipmentAttType.Magic_find;
				att._value = yellow * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow3:
				att._type = EquipmentAtt.EquipmentAttType.Magic_find;
				att._value = yellow * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow4:
				att._type = EquipmentAtt.EquipmentAttType.Magic_find;
				att._value = yellow * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemYellow5:
				att._type = EquipmentAtt.EquipmentAttType.Magic_find;
				att._value = yellow * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemGreen1:
				att._type = EquipmentAtt.EquipmentAttType.Life;
				att._value = green * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen2:
				att._type = EquipmentAtt.EquipmentAttType.Life;
				att._value = green * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen3:
				att._type = EquipmentAtt.EquipmentAttType.Life;
				att._value = green * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen4:
				att._type = EquipmentAtt.EquipmentAttType.Life;
				att._value = green * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemGreen5:
				att._type = EquipmentAtt.EquipmentAttType.Life;
				att._value = green * GemRatio(5);
				break;

			case ConsumeItem.ConsumeItemType.GemPurple1:
				att._type = EquipmentAtt.EquipmentAttType.Mana;
				att._value = purple * GemRatio(1);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple2:
				att._type = EquipmentAtt.EquipmentAttType.Mana;
				att._value = purple * GemRatio(2);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple3:
				att._type = EquipmentAtt.EquipmentAttType.Mana;
				att._value = purple * GemRatio(3);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple4:
				att._type = EquipmentAtt.EquipmentAttType.Mana;
				att._value = purple * GemRatio(4);
				break;
			case ConsumeItem.ConsumeItemType.GemPurple5:
				att._type = EquipmentAtt.EquipmentAttType.Mana;
				att._value = purple * GemRatio(5);
				break;
			}
		}
		return att;
	}

	
	public int GetMainAttrCount()
	{
		// Compared with ==, so only a plain Shield gets 3, which matches the three templates that
		// support Shield (Armor, Block_chance and Block_amount). Any weapon bit gets 2, which
		// matches Damage and Attack_speed.
		if(_type == EquipmentType.Shield)
			return 3;
		else if((_type & EquipmentType.Weapon) != 0)
			return 2;
		return 1;
	}

	public void OpenSlot()
	{
		// Only one slot can exist; a repeated call leaves both the list and _locked unchanged.
		if(_slot_list.Count >0)
			return;
		_slot_list.Add(0);
		_locked = true;
	}

	public void SetSlotGem(int gemtype)
	{
		// Does nothing until OpenSlot has run. After that, it overwrites whatever gem was in the
		// slot, sets _locked and plays the eGem sound through the SoundManager singleton.
		if(_slot_list.Count >0)
		{
			_slot_list[0] = gemtype;
			_locked = true;
			SoundManager.Instance.PlaySound("eGem");
		}
	}

	public static string GetEquipmentTypeName(EquipmentType type)
	{
		string name = string.Empty;
		// Matches exact values only, so combined masks and kinds without a case, such as
		// Guard_Misc or Gloves, return the empty string; aliases such as Boots fall under Foot's
		// case.
		switch(type)
		{
		case EquipmentType.Shield:
			name = Localization.Get("equip_type_shield");
			break;
			
		case EquipmentType.Head:
			name = Localization.Get("equip_type_head");
			break;
			
		case EquipmentType.Body:
			name = Localization.Get("equip_type_chest");
			break;
			
		case EquipmentType.Foot:
			name = Localization.Get("equip_type_feet");
			break;
			
		case EquipmentType.Ring:
			name = Localization.Get("equip_type_ring");
			break;
			
		case EquipmentType.Neck:
			name = Localization.Get("equip_type_neck");
			break;
			
		case EquipmentType.Weapon_Staff:
			name = Localization.Get("equip_type_staff");
			break;

		case EquipmentType.Weapon_Sword:
			name = Localization.Get("equip_type_sword");
			break;

		case EquipmentType.Weapon_Bow:
			name = Localization.Get("equip_type_bow");
			break;

		case EquipmentType.Weapon_Pike:
			name = Localization.Get("equip_type_polearm");
			break;

		case EquipmentType.Weapon_Gun:
			name = Localization.Get("equip_type_gun");
			break;

		case EquipmentType.Guard_Weapon:
			name = Localization.Get("equip_type_ball");
			break;
		}
		
		return name;
	}
	
	public static string GetEquipmentStarName(int star)
	{
		// Builds the key from the star number, so star 3 reads equip_star3_name.
		return Localization.Get("equip_star"+star+"_name");
	}
}
