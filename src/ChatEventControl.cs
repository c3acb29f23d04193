/*
 * Plays a scripted dialogue. ShowEvent copies the event list, fades and slides the panel in, and
 * shows the first entry; each OnClickNext then advances one entry. Past the last entry it slides
 * the panel out and tells the receiver OnChatOver at once. The panel itself is hidden only when
 * the slide finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatEventControl : MonoBehaviour {
	
	public static ChatEventControl Instance;
	
	public GameObject _chat_parent;
	public UITexture _chat_char;
	public UILabel _chat_char_name;
	public UILabel _chat_content;
	
	int _cur_step;
	GameObject _msg_recv;
	bool _over;
	
	List<ChatEvent> _events = new List<ChatEvent>();
	
	public ChatEventControl()
	{
		Instance = this;
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void ShowEvent(ChatEvent[] events, GameObject msg_recv)
	{
		SoundManager.Instance.PlaySound("openevent");
		PlayerControl.Instance.ShowTopUI(true);
		_over = false;
		_msg_recv = msg_recv;
		_chat_parent.transform.parent.gameObject.SetActive(true);
		
		_events.Clear();
		_events.AddRange(events);
		
		TweenAlpha.Begin(_chat_parent.transform.parent.gameObject, 0.5f, 1);
		iTween.MoveTo(_chat_parent, iTween.Hash("y", 0, "islocal", true, "time", 0.5f));
		
		ShowSingleEvent(0);
	}
	
	void ShowSingleEvent(int step)
	{
		// Steps out of range are ignored.
		if(_events.Count <= step)
			return;
		
		_cur_step = step;
		
		_chat_char.mainTexture = _events[_cur_step]._chat_icon;
		
		// If localization returns an empty string, the raw character key is shown instead.
		_chat_char_name.text = Localization.Get(_events[_cur_step]._chat_char);
		if(_chat_char_name.text == string.Empty)
		{
			_chat_char_name.text = _events[_cur_step]._chat_char;
		}
		_chat_content.text = Localization.Get(_events[_cur_step]._chat_content);
	}
	
	public void OnClickNext()
	{
		_cur_step ++;
		
		if(_events.Count <= _cur_step)
		{
			// _over stops repeated clicks from restarting the closing tweens or notifying the
			// receiver twice.
			if(!_over)
			{
				_over = true;
				// After 0.5 s the tween calls OnChatOver on this object, which deactivates the
				// panel's parent.
				iTween.MoveTo(_chat_parent, iTween.Hash("y", -300, "islocal", true, "time", 0.5f, "oncomplete", "OnChatOver", "oncompletetarget", gameObject));
				TweenAlpha.Begin(_chat_parent.transform.parent.gameObject, 0.5f, 0);
				PlayerControl.Instance.ShowTopUI(false);
				
				if(_msg_recv != null)
				{
					_msg_recv.SendMessage("OnChatOver");
					_msg_recv = null;
				}
			}
			
		}
		else
		{
			ShowSingleEvent(_cur_step);	
		}
	}
	
	void OnChatOver()
	{
		_chat_parent.transform.parent.gameObject.SetActive(false);	
	}
}
