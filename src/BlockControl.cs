using UnityEngine;

/// <summary>
/// One block of a map (MapData._blocks): _block_grid_size x _block_grid_size grids whose prefabs
/// are "Map/BlockGrids/<_grid_name>/grid_x_y", with its items in "Map/BlockItems/<_grid_name>_items".
/// </summary>
public class BlockControl : MonoBehaviour
{
	// Grids per block side: 4 grids of 10 tiles of 100 make the 4000 x 4000 map the mini-map shows.
	public static int _block_grid_size = 4;

	public string _grid_name;
}
