/*
 * Builds, scores, saves and loads equipment items and applies their attributes to a character. A
 * lazily created singleton keeps two tables filled once in Init: localized name lists per
 * equipment type and one attribute template per attribute type. Random items get a star rating, a
 * type, a quality and then mandatory plus weighted random attributes. Star 6 and star 7 items are
 * built from FixedEquipmentDB entries instead. Every attribute value is scaled by a forge ratio,
 * so the forge level must be set before attributes are filled. The gear score is computed last,
 * after all attributes exist.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;


public class EquipmentGenerator

{
	/// <summary>
	/// Created and initialised on the first read of Instance; every public entry point goes through
	/// that one object.
	/// </summary>
	private static EquipmentGenerator instance;

	/// <summary>
	/// Per equipment type, the comma-separated localized names ordered by level band;
	/// GeneratorDescName picks one entry per 10 levels.
	/// </summary>
	private Dictionary<Equipment.EquipmentType, string[]> _equipmentNames = new Dictionary<Equipment.EquipmentType, string[]>();

	/// <summary>
	/// Templates are searched in insertion order, so this order fixes lookup results, the order
	/// mandatory attributes are added and the layout of the weighted roll.
	/// </summary>
	private List<EquipmentAttTemplate> equipmentAttTemplateList = new List<EquipmentAttTemplate>();

	/// <summary>
	/// Extra multiplier per forge level 0 to 10, used as 1 + value, so forge level 3 scales
	/// attributes by 1.18 and level 10 doubles them. Forge caps the level at 10, which matches this
	/// table's last index.
	/// </summary>
	private float[] c_forgeRatio = new float[11]
	{
		0f,
		0.05f,
		0.11f,
		0.18f,
		0.26f,
		0.35f,
		0.45f,
		0.56f,
		0.68f,
		0.81f,
		1f
	};

	public static EquipmentGenerator Instance
	{
		get
		{
			// The object is created on the first access and Init runs before it is handed out, so
			// no caller sees empty tables.
			if (instance == null)
			{
				instance = new EquipmentGenerator();
				instance.Init();
			}
			return instance;
		}
	}

	private void Init()
	{
		// Clearing first keeps a second Init from adding duplicate entries; the indexer
		// assignments below would overwrite anyway.
		_equipmentNames.Clear();
		_equipmentNames[Equipment.EquipmentType.Shield] = Localization.Get("equip_name_shield").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Body] = Localization.Get("equip_name_body").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Head] = Localization.Get("equip_name_head").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Foot] = Localization.Get("equip_name_foot").Split(new char[1] { ',' });

		_equipmentNames[Equipment.EquipmentType.Weapon_Bow] = Localization.Get("equip_name_bow").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Weapon_Pike] = Localization.Get("equip_name_pike").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Weapon_Sword] = Localization.Get("equip_name_sword").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Weapon_Staff] = Localization.Get("equip_name_staff").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Ring] = Localization.Get("equip_name_ring").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Neck] = Localization.Get("equip_name_neck").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Weapon_Gun] = Localization.Get("equip_name_gun").Split(new char[1] { ',' });

		_equipmentNames[Equipment.EquipmentType.Guard_Weapon] = Localization.Get("equip_name_guard_weapon").Split(new char[1] { ',' });
		_equipmentNames[Equipment.EquipmentType.Guard_Misc] = Localization.Get("equip_name_guard_misc").Split(new char[1] { ',' });

		// Each template handles one attribute type; FindEquipmentAttTemplate returns the first one
		// whose Type matches, so a later duplicate type would never be found.
		equipmentAttTemplateList.Clear();
		equipmentAttTemplateList.Add(new AttTemplate_Damage());
		equipmentAttTemplateList.Add(new AttTemplate_Armor());
		equipmentAttTemplateList.Add(new AttTemplate_Attack_speed());
		equipmentAttTemplateList.Add(new AttTemplate_Block_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Block_amount());
		equipmentAttTemplateList.Add(new AttTemplate_Basic_life());
		equipmentAttTemplateList.Add(new AttTemplate_Block_amount_addition());
		equipmentAttTemplateList.Add(new AttTemplate_Str());
		equipmentAttTemplateList.Add(new AttTemplate_Dex());
		equipmentAttTemplateList.Add(new AttTemplate_Int());
		equipmentAttTemplateList.Add(new AttTemplate_Vit());
		equipmentAttTemplateList.Add(new AttTemplate_Life());
		equipmentAttTemplateList.Add(new AttTemplate_Life_percent());
		equipmentAttTemplateList.Add(new AttTemplate_Mana());
		equipmentAttTemplateList.Add(new AttTemplate_Mana_percent());
		equipmentAttTemplateList.Add(new AttTemplate_Crit_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Crit_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Damage_Addition());
		equipmentAttTemplateList.Add(new AttTemplate_Rate());
		equipmentAttTemplateList.Add(new AttTemplate_Dodge());
		equipmentAttTemplateList.Add(new AttTemplate_Ignore_dodge());
		equipmentAttTemplateList.Add(new AttTemplate_Damage_percent());
		equipmentAttTemplateList.Add(new AttTemplate_Arcane_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Cold_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Fire_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Lighting_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Holy_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Dark_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Poison_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Phy_res());
		equipmentAttTemplateList.Add(new AttTemplate_Arcane_res());
		equipmentAttTemplateList.Add(new AttTemplate_Cold_res());
		equipmentAttTemplateList.Add(new AttTemplate_Fire_res());
		equipmentAttTemplateList.Add(new AttTemplate_Lighting_res());
		equipmentAttTemplateList.Add(new AttTemplate_Holy_res());
		equipmentAttTemplateList.Add(new AttTemplate_Dark_res());
		equipmentAttTemplateList.Add(new AttTemplate_Poison_res());
		equipmentAttTemplateList.Add(new AttTemplate_Poison_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_All_res());
		equipmentAttTemplateList.Add(new AttTemplate_Reduce_boss());
		equipmentAttTemplateList.Add(new AttTemplate_Reduce_melee());
		equipmentAttTemplateList.Add(new AttTemplate_Reduce_missile());
		equipmentAttTemplateList.Add(new AttTemplate_Reduce_elites());
		equipmentAttTemplateList.Add(new AttTemplate_Life_regen());
		equipmentAttTemplateList.Add(new AttTemplate_Life_per_hit());
		equipmentAttTemplateList.Add(new AttTemplate_Life_per_kill());
		equipmentAttTemplateList.Add(new AttTemplate_Life_potion());
		equipmentAttTemplateList.Add(new AttTemplate_Mana_regen());
		equipmentAttTemplateList.Add(new AttTemplate_Mana_per_hit());
		equipmentAttTemplateList.Add(new AttTemplate_Mana_per_kill());
		equipmentAttTemplateList.Add(new AttTemplate_Mana_potion());
		equipmentAttTemplateList.Add(new AttTemplate_Life_under_hit());
		equipmentAttTemplateList.Add(new AttTemplate_Magic_find());
		equipmentAttTemplateList.Add(new AttTemplate_Gold_find());
		equipmentAttTemplateList.Add(new AttTemplate_Exp_add());
		equipmentAttTemplateList.Add(new AttTemplate_Thorns());
		equipmentAttTemplateList.Add(new AttTemplate_Speed());
		equipmentAttTemplateList.Add(new AttTemplate_Stun_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Sleep_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Silence_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Chill_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Freeze_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Stone_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Noheal_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Blind_chance());
		equipmentAttTemplateList.Add(new AttTemplate_Stun_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Sleep_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Silence_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Chill_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Freeze_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Stone_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Noheal_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Blind_reduce_time());
		equipmentAttTemplateList.Add(new AttTemplate_Str_percent());
		equipmentAttTemplateList.Add(new AttTemplate_Dex_percent());
		equipmentAttTemplateList.Add(new AttTemplate_Int_percent());
		equipmentAttTemplateList.Add(new AttTemplate_Vit_percent());
		equipmentAttTemplateList.Add(new AttTemplate_Skill_enhance());
		equipmentAttTemplateList.Add(new AttTemplate_All_Skill());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_boss());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_elites());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_melee());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_missile());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_phy());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_arcane());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_cold());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_fire());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_lighting());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_holy());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_dark());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_poison());
		equipmentAttTemplateList.Add(new AttTemplate_Enhance_heal());
		equipmentAttTemplateList.Add(new AttTemplate_MaxEnergy());
		equipmentAttTemplateList.Add(new AttTemplate_MaxCp());
		equipmentAttTemplateList.Add(new AttTemplate_Summon_chill());
		equipmentAttTemplateList.Add(new AttTemplate_Mana_damage_addition());
		equipmentAttTemplateList.Add(new AttTemplate_Chill_addition());
		equipmentAttTemplateList.Add(new AttTemplate_Infect_damage());
		equipmentAttTemplateList.Add(new AttTemplate_Add_Act());
	}

	/// <summary>
	/// Linear search over the template list; returns null when no template has the given type, and
	/// most callers skip the attribute in that case.
	/// </summary>
	private EquipmentAttTemplate FindEquipmentAttTemplate(EquipmentAtt.EquipmentAttType equipmentAttType)
	{
		foreach (EquipmentAttTemplate equipmentAttTemplate in equipmentAttTemplateList)
		{
			if (equipmentAttTemplate.Type == equipmentAttType)
			{
				return equipmentAttTemplate;
			}
		}
		return null;
	}

	/// <summary>
	/// Two passes over the equipped items. The first counts pieces per set id above 0 and applies
	/// each item's own attributes and gems. The second turns on set bonuses whose required piece
	/// count is met. Example: three pieces of set 5 give a count of 3, so a bonus needing 2 pieces
	/// is active and one needing 4 stays inactive.
	/// </summary>
	public void CalculationBasicAttribute(Dictionary<int, Equipment> equipments, CharAttribute charAttribute)
	{
		Dictionary<int, int> setCount = new Dictionary<int, int>();
		foreach (KeyValuePair<int, Equipment> equipment in equipments)
		{
			if (equipment.Value._setId > 0)
			{
				if (setCount.ContainsKey(equipment.Value._setId))
				{
					setCount[equipment.Value._setId]++;
				}
				else
				{
					setCount.Add(equipment.Value._setId, 1);
				}
			}
			// The per-item overload also resets every set attribute's _active to false, which the
			// second pass relies on before it switches qualifying ones back on.
			CalculationBasicAttribute(equipment.Value, charAttribute);
		}
		List<int> setActive = new List<int>();
		foreach (KeyValuePair<int, Equipment> equipment in equipments)
		{
			// Items with no set (id 0) were never counted, so they skip the set pass entirely.
			if (!setCount.ContainsKey(equipment.Value._setId))
			{
				continue;
			}
			for (int i = 0; i < equipment.Value._equipmentAttList.Count; i++)
			{
				EquipmentAtt equipmentAtt = equipment.Value._equipmentAttList[i];
				// A requireCount of 0 marks a normal attribute, which the first pass already
				// applied, so only positive counts are treated as set bonuses here.
				if (setCount[equipment.Value._setId] >= equipmentAtt._requireCount && equipmentAtt._requireCount > 0)
				{
					equipmentAtt._active = true;
					// Every piece of a set gets its qualifying bonuses marked active, but only the
					// first piece of each set met in the dictionary adds the bonus values, so a
					// set bonus is counted once and uses that piece's forge ratio.
					if (setActive.Contains(equipment.Value._setId))
					{
						continue;
					}
					EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(equipmentAtt._type);
					if (equipmentAttTemplate != null)
					{
						equipmentAttTemplate.CalculationBasicAttribute(charAttribute, equipmentAtt, GetForgeRatio(equipment.Value._forgeLevel));
					}
				}
			}
			// Added after the whole attribute list is walked, so all bonuses of the first piece
			// are applied before later pieces of the same set are blocked.
			setActive.Add(equipment.Value._setId);
		}
	}

	/// <summary>
	/// Applies one item's normal attributes and socketed gems at the item's forge ratio. Set
	/// attributes are skipped here and left inactive for the set pass.
	/// </summary>
	private void CalculationBasicAttribute(Equipment equipment, CharAttribute charAttribute)
	{
		for (int i = 0; i < equipment._equipmentAttList.Count; i++)
		{
			EquipmentAtt equipmentAtt = equipment._equipmentAttList[i];
			if (equipmentAtt._requireCount > 0)
			{
				equipmentAtt._active = false;
				continue;
			}
			EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(equipmentAtt._type);
			if (equipmentAttTemplate != null)
			{
				equipmentAttTemplate.CalculationBasicAttribute(charAttribute, equipmentAtt, GetForgeRatio(equipment._forgeLevel));
			}
		}
		for (int j = 0; j < equipment._slot_list.Count; j++)
		{
			// Only slot values from 200 to 219 are treated as gem item types; an empty socket
			// holds 0, as added by GeneratorSlot, and is skipped.
			if (equipment._slot_list[j] < 200 || equipment._slot_list[j] >= 220)
			{
				continue;
			}
			// The gem's attribute depends on both the item type and the gem type; gems are scaled
			// by the item's forge ratio like its own attributes.
			EquipmentAtt gemAtt = Equipment.GetGemAtt(equipment._type, (ConsumeItem.ConsumeItemType)equipment._slot_list[j]);
			if (gemAtt != null)
			{
				EquipmentAttTemplate gemAttTemplate = FindEquipmentAttTemplate(gemAtt._type);
				if (gemAttTemplate != null)
				{
					gemAttTemplate.CalculationBasicAttribute(charAttribute, gemAtt, GetForgeRatio(equipment._forgeLevel));
				}
			}
		}
	}

	/// <summary>
	/// Second stage of attribute application: every attribute in the list is passed to its
	/// template's addition step, with no check of _requireCount or _active and no gems visited.
	/// </summary>
	public void CalculationAdditionAttribute(Equipment equipment, CharAttribute charAttribute)
	{
		for (int i = 0; i < equipment._equipmentAttList.Count; i++)
		{
			EquipmentAtt equipmentAtt = equipment._equipmentAttList[i];
			EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(equipmentAtt._type);
			if (equipmentAttTemplate != null)
			{
				equipmentAttTemplate.CalculationAdditionAttribute(charAttribute, equipmentAtt);
			}
		}
	}

	/// <summary>
	/// Serialises an item into the key set LoadEquipment reads back. The gear score and _isnew are
	/// not written; the score is recomputed on load.
	/// </summary>
	public JSONObject SaveEquipment(Equipment equipment, bool isBag)
	{
		JSONObject json = new JSONObject();
		json.AddField("type", (int)equipment._type);
		json.AddField("style", (int)equipment._style);
		json.AddField("quality", (int)equipment._quality);
		json.AddField("star", (int)equipment._star);
		json.AddField("name", equipment._descname);
		json.AddField("level", (int)equipment._level);
		json.AddField("forgeLevel", (int)equipment._forgeLevel);
		json.AddField("setId", equipment._setId);
		json.AddField("price", equipment._price);
		json.AddField("icon", equipment._iconName);
		// Stored as 1 for locked and 0 otherwise; LoadEquipment treats only 1 as locked.
		json.AddField("locked", (!equipment._locked) ? 0 : 1);
		if (isBag)
		{
			// The itemtype field is written only for bag items and is not read by LoadEquipment.
			json.AddField("itemtype", 1);
		}
		JSONObject attrs = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < equipment._equipmentAttList.Count; i++)
		{
			EquipmentAtt equipmentAtt = equipment._equipmentAttList[i];
			// Null attributes are dropped, so a saved item never carries a null attribute entry.
			if (equipmentAtt != null)
			{
				JSONObject attr = new JSONObject();
				attr.AddField("attrtype", (int)equipmentAtt._type);
				attr.AddField("attrvalue", equipmentAtt._value);
				attr.AddField("orgattrvalue", equipmentAtt._orgValue);
				attr.AddField("requireCount", equipmentAtt._requireCount);
				// The skill name is written only when present, and LoadEquipment reads it only
				// when the key exists.
				if (!string.IsNullOrEmpty(equipmentAtt._enhanceSkillName))
				{
					attr.AddField("enhanceSkillName", equipmentAtt._enhanceSkillName);
				}
				attrs.Add(attr);
			}
		}
		json.AddField("attrs", attrs);
		JSONObject slots = new JSONObject(JSONObject.Type.ARRAY);
		for (int j = 0; j < equipment._slot_list.Count; j++)
		{
			slots.Add(equipment._slot_list[j]);
		}
		json.AddField("slots", slots);
		return json;
	}

	/// <summary>
	/// Rebuilds an item from saved JSON; a missing top-level key leaves the new Equipment's default
	/// for that field. Fields are read in code order, not JSON order, so forgeLevel is always set
	/// before the attributes are filled with their forge ratio.
	/// </summary>
	public Equipment LoadEquipment(JSONObject json)
	{
		Equipment equipment = new Equipment();
		if (json.HasField("type"))
		{
			// Numbers are stored as JSON numbers and cast through int back to the enum types.
			equipment._type = (Equipment.EquipmentType)(int)json["type"].n;
		}
		if (json.HasField("style"))
		{
			equipment._style = (Equipment.EquipmentStyle)(int)json["style"].n;
		}
		if (json.HasField("quality"))
		{
			equipment._quality = (Equipment.EquipmentQuality)(int)json["quality"].n;
		}
		if (json.HasField("star"))
		{
			equipment._star = (int)json["star"].n;
		}
		if (json.HasField("level"))
		{
			equipment._level = (int)json["level"].n;
		}
		if (json.HasField("forgeLevel"))
		{
			equipment._forgeLevel = (int)json["forgeLevel"].n;
		}
		if (json.HasField("setId"))
		{
			equipment._setId = (int)json["setId"].n;
		}
		if (json.HasField("price"))
		{
			equipment._price = (int)json["price"].n;
		}
		if (json.HasField("icon"))
		{
			equipment._iconName = json["icon"].str;
		}
		if (json.HasField("locked"))
		{
			equipment._locked = (int)json["locked"].n == 1;
		}
		if (json.HasField("name"))
		{
			equipment._descname = json["name"].str;
		}
		if (json.HasField("attrs"))
		{
			JSONObject attrs = json["attrs"];
			// Reads each attribute object; attrtype and attrvalue are read without a HasField
			// check, unlike the optional keys below.
			if (attrs.Count > 0)
			{
				for (int i = 0; i < attrs.Count; i++)
				{
					JSONObject attr = attrs[i];
					// Casting to object makes this a plain reference check, bypassing any ==
					// overload on JSONObject.
					if ((object)attr == null)
					{
						continue;
					}
					EquipmentAtt equipmentAtt = new EquipmentAtt();
					equipmentAtt._type = (EquipmentAtt.EquipmentAttType)(int)attr["attrtype"].n;
					equipmentAtt._value = attr["attrvalue"].f;
					if (attr.HasField("orgattrvalue"))
					{
						equipmentAtt._orgValue = attr["orgattrvalue"].f;
					}
					if (attr.HasField("requireCount"))
					{
						equipmentAtt._requireCount = (int)attr["requireCount"].n;
					}
					if (attr.HasField("enhanceSkillName"))
					{
						equipmentAtt._enhanceSkillName = attr["enhanceSkillName"].str;
					}
					EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(equipmentAtt._type);
					if (equipmentAttTemplate != null)
					{
						// Filling recomputes the attribute's display data and scaled values from
						// the stored value and the item's forge ratio.
						equipmentAttTemplate.FillEquipmentAtt(equipmentAtt, GetForgeRatio(equipment._forgeLevel));
					}
					equipment._equipmentAttList.Add(equipmentAtt);
				}
			}
		}
		if (json.HasField("slots"))
		{
			JSONObject slots = json["slots"];
			if (slots.Count > 0)
			{
				for (int j = 0; j < slots.Count; j++)
				{
					// Slot values come back as ints, so 0 stays an empty socket and 200 to 219
					// stay gem types.
					equipment._slot_list.Add((int)slots[j].n);
				}
			}
		}
		// The gear score is not saved, so it is rebuilt here from the loaded attributes and forge
		// level.
		GeneratorGs(equipment);
		return equipment;
	}

	/// <summary>
	/// Picks an icon name from the type and a level tier. The tier is one step per 10 levels,
	/// capped at 8: level 1 to 10 gives 0, level 25 gives 2, level 95 gives 8. Types not listed get
	/// an empty string.
	/// </summary>
	private string GetIconNameByType(Equipment.EquipmentType type, int equipmentLevel)
	{
		// Integer division truncates toward zero, so level 0 also gives tier 0.
		int tier = (equipmentLevel - 1) / 10;
		tier = Mathf.Min(8, tier);
		switch (type)
		{
		case Equipment.EquipmentType.Shield:
			return "Shield" + tier;
		case Equipment.EquipmentType.Head:
			return "Head" + tier;
		case Equipment.EquipmentType.Body:
			return "Body" + tier;
		case Equipment.EquipmentType.Foot:
			return "Foot" + tier;
		case Equipment.EquipmentType.Ring:
			return "Ring" + tier;
		case Equipment.EquipmentType.Neck:
			return "Neck" + tier;
		case Equipment.EquipmentType.Weapon_Staff:
			return "Weapon_Staff" + tier;
		case Equipment.EquipmentType.Weapon_Sword:
			return "Weapon_Sword" + tier;
		case Equipment.EquipmentType.Weapon_Bow:
			return "Weapon_Bow" + tier;
		case Equipment.EquipmentType.Weapon_Pike:
			return "Weapon_Pike" + tier;
		case Equipment.EquipmentType.Weapon_Gun:
			return "Weapon_Gun" + tier;
		// The two guard types return fixed names with no tier.
		case Equipment.EquipmentType.Guard_Weapon:
			return "ball_zhihui";
		case Equipment.EquipmentType.Guard_Misc:
			return "Guard_Misc";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Full random drop: the magic-find values only affect the star roll; type and quality are
	/// rolled independently.
	/// </summary>
	public Equipment Generator(int equipmentLevel, float enemyMf, float heroMf)
	{
		int star = GeneratorStar(equipmentLevel, enemyMf, heroMf);
		Equipment.EquipmentType type = GeneratorType();
		return GeneratorWithTypeStar(equipmentLevel, star, type);
	}

	/// <summary>
	/// Skips the magic-find star roll and uses the given star, with a random type; diamond only
	/// widens the quality bands.
	/// </summary>
	public Equipment GeneratorWithStar(int equipmentLevel, int star, bool diamond = false)
	{
		Equipment.EquipmentType type = GeneratorType();
		return GeneratorWithTypeStar(equipmentLevel, star, type, diamond);
	}

	/// <summary>
	/// Central builder for random items. The level is clamped to 1 through DataControl's
	/// _maxEquipLevel. Stars 6 and 7 hand off to fixed and set equipment, which may return null
	/// when the database has no match.
	/// </summary>
	public Equipment GeneratorWithTypeStar(int equipmentLevel, int star, Equipment.EquipmentType type, bool diamond = false)
	{
		equipmentLevel = Mathf.Min(DataControl.Instance._maxEquipLevel, Mathf.Max(1, equipmentLevel));
		if (star == 6)
		{
			return GeneratorFixedEquipment(equipmentLevel);
		}
		if (star == 7)
		{
			return GeneratorSetEquipment(equipmentLevel);
		}
		Equipment equipment = new Equipment();
		equipment._level = equipmentLevel;
		equipment._star = star;
		equipment._quality = GeneratorQuality(diamond);
		equipment._type = type;
		equipment._iconName = GetIconNameByType(equipment._type, equipment._level);
		// Every mandatory template that supports this type is added first, at forge level 0 since
		// a new item has not been forged.
		foreach (EquipmentAttTemplate equipmentAttTemplate in equipmentAttTemplateList)
		{
			if (equipmentAttTemplate.IsMandatoryAtt && equipmentAttTemplate.IsSupport(equipment._type))
			{
				EquipmentAtt equipmentAtt = equipmentAttTemplate.Generator(equipmentLevel, equipment._star, equipment._type, equipment._quality);
				equipmentAttTemplate.FillEquipmentAtt(equipmentAtt, GetForgeRatio(equipment._forgeLevel));
				equipment._equipmentAttList.Add(equipmentAtt);
			}
		}
		// Random attribute count by star: 1 star gets 0, 2 stars get 1, 3 stars get 2 or 3, 4
		// stars get 3 or 4, and 5 or more get 4 to 6, since Random.Range with ints excludes its
		// upper bound.
		int randomAttCount = equipment._star - 1;
		if (equipment._star == 3)
		{
			randomAttCount = UnityEngine.Random.Range(2, 4);
		}
		else if (equipment._star == 4)
		{
			randomAttCount = UnityEngine.Random.Range(3, 5);
		}
		else if (equipment._star >= 5)
		{
			randomAttCount = UnityEngine.Random.Range(4, 7);
		}
		for (int i = 0; i < randomAttCount; i++)
		{
			// Each call adds at most one attribute; when no template is eligible nothing is added,
			// so the final count can be lower.
			GeneratorEquipmentAtt(equipment, equipmentLevel);
		}
		// Orders attributes by ascending type so mandatory and random attributes end up mixed in
		// type order.
		equipment._equipmentAttList.Sort(delegate (EquipmentAtt c1, EquipmentAtt c2)
		{
			return (c1._type >= c2._type) ? 1 : (-1);
		});
		// Name, price, sockets and gear score are derived after the attribute list is complete;
		// GeneratorGs must run last since it reads every attribute.
		GeneratorDescName(equipment);
		GeneratorPrice(equipment);
		GeneratorSlot(equipment);
		GeneratorGs(equipment);
		equipment._isnew = true;
		return equipment;
	}

	private void GeneratorSlot(Equipment equipment)
	{
		// A 10 in 100 chance of one empty socket, stored as 0.
		if (UnityEngine.Random.Range(0, 100) < 10)
		{
			equipment._slot_list.Add(0);
		}
	}

	/// <summary>
	/// Price is the level-based gold value times the star count; for example 120 gold at 4 stars
	/// gives 480.
	/// </summary>
	private void GeneratorPrice(Equipment equipment)
	{
		equipment._price = Economicystem.GetEquipmentGold(equipment._level);
		equipment._price *= equipment._star;
	}

	/// <summary>
	/// Only Excellent and Ancient items get a localized prefix; every other quality returns an
	/// empty string.
	/// </summary>
	private string GetDescNamePrefix(Equipment equipment)
	{
		string result = string.Empty;
		if (equipment._quality == Equipment.EquipmentQuality.Excellent)
		{
			result = Localization.Get("equip_quality_excellent");
		}
		else if (equipment._quality == Equipment.EquipmentQuality.Ancient)
		{
			result = Localization.Get("equip_quality_ancient");
		}
		return result;
	}

	/// <summary>
	/// Chooses one name per 10-level band, clamped to the last name in the type's list; for example
	/// level 35 picks index 3, or the last name if the list is shorter.
	/// </summary>
	private void GeneratorDescName(Equipment equipment)
	{
		int level = equipment._level;
		int nameIndex = (level - 1) / 10;
		nameIndex = Mathf.Min(nameIndex, _equipmentNames[equipment._type].Length - 1);
		if (nameIndex < _equipmentNames[equipment._type].Length)
		{
			equipment._descname = GetDescNamePrefix(equipment) + _equipmentNames[equipment._type][nameIndex];
		}
	}

	/// <summary>
	/// True only for templates that may not repeat and whose type the item already has; repeatable
	/// templates are never blocked.
	/// </summary>
	private bool IsRepeat(Equipment equipment, EquipmentAttTemplate attTemplate)
	{
		if (!attTemplate.CanRepeat)
		{
			foreach (EquipmentAtt equipmentAtt in equipment._equipmentAttList)
			{
				if (attTemplate.Type == equipmentAtt._type)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rolls one random attribute by weight among templates that are not mandatory, support the
	/// item type and level, and are not blocked by IsRepeat.
	/// </summary>
	private void GeneratorEquipmentAtt(Equipment equipment, int equipmentLevel)
	{
		float totalWeight = 0f;
		// The filter here must match the one in the selection loop below, or the normalised sum
		// would not end at 1.
		foreach (EquipmentAttTemplate equipmentAttTemplate in equipmentAttTemplateList)
		{
			if (!equipmentAttTemplate.IsMandatoryAtt && equipmentAttTemplate.IsSupport(equipment._type) && equipmentAttTemplate.IsSupportLevel(equipmentLevel) && !IsRepeat(equipment, equipmentAttTemplate))
			{
				totalWeight += equipmentAttTemplate.Weight;
			}
		}
		// Example: two eligible templates with weights 3 and 1 give steps of 0.75 and 1.0, so a
		// roll of 0.8 picks the second.
		float roll = UnityEngine.Random.Range(0f, 1f);
		float cumulative = 0f;
		for (int i = 0; i < equipmentAttTemplateList.Count; i++)
		{
			EquipmentAttTemplate candidate = equipmentAttTemplateList[i];
			if (!candidate.IsMandatoryAtt && candidate.IsSupport(equipment._type) && candidate.IsSupportLevel(equipmentLevel) && !IsRepeat(equipment, candidate))
			{
				// The weights are normalised by the total of eligible templates, so the running
				// sum reaches 1 on the last eligible one. If nothing is eligible, totalWeight stays 0, the
				// sum becomes NaN or infinity, and no attribute is added.
				cumulative += candidate.Weight / totalWeight;
				if (roll <= cumulative)
				{
					EquipmentAtt equipmentAtt = candidate.Generator(equipmentLevel, equipment._star, equipment._type, equipment._quality);
					candidate.FillEquipmentAtt(equipmentAtt, GetForgeRatio(equipment._forgeLevel));
					equipment._equipmentAttList.Add(equipmentAtt);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sums each attribute's score from its template at the item's level, then scales by forge
	/// level: forge 5 multiplies by 1.5 and forge 10 by 2. Attributes without a template add
	/// nothing.
	/// </summary>
	private void GeneratorGs(Equipment equipment)
	{
		float gearScore = 0f;
		for (int i = 0; i < equipment._equipmentAttList.Count; i++)
		{
			EquipmentAtt att = equipment._equipmentAttList[i];
			EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(att._type);
			if (equipmentAttTemplate != null)
			{
				gearScore += equipmentAttTemplate.GetGs(att, equipment._level);
			}
		}
		gearScore *= 1f + equipment._forgeLevel / 10f;
		// Rounded to the nearest whole number before being stored.
		equipment._gs = (int)Mathf.Round(gearScore);
	}

	/// <summary>
	/// Rolls the quality tier. Outside the two listed DataControl.GetZhoumu values the bands are 0
	/// for Ancient and 10 for Excellent.
	/// </summary>
	private Equipment.EquipmentQuality GeneratorQuality(bool diamond = false)
	{
		Equipment.EquipmentQuality result = Equipment.EquipmentQuality.Normal;
		// Roll 0–99. ancientBand is the Ancient band and excellentBand the Excellent band above it, and both widen
		// with the playthrough count. Example: playthrough 2 with diamond gives Ancient < 40 and
		// Excellent < 100.
		int roll = UnityEngine.Random.Range(0, 100);
		int ancientBand = 0;
		int excellentBand = 10;
		int zhoumu = DataControl.Instance.GetZhoumu();
		// Example: GetZhoumu of 1 without diamond gives Ancient only on a roll of 0 and Excellent
		// on rolls 1 to 15.
		if (zhoumu == 1)
		{
			ancientBand = 1;
			excellentBand = 15;
		}
		else if (zhoumu == 2)
		{
			ancientBand = 5;
			excellentBand = 20;
		}
		if (diamond || TestBed.Instance._debug_test_all_skill)
		{
			ancientBand *= 8;
			excellentBand *= 3;
		}
		// With this TestBed flag set the Ancient band covers every roll, so the result is always
		// Ancient.
		if (TestBed.Instance._debug_test_all_skill)
		{
			ancientBand = 100;
		}
		if (roll < ancientBand)
		{
			result = Equipment.EquipmentQuality.Ancient;
		}
		else if (roll < excellentBand + ancientBand)
		{
			result = Equipment.EquipmentQuality.Excellent;
		}
		else
		{
			result = Equipment.EquipmentQuality.Normal;
		}
		return result;
	}

	/// <summary>
	/// Weighted roll for a gamble star from 3 to 7, one weight per star in order. True selects the
	/// first table, which totals 181; the second table totals 150 and mostly yields 5 to 7.
	/// </summary>
	public int GeneratorGambleStar(bool gold_or_diamond = false)
	{
		float[] goldWeights = new float[5]
		{
			100f,
			50f,
			20f,
			10f,
			1f
		};
		float[] diamondWeights = new float[5]
		{
			0f,
			0f,
			120f,
			20f,
			10f
		};
		float[] weights = null;
		if (gold_or_diamond)
		{
			weights = goldWeights;
		}
		else
		{
			weights = diamondWeights;
		}
		float totalWeight = 0f;
		for (int i = 0; i < weights.Length; i++)
		{
			totalWeight += weights[i];
		}
		// The roll reaches one past the total; a value past the last cumulative step falls through
		// to the star 3 return.
		float roll = UnityEngine.Random.Range(0f, totalWeight + 1f);
		float cumulative = 0f;
		for (int j = 0; j < weights.Length; j++)
		{
			cumulative += weights[j];
			if (roll <= cumulative)
			{
				// Example with the first table: cumulative steps are 100, 150, 170, 180 and 181,
				// so a roll of 160 returns star 5.
				return j + 3;
			}
		}
		return 3;
	}

	/// <summary>
	/// Weighted star roll from 1 to 7. Each weight is shifted by a magic-find offset: heroMf scaled
	/// down by item level, plus enemyMf. Example: heroMf 100 at level 10 adds 1000 / 27, about 37,
	/// to every weight.
	/// </summary>
	private int GeneratorStar(int equipmentLevel, float enemyMf, float heroMf)
	{
		float[] weights = new float[7] { 60f, 20f, 1f, -9f, -19f, -29f, -49f };
		float mfOffset = heroMf * 10f / (equipmentLevel * 1.7f + 10f) + enemyMf;
		float totalWeight = 0f;
		for (int i = 0; i < weights.Length; i++)
		{
			// Only weights that end up positive count toward the total. With an offset of 0 the
			// total is 81, and rolls up to 60, 80 and 81 give stars 1, 2 and 3.
			if (weights[i] + mfOffset > 0f)
			{
				totalWeight += weights[i] + mfOffset;
			}
		}
		float roll = UnityEngine.Random.Range(0f, totalWeight);
		float cumulative = 0f;
		for (int j = 0; j < weights.Length; j++)
		{
			cumulative += weights[j] + mfOffset;
			if (roll <= cumulative)
			{
				return j + 1;
			}
		}
		return 1;
	}

	/// <summary>
	/// Weighted roll over 13 slots whose result is a bit flag, 1 shifted left by the slot index;
	/// the last three slots weigh 0 and are never chosen. Example: total 87, roll 0.3 passes steps
	/// 0.115 and 0.230 and stops at 0.345, giving flag 4.
	/// </summary>
	public Equipment.EquipmentType GeneratorType()
	{
		float[] weights = new float[13]
		{
			10f,
			10f,
			10f,
			10f,
			8f,
			6f,
			15f,
			8f,
			4f,
			6f,
			0f,
			0f,
			0f
		};
		float totalWeight = 0f;
		for (int i = 0; i < weights.Length; i++)
		{
			totalWeight += weights[i];
		}
		float roll = UnityEngine.Random.Range(0f, 1f);
		float cumulative = 0f;
		int typeFlag = 0;
		for (int j = 0; j < weights.Length; j++)
		{
			cumulative += weights[j] / totalWeight;
			if (roll <= cumulative)
			{
				typeFlag = 1 << j;
				break;
			}
		}
		// If no step is reached, the flag stays 0 and is cast as is.
		return (Equipment.EquipmentType)typeFlag;
	}

	/// <summary>
	/// Set variant of the database lookup: it passes true as the second FindByLevel argument and
	/// returns null when no entry is found.
	/// </summary>
	public Equipment GeneratorSetEquipment(int equipmentLevel, bool diamond = false)
	{
		GameObject fixedEquipmentObj = FixedEquipmentDB.Instance.FindByLevel(equipmentLevel, true, false);
		if (fixedEquipmentObj != null)
		{
			Equipment equipment = GeneratorFixedEquipment(fixedEquipmentObj, equipmentLevel, GeneratorQuality(diamond));
			return equipment;
		}
		return null;
	}

	/// <summary>
	/// Like GeneratorSetEquipment but passes false as the second FindByLevel argument; returns null
	/// when nothing matches.
	/// </summary>
	public Equipment GeneratorFixedEquipment(int equipmentLevel, bool diamond = false)
	{
		GameObject fixedEquipmentObj = FixedEquipmentDB.Instance.FindByLevel(equipmentLevel, false, false);
		if (fixedEquipmentObj != null)
		{
			Equipment equipment = GeneratorFixedEquipment(fixedEquipmentObj, equipmentLevel, GeneratorQuality(diamond));
			return equipment;
		}
		return null;
	}

	/// <summary>
	/// Builds an item from a database entry. Listed attributes come first, then random ones, then
	/// missing mandatory ones, sorted by type, with set bonuses appended after the sort. The
	/// entry's attribute and set types must all have templates, since the lookup result is used
	/// without a null check.
	/// </summary>
	public Equipment GeneratorFixedEquipment(GameObject fixedEquipmentObj, int maxLevel, Equipment.EquipmentQuality quality, int defaultStar = 6)
	{
		FixedEquipment fixedEquipment = fixedEquipmentObj.GetComponent<FixedEquipment>();
		Equipment equipment = new Equipment();
		// A drop level at or above the cap is used as is. Otherwise the level is random from
		// max(cap − 10, drop level) to the cap inclusive; drop level 30 with cap 50 gives 40 to
		// 50.
		if (fixedEquipment._dropLevel >= maxLevel)
		{
			equipment._level = fixedEquipment._dropLevel;
		}
		else
		{
			equipment._level = UnityEngine.Random.Range(Mathf.Max(maxLevel - 10, fixedEquipment._dropLevel), maxLevel + 1);
		}
		// This TestBed flag pins the level to the cap and the forge level to 9, so the attributes
		// below are filled at ratio 1.81.
		if (TestBed.Instance._debug_test_all_skill)
		{
			equipment._level = maxLevel;
			equipment._forgeLevel = 9;
		}
		equipment._quality = quality;
		equipment._star = defaultStar;
		equipment._type = fixedEquipment._type;
		if (string.IsNullOrEmpty(fixedEquipment._icon))
		{
			equipment._iconName = GetIconNameByType(equipment._type, equipment._level);
		}
		else
		{
			equipment._iconName = fixedEquipment._icon;
		}
		FixedEquipmentAtt[] fixedAtts = fixedEquipmentObj.GetComponentsInChildren<FixedEquipmentAtt>(true);
		for (int i = 0; i < fixedAtts.Length; i++)
		{
			for (int j = 0; j < fixedAtts[i]._repeatCount; j++)
			{
				EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(fixedAtts[i]._type);
				EquipmentAtt equipmentAtt = null;
				// A positive preset value is used directly; zero or less means the template rolls
				// a value for this level, star, type and quality.
				if (fixedAtts[i]._value > 0f)
				{
					equipmentAtt = new EquipmentAtt();
					equipmentAtt._type = fixedAtts[i]._type;
					equipmentAtt._value = fixedAtts[i]._value;
				}
				else
				{
					equipmentAtt = equipmentAttTemplate.Generator(equipment._level, equipment._star, equipment._type, equipment._quality);
				}
				equipmentAttTemplate.FillEquipmentAtt(equipmentAtt, GetForgeRatio(equipment._forgeLevel));
				equipment._equipmentAttList.Add(equipmentAtt);
			}
		}
		for (int k = 0; k < fixedEquipment._randomAttrCount; k++)
		{
			GeneratorEquipmentAtt(equipment, equipment._level);
		}
		// Mandatory attributes are added only when the listed attributes did not already supply a
		// non-repeatable one of the same type.
		foreach (EquipmentAttTemplate mandatoryAttTemplate in equipmentAttTemplateList)
		{
			if (mandatoryAttTemplate.IsMandatoryAtt && mandatoryAttTemplate.IsSupport(equipment._type) && !IsRepeat(equipment, mandatoryAttTemplate))
			{
				EquipmentAtt mandatoryAtt = mandatoryAttTemplate.Generator(equipment._level, equipment._star, equipment._type, equipment._quality);
				mandatoryAttTemplate.FillEquipmentAtt(mandatoryAtt, GetForgeRatio(equipment._forgeLevel));
				equipment._equipmentAttList.Add(mandatoryAtt);
			}
		}
		equipment._equipmentAttList.Sort(delegate (EquipmentAtt c1, EquipmentAtt c2)
		{
			return (c1._type >= c2._type) ? 1 : (-1);
		});
		// Set bonuses keep their required piece count, which marks them for the set pass in
		// CalculationBasicAttribute. The Set style is assigned even if the set entry is missing,
		// but _setId stays unset in that case.
		if (fixedEquipment._setId > 0)
		{
			equipment._style = Equipment.EquipmentStyle.Set;
			GameObject setObj = FixedEquipmentDB.Instance.FindBySetId(fixedEquipment._setId);
			if (setObj != null)
			{
				equipment._setId = fixedEquipment._setId;
				SetEquipmentAtt[] setAtts = setObj.GetComponentsInChildren<SetEquipmentAtt>(true);
				for (int l = 0; l < setAtts.Length; l++)
				{
					EquipmentAttTemplate setAttTemplate = FindEquipmentAttTemplate(setAtts[l]._type);
					EquipmentAtt setAtt = null;
					if (setAtts[l]._value > 0f)
					{
						setAtt = new EquipmentAtt();
						setAtt._type = setAtts[l]._type;
						setAtt._value = setAtts[l]._value;
					}
					else
					{
						setAtt = setAttTemplate.Generator(equipment._level, equipment._star, equipment._type, equipment._quality);
					}
					setAttTemplate.FillEquipmentAtt(setAtt, GetForgeRatio(equipment._forgeLevel));
					setAtt._requireCount = setAtts[l]._requireCount;
					equipment._equipmentAttList.Add(setAtt);
				}
			}
		}
		else
		{
			equipment._style = Equipment.EquipmentStyle.Unique;
		}
		equipment._descname = GetDescNamePrefix(equipment) + fixedEquipment.GetDescName();
		// A price of 0 in the entry means the level times star formula is used.
		if (fixedEquipment._price == 0)
		{
			GeneratorPrice(equipment);
		}
		else
		{
			equipment._price = fixedEquipment._price;
		}
		GeneratorSlot(equipment);
		GeneratorGs(equipment);
		return equipment;
	}

	/// <summary>
	/// Same as the level-based lookups but by database id, with the level clamped to 1 through
	/// _maxEquipLevel first.
	/// </summary>
	public Equipment GeneratorFixedEquipmentById(int id, int equipmentLevel, bool diamond = false)
	{
		equipmentLevel = Mathf.Min(DataControl.Instance._maxEquipLevel, Mathf.Max(1, equipmentLevel));
		GameObject fixedEquipmentObj = FixedEquipmentDB.Instance.FindById(id);
		if (fixedEquipmentObj != null)
		{
			Equipment equipment = GeneratorFixedEquipment(fixedEquipmentObj, equipmentLevel, GeneratorQuality(diamond));
			return equipment;
		}
		return null;
	}

	/// <summary>
	/// Builds a gem's description for an item type at ratio 1, so no forge scaling appears; the
	/// fixed fallback string is returned when no attribute or template exists.
	/// </summary>
	public string GetGemEffect(Equipment.EquipmentType type, ConsumeItem.ConsumeItemType gemtype)
	{
		EquipmentAtt gemAtt = Equipment.GetGemAtt(type, gemtype);
		if (gemAtt != null)
		{
			EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(gemAtt._type);
			if (equipmentAttTemplate != null)
			{
				equipmentAttTemplate.FillEquipmentAtt(gemAtt, 1f);
				return gemAtt._attFullDesc;
			}
		}
		return "未知";
	}

	/// <summary>
	/// Raises the forge level by one up to 10 and locks the item. Only mandatory attributes are
	/// refilled at the new ratio; random and set attributes keep the values they had. The gear
	/// score is not recomputed here.
	/// </summary>
	public void Forge(Equipment equipment)
	{
		if (equipment != null && equipment._forgeLevel < 10)
		{
			equipment._forgeLevel++;
			equipment._locked = true;
			for (int i = 0; i < equipment._equipmentAttList.Count; i++)
			{
				EquipmentAtt equipmentAtt = equipment._equipmentAttList[i];
				if (equipmentAtt != null)
				{
					EquipmentAttTemplate equipmentAttTemplate = FindEquipmentAttTemplate(equipmentAtt._type);
					if (equipmentAttTemplate != null && equipmentAttTemplate.IsMandatoryAtt)
					{
						equipmentAttTemplate.FillEquipmentAtt(equipmentAtt, GetForgeRatio(equipment._forgeLevel));
					}
				}
			}
		}
	}

	/// <summary>
	/// Levels outside 0 to 10 give a neutral ratio of 1 rather than an error.
	/// </summary>
	public float GetForgeRatio(int forgeLevel)
	{
		if (forgeLevel >= 0 && forgeLevel < c_forgeRatio.Length)
		{
			return 1f + c_forgeRatio[forgeLevel];
		}
		return 1f;
	}

	/// <summary>
	/// Debug helper that logs one fixed item generated at level 50.
	/// </summary>
	public void Test()
	{
		Debug.Log("测试装备生成");
		Equipment equipment = GeneratorFixedEquipment(50);
		printequip(equipment);
	}

	/// <summary>
	/// Debug helper that logs count items; star 20 is not 6 or 7, so every item takes the normal
	/// path with 4 to 6 random attributes. The mf argument only appears in the header text.
	/// </summary>
	private void test(int count, int level, int mf)
	{
		string output = "装备等级: " + level + "  mf值: " + mf + "  生成个数: " + count + "\n\n";
		for (int i = 0; i < count; i++)
		{
			Equipment equipment = GeneratorWithStar(level, 20, false);
			string entry = "装备星级： " + equipment._star;
			entry = entry + "  \t装备名称： " + equipment._descname;
			entry += "  \n装备属性：\n";
			for (int j = 0; j < equipment._equipmentAttList.Count; j++)
			{
				EquipmentAtt equipmentAtt = equipment._equipmentAttList[j];
				entry += equipmentAtt._attFullDesc;
				entry += "\n";
			}
			output = output + entry + "\n\n";
		}
		Debug.Log(output);
	}

	/// <summary>
	/// Logs star, quality, level, name and each attribute's full description for one item.
	/// </summary>
	private void printequip(Equipment equipment)
	{
		string output = string.Empty;
		string entry = "装备星级： " + equipment._star;
		entry = entry + "  \t装备质量： " + equipment._quality;
		entry = entry + "  \t装备等级： " + equipment._level;
		entry = entry + "  \t装备名称： " + equipment._descname;
		entry += "  \n装备属性：\n";
		for (int i = 0; i < equipment._equipmentAttList.Count; i++)
		{
			EquipmentAtt equipmentAtt = equipment._equipmentAttList[i];
			entry += equipmentAtt._attFullDesc;
			entry += "\n";
		}
		output = output + entry + "\n\n";
		Debug.Log(output);
	}
}
