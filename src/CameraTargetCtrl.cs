/*
 * Moves a camera target onto the player every physics step. While the rider is airborne and
 * falling, the target tilts toward the ground normal under the player; otherwise it eases toward
 * the player's rotation.
 */
using UnityEngine;

public class CameraTargetCtrl : MonoBehaviour {

	public float posDamper = 10f;
	public float rotationDamper = 5.0f;
	public CharacterContainer charCtnr;
	public float inAirRotationDamper = 1;
	public Transform player;
	public AnimationCurve inAirRotationDampCurve ;

	Vector3 v = Vector3.zero;
	Vector3 groundNormal;
	float height;
	Quaternion toQuat;
	// Use this for initialization
	void Start () {
		transform.position = player.position ;
		transform.rotation = player.rotation ;
	}

	void FixedUpdate()
	{
		transform.position = player.position ;

		if ( charCtnr.CurrMainState == CharacterContainer.MainState.InAir
		    && charCtnr.charCtrl.rigidbody.velocity.y < 0)
		{
            groundNormal = charCtnr.charCtrl.underPlayerNormal;
			height = charCtnr.charCtrl.heightFromGround;

			toQuat = Quaternion.FromToRotation( transform.up, groundNormal ) * transform.rotation;
			// Damping comes from the curve at a tenth of the height; 5 units above ground reads
			// the curve at 0.5.
			inAirRotationDamper = inAirRotationDampCurve.Evaluate( height / 10 ) ;
			transform.rotation = Quaternion.Slerp( transform.rotation , toQuat , Time.deltaTime * inAirRotationDamper );

        }
        else
        {

            // Slerp by deltaTime × rotationDamper covers a fixed share of the remaining turn each
            // step: 10% with a 0.02 s step and the default damper of 5.
            transform.rotation = Quaternion.Slerp(transform.rotation, player.rotation, Time.deltaTime * rotationDamper);
        }

	}
}
