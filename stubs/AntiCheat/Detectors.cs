// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.Detectors namespace: the game only names it in a
// `using` line, so it holds one empty declaration to make that line compile.
namespace CodeStage.AntiCheat.Detectors
{
    public static class DetectorsNamespace
    {
    }
}
