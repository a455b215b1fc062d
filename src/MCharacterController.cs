using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class MCharacterController : MonoBehaviour
{

	private const float standardGravAcc = 9.81f;
	public AnimationCurve collideSpeedDownCurve;
	bool shouldAddJumpForce = false;

	float superSpeedUpStartTime = 0f;
	public bool shouldSuperSpeedUp = false;
	public bool shouldBoost = false;

	public bool inAir_Debug;
	public enum Status
	{
		IDLE, TURN_LEFT, TURN_RIGHT, MOVE_FORWARD, SLOW_DOWN, SPEED_UP, WRONG_WAY
	};

    public float HeightFromGround { get { return heightFromGround; } }
	public float ajustPosRatio = 10.0f;
	public float deltaVeloLimit = 5f;
	public float jumpDuration = 0.04f;
	public float jumpInterval = 1f;
	public Vector3 jumpAcc = new Vector3 (0, 4, 0);
	public ForceMode jumpMode = ForceMode.Acceleration;

	public float ajustPosThd = 30.0f;
	public float superSpeedUpSpeed = 10f;
	public float superSpeedUpDuration = 5f;
	public float prevSuperSpeedUpDuration = 5f;
	public float boostUpSpeed = 10f;
	public float frontDetectDistance = 0.5f;
	public float maxForwardSpeed = 15.0f;
	public float maxTurningSpeed = 12f;
	public float maxAngularSpeed = 70f;
	public float minAngularSpeed = 20f;
	public float inAirGravAcc = -9.81f;
	public float rollAugularSpeed = 270f;
	public float speedUpRatio = 1.5f;
	public Vector3 underPlayerNormal = Vector3.up;
	public Vector3 underPlayerPoint = Vector3.zero;
	public Vector3 onMountainNormal = Vector3.up;
	public Status currStatus = Status.SLOW_DOWN;
	public float moveSnappyness = 1.0f;
	public float snappynessTransDuration = 0.5f;
	public float slowDownSnappynessTransDuration = 0.8f;
	public float wrongWaySpeed = 3f;
	public float speedDebuffCoefficient = 1f;
	public float velo2FacingLerpSpeed = 10f;

	public float wrongWaySnappyness = 0.2f;
	public float turnSnappyness = 6f;
	public float speedUpWhileTurnSnappyness = 2f;
	public float speedUpSnappyness = 2f;
	public float moveForwardSnappyness = 1f;
	public float slowDownSnappyness = 4f;
	float rayLength = 2000f;
	float minDist = float.MaxValue;
	Vector3 minNormal = Vector3.up;
	Vector3 minPoint = Vector3.zero;
	string feitaiTag = "Feitai";

    public float forwardAjustStrength = 1f;
    public bool changeVeloDirSwithcer = true;

    public float turnAngularSpeedMax = 70f;
    public float turnAngularSpeedMin = 50f;

    private static MCharacterController _instance;

    private bool shouldSpeedUp;

    private float currTargetSpeed;

    public float currTargetYAngularSpeed;

    public float currYAngularSpeed;

    public float targetSnappyness;

    private bool shouldStandStill;

    private Vector3 collideVelo = Vector3.zero;

    public bool shouldPinDown;
    bool isStandOnJumpPlatform = false;

	public GameObject innerObj;
	public GameObject boardObj;
	public Transform charHead;
	public Transform charMid;
	public Transform charTail;
	public float heightFromGround = 0f;
	public bool isOnMountain = false;
	public float currForwardSpeed;
	public Transform cameraTarget;
	public CharacterContainer charContainer;
	bool isStarted = false;
	public bool isWrongWay = false;
	bool isAi;
	int racetrackLayerMask;
	int mountainLayerMask;

	#region Properties
	public bool ShouldSpeedUp {
		get { return shouldSpeedUp; }
		set { shouldSpeedUp = value; }
	}
	public float CurrForwardSpeed {
		get { return currForwardSpeed; }
	}
    #endregion

    void Awake(){
		GameEventManager.GameStart += GameStart;
		innerObj = transform.Find ("RollContainer").gameObject;
		if (!innerObj) {
			Debug.LogError ("innerObj init faild!");
		}
    }

    void OnDestroy(){
		GameEventManager.GameStart -= GameStart;
	}

	void GameStart(){
		isStarted = true;
	}

	// Use this for initialization
	void Start ()
	{ 
        
		if (!charContainer) {
			charContainer = gameObject.GetComponent<CharacterContainer> ();
		}
		if (!charContainer.isAi && !cameraTarget) {
			cameraTarget = transform.Find ("CameraTargetTarget");
		}
		boardObj = charContainer.boardObj;
		InitPlayerConfig ();

        racetrackLayerMask = 1 << LayerMask.NameToLayer ("Racetrack");
		mountainLayerMask = 1 << LayerMask.NameToLayer ("Mountain");
		isAi = charContainer.isAi;
	}

	public void Init(){
		isStarted = false;
		currTargetSpeed = 0f;
		shouldSpeedUp = false;
		currTargetYAngularSpeed = 0f;
		currYAngularSpeed = 0f;
		moveSnappyness = 1f;
		heightFromGround = 0f;
		underPlayerNormal = Vector3.up;
		underPlayerPoint = Vector3.zero;
	}

	void InitPlayerConfig ()
	{
		maxForwardSpeed = (float)(charContainer.character.AjustedAttr.maxForwardSpeed + charContainer.board.attrs.maxForwardSpeed);
		maxAngularSpeed = 70f;
		minAngularSpeed = 0;
		if (charContainer.isAi) {
			maxForwardSpeed = charContainer.aiSpeed;
		}
		maxTurningSpeed = maxForwardSpeed * 2f / 3f;
		inAirGravAcc = (float)(charContainer.character.AjustedAttr.inAirGravAcc + charContainer.board.attrs.inAirGravAcc);
		rollAugularSpeed = (float)(charContainer.character.AjustedAttr.skillingSpeed + charContainer.board.attrs.skillingSpeed);
		inAirForce = (inAirGravAcc + standardGravAcc) * Vector3.up;
	}

	Vector3 inAirForce;
	Vector3 veloCompensate;
	Vector3 targetVelocity;
	Vector3 deltaVelocity;
	public bool lerpVelo2Facing;
	Vector3 ptHead;
	Vector3 ptMid;
	Vector3 ptTail;
	RaycastHit alongCharDownHeadHit;
	RaycastHit alongCharDownTailHit;
	RaycastHit alongWorldDownHeadHit;
	RaycastHit alongWorldDownTailHit;
	bool isCast;
	float dist;
	RaycastHit mountainHit;
	Quaternion toQuat;

	void FixedUpdate ()
	{
		if (!isStarted) {
			rigidbody.velocity = Vector3.zero;
			return;
		}
        SetUnderNormalAndHeight();
		if (charContainer.CurrMainState != CharacterContainer.MainState.None) {
			AjustPosture ();
		}
		charContainer.charMachine.Update ();
		if (isWrongWay) {
			WrongWay ();
		}
		currForwardSpeed = Vector3.Project (rigidbody.velocity, transform.forward).magnitude;
		if (charContainer.CurrMainState == CharacterContainer.MainState.OnGround
		    && !charContainer.IsFinished) {
			if (currStatus == Status.SLOW_DOWN && shouldStandStill) {
				if (rigidbody.velocity.sqrMagnitude < 1)
				{
					rigidbody.velocity = Vector3.zero;
					return;
				}
			}
			targetVelocity = transform.forward * currTargetSpeed * speedDebuffCoefficient;
			if (!shouldSuperSpeedUp && shouldSpeedUp) {
				targetVelocity *= speedUpRatio;
			}
			if (shouldSuperSpeedUp) {
				targetVelocity += superSpeedUpSpeed * targetVelocity.normalized;
			}
			if (shouldBoost) {
				targetVelocity += boostUpSpeed * targetVelocity.normalized;
			}
			if (currStatus != Status.SLOW_DOWN && !isStandOnJumpPlatform) {
				if (isOnMountain) {
					veloCompensate = Mathf.Sin (Vector3.Angle (onMountainNormal, Vector3.up) * Mathf.Deg2Rad) //计算上坡与地面的夹角
							* standardGravAcc * transform.forward;
				} else {
					veloCompensate = Mathf.Sin (Vector3.Angle (underPlayerNormal, Vector3.up) * Mathf.Deg2Rad) //计算上坡与地面的夹角
							* standardGravAcc * transform.forward; 
				}
				veloCompensate = (rigidbody.velocity.y > 0 ? -veloCompensate : veloCompensate);
				targetVelocity += veloCompensate;
			}
			deltaVelocity = targetVelocity - rigidbody.velocity;
			if (deltaVelocity.sqrMagnitude > 9 && !shouldSuperSpeedUp && !shouldBoost) { //防止出现十分剧烈数值的速度后仍然对角色施加很大的加速度
				deltaVelocity = 3 * deltaVelocity.normalized;
			}
			deltaVelocity *= moveSnappyness;
			rigidbody.AddForce (deltaVelocity, ForceMode.Acceleration);
			if (shouldAddJumpForce) {
				rigidbody.AddForce (jumpAcc, jumpMode);
			}
#if UNITY_EDITOR
			inAir_Debug = false;
#endif
			MakeVeloAlongFacingHorizontally ();
		} else if (charContainer.CurrMainState == CharacterContainer.MainState.InAir) {
			shouldSpeedUp = false;
			rigidbody.AddForce (inAirForce, ForceMode.Acceleration);
#if UNITY_EDITOR
			inAir_Debug = true;
#endif
		} else {
			shouldSpeedUp = false;
		}
		if (shouldPinDown) {
			rigidbody.AddForce (-transform.up, ForceMode.Acceleration);
		}
	}

	void MakeVeloAlongFacingHorizontally ()
	{
		float angle = Math3d.AngleAroundAxis (rigidbody.velocity, transform.forward, Vector3.up);
		if (lerpVelo2Facing) {
			angle = Mathf.LerpAngle (0, angle, Time.deltaTime * velo2FacingLerpSpeed);
		}
		rigidbody.velocity = Quaternion.Euler (0f, angle, 0f) * rigidbody.velocity;
	}

	private void SetUnderNormalAndHeight ()
	{
		ptHead = charHead.position;
		ptMid = charMid.position;
		ptTail = charTail.position;
		minDist = float.MaxValue;
		minNormal = Vector3.up;
		minPoint = Vector3.zero;
		isCast = false;
		if (isAi || PerformManager.IsWorstPerform ()) {
			if (Physics.Raycast (ptTail, Vector3.down, out alongWorldDownTailHit, rayLength, racetrackLayerMask)) {
				isCast = true;
				dist = Vector3.Distance (ptTail, alongWorldDownTailHit.point);
				if (dist < minDist) {
					minDist = dist;
					minNormal = alongWorldDownTailHit.normal;
					minPoint = alongWorldDownTailHit.point;
					if (transform.forward.y > 0) {
						isStandOnJumpPlatform = alongWorldDownTailHit.transform.CompareTag (feitaiTag);
					}
				}
			}
			underPlayerPoint = minPoint;
			underPlayerNormal = minNormal;
			heightFromGround = minDist;
			return;
		}
		if (Physics.Raycast (ptHead, Vector3.down, out alongWorldDownHeadHit, rayLength, racetrackLayerMask)) {
			isCast = true;
			dist = Vector3.Distance (ptHead, alongWorldDownHeadHit.point);
			if (dist < minDist) {
				minDist = dist;
				minNormal = alongWorldDownHeadHit.normal;
				minPoint = alongWorldDownHeadHit.point;
				if (transform.forward.y > 0) {
					isStandOnJumpPlatform = alongWorldDownHeadHit.transform.CompareTag (feitaiTag);
				}
			}
		}
		if (Physics.Raycast (ptTail, Vector3.down, out alongWorldDownTailHit, rayLength, racetrackLayerMask)) {
			isCast = true;
			dist = Vector3.Distance (ptTail, alongWorldDownTailHit.point);
			if (dist < minDist) {
				minDist = dist;
				minNormal = alongWorldDownTailHit.normal;
				minPoint = alongWorldDownTailHit.point;
				if (transform.forward.y > 0) {
					isStandOnJumpPlatform = alongWorldDownTailHit.transform.CompareTag (feitaiTag);
				}
			}
		}
		if (Physics.Raycast (ptHead, -transform.up, out alongCharDownHeadHit, rayLength, racetrackLayerMask)) {
			isCast = true;
			dist = Vector3.Distance (ptHead, alongCharDownHeadHit.point);
			if (dist < minDist) {
				minDist = dist;
				minNormal = alongCharDownHeadHit.normal;
				minPoint = alongCharDownHeadHit.point;
				if (transform.forward.y > 0) {
					isStandOnJumpPlatform = alongCharDownHeadHit.transform.CompareTag (feitaiTag);
				}
			}
		}
		if (Physics.Raycast (ptTail, -transform.up, out alongCharDownTailHit, rayLength, racetrackLayerMask)) {
			isCast = true;
			dist = Vector3.Distance (ptTail, alongCharDownTailHit.point);
			if (dist < minDist) {
				minDist = dist;
				minNormal = alongCharDownTailHit.normal;
				minPoint = alongCharDownTailHit.point;
				if (transform.forward.y > 0) {
					isStandOnJumpPlatform = alongCharDownTailHit.transform.CompareTag (feitaiTag);
				}
			}
		}
		underPlayerPoint = minPoint;
		underPlayerNormal = minNormal;
		isOnMountain = false;
		if (!isCast) {
			if (Physics.Raycast (ptHead, Vector3.down, out mountainHit, rayLength, mountainLayerMask)) { //如果射线没有检测到赛道
				isOnMountain = true;
				onMountainNormal = mountainHit.normal;
				minDist = Vector3.Distance (ptHead, mountainHit.point);
			}
		}
		heightFromGround = minDist;
	}

	public void AjustPosture ()
	{
		if (heightFromGround < CommonContainer.Constants.minAjustPostureHeight) { 
			if (rigidbody.velocity.magnitude > 0) {
				//如果离地面很近,调整姿势
				toQuat = Quaternion.FromToRotation (transform.up, underPlayerNormal) * transform.rotation;
				transform.rotation = Quaternion.Slerp (transform.rotation, toQuat, Time.deltaTime * ajustPosRatio);
			}
		}
	}

	void WrongWay ()
	{
		currTargetSpeed = wrongWaySpeed;
		if (currStatus != Status.WRONG_WAY)
		{
			DOTween.To (() => moveSnappyness, 
			            x => moveSnappyness = x, 
			            slowDownSnappyness, 
			            snappynessTransDuration);
			currStatus = Status.WRONG_WAY;
		}
	}

	public void SlowDown ()
	{
		currTargetSpeed = 0;
		if (currStatus != Status.SLOW_DOWN)
		{
			shouldStandStill = false;
			DOTween.To (() => moveSnappyness, 
			            x => moveSnappyness = x, 
			            slowDownSnappyness, 
			            slowDownSnappynessTransDuration)
				.OnComplete(() => {shouldStandStill = true;});
			currStatus = Status.SLOW_DOWN;
		}
	}

	public void Finish ()
	{
		innerObj.transform.localRotation = CommonContainer.Constants.InnerObjInitialRotation;
		if (rigidbody.velocity.sqrMagnitude < 1) {
			rigidbody.velocity = Vector3.zero;
			return;
		}
		moveSnappyness = slowDownSnappyness;
		if (heightFromGround > .5f) {
			rigidbody.AddForce(Vector3.down * 5, ForceMode.Acceleration);
		}
		currTargetSpeed = 0;
		targetVelocity = transform.forward * currTargetSpeed;
		deltaVelocity = targetVelocity - rigidbody.velocity;
		if (deltaVelocity.sqrMagnitude > 50) { //防止出现十分剧烈数值的速度后仍然对角色施加很大的加速度
			deltaVelocity = 7 * deltaVelocity.normalized;
		}
		deltaVelocity *= moveSnappyness;
		rigidbody.AddForce (deltaVelocity, ForceMode.Acceleration);
	}

	public void JustStop(){
	}

	internal void Idle ()
	{
		currStatus = Status.IDLE;
		currYAngularSpeed = 0;
		moveSnappyness = 1.0f;
	}
	
	private void CorrectFacingDir ()
	{
		if (isAi) {
			return;
		}
		if (Vector3.Angle (Vector3.down, -transform.up) > 60) {
			transform.rotation = Quaternion.Slerp (transform.rotation, 
			                                       Quaternion.LookRotation (rigidbody.velocity), 
			                                       Time.deltaTime * forwardAjustStrength);
		} else if (rigidbody.velocity.magnitude > 0 && Vector3.Angle (transform.forward, rigidbody.velocity) > .5f) {
			rigidbody.velocity = Vector3.Lerp (rigidbody.velocity, 
			                                   rigidbody.velocity.magnitude * transform.forward,
			                                   Time.deltaTime * forwardAjustStrength);
		}
	}

	internal void MoveForward ()
	{
		currYAngularSpeed = 0;
		currTargetSpeed = maxForwardSpeed;

		if (currStatus != Status.MOVE_FORWARD)
		{
			moveSnappyness = moveForwardSnappyness;
			currStatus = Status.MOVE_FORWARD;
		}
		CorrectFacingDir();
	}

	internal void SpeedUp ()
	{
		currYAngularSpeed = 0;
		if (currStatus != Status.SPEED_UP)
		{
			DOTween.To (() => moveSnappyness, 
			            x => moveSnappyness = x, 
			            speedUpSnappyness, 
			            snappynessTransDuration);
			currStatus = Status.SPEED_UP;
		}
		CorrectFacingDir();
	}

	public float leanRatio;
	public float tmpYAS;
	float collideTime;
	internal void TurningLeft()
	{
		if (charContainer.charAnimCtrl.cancelingSlowDown) {
			return;
		}
		leanRatio = charContainer.inputCtrl.leanRatio;
		tmpYAS = currTargetYAngularSpeed * leanRatio;
		tmpYAS = Mathf.Clamp (tmpYAS, turnAngularSpeedMin * leanRatio, 
		                      turnAngularSpeedMax * leanRatio);
		currYAngularSpeed = tmpYAS;
		transform.RotateAround (charTail.position, transform.up, 
		                        -currYAngularSpeed * Time.deltaTime);
		moveSnappyness = 1f + (turnSnappyness - 1f) * leanRatio;
		currStatus = Status.TURN_LEFT;
	}

	internal void TurningRight()
	{
		if (charContainer.charAnimCtrl.cancelingSlowDown) {
			return;
		}
		leanRatio = charContainer.inputCtrl.leanRatio;
		tmpYAS = currTargetYAngularSpeed * leanRatio;
		tmpYAS = Mathf.Clamp (tmpYAS, turnAngularSpeedMin * leanRatio, 
			turnAngularSpeedMax * leanRatio);

		currYAngularSpeed = tmpYAS;
		transform.RotateAround (charTail.transform.position, transform.up, 
		                        currYAngularSpeed * Time.deltaTime);

		moveSnappyness = 1f + (turnSnappyness - 1f) * leanRatio;
		currStatus = Status.TURN_RIGHT;
	}

	public void PreJump(){
		cameraTarget.DOLocalMoveY (0.4f, 0.5f); 
		charContainer.charAnimCtrl.PreJump ();
	}
	bool canJump = true;
	public void Jump(){
		if (canJump) {
			canJump = false;
			shouldAddJumpForce = true;
			charContainer.charAnimCtrl.Jump();
			StartCoroutine (KeepJump ());
		}
	}
	
	IEnumerator KeepJump(){
		cameraTarget.DOLocalMoveY (.7f, 0.5f); 
		yield return new WaitForSeconds (jumpDuration);
		shouldAddJumpForce = false;
		yield return new WaitForSeconds (jumpInterval);
		canJump = true;

	}

	internal bool IsGrounded ()
	{
		return heightFromGround < CommonContainer.Constants.ground2AirHeight;
	}

	internal void SetSpeed (float moveSpeed, float angularSpeed)
	{
		currTargetSpeed = moveSpeed;
		currTargetYAngularSpeed = angularSpeed;
	}

	internal void ResetCharacterRotation (float seconds)
	{
		if (!innerObj) {
			return;
		}
		if (innerObj) {
			innerObj.transform.localRotation = CommonContainer.Constants.InnerObjInitialRotation;
			innerObj.transform.localPosition = CommonContainer.Constants.InnerObjInitialPosition;
		}
	}

	internal bool KeepHorizInAir (float seconds)
	{
		if (rigidbody.velocity.y < 0 && heightFromGround < CommonContainer.Constants.minAjustPostureHeight) {
			return true;
		}
		Vector3 targetUp = Vector3.up;
		Quaternion toQuat = transform.rotation;
		if (rigidbody.velocity.magnitude > 0) {
			toQuat = Quaternion.FromToRotation (transform.up, targetUp) * transform.rotation;
		}
		transform.rotation = Quaternion.Slerp (transform.rotation, toQuat, Time.deltaTime * 3.0f);
		if (Quaternion.Angle (transform.rotation, toQuat) < 2.0f) {
			return true;
		}
		return false;
	}
	
	public void OnSuperSpeedUp ()
	{
		moveSnappyness = 2f;
		shouldSuperSpeedUp = true;
		superSpeedUpStartTime = Time.time;
		superSpeedUpDuration = charContainer.scoreCtrl.CalcSuperSpeedUpTime ();
		StartCoroutine (SuperSpeedUpOver ());
		prevSuperSpeedUpDuration = superSpeedUpDuration;
	}
	
	IEnumerator SuperSpeedUpOver(){
		yield return new WaitForSeconds (superSpeedUpDuration);
		if (Time.time - superSpeedUpStartTime >= superSpeedUpDuration) {
			shouldSuperSpeedUp = false;
		}
	}
}
