/// <summary>
/// Heroes by their CharControl._char_index.
/// </summary>
public class Hero
{
	public enum HeroType
	{
		// The hero whose zhanren skill spreads its damage (Infect_damage, yellow rune).
		Drowner = 8,
	}
}
