using UnityEngine;

/// <summary>
/// One map tile. Tiles sit in their TileGrid at (x, y) * _tile_pixel_size.
/// </summary>
public class TileControl : MonoBehaviour
{
	// Map units per tile side; MapData places grids with 100 as well.
	public static int _tile_pixel_size = 100;

	public eTileType _type = eTileType.Ground;

	/// <summary>
	/// Ground and ladders can be walked on; walls and unbroken stones cannot.
	/// </summary>
	public bool CanGo()
	{
		return _type == eTileType.Ground || _type == eTileType.LadderUp || _type == eTileType.LadderDown;
	}
}
