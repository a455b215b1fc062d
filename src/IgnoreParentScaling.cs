using UnityEngine;

public class IgnoreParentScaling : MonoBehaviour {

	private Vector3 scale;

	void Awake () {
		scale = transform.localScale;
	}

	// Update is called once per frame
	void Update () {
		// Divides out the parents' scale each frame, so the object keeps its own scale in the world.
		Vector3 parentScale = transform.parent.lossyScale;
		transform.localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
	}
}
