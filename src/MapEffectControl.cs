using UnityEngine;
using System.Collections;

/// <summary>
/// Effects on the map: the rewards the party gains (gold and diamonds are credited here), the
/// kill effect where a map enemy dies, and the aura prefabs of gold and rare enemies.
/// </summary>
public class MapEffectControl : MonoBehaviour
{
	public static MapEffectControl Instance;

	// Auras MapEnemyControl puts on gold and rare enemies.
	public GameObject _shader_yellow_obj;
	public GameObject _shader_purple_obj;

	// Rising "+N" prefabs shown over the player, each with a UILabel.
	public GameObject _get_gold_obj;
	public GameObject _get_diamond_obj;
	public GameObject _get_exp_obj;
	public GameObject _get_pet_exp_obj;

	public MapEffectControl()
	{
		Instance = this;
	}

	/// <summary>
	/// Callers only announce gold; it is added to the purse here.
	/// </summary>
	public void MapGetGold(int gold)
	{
		if (gold <= 0)
		{
			return;
		}
		DataControl.Instance.AddGold(gold);
		ShowGain(_get_gold_obj, gold);
	}

	public void MapGetDiamond(int diamond)
	{
		if (diamond <= 0)
		{
			return;
		}
		DataControl.Instance.AddDiamond(diamond);
		ShowGain(_get_diamond_obj, diamond);
	}

	// Exp is given to the heroes and the pet by the callers; this only shows it.
	public void MapGetExp(int exp)
	{
		ShowGain(_get_exp_obj, exp);
	}

	public void MapGetPetExp(int exp)
	{
		ShowGain(_get_pet_exp_obj, exp);
	}

	public void ShowMapKillEnemy(Vector2 mapPos)
	{
		if (Utils.Instance._map_kill_effect == null)
		{
			return;
		}
		GameObject go = Utils.Instance.QuickInstantiate(Utils.Instance._map_kill_effect, MapControl.Instance.GetMapFrame());
		go.transform.localPosition = new Vector3(mapPos.x, mapPos.y, 0);
		Destroy(go, 1.5f);
	}

	// Rises 80 over the player for a second, then fades out.
	private void ShowGain(GameObject prefab, int value)
	{
		if (prefab == null || value <= 0)
		{
			return;
		}
		GameObject go = Utils.Instance.QuickInstantiate(prefab, MapControl.Instance.GetMapFrame());
		Vector3 player_pos = MapControl.Instance._player.localPosition;
		go.transform.localPosition = new Vector3(player_pos.x, player_pos.y + 60, 0);

		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = "+" + Utils.GetNumberStr(value);
			label.depth = 3000;
		}

		iTween.MoveTo(go, iTween.Hash("y", player_pos.y + 140, "islocal", true, "time", 1.0f));
		StartCoroutine(FadeAndDestroy(go, label));
	}

	private IEnumerator FadeAndDestroy(GameObject go, UILabel label)
	{
		yield return new WaitForSeconds(1.0f);
		if (go == null)
		{
			yield break;
		}
		TweenAlpha.Begin(label != null ? label.gameObject : go, 0.5f, 0f);
		Destroy(go, 0.5f);
	}
}
