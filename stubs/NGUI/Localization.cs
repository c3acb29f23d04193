// Stand-in for NGUI's Localization: the current language, and Get(key), which returns the key itself:
// no localization text is written here (it is the product's own text).
public static class Localization
{
    // Kept for the whole run, as NGUI keeps it; the title scene sets it once.
    public static string language { get; set; } = "English";

    public static string Get(string key)
    {
        return key;
    }
}
