/*
 * Base for map objects that react to the player. GetPosInMap adds the parent's local position, so
 * an item sits one level below a container placed in map coordinates. CustomUpdate, which
 * subclasses call each frame, sets the draw depth from that y and tests whether the player stands
 * inside the _item_size rectangle centred on the item.
 */
using UnityEngine;

public class MapItemControlBase : MonoBehaviour {
    public string _index;
	public UIWidget _draw;
    public bool _meet_player;
    public bool _is_block_player = true;

    /// <summary>
    /// At the default size the player must be within 40 units of the item on each axis.
    /// </summary>
    public Vector2 _item_size = new Vector2(80, 80);

    public void Start()
    {
        UITexture[] uts = GetComponentsInChildren<UITexture>();
        foreach (var it in uts)
        {
            if (it.gameObject.name.Contains("shadow") || it.gameObject.name.Contains("ground"))
            {
                it.depth = Utils.GetMapItemDepth(transform.localPosition.y + transform.parent.localPosition.y, true);
            }
            else
            {
                it.depth = Utils.GetMapItemDepth(transform.localPosition.y + transform.parent.localPosition.y, false);
            }
        }
       
    }

    public Vector2 GetPosInMap()
    {
        return new Vector2(transform.localPosition.x + transform.parent.localPosition.x,
            transform.localPosition.y + transform.parent.localPosition.y);
    }

    protected virtual void OnMeetPlayer()
    {
       
    }

    protected virtual void OnLeavePlayer()
    {
        
    }

    /// <summary>
    /// OnMeetPlayer fires on every frame of contact before _meet_player is set, so it reads false
    /// only on the first frame. Blocking items are then registered with the nearest ancestor that
    /// has AddPlayerMeetItem. While UI is shown the test is skipped and _meet_player keeps its
    /// value; OnLeavePlayer fires once when contact ends.
    /// </summary>
    public void CustomUpdate()
    {
        // 深度处理
        if (_draw != null)
        {
            _draw.depth = Utils.GetMapItemDepth(transform.localPosition.y + transform.parent.localPosition.y, false);
        }

        if (PlayerControl.Instance.IsShowingUI())
        {
            return;
        }

        // 判断是否相交
        Vector2 self_pos = GetPosInMap();
        if (new Rect(self_pos.x - _item_size.x / 2, self_pos.y - _item_size.y / 2, _item_size.x, _item_size.y).Contains(PlayerControl.Instance.GetPlayerPos()))
        {
            OnMeetPlayer();
            if (!_meet_player)
            {
                _meet_player = true;

                if (_is_block_player && !TestBed.Instance._debug_no_battle)
                {
                    SendMessageUpwards("AddPlayerMeetItem", this, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else
        {
            if (_meet_player == true)
            {
                OnLeavePlayer();
            }
            _meet_player = false;
            
        }
    }
}
