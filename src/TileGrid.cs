using UnityEngine;

/// <summary>
/// A square of _grid_size x _grid_size tiles, one prefab "Map/BlockGrids/<grid_name>/grid_x_y"
/// that MapData loads and deletes.
/// </summary>
public class TileGrid : MonoBehaviour
{
	// Tiles per grid side.
	public static int _grid_size = 10;

	[HideInInspector]
	public Vector2 _grid_pos;

	private TileControl[,] _tiles;

	/// <summary>
	/// The tile at a tile position inside this grid; null outside it or where the prefab has none.
	/// </summary>
	public TileControl GetTile(Vector2 pos)
	{
		if (_tiles == null)
		{
			FindTiles();
		}

		int x = (int)pos.x;
		int y = (int)pos.y;
		if (x < 0 || y < 0 || x >= _grid_size || y >= _grid_size)
		{
			return null;
		}
		return _tiles[x, y];
	}

	// A tile's index comes from where it sits in the grid.
	private void FindTiles()
	{
		_tiles = new TileControl[_grid_size, _grid_size];
		foreach (TileControl tc in gameObject.GetComponentsInChildren<TileControl>(true))
		{
			Vector3 pos = transform.InverseTransformPoint(tc.transform.position);
			int x = (int)Mathf.Round(pos.x / TileControl._tile_pixel_size);
			int y = (int)Mathf.Round(pos.y / TileControl._tile_pixel_size);
			if (x >= 0 && y >= 0 && x < _grid_size && y < _grid_size)
			{
				_tiles[x, y] = tc;
			}
		}
	}

	public void Delete()
	{
		Destroy(gameObject);
	}
}
