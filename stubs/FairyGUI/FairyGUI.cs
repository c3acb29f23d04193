// Stand-in for the FairyGUI library's namespace: the game only names it in a `using` line, so it holds one
// empty declaration to make that line compile.
namespace FairyGUI
{
    public static class FairyGUINamespace
    {
    }
}
