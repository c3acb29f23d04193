// Stand-in for NGUI's Localization: the current language, and Get(key), which returns the key itself:
// no localization text is written here (it is the product's own text).
public static class Localization
{
    public static string language { get; set; } = "English";

    static Localization()
    {
        UnityEngine.Engine.Resetting += () => language = "English";
    }

    public static string Get(string key)
    {
        return key;
    }
}
