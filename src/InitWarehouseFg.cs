using UnityEngine;

public class InitWarehouseFg : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
        
        Camera cam = GetComponent<Camera>();
        if (cam)
        {
            // The camera also renders TopPanel, but children are set only to WarehouseFgUI.
            // TopPanel objects must come from elsewhere.
            cam.cullingMask = (1 << LayerMask.NameToLayer("WarehouseFgUI")) | (1 << LayerMask.NameToLayer("TopPanel"));
        }
        foreach (Transform t in GetComponentsInChildren<Transform>())
        { //Starts the foreach and assigns the temp "t" to the Transforms we're picking from
            t.gameObject.layer = LayerMask.NameToLayer("WarehouseFgUI");
        }
	}
}
