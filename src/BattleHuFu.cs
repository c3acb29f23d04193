/*
 * Fades every child UITexture to fully transparent over _show_duration, then destroys the object
 * after the same time; Setup chooses the shown icon.
 */
using UnityEngine;

public class BattleHuFu : MonoBehaviour {
	public UITexture _hufu_tex;
	
	public float _show_duration = 2f;
	
	void Start ()
	{
		UITexture []textures = GetComponentsInChildren<UITexture>();
		foreach(UITexture t in textures)
		{
			TweenAlpha.Begin(t.gameObject, _show_duration, 0);
		}
		Destroy(gameObject, _show_duration);
	}

	void Update () {
	}
	
	public void Setup(string hufu_iconname)
	{
		_hufu_tex.mainTexture = Resources.Load("HuFu/"+hufu_iconname) as Texture2D;
	}
}
