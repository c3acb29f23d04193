/// <summary>
/// Pet food picked up on the map; _count goes to DataControl.AddBread.
/// </summary>
public class Bread : ItemBase
{
	public int _count = 1;

	public Bread()
	{
		_iconName = "Bread";
	}
}
