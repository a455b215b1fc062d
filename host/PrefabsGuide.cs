using UnityEngine;

// The tutorial's prefabs, which the race loads on the first run of level 1 (MainSceneContainer.InitGuide):
// the guide triggers zGuide_3..8 across the placeholder track (each shows the waiting race step of
// Config/Guide), the tutorial's glider pickup and flags, and UIGuides, the hint card of steps 7 and 8.
public static partial class Prefabs
{
    /// <summary>Where the guide triggers zGuide_3..8 stand along the track (m downhill): jump, grab (in the
    /// air past the ramp), glide (past the tutorial's glider), energy, the flags' hint, the run to the finish.</summary>
    public static readonly float[] GuideAt = { 60, 175, 315, 500, 600, 900 };
    public const float GuideGliderAt = 300, GuideFlagsAt = 650;

    /// <summary>What a guide step needs on a button: the collider NGUI touches go to (GuideManager wraps
    /// the colliders under the step's button) and a label for the step's pointer.</summary>
    public static void GuideTarget(Transform button, string text)
    {
        button.gameObject.AddComponent<BoxCollider>();
        Build.Label("Label", button, text);
    }

    static void RegisterGuide()
    {
        for (int i = 0; i < GuideAt.Length; i++)
        {
            string name = "zGuide_" + (i + 3);
            float d = GuideAt[i];
            Engine.RegisterPrefab("Guide/" + name, () =>
            {
                // A trigger wall across the track, tall enough to catch a rider high in the air.
                BoxCollider wall = Build.Add<BoxCollider>(name);
                wall.isTrigger = true;
                wall.size = new Vector3(200, 400, 2);
                wall.transform.position = Scenes.OnTrack(0, d, 0);
                wall.transform.rotation = Quaternion.Euler(Scenes.RaceSlope, 0, 0);
                wall.gameObject.AddComponent<GuideTriggerer>();
                return wall.gameObject;
            });
        }
        Engine.RegisterPrefab("Guide/GliderTrigger", () => GliderPickup(null, Scenes.OnTrack(0, GuideGliderAt, 2)).gameObject);
        // Five flags (level 1's flag_num), as the race's row.
        Engine.RegisterPrefab("Guide/Flags", () => Scenes.RaceFlags(GuideFlagsAt, 5));
        Engine.RegisterPrefab("Guide/UIGuides", () =>
        {
            // The hint card steps 7 and 8 lift and hide again: a picture with its collider.
            UISprite card = Build.Add<UISprite>("UIGuides");
            card.spriteName = "guide-card";
            card.SetDimensions(400, 200);
            card.gameObject.AddComponent<BoxCollider>();
            return card.gameObject;
        });
    }
}
