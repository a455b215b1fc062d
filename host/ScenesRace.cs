using UnityEngine;

// The game scenes (GameScene_USA, _Japan, _Switzerland, _Britain, _Russia, BonusLevel): alike but for the name.
public static partial class Scenes
{
    static void Race()
    {
    }
}
