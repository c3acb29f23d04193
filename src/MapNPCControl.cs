/*
 * An NPC that, on first contact, calls SpriteSpringControl.Show or shows its chats and gambling,
 * and runs its MapEventControl events after a chat. RefreshState at Start removes NPCs whose hero
 * has already joined. It also removes the HanBing transporter before playthrough index 2, which
 * OnGameClear reaches.
 */
using UnityEngine;

[System.Serializable]
public class ChatEvent
{
    /// <summary>
    /// One chat line: speaker icon, speaker name and text.
    /// </summary>
    public Texture2D _chat_icon;
    public string _chat_char;
    public string _chat_content;
}

public class MapNPCControl : MapItemControlBase {

    public ChatEvent[] _chats;
    public bool _gamble;
    public int _hero_index = -1;
    public bool _sprite_spring;

    public bool _transport_to_hanbing;

	void Start ()
	{
        RefreshState();
    }

    void FixedUpdate()
    {
        CustomUpdate();
    }

    private void RefreshState()
    {
        if (_hero_index >= 0 && DataControl.Instance._heros[_hero_index]._charState._unlocked)
        {
            Destroy(gameObject);
            return;
        }

        if (_transport_to_hanbing && DataControl.Instance.GetZhoumu() < 2)
        {
            Destroy(gameObject);
            return;
        }
    }

    protected override void OnMeetPlayer()
    {
        if (!_meet_player)
        {
            // The spring case returns at once, so an NPC with it never shows chats or gambling.
            if (_sprite_spring)
            {
                SpriteSpringControl.Instance.Show();
                return;
            }

            if (_chats.Length > 0)
            {
                ChatEventControl.Instance.ShowEvent(_chats, gameObject);
            }

            if (_gamble)
            {
                GambleControl.Instance.ShowGamble();
            }
        }
    }

    public void OnChatOver()
    {
        MapEventControl me = GetComponent<MapEventControl>();
        if (me != null)
        {
            me.TriggerEvent();
        }
    }

    public void FadeOut()
    {
        var ws = GetComponentsInChildren<UIWidget>();
        foreach (var it in ws)
        {
            TweenAlpha.Begin(it.gameObject, 0.5f, 0.0f);
        }
    }

    public void FadeIn()
    {
        var ws = GetComponentsInChildren<UIWidget>();
        foreach (var it in ws)
        {
            TweenAlpha.Begin(it.gameObject, 0.5f, 1.0f);
        }
    }
}
