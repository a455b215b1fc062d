/*
 * Drives the player's speed effects from the character's state on each physics step: radial blur,
 * trail lengths on the board and hands, skid marks on the racetrack and skid smoke. Start gets the
 * player's controllers from the scene container and checks device performance: low levels turn
 * effects off and destroy the trail and skid objects, and the high level turns smoke on. When
 * effects are off, the same speed-up, boost and glide checks set flags that show and scale a
 * speed-up image. Each of those checks sets its own flag, and FixedUpdate combines the flags so
 * blur stays on while any one of them holds. Skid marks are laid only after the GameStart event
 * fires, and Init makes the next mark start a new strip.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CharEffectsCtrl : MonoBehaviour
{
    public ImageEffect_RadialBlur radialBlur;
    /// <summary>
    /// Each effect has its own blur flag and its own image flag. FixedUpdate combines them with OR,
    /// so one effect ending does not turn off blur that another effect still needs.
    /// </summary>
    private bool canSuperSpeedUpBlur;
    private bool canBoostBlur;
    private bool canGlideBlur;
    private bool canSuperSpeedUpShowImage;
    private bool canBoostShowImage;
    private bool canGlideShowImage;

    public GameObject boardHead;
    public GameObject boardMid;
    public GameObject boardTail;
    public Skidmarks skidmarks;

    public AnimationClip slowdownClip;
    /// <summary>
    /// Start overwrites this with 56% of slowdownClip's length, so a 1.0 s clip gives 0.56 s and
    /// any Inspector value is replaced.
    /// </summary>
    public float slowdownDuration;
    public float moveforwardDuration = 0.7f;
    public float slowdownDelay = 0.2f;
    public float moveforwardDelay = 0.1f;

    public bool useLegacyParticalSystem;
    public ParticleEmitter skidSmokeLegacy;
    public ParticleSystem skidSmoke;
    /// <summary>
    /// ratio scales the velocity of every emitted smoke particle. upVel sets the particle's local
    /// upward speed, and turns use twice upVel sideways.
    /// </summary>
    public float ratio;
    public float upVel;

    private bool isGaming;
    public bool isDeviceNB = true;
    /// <summary>
    /// The latest racetrack hit under the board middle. CalcSkidSmoke also spawns smoke from this
    /// point, so smoke follows the newest skid position.
    /// </summary>
    public Vector3 skidmarkPoint = Vector3.zero;
    private Vector3 skidmarkNormal = Vector3.zero;
    private Vector3 prevPoint = Vector3.zero;

    public GameObject speedUpImage;
    public TrailRenderer boardFrontTrail;
    public TrailRenderer boardBackTrail;
    public TrailRenderer leftHandTrail;
    public TrailRenderer rightHandTrail;

	public CharacterContainer charContainer;
	private MCharacterController charCtrl;
	private SkillController skillCtrl;
    private GlideController glideCtrl;

    private	Tweener	rollTweener1;
    private Tweener rollTweener2;
    private Tweener boostTweener1;
    private Tweener boostTweener2;
    private RaycastHit hit;
    private float intensity;
    /// <summary>
    /// Strip index returned by Skidmarks.AddSkidMark and passed back on the next call. A value of
    /// -1 makes the next mark begin a new strip.
    /// </summary>
    private int skidIdx = -1;
    private float angle;

    private Vector3 vel;
    private Vector3 pos;

	public bool canShowEffect = true;
    public bool canShowSmoke = false;

    public float boardTrailFadeInDuration = 3.0f;
    public float boardTrailFadeOutDuration = 0.5f;
    public float maxTrailTime = 0.5f;

    /// <summary>
    /// This starts true, so the first step without rolling starts a fade-out of the board trails
    /// toward zero.
    /// </summary>
    private bool isRollTweenForward = true;
    private float scaleRatio = 1.0f;
    /// <summary>
    /// Lower bound for scaleRatio, which keeps the speed-up image from shrinking below half size.
    /// </summary>
    private float minScaleRatio = 0.5f;

    /// <summary>
    /// This starts true, so the first step without boost fades the hand trails to zero and clears
    /// canBoostBlur.
    /// </summary>
    private bool isBoostTweenForward = true;

    /// <summary>
    /// Maps rigidbody speed to the largest smoke particle size: speed 18 gives size 2 and speed 22
    /// gives size 3.
    /// </summary>
    public AnimationCurve smokeSizeCurve = new AnimationCurve(new Keyframe(18f, 2f), new Keyframe(22f, 3f));

    private void Start()
    {
        charContainer = MainSceneContainer.Instance.GetCharContainer("Player");
		charCtrl = charContainer.charCtrl;
		skillCtrl = charContainer.skillCtrl;
        glideCtrl = charContainer.glideCtrl;

        // The three lowest performance levels turn effects off. FixedUpdate then runs only its
        // image branch, which never touches the destroyed trail and skid objects.
        if (PerformManager.IsWorstPerform() || PerformManager.IsLowPerform() || PerformManager.IsUnderMiddlePerform())
        {
            canShowEffect = false;
            DestroyAllEffctObjs();
        }
        else if (PerformManager.IsHighPerform())
        {
            // Only the high performance level emits skid smoke, and it also activates the legacy
            // emitter's object.
            canShowSmoke = true;
            if (skidSmokeLegacy)
            {
                skidSmokeLegacy.gameObject.active = true;
            }
        }

        if (canShowEffect)
        {
            if (!radialBlur)
            {
                // If no blur component is assigned, the first child of the main camera supplies
                // it. FixedUpdate calls Activate or Deactivate on it on every step while effects
                // are on.
                radialBlur = Camera.main.transform.GetChild(0).GetComponent<ImageEffect_RadialBlur>();
            }
        }
        slowdownDuration = 0.56f * slowdownClip.length;

        // Skid marks wait for this event through isGaming. OnDestroy removes the handler so the
        // event does not keep calling a destroyed component.
        GameEventManager.GameStart += GameStart;
    }

    private void GameStart()
    {
        isGaming = true;
    }

    private void OnDestroy()
    {
        GameEventManager.GameStart -= GameStart;
    }

    private void DestroyAllEffctObjs()
    {
        // DestroyImmediate removes the objects at once, so later checks on these references
        // already fail in the same frame.
        DestroyImmediate(boardFrontTrail.gameObject);
        DestroyImmediate(boardBackTrail.gameObject);
        DestroyImmediate(leftHandTrail.gameObject);
        DestroyImmediate(rightHandTrail.gameObject);
        DestroyImmediate(skidmarks.gameObject);
    }

    /// <summary>
    /// Resetting the strip index makes the next mark start a new strip. If initialisation throws,
    /// the reference is dropped instead of propagating the exception, and no marks are laid.
    /// </summary>
    public void Init()
    {
        skidIdx = -1;

        if (skidmarks && PerformManager.IsMiddlePerform() || PerformManager.IsHighPerform())
        {
            try
            {
                skidmarks.InitSkidmarks();
            }
            catch (Exception)
            {
                skidmarks = null;
            }
        }
    }

	private void FixedUpdate()
	{
        // The flag methods must run before the blur or image decision that reads their flags in
        // the same step.
        if (canShowEffect)
        {
            if (isGaming && skidmarks)
            {
                CalcSkidmarks();
            }

            if (canShowSmoke)
            {
                CalcSkidSmoke();
            }

            SpeedUpEffect();
            BoostEffect();
            
            if (glideCtrl)
            {
                GlideEffect();
            }

            if (canSuperSpeedUpBlur || canBoostBlur || canGlideBlur)
                radialBlur.Activate();
            else
                radialBlur.Deactivate();

            // This is called on every step, but RollingEffect starts tweens only when the rolling
            // state changes.
            RollingEffect(skillCtrl.IsRolling);
        }
        else
        {
            SpeedUpEffect();
            BoostEffect();

            if (glideCtrl)
            {
                GlideEffect();
            }

            // The image is shown and scaled while any of the three image flags holds, and hidden
            // otherwise.
            if (canSuperSpeedUpShowImage || canBoostShowImage || canGlideShowImage)
            {
                ScaleSpeedUpImage();
            }
            else
            {
                speedUpImage.SetActiveRecursively(false);
            }
        }
	}

	/// <summary>
	/// Tweens start only when the direction changes, which isRollTweenForward tracks, so repeated
	/// calls with the same value do nothing. A running pair is killed first so that two tweens
	/// never write the same trail time. For example, with trails at 0, rolling raises both trail
	/// times to maxTrailTime (0.5) over 3 s. When rolling stops, they fall from wherever they
	/// reached to 0 over 0.5 s.
	/// </summary>
	public void RollingEffect(bool enable)
	{
		if (enable)
		{
		    if (!isRollTweenForward)
		    {
		        if (rollTweener1 != null && rollTweener1.IsPlaying())
		        {
                    rollTweener1.Kill();
                    rollTweener2.Kill();
		        }

		        rollTweener1 = DOTween.To(() => boardFrontTrail.time, x => boardFrontTrail.time = x, maxTrailTime, boardTrailFadeInDuration);
                rollTweener2 = DOTween.To(() => boardBackTrail.time, x => boardBackTrail.time = x, maxTrailTime, boardTrailFadeInDuration);

                isRollTweenForward = true;
		    }
		}
		else
		{
		    if (isRollTweenForward)
		    {
                if (rollTweener1 != null && rollTweener1.IsPlaying())
                {
                    rollTweener1.Kill();
                    rollTweener2.Kill();
                }

                rollTweener1 = DOTween.To(() => boardFrontTrail.time, x => boardFrontTrail.time = x, 0f, boardTrailFadeOutDuration);
                rollTweener2 = DOTween.To(() => boardBackTrail.time, x => boardBackTrail.time = x, 0f, boardTrailFadeOutDuration);

                isRollTweenForward = false;
            }
		}
	}

    private void ScaleSpeedUpImage()
    {
        speedUpImage.SetActiveRecursively(true);
        if (speedUpImage.active)
        {
            // Turns the image to face the same way as the main camera.
            speedUpImage.transform.forward = Camera.mainCamera.transform.forward;

            // The image shrinks as forward speed rises, using scale = 1 - speed/25 floored at 0.5.
            // A speed of 10 gives 0.6, and any speed from 12.5 upward gives 0.5.
            scaleRatio = 1 - (charCtrl.CurrForwardSpeed / 25);
            scaleRatio = scaleRatio < minScaleRatio ? minScaleRatio : scaleRatio;
            
            speedUpImage.transform.localScale = Vector3.one * scaleRatio;
        }
    }

    /// <summary>
    /// When effects are off this sets only the image flag, and when they are on it sets only the
    /// blur flag. SpeedUpEffect follows the same pattern.
    /// </summary>
    private void GlideEffect()
    {
        if (!canShowEffect)
        {
            if (glideCtrl.IsGliding)
            {
                canGlideShowImage = true;
            }
            else
            {
                canGlideShowImage = false;
            }
        }
        else if (glideCtrl.IsGliding)
        {
            canGlideBlur = true;
        }
        else
        {
            canGlideBlur = false;
        }
    }

	private void SpeedUpEffect()
	{
		if (!canShowEffect)
		{
            if (charCtrl.shouldSuperSpeedUp)
            {
                canSuperSpeedUpShowImage = true;
            }
            else
            {
                canSuperSpeedUpShowImage = false;
            }
		}
		else if (charCtrl.shouldSuperSpeedUp)
		{
            canSuperSpeedUpBlur = true;
		}
		else
		{
            canSuperSpeedUpBlur = false;
		}
	}

    /// <summary>
    /// Uses the same change-only tween pattern as RollingEffect, applied to the hand trails with a
    /// fixed 0.3 s target. The boost blur flag is set or cleared only when a tween direction
    /// changes.
    /// </summary>
    private void BoostEffect()
    {
        if (!canShowEffect)
        {
            if (charCtrl.shouldBoost)
            {
                canBoostShowImage = true;
            }
            else
            {
                canBoostShowImage = false;
            }
        }
        else if (charCtrl.shouldBoost)
        {
            if (!isBoostTweenForward)
            {
                canBoostBlur = true;
                if (boostTweener1 != null && boostTweener1.IsPlaying())
                {
                    boostTweener1.Kill();
                    boostTweener2.Kill();
                }

                boostTweener1 = DOTween.To(() => leftHandTrail.time, x => leftHandTrail.time = x, 0.3f, boardTrailFadeInDuration);
                boostTweener2 = DOTween.To(() => rightHandTrail.time, x => rightHandTrail.time = x, 0.3f, boardTrailFadeInDuration);

                isBoostTweenForward = true;
            }
        }
        else if (isBoostTweenForward)
        {
            canBoostBlur = false;
            if (boostTweener1 != null && boostTweener1.IsPlaying())
            {
                boostTweener1.Kill();
                boostTweener2.Kill();
            }

            boostTweener1 = DOTween.To(() => leftHandTrail.time, x => leftHandTrail.time = x, 0f, boardTrailFadeOutDuration);
            boostTweener2 = DOTween.To(() => rightHandTrail.time, x => rightHandTrail.time = x, 0f, boardTrailFadeOutDuration);

            isBoostTweenForward = false;
        }
    }

    private void CalcSkidmarks()
    {
        // With no main state, the step is skipped without resetting skidIdx, so the current strip
        // is neither extended nor ended.
        if (charContainer.CurrMainState == CharacterContainer.MainState.None)
        {
            return;
        }

        // A mark needs ground contact, no slowdown being cancelled, and a hit on the Racetrack
        // layer straight below the board middle. The layer mask 1 << layer limits the ray to that
        // one layer. If any condition fails, the strip ends.
        if (charCtrl.IsGrounded() &&
            !charContainer.charAnimCtrl.cancelingSlowDown && 
            Physics.Raycast(boardMid.transform.position, Vector3.down, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Racetrack")))
        {
            // If the board middle is more than 0.3 units above the track hit, the strip ends
            // rather than marking ground the board is not on.
            if (Vector3.Distance(boardMid.transform.position, hit.point) > 0.3f)
            {
                skidIdx = -1;
                return;
            }

            this.prevPoint = skidmarkPoint;
            skidmarkPoint = hit.point;
            // A move of less than 0.001 units since the last point counts as no movement, so the
            // strip ends and a new one starts on the next real move.
            if (Vector3.Distance(this.prevPoint, skidmarkPoint) < 0.001f)
            {
                skidIdx = -1;
                return;
            }

            skidmarkNormal = hit.normal;
            intensity = 1f;
            angle = CalcAngle(skidmarkNormal);
            // Beyond 15 degrees between the board axis and the velocity, the mark also takes the
            // hits and normals under the board head and tail. Otherwise a single point is used
            // with a fixed mark width of 0.3.
            if (Mathf.Abs(angle) > 15f)
            {
                Physics.Raycast(boardHead.transform.position, Vector3.down, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Racetrack"));
                Vector3 lhit = hit.point;
                Vector3 lnor = hit.normal;
                Physics.Raycast(boardTail.transform.position, Vector3.down, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Racetrack"));
                Vector3 Rhit = hit.point;
                Vector3 Rnor = hit.normal;
                // A negative angle swaps the head and tail results, so which hit goes first
                // depends on the side of the slide.
                if (angle < 0f)
                {
                    Vector3 temp = lhit;
                    lhit = Rhit;
                    Rhit = temp;
                    Vector3 temp2 = lnor;
                    lnor = Rnor;
                    Rnor = temp2;
                }
                skidIdx = skidmarks.AddSkidMark(skidmarkPoint, lhit, Rhit, lnor, Rnor, charCtrl.rigidbody.velocity, intensity, skidIdx);
            }
            else
            {
                skidmarks.markWidth = 0.3f;
                skidIdx = skidmarks.AddSkidMark(skidmarkPoint, skidmarkNormal, charCtrl.rigidbody.velocity, intensity, skidIdx);
            }
        }
        else
        {
            skidIdx = -1;
        }
    }

    /// <summary>
    /// Uses Math3d.AngleAroundAxis with the tail-to-head board axis, the velocity and the track
    /// normal. CalcSkidmarks uses both the size and the sign of the result.
    /// </summary>
    private float CalcAngle(Vector3 normal)
    {
        return Math3d.AngleAroundAxis(boardHead.transform.position - boardTail.transform.position, charCtrl.rigidbody.velocity, normal);
    }

	private void CalcSkidSmoke()
	{
		if (charContainer != null && charContainer.charMachine != null)
		{
            // Smoke is emitted only in the OnGround main state, and otherwise nothing is emitted.
            if (charContainer.CurrMainState != CharacterContainer.MainState.OnGround)
            {
                return;
            }

		    // Velocity is converted to the character's local space and its forward part is
		    // dropped, leaving only the sideways and vertical parts.
		    vel = charCtrl.transform.InverseTransformDirection(charCtrl.rigidbody.velocity);
		    vel.z = 0f;
            // The spawn point is the latest skid point, moved by the tail's offset from the board
            // middle and raised 0.1 along the character's up. Random jitter of up to 0.1 is added
            // on each axis.
            pos = this.skidmarkPoint + (boardTail.transform.position - boardMid.transform.position) + charCtrl.transform.up * 0.1f + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f));

		    float curVel = charCtrl.rigidbody.velocity.magnitude;
            skidSmokeLegacy.maxSize = smokeSizeCurve.Evaluate(curVel);
            // The smallest particle size is kept at 67% of the largest, so at speed 22 sizes range
            // from about 2.01 to 3.
            skidSmokeLegacy.minSize = skidSmokeLegacy.maxSize * 0.67f;

            // Straight movement and landing give an upward puff. A left turn sets local x to twice
            // upVel and a right turn to minus twice, so upVel 1 gives (2, 1, 0) before scaling by
            // ratio. Other child states emit nothing.
            if (charContainer.CurrChildState == CharacterContainer.ChildState.MoveForward ||
                charContainer.CurrChildState == CharacterContainer.ChildState.Landing)
            {
                vel.y = this.upVel;
                vel = charCtrl.transform.TransformDirection(vel);
                skidSmokeLegacy.Emit(pos, vel * ratio, UnityEngine.Random.Range(skidSmokeLegacy.minSize, skidSmokeLegacy.maxSize), UnityEngine.Random.Range(skidSmokeLegacy.minEnergy, skidSmokeLegacy.maxEnergy), Color.white);
            }
            else if (charContainer.CurrChildState == CharacterContainer.ChildState.TurnLeft)
            {
                vel.y = this.upVel;
                vel.x = this.upVel * 2f;
                vel = charCtrl.transform.TransformDirection(vel);
                skidSmokeLegacy.Emit(pos, vel * ratio, UnityEngine.Random.Range(skidSmokeLegacy.minSize, skidSmokeLegacy.maxSize), UnityEngine.Random.Range(skidSmokeLegacy.minEnergy, skidSmokeLegacy.maxEnergy), Color.white);
            }
            else if (charContainer.CurrChildState == CharacterContainer.ChildState.TurnRight)
            {
                vel.y = this.upVel;
                vel.x = -this.upVel * 2f;
                vel = charCtrl.transform.TransformDirection(vel);
                skidSmokeLegacy.Emit(pos, vel * ratio, UnityEngine.Random.Range(skidSmokeLegacy.minSize, skidSmokeLegacy.maxSize), UnityEngine.Random.Range(skidSmokeLegacy.minEnergy, skidSmokeLegacy.maxEnergy), Color.white);
            }
		}
	}
}
