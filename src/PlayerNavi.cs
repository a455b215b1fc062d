/*
 * Tracks the player's progress along the track as a sequence of target points. Each point has a
 * plane through it whose normal faces back toward the previous point. When the player reaches the
 * plane's negative side in a physics step, navigation advances to the next point, and passing the
 * last one sets isFinished. IsWrongWay runs on a repeating timer: it slows the player on the
 * ground by heading angle and flags wrong way after two straight checks beyond 150 degrees.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerNavi : MonoBehaviour {

	public CharacterContainer charContainer;
	public string currState;
	public List<Vector3> trackPoints;
	public List< List<Vector3> > trackPointGroups;
	Vector3 prevTargetPoint;
	Vector3 currTargetPoint;
	Plane currTargetPlane;
	public int currTargetPointIdx;
	public float currDist2TargetPoint;
	
	public bool isFinished=false;
	
	[SerializeField]
	UISprite wrongWaySprite;
	
	int wrongWayCount;
	
	public AnimationCurve debuffCurve;
	
	float wrongWayAngle = 150.0f;
	float wrongWayTimeThd=0.8f;//seconds
	
	bool isWrongWay;
	
	string wrongWayMethodName = "IsWrongWay";
	
	bool shouldCheckWrongWay=true;
	float angle;
	public void Init(){
		// The first plane faces from point 0 back to the start position, so the player begins on its
		// positive side.
		prevTargetPoint = transform.position;
		currTargetPointIdx = 0;
		
		currTargetPoint = trackPoints[currTargetPointIdx];
		
		Vector3 normal = (prevTargetPoint-currTargetPoint).normalized;
		
		currTargetPlane = new Plane( normal, currTargetPoint );
	}
	// Use this for initialization
	void Start () {
		// Only the first point group is used at start. With two or fewer points, Start returns
		// early, so Init never runs and wrong-way checks are never scheduled.
		trackPointGroups = MainSceneContainer.Instance.racetrackManager.PlayerTrackPointGroups;
		trackPoints = trackPointGroups[0];
		if( trackPoints.Count <= 2 ){
			return;
		}
		SetCheckWrongWay( true );
		Init();
		//----------------
		debuffCurve = new AnimationCurve(
			new Keyframe( 50.0f, 1.0f ),
			new Keyframe( 135.0f, 0.1f )
		);
		
		// Looking the sprite up after scheduling the check works, because the first check runs 1 s
		// later.
		if( !wrongWaySprite ){
			wrongWaySprite = UIController.Instance.transform.Find("wrongway").GetComponent<UISprite>();	
		}
	
	}
	
	/// <summary>
	/// Moves to the next point and rebuilds the plane through it, with its normal pointing from the
	/// new target back to the point just passed.
	/// </summary>
	void ArrivingTarget(){
		//1). update target point
		//===============================
		currTargetPointIdx++;
			
		prevTargetPoint = currTargetPoint;
		if( currTargetPointIdx < trackPoints.Count ){
			currTargetPoint = trackPoints[currTargetPointIdx];	
			
		}
		else{
			isFinished = true;
		}
			
		//===============================		
		//2). update plane
		Vector3 normal = (prevTargetPoint-currTargetPoint).normalized;
		currTargetPlane = new Plane( normal, currTargetPoint );
	}
	void FixedUpdate () {
		//1.---Update Player's Navi status ---
		currDist2TargetPoint = currTargetPlane.GetDistanceToPoint( transform.position);
		// A negative signed distance means the player has crossed the plane. At most one target is
		// advanced per physics step.
		if( currDist2TargetPoint < 0 )
		{
			ArrivingTarget();
		}
	}
	

	void IsWrongWay(){
		if( isFinished ){
			return;
		}
		if( charContainer.CurrMainState == CharacterContainer.MainState.OnGround ){
			currState = "OnGroundState";
			
			// The absolute heading angle around the up axis is 0 when facing straight at the
			// target and up to 180 when facing away.
			angle = Mathf.Abs( Math3d.AngleAroundAxis( transform.forward, currTargetPoint-transform.position, Vector3.up ) );
			
			//debuff only works on Ground
			charContainer.charCtrl.speedDebuffCoefficient = debuffCurve.Evaluate( angle );
			// The curve maps 50 degrees or less to full speed 1.0 and 135 degrees to 0.1; a
			// heading over 150 counts as wrong way.
			isWrongWay = ( angle > wrongWayAngle );
		}
		
		
		// In the air, isWrongWay keeps its last ground value. The warning appears only from the
		// second consecutive wrong check, about 0.2 s apart, and any right-way check resets the
		// count.
		if( isWrongWay ){
			wrongWayCount ++;
			if( wrongWayCount >=2 ){
				wrongWaySprite.gameObject.active=true;
				charContainer.charCtrl.isWrongWay = true;
			}
		}
		else{
			wrongWayCount = 0;
			wrongWaySprite.gameObject.active=false;
			charContainer.charCtrl.isWrongWay = false;
		}
		
	}
	
	
	/// <summary>
	/// Swaps to the second point group but keeps the current index. This needs currTargetPointIdx
	/// to be at least 1 and to be valid in that group.
	/// </summary>
	public void SwitchTrackPoints(){
		trackPoints = trackPointGroups[1];
		
		prevTargetPoint = trackPoints[ currTargetPointIdx-1 ];
		currTargetPoint = trackPoints[ currTargetPointIdx ];
		
		Vector3 normal = (prevTargetPoint-currTargetPoint).normalized;
		
		currTargetPlane = new Plane( normal, currTargetPoint );
	}
	
	/// <summary>
	/// Enabling schedules IsWrongWay every 0.2 s after a 1 s delay. Disabling cancels it and
	/// returns the warning, the flag and the speed coefficient to neutral values.
	/// </summary>
	public void SetCheckWrongWay( bool checkOrNot ){
		shouldCheckWrongWay = checkOrNot;
		if( checkOrNot ){
			InvokeRepeating( wrongWayMethodName, 1.0f, 0.2f );
		}
		else{
			CancelInvoke( wrongWayMethodName );
			wrongWayCount = 0;
			wrongWaySprite.gameObject.active=false;
			charContainer.charCtrl.isWrongWay = false;
			charContainer.charCtrl.speedDebuffCoefficient = 1.0f;
		}
	}
	
}
