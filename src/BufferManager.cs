using UnityEngine;
using System.Collections.Generic;

public class BufferManager
{
	/// <summary>
	/// Minimum frames between periodic ticks. Each tick covers every frame since _lastFrame, so a
	/// late update is settled in one larger step.
	/// </summary>
	private const int c_delta = 3;
	
	/// <summary>
	/// Character the buffers act on: it supplies the tint, the parent for effect objects, the
	/// attributes, and the HP and mana that change.
	/// </summary>
	private CharControl _self;
	
	/// <summary>
	/// Timed buffers and debuffers keyed by buffer key, so a character holds at most one entry per
	/// key.
	/// </summary>
	public Dictionary<string, BattleBuffer> _battleBuffer = new Dictionary<string, BattleBuffer>();
	/// <summary>
	/// Aura entries kept apart from timed buffers. RefreshLightringStatus ticks them and drops them
	/// once their owner dies.
	/// </summary>
	public Dictionary<string, BattleBuffer> _battleLightring = new Dictionary<string, BattleBuffer>();
	
	public BufferManager(CharControl charControl)
	{
		_self = charControl;
	}
	
	/// <summary>
	/// Counts entries whose IsDebuffer is true, which gives zero when nothing is held.
	/// </summary>
	public int GetDebufferCount()
	{
		int count = 0;
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleBuffer.Values);
		foreach (BattleBuffer buffer in buffers)
		{
			if (buffer.IsDebuffer())
			{
				count++;
			}
		}
		return count;
	}
	
	private void RefreshBufferIcon()
	{
		int index = 0;
		int deltaPerLine = 3;
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleBuffer.Values);
		foreach (BattleBuffer buffer in buffers)
		{
			if (buffer.IsShowIcon())
			{
				// Lays visible icons out three per row, 22 units apart and centred on x. Index 0
				// goes to (-22,0), 2 to (22,0) and 3 to (-22,22). Buffers without an icon don't
				// take a slot.
				buffer._effectObj.transform.localPosition = new Vector3((-1 + index % deltaPerLine) * 22, (index / deltaPerLine) * 22, 0);
				index++;
			}
		}
	}
	
	public void AddBattleBuffer(BattleBuffer buffer)
	{
		// Stone and Chill show as a tint on the character instead of a loaded effect, so they
		// leave _effectObj unset.
		if (buffer.key == "BF_Stone")
		{
			_self.SetDrawColor(new Color(0.25f, 0.25f, 0.25f));
		}
		else if (buffer.key == "BF_Chill")
		{
			_self.SetDrawColor(new Color(0, 0.5f, 1));
		}
		else
		{
			// If the resource is missing, no effect object is made, but the buffer is still added
			// below.
			GameObject effect = (GameObject)Resources.Load(buffer.GetEffectPath());
			if (effect != null)
			{
				GameObject renderObj = Utils.Instance.QuickInstantiate(effect, _self.transform);
				buffer._effectObj = renderObj;
				ParticleSystemRenderer[] renderers = renderObj.GetComponentsInChildren<ParticleSystemRenderer>();
				foreach (ParticleSystemRenderer renderer in renderers)
				{
					// Raises the particle sorting order so the effect draws over the character.
					renderer.sortingOrder = 200;
				}
			}
		}
		// Dictionary.Add throws on a key already present, so a held key must be removed before it
		// is added again.
		_battleBuffer.Add(buffer.key, buffer);
		RefreshBufferIcon();
	}
	
	public void RemoveAllBattleBuffer()
	{
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleBuffer.Values);
		foreach (var buffer in buffers)
		{
			RemoveBattleBuffer(buffer.key);
		}
	}
	
	/// <summary>
	/// Counts a held buffer down by frame and removes it, with its effect, once its duration
	/// reaches zero or less. Keys that aren't held are ignored.
	/// </summary>
	public void ReduceBattleBufferTime(string key, float frame)
	{
		if (_battleBuffer.ContainsKey(key))
		{
			BattleBuffer buffer = _battleBuffer[key];
			buffer._duration -= frame;
			if (buffer._duration <= 0)
			{
				RemoveBattleBuffer(buffer.key);
			}
		}
	}
	
	public void RemoveBattleBuffer(string key)
	{
		// Removing Stone or Chill gives back the other one's tint while it is held.
		if (key == "BF_Stone")
		{
			_self.SetDrawColor(_battleBuffer.ContainsKey("BF_Chill") ? new Color(0, 0.5f, 1) : Color.white);
		}
		else if (key == "BF_Chill")
		{
			_self.SetDrawColor(_battleBuffer.ContainsKey("BF_Stone") ? new Color(0.25f, 0.25f, 0.25f) : Color.white);
		}
		// The tint above is reset even when the key isn't held. Only a held entry loses its effect
		// object and triggers an icon relayout.
		if (_battleBuffer.ContainsKey(key))
		{
			if (_battleBuffer[key]._effectObj != null)
			{
				GameObject.Destroy(_battleBuffer[key]._effectObj);
			}
			_battleBuffer.Remove(key);
			RefreshBufferIcon();
		}
	}
	
	/// <summary>
	/// On each pass, lightrings whose owner has died are dropped first. The rest pay out in
	/// proportion to the frames elapsed since their last tick.
	/// </summary>
	public void RefreshLightringStatus()
	{
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleLightring.Values);
		foreach (BattleBuffer buffer in buffers)
		{
			if (buffer._owner != null && buffer._owner.IsDead())
			{
				RemoveBattleLightring(buffer.key);
				continue;
			}
			
			if (buffer.key == "BF_Baolei")
			{
				int delta = BattleControl.Instance._actionFrame - buffer._lastFrame;
				if (delta >= c_delta)
				{
					buffer._lastFrame = BattleControl.Instance._actionFrame;
					// Mana gain scales with max mana. With _value 10, delta 3 and Mana 1000, the
					// result is 10*3*1000/100/20/5 = 3, and it is never below 1.
					float value = buffer._value * delta * _self._charAttribute.Mana / 100 / 20 / 5;
					value = Mathf.Max(1, value);
					SkillHelper.Instance.CheckAddMana(_self, value);
				}
			}
			else if (buffer.key == "BF_Heal")
			{
				int delta = BattleControl.Instance._actionFrame - buffer._lastFrame;
				
				if (delta >= c_delta)
				{
					buffer._lastFrame = BattleControl.Instance._actionFrame;
					// Heal scales with Life. With _value 10, delta 3 and Life 2000, it gives 30.
					// SetHp's result decides whether a heal message is shown.
					float value = buffer._value  * delta * _self._charAttribute.Life / 100 / 20;
					value = Mathf.Max(1, value);
					if (SkillHelper.Instance.SetHp(_self, _self._charState._hp + value))
					{
						_self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal, "+ " + Utils.GetBattleNumberStr(value));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs the periodic ticks for damage, heal and mana buffers. Every other buffer simply expires
	/// once the frames since _lastFrame reach its _duration.
	/// </summary>
	public void RefreshBufferStatus()
	{
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleBuffer.Values);
		foreach (BattleBuffer buffer in buffers)
		{
			if(buffer.key == "BF_Poison" || buffer.key == "BF_Burn" || buffer.key == "BF_Cold_Burn")
			{
				int delta = BattleControl.Instance._actionFrame - buffer._lastFrame;
				if (delta >= c_delta)
				{
					buffer._lastFrame = BattleControl.Instance._actionFrame;
					// Spreads what is left over the time that is left. With _value 100, _duration
					// 30 and delta 3, the tick is 10, leaving 90 over 27, so ticks stay even. The
					// clamp keeps each tick at least 1 and no more than the amount remaining.
					float value = buffer._value  * delta / buffer._duration;
					value = Mathf.Max(1, Mathf.Min(buffer._value, value));
					buffer._value -= value;
					buffer._duration -= delta;
					if(buffer._value <= 0.0f || buffer._duration <= 0.0f)
					{
						// The entry leaves the dictionary here, but the snapshot still holds the
						// object, so the damage of this last tick is applied below.
						RemoveBattleBuffer(buffer.key);
					}
					
					bool bCrit = false;
					
					if (buffer._owner != null && SkillHelper.Instance.CheckCritChance(buffer._owner, _self))
					{
						float crit_damage = buffer._owner._charAttribute.Crit_damage;
						// A crit multiplies by the Crit_damage percent, so 150 gives x1.5. A crit
						// burn from an owner with Burn_can_crit doubles again, to x3.
						value *= (crit_damage / 100);
						if (buffer.key == "BF_Burn" && buffer._owner._charAttribute.Burn_can_crit)
						{
							value *= 2.0f;
						}
						
						bCrit = true;
					}
					
					if (GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_dot"))
					{
						// The global bonus is a percent, so _value 50 multiplies the tick by 1.5.
						// It is applied after the buffer's own _value was reduced, so it doesn't
						// drain the buffer faster.
						value *= (1 + GlobalSkillManager.Instance._battleBuffer["Global_add_all_dot"]._value / 100f);
					}
					
					SkillHelper.Instance.SetHp(_self, _self._charState._hp - value);
					
					// The suffix tags the floating message with the damage kind for each key.
					string status = string.Empty;
					if (buffer.key == "BF_Poison")
					{
						status = " (" + "毒" + ")";
					}
					else if (buffer.key == "BF_Burn")
					{
						status = " (" + "燃" + ")";
					}
					else if (buffer.key == "BF_Cold_Burn")
					{
						status = " (" + "冻" + ")";
					}
					
					if (bCrit)
					{
						_self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage_Double, "- " + Utils.GetBattleNumberStr(value) + status);
					}
					else
					{
						_self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, "- " + Utils.GetBattleNumberStr(value) + status);
					}
				}
			}
			else if (buffer.key == "BF_Heal")
			{
				int delta = BattleControl.Instance._actionFrame - buffer._lastFrame;
				if (delta >= c_delta)
				{
					buffer._lastFrame = BattleControl.Instance._actionFrame;
					float value = buffer._value  * delta / buffer._duration;
					value = Mathf.Max(1, Mathf.Min(buffer._value, value));
					buffer._value -= value;
					buffer._duration -= delta;
					if(buffer._value <= 0.0f || buffer._duration <= 0.0f)
					{
						RemoveBattleBuffer(buffer.key);
					}
					
					if (GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_dot"))
					{
						value *= (1 + GlobalSkillManager.Instance._battleBuffer["Global_add_all_dot"]._value / 100f);
					}
					
					if (SkillHelper.Instance.SetHp(_self, _self._charState._hp + value))
					{
						_self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal, "+ " + Utils.GetBattleNumberStr(value));
					}
				}
			}
			else if(buffer.key == "BF_Add_Mana")
			{
				int delta = BattleControl.Instance._actionFrame - buffer._lastFrame;
				if (delta >= c_delta)
				{
					buffer._lastFrame = BattleControl.Instance._actionFrame;
					float value = buffer._value * delta / buffer._duration;
					value = Mathf.Max(1, Mathf.Min(buffer._value, value));
					buffer._value -= value;
					buffer._duration -= delta;
					if(buffer._value <= 0.0f || buffer._duration <= 0.0f)
					{
						RemoveBattleBuffer(buffer.key);
					}
					
					if (GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_dot"))
					{
						value *= (1 + GlobalSkillManager.Instance._battleBuffer["Global_add_all_dot"]._value / 100f);
					}
					
					SkillHelper.Instance.CheckAddMana(_self, value);
				}
			}
			else
			{
				int delta = BattleControl.Instance._actionFrame - buffer._lastFrame;
				// For non-periodic buffers, expiry is measured from _lastFrame, which
				// RefreshBuffer moves forward to extend them.
				if (delta >= buffer._duration)
				{
					RemoveBattleBuffer(buffer.key);
				}
			}
		}
	}
	
	/// <summary>
	/// Strips debuffers in the dictionary's enumeration order. With removeOne, it stops after the
	/// first one.
	/// </summary>
	public void RemoveDebuffer(bool removeOne)
	{
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleBuffer.Values);
		foreach (var buffer in buffers)
		{
			if (buffer.IsDebuffer())
			{
				RemoveBattleBuffer(buffer.key);
				
				if (removeOne)
				{
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Same as RemoveDebuffer, but for entries whose IsBuffer is true.
	/// </summary>
	public void RemoveBuffer(bool removeOne)
	{
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleBuffer.Values);
		foreach (var buffer in buffers)
		{
			if (buffer.IsBuffer())
			{
				RemoveBattleBuffer(buffer.key);
				
				if (removeOne)
				{
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Restarts the timer of each IsBuffer entry by setting _lastFrame to the current action frame.
	/// Periodic ones then also tick from that frame.
	/// </summary>
	public void RefreshBuffer()
	{
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleBuffer.Values);
		foreach (var buffer in buffers)
		{
			if (buffer.IsBuffer())
			{
				buffer._lastFrame = BattleControl.Instance._actionFrame;
			}
		}
	}
	
	/// <summary>
	/// Attaches the aura's effect using the prefab's own local scale and position. For BF_Add_Life,
	/// it raises HP at once by _value percent of Life: _value 20 with Life 1000 adds 200.
	/// </summary>
	public void AddBattleLightring(BattleBuffer buffer)
	{
		GameObject effect = (GameObject)Resources.Load(buffer.GetLightringEffectPath());
		if (effect != null)
		{
			GameObject renderObj = Utils.Instance.QuickInstantiate(effect, _self.transform);
			renderObj.transform.localScale = effect.transform.localScale;
			renderObj.transform.localPosition = effect.transform.localPosition;
			
			buffer._effectObj = renderObj;
			ParticleSystemRenderer[] renderers = renderObj.GetComponentsInChildren<ParticleSystemRenderer>();
		}
		
		float value = 0;
		if (buffer.key == "BF_Add_Life")
		{
			value = _self._charAttribute.Life * buffer._value / 100;
		}
		
		// Add throws on a duplicate key before the HP bonus below runs, so a second BF_Add_Life
		// can't grant the bonus twice.
		_battleLightring.Add(buffer.key, buffer);
		
		if (buffer.key == "BF_Add_Life")
		{
			_self.SetHp(_self._charState._hp + value);
		}
	}
	
	public void RemoveAllBattleLightring()
	{
		List<BattleBuffer> buffers = new List<BattleBuffer>(_battleLightring.Values);
		foreach (var buffer in buffers)
		{
			RemoveBattleLightring(buffer.key);
		}
	}
	
	/// <summary>
	/// Destroys the entry's effect object and removes the entry. For BF_Add_Life, it also calls
	/// SetHp with the current HP.
	/// </summary>
	public void RemoveBattleLightring(string key)
	{
		if (_battleLightring.ContainsKey(key))
		{
			if (_battleLightring[key]._effectObj != null)
			{
				GameObject.Destroy(_battleLightring[key]._effectObj);
			}
			
			_battleLightring.Remove(key);
			
			if (key == "BF_Add_Life")
			{
				_self.SetHp(_self._charState._hp);
			}
		}
	}
}
