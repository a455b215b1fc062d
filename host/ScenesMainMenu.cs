using UnityEngine;

// The main menu scene.
public static partial class Scenes
{
    static void MainMenu()
    {
    }
}
