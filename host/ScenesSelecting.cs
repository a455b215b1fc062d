using UnityEngine;

// The selecting scene: characters, boards, levels.
public static partial class Scenes
{
    static void Selecting()
    {
    }
}
