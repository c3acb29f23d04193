/*
 * Runs the in-game options panel and the dialogs it opens: sound, music, free-diamond prompt,
 * power saving, hiding the on-screen controls, joystick layout, tutorial pages, sharing, store
 * review and gift-code redemption. Each toggle flips a private flag, shows or hides its check
 * mark, applies the effect and writes the new value through DataControl. Start reads the saved
 * values back by setting each flag so that one toggle call lands on the stored state. Dialogs are
 * swapped by activating and deactivating their GameObjects, and PlayerControl's top UI is shown
 * while the panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionControl : MonoBehaviour
{
	/// <summary>
	/// Set in the constructor, so it points at the most recently constructed component; other
	/// scripts reach the options through it.
	/// </summary>
	public static OptionControl Instance;

	public GameObject _option_dlg;	
	public GameObject _sound_inside;
	public GameObject _music_inside;
	public GameObject _freediamond_inside;
	public GameObject _powersave_inside;
	public GameObject _control;
	public GameObject _hidecontrol_inside;

	public GameObject _control_choose_dlg;
	public GameObject[] _control_selections;


	public GameObject _share_content;
	public GameObject _reddot;

	public CnControls.SimpleJoystick _joystick;
	public UITexture _option_bg;

	public GameObject _bottom_btns;

	public GameObject _tutorial_dlg;
	public TutorialMenuItemControl[] _tutorial_menus;

	public GameObject _duihuan_dlg;
	public GameObject _duihuan_waiting;
	public UIInput _duihuan_input;
	public GameObject _duihuan_btn;

	/// <summary>
	/// Checked-state flags. All start true, which is why Start only toggles the ones whose saved
	/// value differs.
	/// </summary>
	private bool _sound_open = true;
	private bool _music_open = true;
	private bool _freediamond = true;
	private bool _powersave = true;
	private bool _hidecontrol = true;

	/// <summary>
	/// Current joystick layout, 0 to 3 as handled in EffectiveControlSetting. It starts at 1, so
	/// OnChooseControl skips re-applying when the saved layout is also 1.
	/// </summary>
	int _controlsetting = 1;

	public OptionControl()
	{
		Instance = this;
	}

	public void Show()
	{
		OnTouchOptionOpen();
	}

	public void OnTouchOptionOpen()
	{
		// The options panel cannot be opened while the battle UI is active.
		if(BattleControl.Instance._battle_all.activeInHierarchy)
			return;

		PlayerControl.Instance.ShowTopUI(true);

		_option_dlg.SetActive(true);
	}

	public void OnTouchOptionClose()
	{
		PlayerControl.Instance.ShowTopUI(false);

		_option_dlg.SetActive(false);		
	}

	public void OnTouchHome()
	{
		Application.LoadLevel("Start");
	}

	public void OnTouchControlSetting()
	{
		_option_dlg.SetActive(false);		

		_control_choose_dlg.SetActive(true);
	}

	public void OnTouchControlSettingClose()
	{
		PlayerControl.Instance.ShowTopUI(false);

		_control_choose_dlg.SetActive(false);		

		// Stores a layout on first close even when the player picked nothing, so the default 1 is
		// persisted.
		if(!DataControl.Instance.HasControlSetting())
			DataControl.Instance.SetControlSetting(_controlsetting);
	}	

	/// <summary>
	/// Runs as a coroutine but ends before its first yield, so StartCoroutine applies the whole
	/// change at once.
	/// </summary>
	public IEnumerator OnChangeSound()
	{
		_sound_open = ! _sound_open;
		_sound_inside.SetActive(_sound_open);

		if(_sound_open)
		{
			NGUITools.soundVolume = 1f;
		}
		else
		{
			// Muting also stops the walking sound, since lowering the volume alone does not stop
			// it.
			NGUITools.soundVolume = 0f;

			SoundManager.Instance.StopWalk();

			// stopwalk.
		}

		DataControl.Instance.SetSoundOn(_sound_open);

		yield break;
	}

	public IEnumerator OnChangeMusic()
	{		
		_music_open = !_music_open;
		_music_inside.SetActive(_music_open);

		if(_music_open)
		{
			SoundManager.Instance.ResumeBackGround();
		}
		else
		{
			SoundManager.Instance.StopBackGround();
		}

		DataControl.Instance.SetMusicOn(_music_open);

		yield break;
	}

	/// <summary>
	/// The saved flag is the inverse of the toggle.
	/// </summary>
	public IEnumerator OnChangeFreeDiamond()
	{		
		_freediamond = !_freediamond;
		_freediamond_inside.SetActive(_freediamond);

		DataControl.Instance.SetNeverShowFreeDiamond(!_freediamond);

		yield break;
	}

	public void OnChooseControl1()
	{
		OnChooseControl(0);
	}

	public void OnChooseControl2()
	{
		OnChooseControl(1);
	}

	/// <summary>
	/// load_or_set true means the index came from saved data, so it is applied without being
	/// written back. Only entries 0 and 1 are cleared before the chosen one is shown.
	/// </summary>
	void OnChooseControl(int index, bool load_or_set = false)
	{
		_control_selections[0].SetActive(false);
		_control_selections[1].SetActive(false);

		_control_selections[index].SetActive(true);

		if(_controlsetting != index)
		{
			_controlsetting = index;

			if(!load_or_set)
				DataControl.Instance.SetControlSetting(_controlsetting);

			EffectiveControlSetting();
		}
	}

	/// <summary>
	/// Layout 0 is a floating joystick that moves to the finger at 300x300, layout 1 a fixed
	/// 150x150 joystick, and 2 or 3 hide the joystick's parent object.
	/// </summary>
	void EffectiveControlSetting()
	{
		switch(_controlsetting)
		{
		case 0:
			_joystick.transform.parent.gameObject.SetActive(true);
			_joystick.MoveBase = true;
			_joystick.SnapsToFinger = true;
			_joystick.GetComponent<RectTransform>().sizeDelta =  new Vector2(300,300);
			break;
		case 1:
			_joystick.transform.parent.gameObject.SetActive(true);
			_joystick.MoveBase = false;
			_joystick.SnapsToFinger = false;
			_joystick.GetComponent<RectTransform>().sizeDelta =  new Vector2(150,150);
			
			break;
		case 2:
		case 3:
			_joystick.transform.parent.gameObject.SetActive(false);
			break;
		}
	}

	public void CloseControlSetting()
	{
		PlayerControl.Instance.ShowTopUI(false);
		_control_choose_dlg.SetActive(false);
	}

	public void OnTouchOptionWeixin()
	{
		GlobalUtils.ShareToWechat(false);
	}

	public void OnTouchOptionComment()
	{
		// Any language other than English or Chinese opens no page.
		if(Localization.language == "English")
		{
			Application.OpenURL(DataControl.Instance._review_url_en);
		}
		else if(Localization.language == "Chinese")
		{
			Application.OpenURL(DataControl.Instance._review_url_cn);
		}
	}

	public void RefreshShareRedDot()
	{
		_reddot.SetActive(GlobalUtils.CanGetDiamondByShare());
	}

	void Start ()
	{
		if(!DataControl.Instance.IsSoundOn())
			StartCoroutine(OnChangeSound());
		
		if(!DataControl.Instance.IsMusicOn())
			StartCoroutine(OnChangeMusic());

		if(DataControl.Instance.IsNeverShowFreeDiamondSetting())
		{
			StartCoroutine(OnChangeFreeDiamond());
		}		

		// Stored inverted so the next toggle call flips it back to the saved value and applies the
		// control visibility.
		_hidecontrol = !DataControl.Instance.IsHideControl();
		OnChangeHideControl();


		// Both branches call the toggle. It flips the inverted flag back to the saved value,
		// persists it and sets the frame rate.
		_powersave = !DataControl.Instance.IsPowerSave();
		if(_powersave)
			OnChangePowerSave();
		else
			OnChangePowerSave();

		OnChooseControl(DataControl.Instance.GetControlSetting(), true);

		// The channel is fixed at "1", so the redeem button is shown exactly when the language is
		// Chinese.
		string channel = "1";

		if(Localization.language == "Chinese"
		   && channel != null
		   && channel == "1")
		{
			_duihuan_btn.SetActive(true);
		}
		else
		{
			_duihuan_btn.SetActive(false);
		}
		RefreshShareRedDot();
	}


	public void OnClickTutorial()
	{
		_option_dlg.SetActive(false);
		PlayerControl.Instance.ShowTopUI(false);
		_tutorial_dlg.SetActive(true);
		PlayerControl.Instance.ShowTutorial(true);
	}

	public void OnClickTutorialClose()
	{
		_tutorial_dlg.SetActive(false);
		PlayerControl.Instance.ShowTutorial(false);
	}

	public void OnClickDuiHuan()
	{
		_option_dlg.SetActive(false);
		_duihuan_dlg.SetActive(true);
		_duihuan_input.isSelected = true;
	}

	public void OnClickDuiHuanClose()
	{
		_duihuan_dlg.SetActive(false);		
		PlayerControl.Instance.ShowTopUI(false);
	}
	
	public void ConfirmDuiHuan()
	{
		if(string.IsNullOrEmpty(_duihuan_input.label.text))
			return;
		
		StartCoroutine(StartDuiHuan());
	}
	
	/// <summary>
	/// Waits for Utils to fill result. Diamonds are added and the dialog closes only on success
	/// with a positive count; otherwise the dialog stays open with the spinner hidden. With 50
	/// diamonds the tip reads the localized text followed by "x50".
	/// </summary>
	IEnumerator StartDuiHuan()
	{
		print(_duihuan_input.label.text);
		
		_duihuan_waiting.SetActive(true);
		
		GiftCardResult result = new GiftCardResult();
		string code = _duihuan_input.label.text; 
		yield return StartCoroutine(Utils.Instance.CheckGiftCardCode(code,result));
		
		_duihuan_waiting.SetActive( false );
		
		if(result._success && result._diamond_count > 0)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_giftcard_code_success") + "x" + result._diamond_count, 0f);
			
			DataControl.Instance.AddDiamond(result._diamond_count);
			
			_duihuan_dlg.SetActive(false);
		}
	}
	
	public void CancelDuiHuan()
	{
		_duihuan_waiting.SetActive(false);
		_duihuan_dlg.SetActive(false);		
	}
	
	/// <summary>
	/// These wrappers map to tutorial menu entries 2 to 5.
	/// </summary>
	public void ShowTutorualPageAttr()
	{
		ShowTutorialPage(2);
	}

	public void ShowTutorualPageSkill()
	{
		ShowTutorialPage(3);
	}

	public void ShowTutorualPageHuFu()
	{
		ShowTutorialPage(4);
	}

	public void ShowTutorualPageBag()
	{
		ShowTutorialPage(5);
	}

	public void ShowTutorialPage(int index)
	{
		PlayerControl.Instance.ShowTutorial(true);
		_tutorial_dlg.SetActive(true);

		// An index past the end of the menu array still opens the dialog but selects no page.
		if(index < _tutorial_menus.Length)
			_tutorial_menus[index].OnClicked();
	}	

	public void OnChangePowerSave()
	{
		_powersave = !_powersave;
		_powersave_inside.SetActive(_powersave);

		DataControl.Instance.SetPowerSave(_powersave);

		// Power saving caps rendering at 30 frames per second; off means 60.
		if(_powersave)
		{
			Application.targetFrameRate = 30;
		}
		else
		{			
			Application.targetFrameRate = 60;
		}
	}

	public void OnChangeHideControl()
	{		
		_hidecontrol = ! _hidecontrol;


		_hidecontrol_inside.SetActive(_hidecontrol);		
		// The check mark means hidden, so the controls root shows the opposite state.
		_control.SetActive(!_hidecontrol);

		DataControl.Instance.SetHideControl(_hidecontrol);
	}

	public bool IsHideControl()
	{
		return _hidecontrol;
	}

	void Update ()
	{
	
	}
}
