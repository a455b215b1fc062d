/*
 * Each physics step moves the object's local position toward a target offset taken from device
 * tilt, or from the Horizontal and Vertical axes when simulating, scaled to one tenth of the
 * screen width.
 */
using UnityEngine;

public class Dude : MonoBehaviour {
	
	public bool simulateAccelerometer = false;
	public float lerpDuration = 0.3f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		Vector3 direction = Vector3.zero;
		if (simulateAccelerometer)
		{
			direction.x = Input.GetAxis("Horizontal");
			direction.y = Input.GetAxis("Vertical");
		}
		else
		{
			// Accelerometer x and y are swapped into the y and x of the direction.
			direction.y = Input.acceleration.x;
			direction.x = Input.acceleration.y;
			// Only vectors longer than 1 are normalized, so the target offset never exceeds
			// Screen.width / 10.
			if (direction.sqrMagnitude > 1)
				direction.Normalize();
		}
		
		// lerpDuration is used as the interpolation fraction per physics step, not as a time in
		// seconds.
		transform.localPosition = Vector3.Slerp(transform.localPosition, direction * Screen.width / 10f, lerpDuration);
	}
}
