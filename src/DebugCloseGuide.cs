/*
 * On click, marks the guide as finished on the first GuideManager found in the scene, and does
 * nothing if there is none.
 */
using UnityEngine;

public class DebugCloseGuide : MonoBehaviour {

    void OnClick() {
        GuideManager gm = FindObjectOfType(typeof(GuideManager)) as GuideManager;
        if(gm) {
            gm.SetGuideOver();
        }
    }
}
