/*
 * Turns this object every frame to face the main camera, with world up kept.
 */
using UnityEngine;

public class FacingCamera : MonoBehaviour {
	private Camera cam;

	void Start () {
		if (!cam) {
			cam = Camera.main;
		}//if
	}//Start

	void Update () {
		transform.LookAt (cam.transform.position, Vector3.up);
	}//Update
}//FacingCamera
