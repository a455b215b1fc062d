using UnityEngine;

// The prefabs the race loads by path: the scene camera and the track coin (a trigger the player
// catches; GameCoinManager pools it); and the glider pickup the
// race scene places (the tutorial's Guide/GliderTrigger is another).
public static partial class Prefabs
{
    static void RegisterRace()
    {
        Engine.RegisterPrefab("Camera/SceneCamera", () => Build.Obj("SceneCamera").AddComponent<Camera>().gameObject);
        Engine.RegisterPrefab("Coin/Coin", () =>
        {
            GameObject coin = Build.Obj("Coin");
            BoxCollider box = coin.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2, 2, 2);
            coin.AddComponent<CoinTriggerer>();
            return coin;
        });
    }

    /// <summary>A glider pickup: a trigger cube (it spins about its up axis) with its ring ("circle");
    /// the first touch by the player shows the glide button and fills the glide energy.</summary>
    public static GliderTriggerer GliderPickup(Transform parent, Vector3 position)
    {
        GameObject go = Build.Obj("GliderTrigger", parent);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(10, 10, 10);
        GliderTriggerer glider = go.AddComponent<GliderTriggerer>();
        glider.circle = Build.Obj("circle", go.transform);
        glider.circle.AddComponent<MeshRenderer>();
        glider.gliderTriggerers = new[] { go };
        return glider;
    }
}
