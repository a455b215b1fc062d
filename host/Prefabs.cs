using UnityEngine;

// The prefab builders: the prefabs the game loads by path, in their plainest working form.
public static partial class Prefabs
{
    public static void Register()
    {
        RegisterMenu();
        RegisterSelecting();
        RegisterRace();
        RegisterGuide();
    }
}
