// Builds the "Game" scene in its plainest working form: every singleton of the scene once, with the inspector values
// its code reads, a few heroes, a couple of enemy kinds and one small map. Start runs in the order objects are made,
// so the parts are made in the order the game's Start methods need: HuFuManager before DataControl, and DataControl
// before UIControl, MapBuffManager and SpriteSpringControl.
using UnityEngine;

public static class GameScene
{
    // The NGUI root: the HUD and the dialogs are made under it.
    public static Transform UiRoot;
    // DataControl._heros (made by GameBattle).
    public static CharControl[] Heroes;
    // The enemy kinds (made by GameBattle), for MapEnemyControl._enemy_objs and GambleControl._enemy_objs.
    public static GameObject[] EnemyPrefabs;

    public static void Build()
    {
        UiRoot = new GameObject("UI Root").transform;
        GameCore.BuildFirst();
        GameBattle.BuildDatabases();
        GameDialogs.BuildBeforeData();
        Heroes = GameBattle.BuildHeroes();
        EnemyPrefabs = GameBattle.EnemyPrefabs();
        GameCore.BuildData();
        GameBattle.BuildBattle();
        GameDialogs.BuildAfterData();
    }
}
