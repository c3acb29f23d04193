/// <summary>
/// Common base of every bag, drop and pet item: display name, icon name (looked up under the
/// Resources folder of its kind), unit sell price, the player's lock and the "new" badge.
/// </summary>
public class ItemBase
{
	public string _descname = string.Empty;
	public string _iconName = string.Empty;
	public int _price;
	public bool _locked;
	public bool _isnew;
}
