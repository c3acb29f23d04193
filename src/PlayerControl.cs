/*
 * Drives the player on the map from three inputs: arrow keys, an on-screen joystick, and
 * tap-to-move with a marker. Each frame Update merges these into one normalized direction. Move
 * then asks the current map how far the player may go, places the player and its draw node, and
 * updates animation, facing, depth and the mini map. Any of the three UI flags blocks mouse input
 * and releases the joystick, and setting one through its Show method also clears movement. Nothing
 * runs until MapControl has a current map.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {
	public static PlayerControl Instance;
	//Player data
	public Vector2 		_cur_player_pos = new Vector2(1000f, 1000f);
	
	//Player move dir
	public Vector2 		_move_dir 		= Vector2.zero;

	//Move speed
	public float		_move_speed 	= 1f;
	
	//Main player
	public Transform 	_player;
	public Transform	_player_draw;

	//Mouse sign
	public GameObject _mouse_sign;
	private bool _move_to_sign = false;
	private float _force_move_time = 0f;

	//Is show tutorial
	public bool _showing_topui 	 = false;
	public bool _showing_store 	 = false;
	public bool _showing_tutorial = false;

	//Joy stick
	public float	 _joystick_range = 100f;
	public UITexture _joystick;
	public UITexture _joystick_click;
	private bool 	 _joystick_pressed = false;

	public PlayerControl(){
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		UITextureAnim anim = _player.GetComponentInChildren<UITextureAnim>();
		if(anim != null){
			anim.seekFirstFrameEvent += HandleseekFirstFrameEvent;
		}
	}

	//Seek first frame
	void HandleseekFirstFrameEvent ()
	{
		SoundManager.Instance.PlayWalk();
	}

	//检测是否按下了虚拟手柄
	private bool CheckJoyStick(){
		// Places the click sprite at the pointer so its local position gives the offset from the
		// joystick centre. A press that starts within range, or any drag while already pressed,
		// counts as joystick use and cancels tap-to-move. The knob follows but is clamped to the
		// range, e.g. offset (300, 0) with range 100 puts it at (100, 0).
		Vector3 mousepos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
		_joystick_click.transform.position = mousepos;
		Vector2 mypos = new Vector2(_joystick_click.transform.localPosition.x, _joystick_click.transform.localPosition.y);
		if(mypos.magnitude <= _joystick_range || _joystick_pressed){
			_move_to_sign = false;
			_mouse_sign.SetActive(false);
			_move_dir = mypos.normalized;
			if(mypos.magnitude > _joystick_range){
				_joystick.transform.localPosition = mypos.normalized * _joystick_range;
			}
			else{
				_joystick.transform.localPosition = new Vector3(mypos.x, mypos.y, 0f);
			}
			_joystick_pressed = true;
			return true;
		}
		return false;
	}
	
	// Update is called once per frame
	void Update () {
		if(MapControl.Instance._cur_map == null){
			return;
		}

		//Controled by player
		bool changed = false;
		// Keys add to the previous direction before the final normalize; Left and Up together give
		// (-1, 1), which becomes about (-0.71, 0.71).
		if(Input.GetKey(KeyCode.LeftArrow)){
			_move_dir += new Vector2(-1, 0);
			changed = true;
		}
		if(Input.GetKey(KeyCode.RightArrow)){
			_move_dir += new Vector2(1, 0);
			changed = true;
		}
		if(Input.GetKey(KeyCode.UpArrow)){
			_move_dir += new Vector2(0, 1);
			changed = true;
		}
		if(Input.GetKey(KeyCode.DownArrow)){
			_move_dir += new Vector2(0, -1);
			changed = true;
		}
		
		//Check Joy stick
		bool isjoystick = false;
		if(!OptionControl.Instance.IsHideControl()){
			if(!IsShowingUI() && !UICamera.isOverUI){
				if(Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)){
					isjoystick = CheckJoyStick();
				}
			}
		}

		// Releasing the button or opening any UI ends the joystick drag, so the knob springs back
		// below.
		if(IsShowingUI() || Input.GetMouseButtonUp(0)){
			_joystick_pressed = false;
		}

		//Controled by mouse
		if(!IsShowingUI() && !isjoystick && Input.GetMouseButtonDown(0) && !UICamera.isOverUI){
			Vector3 mousepos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
			_mouse_sign.transform.position = new Vector3(mousepos.x, mousepos.y, 0);
			_move_to_sign = true;
			_mouse_sign.SetActive(true);
			_force_move_time = 0.5f;

			//修改点击点到正确的深度
			UIWidget[] varwidgets = _mouse_sign.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget varwidget in varwidgets){
				if(varwidget.gameObject.name == "Shadow"){
					varwidget.depth = Utils.GetMapItemDepth(_mouse_sign.transform.localPosition.y);
				}
				else{
					varwidget.depth = Utils.GetMapItemDepth(_mouse_sign.transform.localPosition.y, false);
				}
			}
		}

		// Tap-to-move takes priority and aims straight at the marker each frame; otherwise, with
		// no key and no joystick, the player stops.
		if(_move_to_sign){
			_move_dir = _mouse_sign.transform.localPosition - _player.localPosition;
		}
		else{
			//如果没有按键并且没有按下摇杆，则都停止移动
			if(!changed && !_joystick_pressed){
				_move_dir = Vector2.zero;
			}
		}


		_move_dir.Normalize();
		
		//Adjust joy stick
		if(!_joystick_pressed){
			// The knob returns toward the centre at 400 units per second and stops moving once
			// within 4 units.
			if(_joystick.transform.localPosition.magnitude > 4){
				Vector3 pos = _joystick.transform.localPosition.normalized;
				_joystick.transform.localPosition += new Vector3(- pos.x * Time.deltaTime * 400, - pos.y * Time.deltaTime * 400, 0);
			}
		}

		//Move
		Move();
	}

	//Move
	private void Move(){
		Vector2 oldpos = _cur_player_pos;

		// Displacement per frame is direction * speed * deltaTime * 50, so speed 1 at 0.02 s per
		// frame asks for 1 unit. The map's PlayerGo then returns the position actually reached.
		float speed = GetMoveSpeed();

		//Check can move
		_cur_player_pos = MapControl.Instance._cur_map.PlayerGo(_cur_player_pos, _move_dir * speed * Time.deltaTime * 50);

		//Move
		_player.transform.localPosition = new Vector3(_cur_player_pos.x, _cur_player_pos.y, 0);

		UITextureAnim anim = _player.GetComponentInChildren<UITextureAnim>();
		// Animation rate tracks the speed multiplier, so the move-speed buff plays it at 1.5.
		anim._play_speed = speed / _move_speed;

		_force_move_time -= Time.deltaTime;

		// Moving less than 0.5 units means the player is stuck or stopped. Once the 0.5 s grace
		// set by a tap has run out, this cancels all movement, including the marker.
		if(((_cur_player_pos - oldpos).magnitude < 0.5f) && _force_move_time <= 0){
			anim.Stop();
			//停止所有移动
			_move_dir = Vector2.zero;
			_move_to_sign = false;
			_mouse_sign.SetActive(false);
		}
		
		//Set player draw dir
		if(_move_dir.magnitude > 0){
			anim.Play();
			//Set anim local scale
			if(_move_dir.x > 0){
				_player_draw.localScale = Vector3.one;
			}
			else if(_move_dir.x < 0){
				_player_draw.localScale = new Vector3(-1, 1, 1);
			}
		}
		else{
			anim.Stop();
		}

		//Check move to sign
		if(_move_to_sign){
			Vector3 dis = _mouse_sign.transform.localPosition - _player.localPosition;
			// Within 8 units of the marker, the tap target counts as reached.
			if(dis.magnitude <= 8){
				_move_to_sign = false;
				_mouse_sign.SetActive(false);
			}
		}

		//Set main player depth
		_player_draw.GetComponent<UIWidget>().depth = Utils.GetMapItemDepth(_player.localPosition.y, false);

		//Set mini map player position
		UIControl.Instance.RefreshMiniMapPlayerPosition(_player.localPosition);
	}

	//Get player pos
	public Vector2 GetPlayerPos(){
		return new Vector2(_player.localPosition.x, _player.localPosition.y);
	}
	
	//Show tutorial
	public void ShowTutorial(bool isshow){
		_showing_tutorial = isshow;
		if(_showing_tutorial){
			_move_to_sign = false;
			_mouse_sign.SetActive(false);
			_move_dir = Vector2.zero;
		}
	}

	//Show store
	public void ShowStore(bool isshow){
		_showing_store = isshow;
		if(_showing_store){
			_move_to_sign = false;
			_mouse_sign.SetActive(false);
			_move_dir = Vector2.zero;
		}
	}

	//Show top UI
	public void ShowTopUI(bool isshow){
		print("Set ShowTopUI:" + isshow);
		_showing_topui = isshow;
		if(_showing_topui){
			_move_to_sign = false;
			_mouse_sign.SetActive(false);
			_move_dir = Vector2.zero;
		}
	}

	//Is showing any ui
	public bool IsShowingUI(){
		return _showing_topui || _showing_store || _showing_tutorial;
	}

	//Get current player move speed
	public float GetMoveSpeed(){
		// The move-speed buff multiplies the base speed by 1.5, e.g. 1 becomes 1.5.
		if(MapBuffManager.Instance.HasBuff(eMapBuffType.AddMoveSpeed)){
			return _move_speed * 1.5f;
		}
		return _move_speed;
	}
}
