using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A spirit: star 1 to 5, level and exp, and star+1 skills. Its kind (the skill it is born with)
/// names it: Localization "pet_name_&lt;kind&gt;" / "pet_desc_&lt;kind&gt;", icon "Pet/Pet_&lt;kind&gt;".
/// Skills take the pet's star (PetSkill caps it at 3; only StarUpSkill gives 4) and a level of
/// 1 + Level/10, so they grow every ten levels.
/// </summary>
public class Pet : ItemBase
{
	static int MAX_STAR = 5;

	public string _detailDesc = string.Empty;

	private PetSkill.SkillType _kind;
	private int _level = 1;
	private int _exp;
	private Dictionary<PetSkill.SkillType, PetSkill> _skills = new Dictionary<PetSkill.SkillType, PetSkill>();

	public int Star { get; private set; }

	public int Level
	{
		get { return _level; }
		set
		{
			_level = value;
			RefreshSkills();
		}
	}

	/// <summary>
	/// Exp gathered inside the current level.
	/// </summary>
	public int Exp
	{
		get { return _exp; }
	}

	/// <summary>
	/// 20, 30, 40, 50, 60 for stars 1 to 5 (SinglePetControl: 50 at 4 stars, 60 at 5).
	/// </summary>
	public int GetMaxLevel()
	{
		return (Star + 1) * 10;
	}

	public int LevelUpExp()
	{
		return Economicystem.GetPetLevelUpExp(Level, Star);
	}

	/// <summary>
	/// Returns true when the level changed. At the level cap no exp is kept.
	/// </summary>
	public bool AddExp(int exp)
	{
		bool changed = false;
		_exp += exp;
		while(_level < GetMaxLevel() && _exp >= LevelUpExp())
		{
			_exp -= LevelUpExp();
			_level++;
			changed = true;
		}
		if(_level >= GetMaxLevel())
		{
			_exp = 0;
		}
		if(changed)
		{
			RefreshSkills();
		}
		return changed;
	}

	public Dictionary<PetSkill.SkillType, PetSkill> GetSkills()
	{
		return _skills;
	}

	public float GetSkillCurrentValue(PetSkill.SkillType type)
	{
		if(_skills.ContainsKey(type))
		{
			return _skills[type].GetCurrentValue();
		}
		return 0f;
	}

	static int GetSkillCount(int star)
	{
		return star + 1;
	}

	PetSkill AddSkill(PetSkill.SkillType type, int star)
	{
		PetSkill skill = new PetSkill();
		skill.Type = type;
		skill.ForceSetStar(Mathf.Clamp(star, 1, 4));
		_skills[type] = skill;
		SetupSkill(skill);
		return skill;
	}

	void SetupSkill(PetSkill skill)
	{
		skill.Level = 1 + _level / 10;
		skill.Setup();
	}

	void RefreshSkills()
	{
		foreach(PetSkill skill in _skills.Values)
		{
			SetupSkill(skill);
		}
	}

	static PetSkill.SkillType RandomSkillType()
	{
		return (PetSkill.SkillType)Random.Range(0, (int)PetSkill.SkillType.RaoLuan + 1);
	}

	// Fills the pet up to its skill count with skills it does not have yet.
	void FillRandomSkills()
	{
		while(_skills.Count < GetSkillCount(Star))
		{
			PetSkill.SkillType type = RandomSkillType();
			if(!_skills.ContainsKey(type))
			{
				AddSkill(type, Mathf.Min(3, Star));
			}
		}
	}

	/// <summary>
	/// Merge result: the skills both parents share are kept, the rest are drawn from the pool
	/// (each at most once), and if the pool runs short new random skills fill the set.
	/// </summary>
	public void SetFixSkill(List<PetSkill> fixSkills, List<PetSkill> randomPool, int star)
	{
		Star = Mathf.Clamp(star, 1, MAX_STAR);
		int count = GetSkillCount(Star);
		_skills.Clear();
		foreach(PetSkill skill in fixSkills)
		{
			if(_skills.Count >= count)
				break;
			AddSkill(skill.Type, Mathf.Min(3, Star));
		}
		List<PetSkill> pool = new List<PetSkill>(randomPool);
		while(_skills.Count < count && pool.Count > 0)
		{
			int i = Random.Range(0, pool.Count);
			if(!_skills.ContainsKey(pool[i].Type))
			{
				AddSkill(pool[i].Type, Mathf.Min(3, Star));
			}
			pool.RemoveAt(i);
		}
		FillRandomSkills();
		// The pet is named after a skill it has.
		if(!_skills.ContainsKey(_kind))
		{
			foreach(PetSkill.SkillType type in _skills.Keys)
			{
				SetKind(type);
				break;
			}
		}
	}

	/// <summary>
	/// The new skill takes the old one's star. Returns null when the pet lacks oldType or already
	/// has newType.
	/// </summary>
	public PetSkill ReplaceSkill(PetSkill.SkillType oldType, PetSkill.SkillType newType)
	{
		if(!_skills.ContainsKey(oldType) || _skills.ContainsKey(newType))
			return null;
		int star = _skills[oldType].Star;
		_skills.Remove(oldType);
		return AddSkill(newType, star);
	}

	/// <summary>
	/// Raises one skill a star, up to 4.
	/// </summary>
	public PetSkill StarUpSkill(PetSkill.SkillType type)
	{
		if(!_skills.ContainsKey(type))
			return null;
		PetSkill skill = _skills[type];
		skill.ForceSetStar(Mathf.Min(4, skill.Star + 1));
		SetupSkill(skill);
		return skill;
	}

	void SetKind(PetSkill.SkillType kind)
	{
		_kind = kind;
		_descname = Localization.Get("pet_name_" + kind);
		_detailDesc = Localization.Get("pet_desc_" + kind);
		_iconName = "Pet_" + kind;
	}

	static Pet GeneratePet(int star, PetSkill.SkillType kind)
	{
		Pet pet = new Pet();
		pet.Star = Mathf.Clamp(star, 1, MAX_STAR);
		pet.SetKind(kind);
		pet.AddSkill(kind, Mathf.Min(3, pet.Star));
		pet.FillRandomSkills();
		pet._isnew = true;
		return pet;
	}

	public static Pet GeneratePet(int star)
	{
		return GeneratePet(star, RandomSkillType());
	}

	/// <summary>
	/// Debug: one pet of each kind, so every skill appears.
	/// </summary>
	public static List<Pet> TestGenerateAllSkillPet(int star)
	{
		List<Pet> pets = new List<Pet>();
		for(int i = 0; i <= (int)PetSkill.SkillType.RaoLuan; i++)
		{
			pets.Add(GeneratePet(star, (PetSkill.SkillType)i));
		}
		return pets;
	}

	public static JSONObject SavePet(Pet pet)
	{
		JSONObject json = new JSONObject();
		json.AddField("kind", (int)pet._kind);
		json.AddField("star", pet.Star);
		json.AddField("level", pet._level);
		json.AddField("exp", pet._exp);
		json.AddField("locked", pet._locked ? 1 : 0);
		JSONObject skills = new JSONObject(JSONObject.Type.ARRAY);
		foreach(PetSkill skill in pet._skills.Values)
		{
			JSONObject skillJson = new JSONObject();
			skillJson.AddField("type", (int)skill.Type);
			skillJson.AddField("star", skill.Star);
			skills.Add(skillJson);
		}
		json.AddField("skills", skills);
		return json;
	}

	public static Pet LoadPet(JSONObject json)
	{
		Pet pet = new Pet();
		pet.Star = json.HasField("star") ? Mathf.Clamp((int)json["star"].n, 1, MAX_STAR) : 1;
		pet.SetKind(json.HasField("kind") ? (PetSkill.SkillType)(int)json["kind"].n : PetSkill.SkillType.XunBao);
		if(json.HasField("level"))
		{
			pet._level = (int)json["level"].n;
		}
		if(json.HasField("exp"))
		{
			pet._exp = (int)json["exp"].n;
		}
		if(json.HasField("locked"))
		{
			pet._locked = (int)json["locked"].n == 1;
		}
		if(json.HasField("skills"))
		{
			JSONObject skills = json["skills"];
			for(int i = 0; i < skills.Count; i++)
			{
				pet.AddSkill((PetSkill.SkillType)(int)skills[i]["type"].n, (int)skills[i]["star"].n);
			}
		}
		return pet;
	}
}
