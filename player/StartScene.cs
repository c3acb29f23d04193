// Builds the "Start" scene (the title): TitleControl with its fields, and three save slots.
using UnityEngine;

public static class StartScene
{
    public const int SlotCount = 3;

    public static void Build()
    {
        TitleControl title = Wiring.Make<TitleControl>("TitleControl");
        title._tipLabel = Wiring.Make<UILabel>("_tipLabel", title.transform).gameObject;
        title._loadingLabel = Wiring.Child("_loadingLabel", title.transform);
        title._loadingLabel.SetActive(false);
        title._tipLabel.SetActive(false);
        title._slots = new SaveSlotControl[SlotCount];
        Transform slots = Wiring.Child("Slots", title.transform).transform;
        for (int i = 0; i < SlotCount; i++)
        {
            SaveSlotControl slot = Wiring.Make<SaveSlotControl>("Slot" + i, slots);
            slot._save_slot_index = i;
            slot._title = Wiring.Make<UILabel>("_title", slot.transform);
            slot._title.text = "存档" + (i + 1);
            // The difficulty label sits on a panel of its own, which RefreshState hides for an empty slot.
            slot._zhoumu = Wiring.Make<UILabel>("_zhoumu", Wiring.Child("Difficulty", slot.transform).transform);
            Wiring.Fill(slot);
            title._slots[i] = slot;
        }
        Wiring.Fill(title);
        title._confirm_delete_saveslot_dlg.SetActive(false);
        title._record_dlg.SetActive(false);
        title._mode_tip.AddComponent<UIWidget>();
    }
}
