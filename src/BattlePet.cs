using UnityEngine;

/// <summary>
/// Battle pop-up of the pet's icon (and an optional line of text) when a pet skill fires, as
/// BattleHuFu is for charms.
/// </summary>
public class BattlePet : MonoBehaviour {
	public UITexture _pet_tex;
	public UILabel _message;
	
	public float _show_duration = 2f;
	
	// Fades every child widget to transparent over _show_duration and destroys the object then.
	void Start ()
	{
		UIWidget []widgets = GetComponentsInChildren<UIWidget>();
		foreach(UIWidget w in widgets)
		{
			TweenAlpha.Begin(w.gameObject, _show_duration, 0);
		}
		Destroy(gameObject, _show_duration);
	}

	public void Setup(string pet_iconname, bool show_icon, string message)
	{
		_pet_tex.mainTexture = Resources.Load("Pet/"+pet_iconname) as Texture2D;
		_pet_tex.gameObject.SetActive(show_icon);
		_message.text = message;
	}
}
