// Runs the player as a test: the same host, scenes and commands as `dotnet run --project player`.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Session
{
    // Each session is a fresh run of the player with the random rolls seeded, so that a test repeats.
    public Session(string prefsFile = null, int seed = 1)
    {
        UnityEngine.Random.seed = seed;
        Host.Start(prefsFile);
    }

    // Runs commands, one a line, as typed at the player.
    public Session Do(string commands)
    {
        foreach (string line in commands.Split('\n'))
        {
            if (line.Trim().Length > 0)
                Commands.Run(line.Trim());
        }
        return this;
    }

    // Title -> Play: the Game scene with the current save slot.
    public Session Play()
    {
        return Do("click TitleControl OnClickPlay\nframes 40");
    }

    public T Get<T>(int n = 0) where T : Component
    {
        return (T)Commands.Find(typeof(T).Name + "#" + n);
    }

    public static int Pref(string key, int otherwise = -1) { return PlayerPrefs.GetInt(key, otherwise); }
    public static string PrefText(string key) { return PlayerPrefs.GetString(key, null); }

    // The newest tip on the screen, or null.
    public static string Tip()
    {
        List<Component> tips = Engine.FindComponents(typeof(TipControl));
        return tips.Count == 0 ? null : ((TipControl)tips[tips.Count - 1])._tip.text;
    }

    // Nothing thrown inside the game loop.
    public void Clean()
    {
        Assert.Empty(Engine.exceptions);
    }
}
