/*
 * Builds the race track for the current level on Awake. It removes the skybox child, picks the
 * prefab list for the device's performance tier, and instantiates any listed part not yet under
 * "scene" from the map's resource folder. It then reads player and AI track points as one position
 * list per group, sorted by point name, and collects boosters, removing them in flag mode. Parts
 * are added before points are read because the point lookups search under the same "scene" child
 * that new parts are attached to.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceTrackManager : MonoBehaviour {

    public Transform startPoint;
    public List<List<Vector3>> PlayerTrackPointGroups;
    public List<List<Vector3>> AiTrackPointsGroups;
    private GameObject[] awards;
    public Transform[] boosters;
    public string[] highPerformPrefabNames;
    public string[] midPerformPrefabNames;
    public string[] underMidPerformPrefabNames;
    public string[] lowPerformPrefabNames;
    public string[] worstPerformPrefabNames;
    public string[] superWorstPerformPrefabNames;

    void Awake() {
        PlayerTrackPointGroups = new List<List<Vector3>>();
        AiTrackPointsGroups = new List<List<Vector3>>();
        InitRacetrack();
        InitPlayerTrackPoints();
        InitAiTrackPoints();
        InitBoosters();
    }

    private void InitRacetrack() {
        //for characterSelecting, destroy the skybox
        Transform skybox = transform.Find("skybox");
        if(skybox) {
            DestroyImmediate(skybox.gameObject);
        }

        string[] prefabPaths;
        // The super-worst tier is checked first so it takes priority, and any device matching no
        // tier gets the worst list.
        if(PerformManager.IsSuperWorstPerform()) {
            prefabPaths = superWorstPerformPrefabNames;
        } else if(PerformManager.IsHighPerform()) {
            prefabPaths = highPerformPrefabNames;
        } else if(PerformManager.IsMiddlePerform()) {
            prefabPaths = midPerformPrefabNames;
        } else if(PerformManager.IsUnderMiddlePerform()) {
            prefabPaths = underMidPerformPrefabNames;
        } else if(PerformManager.IsLowPerform()) {
            prefabPaths = lowPerformPrefabNames;
        } else {
            prefabPaths = worstPerformPrefabNames;
        }

        // A map value M gives the folder "Models/Racetrack/M/", and each prefab name is appended
        // to it.
        string resourceBasePath = string.Format("Models/Racetrack/{0}/", MainSceneContainer.Instance.levelInfo.map);
        for(int i = 0; i < prefabPaths.Length; i++) {
            // Parts that already exist under "scene" with the same name are kept and not
            // duplicated.
            Transform trackPart = transform.Find("scene").Find(prefabPaths[i]);
            if(!trackPart) {
                GameObject newTrackPart = Instantiate(Resources.Load(resourceBasePath + prefabPaths[i])) as GameObject;
                if(newTrackPart) {
                    if(prefabPaths[i] == "skybox") {
                        newTrackPart.transform.parent = transform;
                    } else {
                        newTrackPart.transform.parent = transform.Find("scene");
                    }
                    // Renaming drops the "(Clone)" suffix so the name matches the list entry used
                    // by the Find check.
                    newTrackPart.name = prefabPaths[i];
                }
            }
        }
    }

    /// <summary>
    /// Ordering is by string comparison, so "p10" sorts before "p2"; point names need equal-width
    /// numbering to keep track order.
    /// </summary>
    private int CompareTrackPointName(Transform t1, Transform t2) {
        return t1.name.CompareTo(t2.name);
    }

    private void InitPlayerTrackPoints() {
        Transform playerRacePoints = transform.Find("scene/Basic/xuedao/PlayerRacePoints");
        for(int i = 0; i < playerRacePoints.childCount; i++) {//for all
            // The group list is added before the null check, so group indices stay aligned with
            // child indices.
            PlayerTrackPointGroups.Add(new List<Vector3>());
            Transform pointsParentTransform = playerRacePoints.GetChild(i);
            if(!pointsParentTransform) {
                continue;
            }
            List<Transform> playerPointsTransforms = new List<Transform>();
            for(int j = 0; j < pointsParentTransform.childCount; j++) {
                playerPointsTransforms.Add(pointsParentTransform.GetChild(j));
            }
            playerPointsTransforms.Sort(CompareTrackPointName);
            foreach(Transform t in playerPointsTransforms) {
                // World positions are captured once; moving the point objects later does not
                // change these lists.
                PlayerTrackPointGroups[i].Add(t.transform.position);
            }
        }
    }

    private void InitAiTrackPoints() {
        Transform AiRacePoints = transform.Find("scene/Basic/xuedao/AiRacePoints");
        for(int i = 0; i < AiRacePoints.childCount; i++) {//for all
            AiTrackPointsGroups.Add(new List<Vector3>());
            Transform pointsParentTransform = AiRacePoints.GetChild(i);
            if(!pointsParentTransform) {
                continue;
            }
            List<Transform> AiPointsTransforms = new List<Transform>();
            for(int j = 0; j < pointsParentTransform.childCount; j++) {
                AiPointsTransforms.Add(pointsParentTransform.GetChild(j));
            }
            AiPointsTransforms.Sort(CompareTrackPointName);
            foreach(Transform t in AiPointsTransforms) {
                AiTrackPointsGroups[i].Add(t.transform.position);
            }
        }
    }

    private void InitBoosters() {
        // Inspector-assigned boosters are used if present; otherwise every Transform under "jiasu"
        // is taken, which includes "jiasu" itself.
        if(null == boosters || boosters.Length == 0) {
            if(transform.Find("jiasu")) {
                boosters = transform.Find("jiasu").GetComponentsInChildren<Transform>();
            }
        }
        // In flag mode every booster object is destroyed and the array set to null, so other code
        // sees no boosters.
        if(null != boosters && boosters.Length > 0 && MainSceneContainer.Instance.levelInfo.level_mode == ConfigManager.LevelConfig.LevelMode.Flag) {//kick out all boosters when in flag mode
            for(int i = boosters.Length - 1; i >= 0; i--) {
                Destroy(boosters[i].gameObject);
            }
            boosters = null;
        }
    }

}
