// Stand-in for the UnityEngine.UI namespace: the game only names it in `using` lines.
namespace UnityEngine.UI
{
    internal static class Placeholder { }
}
