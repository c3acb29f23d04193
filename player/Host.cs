// Sets up the engine as Unity would for this game: the two scenes and the assets their objects load, then "Start".
using UnityEngine;

public static class Host
{
    public static void Start(string prefsFile)
    {
        Engine.Reset();
        if (prefsFile != null)
            PlayerPrefs.UseFile(prefsFile);
        Application.RegisterScene("Start", StartScene.Build);
        Application.RegisterScene("Game", GameScene.Build);
        GameAssets.Register();
        // The servers the game reaches, played by their stand-ins (stubs/Services).
        WWW.RegisterHost("time.example", Services.TimeServer.Answer);
        WWW.RegisterHost("www.giftcard-service.example", Services.GiftCardServer.Answer);
        Application.LoadLevel("Start");
        Engine.RunFrames(1);
    }
}
