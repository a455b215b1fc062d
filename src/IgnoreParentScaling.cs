using UnityEngine;

public class IgnoreParentScaling : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Reassigning localScale each frame marks the transform as changed.
		transform.localScale = transform.localScale;
	}
}
