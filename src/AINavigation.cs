/*
 * Steers an AI rider along a list of track points. Start picks the point group, shifts the final
 * point sideways by a digit in the object's name, and aims at the first point. Each AiUpdate
 * checks whether the rider has crossed the plane through the current target and, if so, advances
 * to the next point. While the rider is on the ground, it turns the angle to the target into a
 * joystick angle for InputController at full throttle.
 */
using UnityEngine;
using System.Collections.Generic;

public class AINavigation : MonoBehaviour {

	public enum NaviState{
		Left,
		Right,
		Forward,
		Slowdown,
		None
	}

	[SerializeField]
	InputController inputCtrl ;
	[SerializeField]
	AnimationCurve angle2AngleCurve;

	float noneAngle ;

	[SerializeField]
	AnimationCurve dist2AngleCurve ;

	public List< Vector3 > trackPoints;
	Vector3 prevTargetPoint;
	Vector3 currTargetPoint;

	Plane currTargetPlane;

	public int currTargetPointIdx;
	public float currDist2TargetPlane;

	public bool isFinished = false;

	// 启用另一条分支赛道的标记
	public bool UseAnotherWayIfCan = false;

	public NaviState naviState = NaviState.None ;

	[ SerializeField ]
	CharacterContainer charContainer ;

	/// <summary>
	/// Aims at the first track point, with a plane facing back toward the start so crossing it
	/// can be detected.
	/// </summary>
	public void Init()
	{
		isFinished = false ;
		prevTargetPoint = transform.position ;
		currTargetPointIdx = 0 ;

		currTargetPoint = trackPoints[ currTargetPointIdx ];

		// The normal points from the target back toward the previous point. For prev (0,0,0) and
		// target (0,0,10) the distance is 10 - z: it is 5 at z=5 and -1 at z=11, where AiUpdate
		// counts the target as reached.
		Vector3 planeDir = ( prevTargetPoint - currTargetPoint ).normalized ;

		currTargetPlane = new Plane( planeDir, currTargetPoint );
		// 设置导航用平面
	}

	// Use this for initialization
	void Start () {
		noneAngle = CommonContainer.Constants.JoystickNoneAngle;

		// These replace any curves set in the inspector. A heading of -45° maps to 90 and +45° to
		// -90; distance 20 scales by 5 and distance 6 by 0.
		angle2AngleCurve = new AnimationCurve( new Keyframe( -45, 90 ),
		                                       new Keyframe( 0, 0 ),
		                                       new Keyframe( 45 , -90 ) );

		dist2AngleCurve = new AnimationCurve( new Keyframe( 20, 5 ),
		                                      new Keyframe( 6, 0 ) );

		int index = 0 ;
		if ( UseAnotherWayIfCan &&
		    MainSceneContainer.Instance.racetrackManager.AiTrackPointsGroups.Count > 1 )
			index = 1 ;

		trackPoints = MainSceneContainer.Instance.racetrackManager.
							AiTrackPointsGroups[ index ];

		// With two or fewer points, neither the shifted end point nor the first target plane is
		// set up.
		if ( trackPoints.Count <= 2 ) return ;
        
        CalcTrackPointEnd();
		Init() ;
	}

	Vector3 trackPointEnd ;

	void CalcTrackPointEnd()
	{
		if ( trackPoints.Count > 1 )
		{
			trackPointEnd = trackPoints[ trackPoints.Count - 1 ];

			Vector3 frontPoint = trackPoints[ trackPoints.Count - 2 ] ;

			Vector3 forwardDir = trackPointEnd - frontPoint ;
			// This is horizontal and perpendicular to the last segment; for a segment along +z it
			// is (-1,0,0).
			Vector3 rightDir = Vector3.Cross( forwardDir, Vector3.up ).normalized ;

			string trimmedName = name.Trim();
			// The last character is read as a digit: a name ending in '2' shifts by 4, '1' by -4
			// and '0' not at all. Any other ending falls outside the array and leaves the point
			// unshifted.
			int index = trimmedName[ trimmedName.Length - 1 ] - '0';

			if ( index >= 0 && index < shiftDistArray.Length )
			{
				trackPointEnd = trackPointEnd + rightDir * shiftDistArray[ index ];
			}
		}
	}

	// 如果已经到达或跨过目标点（ 用向目标点的方向 为平面法线），则更新到下一个目标点
	void ArrivingTarget()
	{
		// 到达目标点
		currTargetPointIdx ++ ;
		prevTargetPoint = currTargetPoint ;

		// The last raw track point is never targeted; once the index reaches Count-1, the shifted
		// trackPointEnd is used instead.
		if ( currTargetPointIdx < trackPoints.Count -1 )
		{
			currTargetPoint = trackPoints[ currTargetPointIdx ];
		}
		else
		{
			currTargetPoint = trackPointEnd ;
		}


		Vector3 planeDir = ( prevTargetPoint - currTargetPoint ).normalized ;
		
		currTargetPlane = new Plane( planeDir, currTargetPoint );
	}


	float[] shiftDistArray = new float[] { 0, -4f, 4  } ;

	public void AiUpdate () {

		currDist2TargetPlane = currTargetPlane.GetDistanceToPoint( transform.position ) ;



		if ( currDist2TargetPlane < 0 )
		{
			// 到达目标点
			ArrivingTarget();
		}

		if ( !isFinished )
			ProcessMoving();

	}

	public float drawPlaneSize = 10f ;
	public UILabel dist2PlaneLabel ;

	Vector3 targetDir ;
	float dist;
	float angle;
	float inputAngle;

	void ProcessMoving()
	{
		if ( charContainer.CurrMainState == CharacterContainer.MainState.OnGround )
		{
			targetDir = currTargetPoint - transform.position ;
			dist = targetDir.magnitude ;


			angle = Math3d.AngleAroundAxis( transform.forward, targetDir, Vector3.up );

			inputAngle = angle2AngleCurve.Evaluate( angle );

			inputAngle = angle2AngleCurve.Evaluate( angle ) * dist2AngleCurve.Evaluate( dist ) ;

			// The product is clamped to ±90; for example, -90 × 5 = -450 at distance 20 becomes
			// -90.
			if ( inputAngle > 90 )
			{
				inputAngle = 90 ;
			}
			else if ( inputAngle < -90 )
			{
				inputAngle = -90 ;
			}

			inputCtrl.AiInput( inputAngle, 1 ) ;
		}

	}



}
