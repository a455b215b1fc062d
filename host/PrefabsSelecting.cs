using UnityEngine;

public static partial class Prefabs
{
    static void RegisterSelecting()
    {
        // One SP pack of the SP shop: a button with its amount, price and picture.
        Engine.RegisterPrefab("UI/SpItem", () =>
        {
            GameObject go = Build.Obj("SpItem");
            go.AddComponent<UIButton>();
            Build.Fill(go.AddComponent<SpItem>());
            return go;
        });
        // The level card the selecting scene's SelectRacetrack.levelItemPrefab points at (not loaded
        // by the game by path): a tap centres it, Go plays it, three stars, a lock, the level number.
        Engine.RegisterPrefab("UI/LevelItem", () =>
        {
            GameObject go = Build.Obj("LevelItem");
            go.AddComponent<CenterLevelItemOnClick>();
            LevelItem item = go.AddComponent<LevelItem>();
            GameObject[] stars = new GameObject[3];
            for (int i = 0; i < 3; i++)
                stars[i] = Build.Obj("Star" + i, go.transform);
            Build.Set(item, "stars", stars);
            Build.Set(item, "goButton", Build.Button("BtnGo", go.transform));
            GuideTarget(go.transform.Find("BtnGo"), "GO");
            Build.Set(item, "levelLock", Build.Obj("Lock", go.transform));
            Build.Fill(item);
            return go;
        });
    }
}
