// Stand-in for NGUI's NGUITools: only the volume of NGUI's interface sounds.
public static class NGUITools
{
    public static float soundVolume { get; set; } = 1f;

    static NGUITools()
    {
        UnityEngine.Engine.Resetting += () => soundVolume = 1f;
    }
}
