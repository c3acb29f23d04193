using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The battle turn loop, the other part of BattleControl.
public partial class BattleControl {

	IEnumerator DoBattle(){
		RefreshAutoBattleBtn();

		yield return StartCoroutine(BattleOpen());
		yield return StartCoroutine(CheckEvent());
		yield return StartCoroutine(SpriteAction());
		yield return StartCoroutine(HufuAction());
		yield return StartCoroutine(StartSkill());

		// One action frame per frame: buffers tick and every living fighter's gauge fills by its
		// speed, the fullest gauge first. The frames stop while a fighter acts or a hero chooses.
		while(CheckWinOrLoss() == -1){
			_actionFrame++;
			GlobalSkillManager.Instance.RefreshBufferStatus();

			List<CharControl> all_chars = new List<CharControl>(_all_Chars_dic.Values);
			all_chars.Sort((CharControl c1, CharControl c2) => c2.GetNextAtkCD().CompareTo(c1.GetNextAtkCD()));
			foreach(CharControl char0 in all_chars){
				if(char0.IsDead()){
					continue;
				}
				char0.UpdatePerFrame();
				if(char0.AddActBySpeed() && char0.CanAction()){
					if(char0._charIdentity == CharControl.eCharIdentity.Hero){
						yield return StartCoroutine(WaitChooseAction(char0));
						if(_escape){
							if(_cur_enemy != null){
								_cur_enemy.Reset();
							}
							OnBattleEnd();
							yield break;
						}
					} else {
						yield return StartCoroutine(char0.Action());
					}

					if(CheckWinOrLoss() != -1){
						yield break;
					}
				}
			}

			yield return null;
		}
	}
}
