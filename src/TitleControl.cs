/*
 * Runs the title screen. Awake does the process-wide setup once: language, value-obscuring keys,
 * frame rate and analytics. Play shows a loading tip, hides the title, prepares the current save
 * slot and then loads the "Game" scene asynchronously. Deleting a save slot goes through a confirm
 * dialog; the chosen slot is held in _cur_deleting_slot between the two clicks. The mode toggle
 * switches between normal and expert, shifting the current save-slot index by 10 and telling every
 * slot display. A record dialog shows stored scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

using Umeng;

public class TitleControl : MonoBehaviour {
	public TitleControl() 
	{
		Instance = this;
	}
	public static TitleControl Instance = null;
	
	public GameObject _title_things;
	public GameObject _black_mask;
	public GameObject _loadingLabel;
	public GameObject _tipLabel;
	public GameObject _playButton;
	public GameObject _confirm_delete_saveslot_dlg;
	private SaveSlotControl _cur_deleting_slot;
	public GameObject _mode_bg;
	public GameObject _mode_inside;
	public UILabel _mode_label;
	public GameObject _mode_tip;
	/// <summary>
	/// Chooses the language in Awake: true selects "Chinese", false selects "English".
	/// </summary>
	public bool _chinese_or_english = true;
	/// <summary>
	/// true means normal mode, false means expert mode. The toggle flips it, and the slot displays
	/// follow it.
	/// </summary>
	private bool _mode_normal_or_hc = true;

	public SaveSlotControl[] _slots;

	public GameObject _record_dlg;
	public UILabel _normal_score_lb;
	public UILabel _dream_level_lb;
	public UILabel _dream_kill_lb;

	/// <summary>
	/// Static, so the setup in Awake runs only once per process, even if this scene loads again.
	/// </summary>
	static bool _inited;
	// Start Queue Object. AsyncOperation class is returned from Application.LoadLevelAsync member function.
	private AsyncOperation async;

	void Awake()
	{
		if(!_inited)
		{
			_inited = true;
			Localization.language = _chinese_or_english ? "Chinese" : "English";

			// The integer and float keys are picked at random from 204 to 972, because the int
			// Random.Range excludes its upper bound. The bool key is fixed.
			ObscuredInt.SetNewCryptoKey(UnityEngine.Random.Range(204,973) );
			ObscuredFloat.SetNewCryptoKey(UnityEngine.Random.Range(204,973) );
			ObscuredBool.SetNewCryptoKey(231);

			Application.targetFrameRate = 30;

			Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");
			Umeng.Analytics.SetLogEnabled(false);
		}
    }


	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	void Start()
	{
		string EmergencyMod = null;
		if (EmergencyMod != null && EmergencyMod == "1") {
			ObscuredPrefs.emergencyMode = true;
		}
		string OnLeaderBoard = null;
		if (OnLeaderBoard != null && OnLeaderBoard == "1") 
		{
		}
	}

	private void dismissingScreenEvent(){
		Debug.Log("dismissingScreenEvent");
	}
	
	private void failedToReceiveAdEvent(string error){
		Debug.Log("failedToReceiveAdEvent: " + error);
	}
	
	private void leavingApplicationEvent(){
		Debug.Log("leavingApplicationEvent");
	}
	
	private void presentingScreenEvent(){
		Debug.Log("presentingScreenEvent");
	}
	
	private void receivedAdEvent(){
		Debug.Log("receivedAdEvent");
	}
	
	private void interstitialDismissingScreenEvent(){
		Debug.Log("interstitialDismissingScreenEvent");
	}
	
	private void interstitialFailedToReceiveAdEvent(string error){
		Debug.Log("interstitialFailedToReceiveAdEvent: " + error);
	}
	
	private void interstitialLeavingApplicationEvent(){
		Debug.Log("interstitialLeavingApplicationEvent");
	}
	
	private void interstitialPresentingScreenEvent(){
		Debug.Log("interstitialPresentingScreenEvent");
	}
	
	private void interstitialReceivedAdEvent(){
		Debug.Log("interstitialReceivedAdEvent");
	}
	
	private void rewardBasedAdReceivedEvent(){
		Debug.Log("rewardBasedAdReceivedEvent");
	}
	
	private void rewardBasedAdFailedEvent(string error){
		Debug.Log("rewardBasedAdFailedEvent: " + error);
	}
	
	private void rewardBasedAdRewardedUserEvent(string type,float amount){
		Debug.Log("rewardBasedAdRewardedUserEvent. type: " + type + ", amount: " + amount);
	}
	
	
	/// <summary>
	/// Yielding the AsyncOperation pauses the coroutine until the "Game" scene has finished
	/// loading.
	/// </summary>
	IEnumerator loadScene() {
		async = Application.LoadLevelAsync ("Game");
		yield return async;
	}

	void Update()
	{
	}
	

	public void OnClickPlay()
	{
		// Hiding the play button stops a second click from starting another load.
		_loadingLabel.SetActive(true);
		_playButton.SetActive(false);
		_tipLabel.SetActive(true);
		_tipLabel.GetComponent<UILabel>().text = LoadingTipsManager.GetInstance().GetRadomTip();
		StartCoroutine(EnterGame());

	}

	IEnumerator EnterGame()
	{
		_title_things.SetActive(false);
		// The current save slot is set up before the scene load begins.
		DataControl.SetupCurSaveSlot();
		yield return StartCoroutine(loadScene());
	}

	public void OnClickDeleteSaveSlot(SaveSlotControl slot)
	{
		_cur_deleting_slot = slot;
		_confirm_delete_saveslot_dlg.SetActive(true);
	}

	public void OnConfirmDeleteSaveSlot()
	{
		_confirm_delete_saveslot_dlg.SetActive(false);
		// The null check covers a confirm that arrives with no slot chosen first.
		if(_cur_deleting_slot != null)
		{
			DataControl.DeleteSaveSlot(_cur_deleting_slot.GetCurIndex());
			_cur_deleting_slot.RefreshState();
		}
	}

	public void OnCancelDeleteSaveSlot()
	{
		_confirm_delete_saveslot_dlg.SetActive(false);
	}

	public void OnModeChanged()
	{
		StartCoroutine(OnModeChangedAsyc());
	}

	IEnumerator OnModeChangedAsyc()
	{
		// The flag flips before the animation, so the branch below runs for the mode being
		// entered.
		_mode_normal_or_hc = !_mode_normal_or_hc;
		if(_mode_normal_or_hc)
		{
			iTween.MoveTo(_mode_inside, iTween.Hash("x", 40,"islocal",true, "time", 0.5f));
			TweenColor.Begin(_mode_inside, 0.5f, Color.white);
			TweenColor.Begin(_mode_bg, 0.5f, Color.white);

			// The label stays hidden for 0.3 seconds while the switch slides. Its text, color and
			// position then change out of view before it reappears.
			_mode_label.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.3f);
			_mode_label.text = "普通";
			_mode_label.color = Color.yellow;
			_mode_label.transform.localPosition = new Vector3(98,0,0);
			_mode_label.gameObject.SetActive(true);
			TweenAlpha.Begin(_mode_tip, 0.5f, 0);

			// Expert slots are the normal indices plus 10. For example, slot 2 becomes 12 in
			// expert mode and 12 becomes 2 back in normal. Each guard stops a slot that is already
			// in the target range from shifting twice.
			if(DataControl.GetCurSaveSlot() >= 10)
			{
				DataControl.SetCurSaveSlot(DataControl.GetCurSaveSlot() - 10);
			}
		}
		else
		{
			iTween.MoveTo(_mode_inside, iTween.Hash("x", 95,"islocal",true, "time", 0.5f));
			TweenColor.Begin(_mode_inside, 0.5f, new Color(1.0f,0.3f,0.3f));
			TweenColor.Begin(_mode_bg, 0.5f, new Color(1.0f,0.3f,0.3f));
			_mode_label.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.3f);
			_mode_label.text = "专家";
			_mode_label.color = new Color(1.0f,0.3f,0.3f);
			_mode_label.transform.localPosition = new Vector3(40,0,0);
			_mode_label.gameObject.SetActive(true);
			
			TweenAlpha.Begin(_mode_tip, 0.5f, 1);

			if(DataControl.GetCurSaveSlot() < 10)
			{
				DataControl.SetCurSaveSlot(DataControl.GetCurSaveSlot() + 10);
			}
		}
		foreach(SaveSlotControl slot in _slots)
		{
			slot.SetMode(_mode_normal_or_hc);
		}
	}

	public void OnClickRecord()
	{
		_record_dlg.SetActive(true);
		_normal_score_lb.text = DataControl.GetHighScore().ToString();
		_dream_level_lb.text = DataControl.GetDreamRecord_Level().ToString();
		_dream_kill_lb.text = DataControl.GetDreamRecord_Kill().ToString();
	}
	public void OnCloseRecord()
	{
		_record_dlg.SetActive(false);
	}

	
	public void OnClickWeixin()
	{
		GlobalUtils.ShareToWechat(true);
	}
}
