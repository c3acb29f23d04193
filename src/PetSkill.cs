/*
 * Describes one pet skill: its type, star rating, level, and a per-type base value from which the
 * displayed strength and text are built. Setup reads Type and Star to fill Value, the localized
 * name, the icon resource name and a description string, so Type, Star and Level must be set
 * before it is called. Describe embeds Value * Level as it stands at that call and is not
 * refreshed afterwards. The Star setter caps what it stores, and ForceSetStar is the only path
 * past 3.
 */
using UnityEngine;

public class PetSkill{
	/// <summary>
	/// Each of the 33 members has its own case in Setup; a value cast from outside the enum falls
	/// to the default branch and leaves Value, names and Describe as they were.
	/// </summary>
	public enum SkillType{
		XunBao,
		DianHou,
		ZiYang,
		XueShi,
		ChuZhi,
		FuHuo,
		BaoHu,
		ShengJi,
		HuoLi,
		FenNu,
		TiaoYue,
		TanSuo,
		XianJi,
		TongLing,
		CuiMian,
		MiShi,
		Buji,
		TiBu,
		KanJia,
		TaiJia,
		HuanMan,
		YaZhi,
		ShouCai,
		HaoZhan,
		FangBei,
		QinHe,
		FuChou,
		ChongCi,
		SouGua,
		YinBao,
		DuanZao,
		QiXi,
		RaoLuan

	}
	
	//Skill Type
	public SkillType Type{get;set;}

	//Skill star
	private int _star = 1;
	/// <summary>
	/// Reads and writes are capped differently: the setter stores at most 3, while the getter
	/// reports at most 4, so a star above 3 can only come from ForceSetStar. Setting 5 stores 3;
	/// ForceSetStar(5) stores 5 and Star then reads 4. No lower bound is applied.
	/// </summary>
	public int Star{
		get{
			return Mathf.Min(4, _star);
		}
		set{
			_star = Mathf.Min(3, value);
		}
	}

	//由于要超过3星，所以需要设置一个强制
	public void ForceSetStar(int star){
		// Writes the raw star without the cap of 3; the Star getter still limits what is read back
		// to 4.
		_star = star;
	}

	//Skill value
	public float Value{get;set;}

	//Skill level
	private int _level;
	public int Level{
		get{return _level;}
		set{_level = value;}
	}
	
	//Skill icon name
	public string IconName{get;set;}
	
	//SkillName
	public string SkillName{get;set;}
	
	//Skill describe
	public string Describe{get;set;}

	//Get value
	public float GetCurrentValue(){
		// Total strength is the per-level value times Level, so Level 0 gives 0 whatever the star.
		// Example: TanSuo at star 2 has Value 150, and at Level 3 this returns 450.
		return Value * Level;
	}
	
	//Setup
	public void Setup(){
		// Colour tags placed around the number in Describe: color_guan opens the highlighted part
		// and color_normal1 switches back before the unit suffix.
		string color_guan 	 = "[00FF00FF]";
		string color_normal1 = "[FFFFFFFF]";

		// Every case follows the same pattern: a linear formula in Star for Value, then name and
		// description keys built from the enum name, then the description formatted with the
		// current total. Value must be set before Describe because GetCurrentValue reads it.
		switch(Type){
		case SkillType.XunBao: 
			// Star 3 gives Value 6; the total is followed by the localized point unit rather than
			// a percent sign.
			Value 		= Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_XunBao");
			IconName 	= "PetSkill_XunBao";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_XunBao"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + Localization.Get("common_point"));
			break;
		case SkillType.DianHou:
			// Offset formula: star 1 gives 4, star 3 gives 10, and star 4, reachable only via
			// ForceSetStar, gives 13.
			Value 		= 1 + Star * 3;
			SkillName 	= Localization.Get("pet_skill_name_DianHou");
			IconName 	= "PetSkill_DianHou";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_DianHou"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.ZiYang:
			Value 		= 5 + Star * 5;
			SkillName 	= Localization.Get("pet_skill_name_ZiYang");
			IconName 	= "PetSkill_ZiYang";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_ZiYang"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.XueShi:
			Value 		= Star * 1;
			SkillName 	= Localization.Get("pet_skill_name_XueShi");
			IconName 	= "PetSkill_XueShi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_XueShi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.ChuZhi:
			Value 		= Star * 1;
			SkillName 	= Localization.Get("pet_skill_name_ChuZhi");
			IconName 	= "PetSkill_ChuZhi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_ChuZhi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.FuHuo:
			Value 		= 2 + Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_FuHuo");
			IconName 	= "PetSkill_FuHuo";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_FuHuo"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.BaoHu:
			// Half a unit per star: star 3 gives 1.5, so Level 2 displays a total of 3 through
			// ToString1.
			Value 		= Star * 0.5f;
			SkillName 	= Localization.Get("pet_skill_name_BaoHu");
			IconName 	= "PetSkill_BaoHu";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_BaoHu"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.ShengJi:
			Value 		= Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_ShengJi");
			IconName 	= "PetSkill_ShengJi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_ShengJi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.HuoLi:
			Value 		= Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_HuoLi");
			IconName 	= "PetSkill_HuoLi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_HuoLi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.FenNu:
			Value 		= Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_FenNu");
			IconName 	= "PetSkill_FenNu";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_FenNu"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.TiaoYue:
			Value 		= Star * 3;
			SkillName 	= Localization.Get("pet_skill_name_TiaoYue");
			IconName 	= "PetSkill_TiaoYue";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_TiaoYue"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.TanSuo:
			// The largest scale in the table: star 1 gives 100 and star 3 gives 200; like XunBao
			// it is followed by the point unit.
			Value		= 50 + Star * 50;
			SkillName 	= Localization.Get("pet_skill_name_TanSuo");
			IconName 	= "PetSkill_TanSuo";
			Describe	= string.Format(Localization.Get("pet_skill_desc_TanSuo"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + Localization.Get("common_point"));
			break;
		case SkillType.XianJi:
			Value 		= Star * 1;
			SkillName 	= Localization.Get("pet_skill_name_XianJi");
			IconName 	= "PetSkill_XianJi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_XianJi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.TongLing:
			Value 		= Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_TongLing");
			IconName 	= "PetSkill_TongLing";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_TongLing"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.CuiMian:
			// Star 3 gives about 0.9 per level; because this is float arithmetic, the stored value
			// can differ slightly from 0.9 before formatting.
			Value 		= Star * 0.3f;
			SkillName 	= Localization.Get("pet_skill_name_CuiMian");
			IconName 	= "PetSkill_CuiMian";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_CuiMian"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.MiShi:
			Value 		= Star * 0.4f;
			SkillName 	= Localization.Get("pet_skill_name_MiShi");
			IconName 	= "PetSkill_MiShi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_MiShi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.Buji:
			Value 		= Star * 0.3f;
			SkillName 	= Localization.Get("pet_skill_name_Buji");
			IconName 	= "PetSkill_BuJi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_Buji"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.TiBu:
			Value 		= 4 + Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_TiBu");
			IconName 	= "PetSkill_TiBu";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_TiBu"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.KanJia:
			Value 		= Star * 1;
			SkillName	= Localization.Get("pet_skill_name_KanJia");
			IconName 	= "PetSkill_KanJia";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_KanJia"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.TaiJia:
			Value 		= Star * 1;
			SkillName	= Localization.Get("pet_skill_name_TaiJia");
			IconName 	= "PetSkill_TaiJia";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_TaiJia"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.HuanMan:
			Value 		= Star * 0.5f;
			SkillName	= Localization.Get("pet_skill_name_HuanMan");
			IconName 	= "PetSkill_HuanMan";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_HuanMan"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.YaZhi:
			// Star 1 gives 8 and star 3 gives 10: the fixed 7 dominates, so each star adds only
			// one.
			Value 		= 7 + Star * 1;
			SkillName 	= Localization.Get("pet_skill_name_YaZhi");
			IconName 	= "PetSkill_YaZhi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_YaZhi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.ShouCai:
			Value 		= 2 + Star * 2;
			SkillName 	= Localization.Get("pet_skill_name_ShouCai");
			IconName	= "PetSkill_ShouCai";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_ShouCai"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.HaoZhan:
			// Star 2 gives 24. This type, FangBei, QinHe and ChongCi format the number with no
			// unit suffix, leaving any unit to the localized text.
			Value		= 12 + Star * 6;
			SkillName 	= Localization.Get("pet_skill_name_HaoZhan");
			IconName 	= "PetSkill_HaoZhan";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_HaoZhan"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1);
			break;
		case SkillType.FangBei:
			Value		= 12 + Star * 6;
			SkillName 	= Localization.Get("pet_skill_name_FangBei");
			IconName 	= "PetSkill_FangBei";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_FangBei"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1);
			break;
		case SkillType.QinHe:
			Value 		= Star * 1;
			SkillName 	= Localization.Get("pet_skill_name_QinHe");
			IconName 	= "PetSkill_QinHe";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_QinHe"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1);
			break;
		case SkillType.FuChou:
			Value 		= 1 + Star * 3;
			SkillName 	= Localization.Get("pet_skill_name_FuChou");
			IconName 	= "PetSkill_FuChou";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_FuChou"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.ChongCi:
			Value 		= 12 + Star * 6;
			SkillName 	= Localization.Get("pet_skill_name_ChongCi");
			IconName 	= "PetSkill_ChongCi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_ChongCi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1);
			break;
		case SkillType.SouGua:
			Value 		= Star * 1;
			SkillName 	= Localization.Get("pet_skill_name_SouGua");
			IconName 	= "PetSkill_SouGua";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_SouGua"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.YinBao:
			// Star 2 gives 0.5 + 3 = 3.5.
			Value 		= 0.5f + Star * 1.5f;
			SkillName 	= Localization.Get("pet_skill_name_YinBao");
			IconName 	= "PetSkill_YinBao";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_YinBao"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.QiXi:
			Value 		= Star * 1;
			SkillName 	= Localization.Get("pet_skill_name_QiXi");
			IconName 	= "PetSkill_QiXi";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_QiXi"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.DuanZao:
			Value 		= Star * 1;
			SkillName	= Localization.Get("pet_skill_name_DuanZao");
			IconName 	= "PetSkill_DuanZao";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_DuanZao"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		case SkillType.RaoLuan:
			Value 		= Star * 1;
			SkillName	= Localization.Get("pet_skill_name_RaoLuan");
			IconName 	= "PetSkill_RaoLuan";
			Describe 	= string.Format(Localization.Get("pet_skill_desc_RaoLuan"), color_guan + Utils.Instance.ToString1(GetCurrentValue()) + color_normal1 + "%");
			break;
		// Unrecognized types land here and keep whatever fields were set earlier.
		default:
			break;
		}
	}


}
