/*
 * A map chest that spawns loot chosen by ChestType when opened. A chest without _auto_open opens
 * on player contact and saves its index through DataControl; on a later Start it is shown open
 * again without loot. An auto-open chest ignores contact; instead, DropToGround drops it in, after
 * which it opens itself, drops loot, fades and destroys itself. Slide chests move and fade a
 * separate lid rather than swapping textures, and their loot waits for that 0.5 s lid animation.
 * Normal chests also grant gold, pet exp and buffs directly.
 */
using UnityEngine;
using System.Collections;

public class MapChestControl : MapItemControlBase
{
	public enum ChestType
	{
		Normal,
		Big_equip,
		Big_item,
		
		Honglian,
		
		BattleChestBlue,
		BattleChestPurple,
		BattleChestGreen,
		BattleChestYellow,
		
		HanBing,
	};
	public ChestType _chestType;
	
	public Texture2D _chest_open_tex;
	
	public bool _slide_chest;
	public UITexture _chest_top;
	
	public int _honglianLevel;
	public int _hanbingLevel;

	bool _opened = false;
	
	public bool _auto_open;
	
	void Start()
	{
		if (!_auto_open && DataControl.Instance.GetMapItemState(_index))
		{
			SetToOpenState();
		}
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		CustomUpdate();
		
		if (_slide_chest)
		{
			// On each physics step the lid is placed one depth above the body so it draws on top.
			_chest_top.depth = _draw.depth+1;
		}
	}
	
	void SetToOpenState()
	{
		// _opened stops OnMeetPlayer from opening the chest and granting loot twice.
		_opened = true;
		if (!_slide_chest)
			_draw.mainTexture = _chest_open_tex;
		else
		{
			iTween.MoveTo( _chest_top.gameObject , iTween.Hash("x", 50, "islocal", true, "time", 0.5f ) );
			TweenAlpha.Begin( _chest_top.gameObject, 0.5f, 0 );
		}
	}
	
	protected override void OnMeetPlayer()
	{
		if (_auto_open)
			return;
		
		if (!_opened)
		{
			SetToOpenState();
			SoundManager.Instance.PlaySound( "openchest" );
			
			StartCoroutine(GetItems());
			
			DataControl.Instance.SaveChestState( _index );
		}
	}
	
	IEnumerator GetItems()
	{
		if (_slide_chest)
		{
			yield return new WaitForSeconds( 0.5f );
		}
		
		if (_chestType == ChestType.BattleChestBlue)
		{
			// Integer Random.Range excludes its upper bound, so stars are 3–4 here, 4–5 for purple
			// and 6–7 for green, each with a 50% chance of an extra consumable.
			MapControl.Instance.DropEquipmentToMap( EquipmentGenerator.Instance.GeneratorWithStar(_honglianLevel, Random.Range(3, 5), false), Vector3.zero );
			if (Random.Range(0, 1.0f) < 0.5f)
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GeneratorRandom(1), Vector3.zero );
		}
		else if (_chestType == ChestType.BattleChestPurple)
		{
			MapControl.Instance.DropEquipmentToMap( EquipmentGenerator.Instance.GeneratorWithStar(_honglianLevel, Random.Range(4, 6), false), Vector3.zero );
			if (Random.Range(0, 1.0f) < 0.5f)
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GeneratorRandom(1), Vector3.zero );
		}
		else if (_chestType == ChestType.BattleChestGreen)
		{
			MapControl.Instance.DropEquipmentToMap( EquipmentGenerator.Instance.GeneratorWithStar(_honglianLevel, Random.Range(6, 8), false), Vector3.zero );
			if (Random.Range(0, 1.0f) < 0.5f)
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GeneratorRandom(1), Vector3.zero );
		}
		else if (_chestType == ChestType.BattleChestYellow)
		{
			// The pet's star is 1 to 3. The gem and the rune stone are two independent 50% rolls,
			// and the gem is level 1 or 2.
			MapControl.Instance.DropPetToMap( Pet.GeneratePet(Random.Range(1, 4)) , Vector3.zero, true );
			if (Random.Range(0, 1.0f) < 0.5f)
			{
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GenerateGemByLevel(Random.Range(1, 3)), Vector3.zero );
				SoundManager.Instance.PlaySound("eGem");
			}
			if (Random.Range(0, 1.0f) < 0.5f)
			{
				RuneStone.RuneType rtype= RuneStone.RuneType.Red;
				// With r in 0–99, red comes up 40% of the time, yellow 40% and blue 20%.
				int r= Random.Range(0,100);
				if (r<40)
				{
					rtype = RuneStone.RuneType.Red;
				}
				else if (r<80)
				{
					rtype = RuneStone.RuneType.Yellow;
				}
				else
				{
					rtype = RuneStone.RuneType.Blue;
				}
				
				MapControl.Instance.DropRuneStoneToMap(1, null, rtype);
			}
		}
		else if (_chestType == ChestType.Honglian)
		{
			int level= MapControl.Instance.GetHonglianChestEquipLevel( _honglianLevel+1 );
			
			// Integer division: for example, _honglianLevel 5 gives 2 gambled-star pieces, plus
			// the one after the loop, for 3 in all.
			int equipCount= _honglianLevel/2;
			for (int i=0; i<equipCount; ++i)
			{
				int star= EquipmentGenerator.Instance.GeneratorGambleStar( true );
				Equipment equip= EquipmentGenerator.Instance.GeneratorWithStar(level, star, false);
				MapControl.Instance.DropEquipmentToMap( equip, Vector3.zero );
			}
			
			int star_d = EquipmentGenerator.Instance.GeneratorGambleStar( false );
			Equipment equip_d = EquipmentGenerator.Instance.GeneratorWithStar(level, star_d, false);
			MapControl.Instance.DropEquipmentToMap( equip_d, Vector3.zero );
			
			int holeItemPercent= _honglianLevel*3;
			if (holeItemPercent > Random.Range(0, 100))
			{
			}
			
			if (_honglianLevel >= 1)
			{
				// With _honglianLevel 6 the gem is level 2, with a 10% chance of level 3, capped
				// at 5. The DaKongQi chance is 6*5 = 30%, and it becomes certain from 20 up.
				int gemLevel= _honglianLevel/4 + 1;
				int levelupPercent= _honglianLevel%4 * 5;
				if (levelupPercent > Random.Range(0, 100))
				{
					gemLevel++;
				}
			
				gemLevel = Mathf.Min(5, gemLevel);
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GenerateGemByLevel(gemLevel), Vector3.zero );
				SoundManager.Instance.PlaySound("eGem");
				
				if (_honglianLevel*5 > Random.Range(0,100))
				{
					MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.DaKongQi), Vector3.zero );
				}
			}
		}
		else if (_chestType == ChestType.Big_item)
		{
			// A positive delta means the hero's highest level is above the enemy level; it drives
			// all three item draws here.
			int deltaLevel= DataControl.Instance.GetHeroMaxLevel() - MapControl.Instance.GetEnemyLevel();
			
			MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GeneratorByDeltaLevel(deltaLevel), Vector3.zero );
			MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GeneratorByDeltaLevel(deltaLevel), Vector3.zero );
			if (DataControl.Instance.GetZhoumu() > 1)
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GeneratorByDeltaLevel(deltaLevel), Vector3.zero );
			
			// Gold is ten times the chest gold for the enemy level, then scaled by 0.75 to 1.25
			// and truncated, so 200 gives 150 to 250.
			float gold= Economicystem.GetChestGold( MapControl.Instance.GetEnemyLevel() ) * 10;
			MapEffectControl.Instance.MapGetGold( (int)Random.Range(gold*0.75f, gold*1.25f) );
		}
		else if (_chestType == ChestType.HanBing)
		{
			int count= 0;
			ConsumeItem.ConsumeItemType gemType= ConsumeItem.ConsumeItemType.HanBingWeiLi;
			// Values outside 0–8 leave count at 0, so no gems drop, but the 50% random consumable
			// roll still happens.
			switch (_hanbingLevel)
			{
			case 0:
				gemType = ConsumeItem.ConsumeItemType.HanBingWeiLi;
				count = 1;
				break;
			case 1:
				gemType = ConsumeItem.ConsumeItemType.HanBingWeiLi;
				count = 2;
				break;
			case 2:
				gemType = ConsumeItem.ConsumeItemType.HanBingWeiLi;
				count = 3;
				break;
				
			case 3:
				gemType = ConsumeItem.ConsumeItemType.HanBingJingHua;
				count = 1;
				break;
			case 4:
				gemType = ConsumeItem.ConsumeItemType.HanBingJingHua;
				count = 2;
				break;
			case 5:
				gemType = ConsumeItem.ConsumeItemType.HanBingJingHua;
				count = 3;
				break;
				
			case 6:
				gemType = ConsumeItem.ConsumeItemType.HanBingJingCui;
				count = 1;
				break;
			case 7:
				gemType = ConsumeItem.ConsumeItemType.HanBingJingCui;
				count = 2;
				break;
				
			case 8:
				gemType = ConsumeItem.ConsumeItemType.HanBingZhiXin;
				count = 1;
				break;
			}
			
			for (int i=0; i<count; ++i)
			{
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GenerateByType(gemType), Vector3.zero );
			}
			
			if (Random.Range(0, 1.0f) < 0.5f)
			{
				MapControl.Instance.DropItemToMap( ConsumeItemGenerator.GetInstance().GeneratorRandom(1), Vector3.zero );
			}
		}
		else
		{
			// Only Normal and Big_equip reach this branch; Normal passes 20 to the generator and
			// Big_equip 50.
			float chestmf = (int)_chestType==0 ? 20 : 50;
			float mf= Utils.Instance.GetMf();
			
			int equip_count= 2;
			int level= MapControl.Instance.GetEnemyLevel();
			
			// The level ranges from enemy level - 1 to enemy level + 1 (for example, 10 gives
			// 9–11) and is then capped at _maxEquipLevel.
			int equiplevel= Random.Range(level-1, level+2);
			equiplevel = Mathf.Min(DataControl.Instance._maxEquipLevel, equiplevel);
			for (int i=0; i<equip_count; ++i)
			{
				MapControl.Instance.DropEquipmentToMap( EquipmentGenerator.Instance.Generator( equiplevel, chestmf, mf), this.transform.localPosition );
			}
			
			if ((int)_chestType == 0)
			{
				float gold= Economicystem.GetChestGold( level );
				float petExp= Economicystem.GetChestPetExp( level );
				BattleAwardControl.Instance.AddPetExp( (int)petExp );
				MapEffectControl.Instance.MapGetGold( (int)Random.Range(gold*0.75f, gold*1.25f) );
				
				// Each pet skill value serves both as the check and as the buff duration passed to
				// GetBuff, with add_or_refresh set.
				if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HaoZhan) > 0)
				{
					MapBuffManager.Instance.GetBuff(eMapBuffType.AddAtk, true, PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HaoZhan));
				}
				if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FangBei) > 0)
				{
					MapBuffManager.Instance.GetBuff(eMapBuffType.AddDef, true, PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FangBei));
				}
			}
		}
	}
	
	public void DropToGround()
	{
		float orig_y= _draw.transform.localPosition.y;
		// The art starts 600 units up and bounces back to its saved y over 1 s after a 0.5 s
		// delay, landing at 1.5 s.
		_draw.transform.localPosition = _draw.transform.localPosition + new Vector3(0, 600, 0);
		iTween.MoveTo( _draw.gameObject, iTween.Hash("y", orig_y, "islocal", true, "time", 1.0f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBounce ) );
		
		if (_slide_chest)
		{
			orig_y= _chest_top.transform.localPosition.y;
			_chest_top.transform.localPosition = _chest_top.transform.localPosition + new Vector3(0, 600, 0);
			iTween.MoveTo( _chest_top.gameObject, iTween.Hash("y", orig_y, "islocal", true, "time", 1.0f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBounce ) );
		}
		
		if (_auto_open)
		{
			StartCoroutine(OpenChest());
		}
	}
	IEnumerator OpenChest()
	{
		// The 2 s wait lets the 1.5 s landing finish before the chest opens.
		yield return new WaitForSeconds(2);
		
		SetToOpenState();
		SoundManager.Instance.PlaySound( "openchest" );
		
		// GetItems runs as its own coroutine, so the fade 1 s later does not wait for it.
		StartCoroutine(GetItems());
		
		yield return new WaitForSeconds(1);
		
		TweenAlpha.Begin ( gameObject, 0.5f, 0 );
		yield return new WaitForSeconds(0.5f);
		Destroy( gameObject );
	}
}
