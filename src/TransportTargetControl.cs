/*
 * Switches a transport target between usable and unusable, changing the shown title, the tint of
 * the preview and whether the button responds.
 */
using UnityEngine;

public class TransportTargetControl : MonoBehaviour {
	public UITexture _preview;
	public GameObject _disable_title;
	public GameObject _title;
	public UIButton _btn;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetEnable(bool isenable)
	{
		_disable_title.SetActive(!isenable);
		_title.SetActive(isenable);
		_preview.color = isenable ? Color.white : Color.gray;

		_btn.enabled = isenable;
		// Passing true to SetState applies the normal or disabled look at once instead of tweening
		// to it.
		_btn.SetState(isenable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
	}
}
