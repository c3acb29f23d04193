/// <summary>
/// Hero exp book picked up on the map; _count goes to DataControl.AddExpBook.
/// </summary>
public class ExpBook : ItemBase
{
	public int _count = 1;

	public ExpBook()
	{
		_iconName = "ExpBook";
	}
}
