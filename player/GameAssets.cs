// Registers the assets (prefabs, art) that the scenes' objects load from Resources, and makes the prefabs the
// scene's inspector fields point at. Called once, when the player starts.
public static class GameAssets
{
    public static void Register()
    {
        GameCore.RegisterAssets();
        GameBattle.RegisterAssets();
        GameDialogs.RegisterAssets();
    }
}
