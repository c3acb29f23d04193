/*
 * Runs a list of map events set in the inspector. TriggerEvent goes through _events in order, and
 * ExcuteEvent applies each one by type. Events can unlock a hero, destroy an object, drop items,
 * equipment, a hufu or a pet onto the map, show the guide, move to another map or end the game.
 * The OnChatOver methods of MapData and MapNPCControl call TriggerEvent, so events fire once a
 * chat ends.
 */
using UnityEngine;

[System.Serializable]
public class EventItem
{
    public eEventType _type;
    /// <summary>
    /// Meaning depends on _type: hero index for JoinTeam, item type for GetItem, second argument of
    /// GeneratorWithStar for GetEquipment, index for GetHuFu and GetPet.
    /// </summary>
    public int _param;
    public GameObject _effect_go;
}

public class MapEventControl : MonoBehaviour
{
    public EventItem[] _events;

    void Start()
    {

    }

    void Update()
    {

    }

    public void TriggerEvent()
    {
        foreach (var item in _events)
        {
            ExcuteEvent(item);
        }
    }

    private void ExcuteEvent(EventItem e)
    {
        switch (e._type)
        {
            case eEventType.JoinTeam:
                DataControl.Instance.UnlockHero(e._param);

                // A joining NPC stops its contact checks and glides to the player over 0.5 seconds
                // while its drawing fades. iTween then calls OnDisappared by name to destroy it.
                if (GetComponent<MapNPCControl>() != null)
                {
                    GetComponent<MapNPCControl>().enabled = false;
                    iTween.MoveTo(gameObject, iTween.Hash("position", MapControl.Instance._player.localPosition, "islocal", true, "time", 0.5f,
                        "oncomplete", "OnDisappared", "easetype", iTween.EaseType.easeInOutSine));
                    TweenAlpha.Begin(GetComponent<MapNPCControl>()._draw.gameObject, 0.5f, 0.0f);
                    
                }

                break;

            case eEventType.DestroySomeThing:
                if (e._effect_go != null)
                {
                    Destroy(e._effect_go);
                }
                break;

            case eEventType.GetRuneStone:
                MapControl.Instance.DropRuneStoneToMap(2, null, RuneStone.RuneType.Red);
                MapControl.Instance.DropRuneStoneToMap(2, null, RuneStone.RuneType.Yellow);
                MapControl.Instance.DropRuneStoneToMap(1, null, RuneStone.RuneType.Blue);
                break;

            case eEventType.GetItem:
                ConsumeItem cItem = ConsumeItemGenerator.GetInstance().GenerateByType((ConsumeItem.ConsumeItemType)e._param);
                MapControl.Instance.DropItemToMap(cItem, Vector3.zero);
                break;

            case eEventType.GetEquipment:
                Equipment equipment = EquipmentGenerator.Instance.GeneratorWithStar(DataControl.Instance.GetHeroAvgLevel(), e._param, false);
                MapControl.Instance.DropEquipmentToMap(equipment, Vector3.zero);
                break;

            case eEventType.GetHuFu:
                HuFu hufu = HuFu.GenerateHuFuByIndex(e._param);
                MapControl.Instance.DropHuFuToMap(hufu, true, Vector3.zero);
                break;

            case eEventType.GetPet:
                // The pet drops only for the first pet of a save, and SetGotFirstPet blocks later
                // drops.
                if (DataControl.Instance.IsGotFirstPet())
                {
                    break;
                }
                Pet pet = Pet.GeneratePet(e._param);
                MapControl.Instance.DropPetToMap(pet, Vector3.zero, true);
                DataControl.Instance.SetGotFirstPet();
                break;
            case eEventType.TriggeGuide:
                GuideControl.Instance.ShowGuide();
                break;
            case eEventType.TriggeLast10Map:
                MapControl.Instance.GoToMap(50, true);
                break;
            case eEventType.TransportBack:
                MapControl.Instance.GoToMap(49, false);
                break;
            case eEventType.TransportTo60:
                MapControl.Instance.GoToMap(59, false);
                break;
            case eEventType.TransportTo61:
                MapControl.Instance.GoToMap(60, true);
                break;
            case eEventType.AbortHanBing:
                UIControl.Instance.OnClickHanBingAbort();
                break;
            case eEventType.ClearAllStage:
                OnGameClear();
                break;
        }
    }

    /// <summary>
    /// Reports the clear with playthroughs counted from one. Below index 2 it advances the
    /// playthrough index, wipes saved map states and restarts at map 0, so 0 becomes 1 and 1
    /// becomes 2, while 2 stays 2. The clear screen shows in every case.
    /// </summary>
    private void OnGameClear()
    {
        int zhou = DataControl.Instance.GetZhoumu();
        Umeng.Analytics.Event("clear_zhoumu", (zhou + 1).ToString());
        if (zhou < 2)
        {
            ++zhou;

            DataControl.Instance.SaveZhoumu(zhou);

            DataControl.Instance.ClearAllMapState();
            DataControl.Instance.SetCurMapIndex(0);
            DataControl.Instance.SetLastMapIndex(0);

        }

        StartCoroutine(Utils.Instance.ShowGameClear());
    }

	/// <summary>
	/// Target of iTween's oncomplete, which finds it by name.
	/// </summary>
	private void OnDisappared()
	{
        Destroy(gameObject);
	}

}
