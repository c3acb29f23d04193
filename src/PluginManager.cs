/*
 * Handles the Android back key and in-app payments through an Android Java plugin class. Two back
 * presses within one second open the quit dialog. A purchase records the pending item id, and a
 * later PayResult call carrying that same id reports success through Utils.
 */
using UnityEngine;

public class PluginManager : MonoBehaviour {
	public static PluginManager Instance;

	private AndroidJavaObject pluginObject;
	public string className = "com.alreren.morgul2.AlipayFragment";

	//按两次返回键退出的设置
	private int _press_back_time = 0;
	private float _reset_back_time = 0f;
	public GameObject _quit_dlg;

	//Cur pay item
	private string _cur_payitem = string.Empty;

	public PluginManager(){
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//处理安卓上的返回键
		if(Input.GetKeyDown(KeyCode.Escape)){
			// The first press starts a 1 s window; a second press before it runs out opens the
			// dialog, otherwise the count resets to 0.
			_press_back_time++;
			_reset_back_time = 1f;
			
			if(_press_back_time >= 2){
				_press_back_time = 0;
				_reset_back_time = 0f;
				
				//显示退出请求
				if(_quit_dlg != null){
					_quit_dlg.SetActive(true);
				}
			}
		}
		
		//Reset back time
		if(_reset_back_time > 0f || _press_back_time > 0){
			_reset_back_time -= Time.deltaTime;
			if(_reset_back_time <= 0)
				_press_back_time = 0;
		}
	}


	//Click alipay
	public void OnClickAlipay(){
		print("OnClickAlipay");

		pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>(
			"GetInstance",
			new object[]{this.gameObject.name}
		);

		pluginObject.Call("payV2", "item_name", "desc_name", 1);
	}

	//Pay
	public void OnPay(string payitem, string descname, int cost){
		print("Pay:" + payitem + ":" + cost);
		_cur_payitem = payitem;

		pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>(
			"GetInstance",
			new object[]{this.gameObject.name}
		);
		
		pluginObject.Call("payV2", _cur_payitem, descname, cost);
	}

	//Pay Result
	public void PayResult(string result){
		// Only a result equal to the pending item id counts as success. The id is then cleared, so
		// a repeated result for it is ignored.
		if(result == "failed" || _cur_payitem != result) return;
		_cur_payitem = string.Empty;
		Utils.Instance.OnBuySuccess(result);
	}
}
