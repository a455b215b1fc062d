using UnityEngine;

public class InitWarehouseBg : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
	    // Includes this object itself, and only children that are active at enable time. Inactive
	    // ones keep their layer.
	    Transform[] children = GetComponentsInChildren<Transform>(); //Recursively gets all the children
        
        Camera cam = GetComponent<Camera>();
        if (cam)
        {
            // The camera renders only the WarehouseBgUI layer.
            cam.cullingMask = 1 << LayerMask.NameToLayer("WarehouseBgUI");
        }
        Debug.LogWarning(GetComponentsInChildren<Transform>().Length); //Logging the count for testing
	    foreach (Transform t in children) { //Starts the foreach and assigns the temp "t" to the Transforms we're picking from
	        t.gameObject.layer = LayerMask.NameToLayer("WarehouseBgUI");
	    }
	}
}
