/*
 * Keeps a map's tile grids loaded and decides where the player may step. InitMap places the player
 * at the entry or exit point, instantiates each block's item prefab and loads grids through
 * ShowMap. PlayerGo runs once per step: it prunes the items currently blocking the player and lets
 * them cancel movement toward them. It then probes tiles through GetTile, which reads the grids
 * held in _grids, and reloads grids on every accepted step. Blocking items arrive through
 * AddPlayerMeetItem and leave through CheckPlayerMeetItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapData : MonoBehaviour
{

    /// <summary>
    /// Blocks in row-major order: ShowMap reads index x + y * _map_block_size_x, counted in blocks.
    /// </summary>
    public BlockControl[] _blocks;
    /// <summary>
    /// Loaded TileGrid objects keyed by integer grid coordinates. GetGrid returns null for any key
    /// not present here, and PlayerGo treats that as impassable.
    /// </summary>
    private Dictionary<Vector2, TileGrid> _grids = new Dictionary<Vector2, TileGrid>();
    public Vector2 _player_init_pos;
    public Vector2 _player_exit_pos;

    public ChatEvent[] _chats;

    /// <summary>
    /// Map size in blocks on each axis; ShowMap skips grid ids outside these counts times
    /// _block_grid_size.
    /// </summary>
    public static int _map_block_size_x = 1;
    public static int _map_block_size_y = 1;

    /// <summary>
    /// Each block that has an items prefab gets it instantiated under this object. The field keeps
    /// the last one created, and only that one receives HideFarObject.
    /// </summary>
    [HideInInspector]
    public GameObject _map_item_parent;
    /// <summary>
    /// Items touching the player that block movement; filled by AddPlayerMeetItem and pruned at the
    /// start of each PlayerGo.
    /// </summary>
    private List<MapItemControlBase> _player_meet_items = new List<MapItemControlBase>();

    void Start()
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// True places the player at the entry point and false at the exit point, before any grid is
    /// loaded.
    /// </summary>
    public void InitMap(bool fromup_or_down = true)
    {
        if (fromup_or_down)
        {
            PlayerControl.Instance._cur_player_pos = _player_init_pos;
        }
        else
        {
            PlayerControl.Instance._cur_player_pos = _player_exit_pos;
        }

        // load item
        foreach (var item in _blocks)
        {
            Object prefab = Resources.Load("Map/BlockItems/" + item._grid_name + "_items");
            if (prefab != null)
            {
                _map_item_parent = Utils.Instance.QuickInstantiate(prefab as GameObject, transform);
            }
        }

        // Loads the first grid set so GetTile has tiles to return before the first step.
        ShowMap(Vector2.zero);

        // HideFarObject is added only once, even if InitMap runs again on the same parent.
        if (_map_item_parent != null)
        {
            if (_map_item_parent.GetComponent<HideFarObject>() == null)
            {
                _map_item_parent.AddComponent<HideFarObject>();
            }
        }
    }

    /// <summary>
    /// Returns the player's new position. Blocking items first cancel movement toward them. Then
    /// the full move, the x part alone and the y part alone are tried in turn, so the player slides
    /// along a wall instead of stopping. If none fits, the old position comes back unchanged.
    /// </summary>
    public Vector2 PlayerGo(Vector2 player_pos, Vector2 move)
    {
        // Drops destroyed items and items no longer in contact before they can block this step.
        CheckPlayerMeetItem();

        // An invisible player walks through items; only tiles can still stop it.
        if (!MapControl.Instance.IsPlayerInvisible())
        {
            // 遇到物件时，会自动边走边修正
            foreach (var it in _player_meet_items)
            {
                // The larger component of the offset to the item decides which axis is blocked.
                // Example: item offset (100, 30) and move (5, 3): x dominates and 100 * 5 >= 0, so
                // move becomes (0, 3) and the player slides sideways. A move away from the item, x
                // of -5, keeps its x.
                Vector2 pass_vec = it.GetPosInMap() - player_pos;
                if (Mathf.Abs(pass_vec.x) > Mathf.Abs(pass_vec.y))
                {
                    if (pass_vec.x * move.x >= 0)
                    {
                        move.x = 0;
                    }
                }
                else
                {
                    if (pass_vec.y * move.y >= 0)
                    {
                        move.y = 0;
                    }
                }
            }

            // When both components are cancelled, grids are refreshed and the position is kept.
            if (move.x == 0 && move.y == 0)
            {

                ShowMap(player_pos);
                return player_pos; 
            }
        }

        // 矫正方向
        Vector2 dir = Vector2.zero;
        // Probe offset of 20 units on each axis that moves, so a tile is tested 20 units ahead of
        // the new position and the player stops short of a blocked tile. For move (3, -2) the
        // probe is (20, -20), and it stays the same for the single-axis tries below.
        if (move.x > 0)
        {
            dir.x = 20;
        }
        else if (move.x < 0)
        {
            dir.x = -20;
        }

        if (move.y > 0)
        {
            dir.y = 20;
        }
        else if (move.y < 0)
        {
            dir.y = -20;
        }

        // 尝试从两个分量一起移步
        Vector2 new_pos = player_pos + move;

        // A null tile means the probed point lies in no loaded grid, which counts as blocked.
        TileControl tc = GetTile(new_pos + dir);
        if (tc != null)
        {
            if (tc.CanGo())
            {
                ShowMap(new_pos);
                return new_pos;
            }
        }

        // 单独x分量
        new_pos = player_pos + new Vector2(move.x, 0);

        // With move (3, -2) from (0, 0), this tries (3, 0) and probes the tile at (23, -20).
        tc = GetTile(new_pos + dir);
        if (tc != null)
        {
            if (tc.CanGo())
            {
                ShowMap(new_pos);
                return new_pos;
            }
        }

        // 单独y分量
        new_pos = player_pos + new Vector2(0, move.y);

        tc = GetTile(new_pos + dir);
        if (tc != null)
        {
            if (tc.CanGo())
            {
                ShowMap(new_pos);
                return new_pos;
            }
        }

        // 不能走
        return player_pos;
    }

    /// <summary>
    /// Loads every grid in the square of grid ids from 0 to _block_grid_size - 1 that lies inside
    /// the map and is not yet loaded, then deletes any loaded grid outside that set.
    /// </summary>
    private void ShowMap(Vector2 pos)
    {
        List<Vector2> need_grids = new List<Vector2>();

        int pos_grid_x = (int)pos.x / (TileGrid._grid_size * TileControl._tile_pixel_size);
        int pos_grid_y = (int)pos.y / (TileGrid._grid_size * TileControl._tile_pixel_size);

        for (int x = 0; x < BlockControl._block_grid_size; ++x)
        {
            for (int y = 0; y < BlockControl._block_grid_size; ++y)
            {
                need_grids.Add(new Vector2(x, y));
            }
        }

        foreach (var grid_id in need_grids)
        {
            // For a grid id in range, the owning block is id / _block_grid_size on each axis, and
            // the grid's place inside that block is id % _block_grid_size. For example, with
            // _block_grid_size 4 and _map_block_size_x 2, grid (5, 6) lies in block 1 + 1 * 2 = 3
            // at local grid (1, 2).
            if (grid_id.x >= 0 && grid_id.x < _map_block_size_x * BlockControl._block_grid_size &&
                grid_id.y >= 0 && grid_id.y < _map_block_size_y * BlockControl._block_grid_size &&
                !_grids.ContainsKey(grid_id))
            {
                // 计算grid和block id
                int block_id = (int)grid_id.x / BlockControl._block_grid_size + (int)(grid_id.y / BlockControl._block_grid_size) * _map_block_size_x;

                // 第 n 个 Block
                BlockControl bc = _blocks[block_id];

                Vector2 block_grid_id = new Vector2(grid_id.x % BlockControl._block_grid_size, grid_id.y % BlockControl._block_grid_size);

                // 加载新的
                string grid_res_path = "Map/BlockGrids/" + bc._grid_name + "/grid_" +
                    block_grid_id.x + "_" + block_grid_id.y;
                print(grid_res_path);
                // The prefab path is built from the block's _grid_name and the local grid
                // coordinates; a missing resource gives null here.
                GameObject pre_obj = Resources.Load(grid_res_path) as GameObject;
                GameObject obj = Utils.Instance.QuickInstantiate(pre_obj, transform) as GameObject;
                TileGrid tile_grid = obj.GetComponent<TileGrid>();
                tile_grid._grid_pos = grid_id;
                // Local placement is grid id times _grid_size times 100 units, and _grid_pos
                // records the id on the TileGrid.
                obj.transform.localPosition = new Vector3(grid_id.x * TileGrid._grid_size * 100, grid_id.y * TileGrid._grid_size * 100, 0);
                _grids.Add(grid_id, tile_grid);
            }
        }

        // 删除不在need_grids中的
        List<Vector2> del_keys = new List<Vector2>(0);
        // Keys are collected first and removed in a second loop because a Dictionary cannot change
        // while it is being enumerated. Each removed grid gets Delete before its entry goes.
        foreach (var it in _grids)
        {
            if (!need_grids.Contains(it.Key))
            {
                del_keys.Add(it.Key);
            }
        }

        foreach (var it in del_keys)
        {
            _grids[it].Delete();
            _grids.Remove(it);
        }

    }

    public TileGrid GetGrid(Vector2 pos)
    {
        if (_grids.ContainsKey(pos))
        {
            return _grids[pos];
        }

        return null;
    }

    public TileControl GetTile(Vector2 pos)
    {
        // Adding half a tile before integer division rounds a pixel position to the nearest tile
        // index. For example, with a tile size of 100, x 149 gives (149 + 50) / 100 = 1 and x 151
        // gives 2.
        int x = ((int)pos.x + TileControl._tile_pixel_size / 2) / TileControl._tile_pixel_size;
        int y = ((int)pos.y + TileControl._tile_pixel_size / 2) / TileControl._tile_pixel_size;

        // The tile index divided by _grid_size selects the grid, and the remainder selects the
        // tile within it.
        TileGrid grid = GetGrid(new Vector2(x / TileGrid._grid_size, y / TileGrid._grid_size));
        if (grid != null)
        {
            return grid.GetTile(new Vector2(x % TileGrid._grid_size, y % TileGrid._grid_size));
        }

        return null;
    }

    /// <summary>
    /// Called by name through SendMessageUpwards from MapItemControlBase.CustomUpdate, so renaming
    /// it silently stops items from blocking. An item already listed is not added twice.
    /// </summary>
    public void AddPlayerMeetItem(MapItemControlBase item)
    {
        if (!_player_meet_items.Contains(item))
        {
            _player_meet_items.Add(item);
        }
    }

    private void CheckPlayerMeetItem()
    {
        List<MapItemControlBase> to_delete_list = new List<MapItemControlBase>();
        foreach (var it in _player_meet_items)
        {
            // The null test uses Unity's equality, which is also true for destroyed objects, and
            // it runs first so the other checks never touch a destroyed item. Removal waits for a
            // second loop because a List cannot change while it is being enumerated.
            if (it == null || it.gameObject == null || !it._meet_player)
            {
                to_delete_list.Add(it);
            }
        }

        foreach (var it in to_delete_list)
        {
            _player_meet_items.Remove(it);
        }

    }

    /// <summary>
    /// Runs the events of a MapEventControl attached to this same object, if there is one.
    /// </summary>
    public void OnChatOver()
    {
        MapEventControl me = GetComponent<MapEventControl>();
        if (me != null)
        {
            me.TriggerEvent();
        }
    }

}
