/*
 * Drives a character's legacy Animation component. Awake resolves each clip name to an
 * AnimationState and gives it a layer and a wrap mode. The public methods, called by other game
 * code, either cross-fade whole clips or, for ground movement, set target blend weights that
 * UpdateAnimWeight eases the live weights toward by one step per call. The prevAnim field records
 * the last requested state and gates most transitions; while it holds a slow-down state, movement
 * calls go to CancelSlowDown instead of reblending. Several calls return early when Init has
 * marked the character as AI, and coroutines handle timed pauses, slow-down cancels and reversed
 * grab playback.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 动画枚举
/// </summary>
class CharacterAnimEnum
{
    /// <summary>
    /// Clip names looked up in the character's Animation component; some constants share a string,
    /// so IDLE and MOVE_FORWARD address the same clip, as do FALL_OVER and CHAGRIN.
    /// </summary>
    public const string PREPARE_JIQUAN = "prepare-jiquan";
    public const string PREPARE_BAISHOU = "prepare-baishou";
    public const string PRE_JUMP = "prejump";
    public const string JUMP = "jump";
    public const string JUMP_LEFT = "jump-left";
    public const string JUMP_RIGHT = "jump-right";
    public const string IDLE = "move-forward";
    public const string MOVE_FORWARD = "move-forward";
    public const string TURN_LEFT = "zc-zqx";
    public const string TURN_RIGHT = "zc-yqx";
    public const string SPEED_UP = "speed-up";
    public const string SUPER_SPEED_UP = "super-speed-up";
    public const string SLOW_DOWN_LEFT = "slow-down-left";
    public const string SLOW_DOWN_RIGHT = "slow-down-right";
    public const string FALL_OVER = "stand-up-back";
    public const string BUMP = "dianbo";
    public const string CHEER = "cheer";
    public const string CHAGRIN = "stand-up-back";
    public const string IDLE_AIR = "idle-air";
    public const string ROLLING_VERT = "rolling-vert-air";
    public const string ROLLING_HORIZ = "rolling-horiz-air";
    public const string DANCE = "dance";
    public const string GRAB_FRONT = "grab-front";
    public const string LANDING = "landing";
    public const string PRE_LANDING = "prelanding";
    public const string GRAB_LEFT = "grab-left";
    public const string GRAB_RIGHT = "grab-right";
	public const string SELECT_ZHANGWANG = "xuanren-zhangwang";
	public const string SELECT_TIAOXIN = "xuanren-tiaoxing";
	public const string SELECT_DAIJI = "xuanren-daiji";
	public const string SELECT_DAZHAOHU = "xuanren-dazhaohu";
	public const string SELECT_SHENLANYAO = "xuanren-shenlanyao";
    public const string GLIDE_IDLE = "glide-idle";

    /// <summary>
    /// 动画枚举
    /// </summary>
    public static System.Collections.Generic.List<string> animList = new System.Collections.Generic.List<string>{
		MOVE_FORWARD,
		MOVE_FORWARD,
        TURN_LEFT,
        TURN_RIGHT,
        SPEED_UP,
        SLOW_DOWN_LEFT,
        SLOW_DOWN_RIGHT,
        FALL_OVER,
        CHEER,
        CHAGRIN,
		SELECT_ZHANGWANG,
    };
}

/// <summary>
/// 角色动画
/// </summary>
public class CharacterAnimController : MonoBehaviour
{
    /// <summary>
    /// 层级枚举
    /// </summary>
    private class AnimLayer
    {
        /// <summary>
        /// Layer numbers that Awake assigns to states. In the legacy Animation system higher layers
        /// get their blend weight first, so Cheer on 10 overrides the movement states on 2, and
        /// GlideIdle on 3 sits above them.
        /// </summary>
        public const int HandShake = 2;

        public const int PrepareJiquan = 1;

        public const int PrepareBaishou = 1;

        public const int MoveForwad = 2;

        public const int TurnLeft = 2;

        public const int TurnRight = 2;

        public const int SpeedUp = 2;

		public const int SuperSpeedUp = 2;

        public const int SlowDown = 2;

        public const int Jump = 2;

        public const int IdleInAir = 2;

        public const int RollingInAir = 2;

        public const int Landing = 2;

        public const int PreLanding = 2;

        public const int FallOver = 2;

        public const int Cheer = 10;

        public const int GlideIdle = 3;
    }

    // 过渡时间值
    public float toMoveforwardLerpRatio = 0.5f;
    /// <summary>
    /// Each of these is passed as a cross-fade length in seconds; toSlowDownLerpRatio also serves
    /// as the window in which a slow-down counts as still fading in, and toJumpLerpRatio as the
    /// delay before a cancelled slow-down returns to move-forward.
    /// </summary>
    public float toCheerLerpRatio = 0.2f;
    public float toSpeedUpLerpRatio = 0.5f;
    public float toTurningLerpRatio = 0.5f;
    public float toLandingLerpRatio = 0.1f;
    public float toSlowDownLerpRatio = 0.3f;
    public float toIdleInAirLerpRatio = 0.5f;
    public float toJumpLerpRatio = 0.5f;
    public float toBumpLerpRatio;
    public float toBeSelectLerpRatio;

    // 各动画组件
    private AnimationState prepareJiquanAnim;
    private AnimationState prepareBaishouAnim;

    private AnimationState moveForwardAnim;
    private AnimationState turnLeftAnim;
    private AnimationState turnRightAnim;
    private AnimationState speedUpAnim;
	private AnimationState superSpeedUpAnim;
    private AnimationState slowDownLeftAnim;
    private AnimationState slowDownRightAnim;
    private AnimationState fallOverAnim;
    private AnimationState cheerAnim;
    private AnimationState jumpLeftAnim;
    private AnimationState jumpRightAnim;

    private AnimationState preJumpAnim;
    private AnimationState jumpAnim;
    private AnimationState idleInAirAnim;
    private AnimationState rollingVertInAirAnim;
    private AnimationState rollingHorizInAirAnim;
    private AnimationState landingAnim;
    private AnimationState preLandingAnim;

    private AnimationState glideIdleAnim;

    /// <summary>
    /// Last state requested by a public method; Awake starts it at move-forward, and comparing it
    /// with the two slow-down states decides whether movement calls reblend or cancel the
    /// slow-down.
    /// </summary>
    private AnimationState prevAnim;

    /// <summary>
    /// Set by Init; when true, the movement, turning, slow-down, air idle, pre-landing and landing
    /// calls return before touching animation.
    /// </summary>
    private bool isAi;

    #region 权重控制

    // 动画权重修改方式
    public enum UpdateWeightMode
    {
        Lerp,
        SmoothDamp,
        MoveTowards
    }

    /// <summary>
    /// Per-channel goal weights for the ground movement states. Because targetWeight is a struct
    /// held in a plain field, calling Set on it mutates that field in place, and Set(TargetWeight)
    /// replaces all seven values at once.
    /// </summary>
    private struct TargetWeight
    {
        public float left;
        public float right;
        public float forward;
        public float speedUp;
        public float lSlowDown;
        public float rSlowDown;
		public float superSpeedUp;

        public TargetWeight(float left, float right, float forward, float speedUp, float lSlowDown, float rSlowDown, float superSpeedUp = 0)
        {
            this.left = left;
            this.right = right;
            this.forward = forward;
            this.speedUp = speedUp;
            this.lSlowDown = lSlowDown;
            this.rSlowDown = rSlowDown;
			this.superSpeedUp = superSpeedUp;
        }

        public void Set(float left, float right, float forward, float speedUp, float lSlowDown, float rSlowDown, float superSpeedUp = 0)
        {
            this.left = left;
            this.right = right;
            this.forward = forward;
            this.speedUp = speedUp;
            this.lSlowDown = lSlowDown;
            this.rSlowDown = rSlowDown;
			this.superSpeedUp = superSpeedUp;
        }

        public void Set(TargetWeight tw)
        {
            this = tw;
        }
    }

    private TargetWeight targetWeight = new TargetWeight(0, 0, 0, 0, 0, 0, 0);

    // 动画权重值
    public float weightLerpTime = 2.5f;
    /// <summary>
    /// Velocity carried between Mathf.SmoothDamp calls; all six SmoothDamp channels pass this same
    /// field by ref.
    /// </summary>
    public float v;
    /// <summary>
    /// Numerator in the turn rate formula temp / (forward speed / leanRatioDownSpeed).
    /// </summary>
    public float temp = 2;

    /// <summary>
    /// Forward speed at which lean reaches full effect: at speed 7.5 the lean factor is 0.5, and at
    /// 15 or more it is 1.
    /// </summary>
    public float leanRatioDownSpeed = 15;
    /// <summary>
    /// Upper bound on the turning blend rate, and the value weightLerpTime finally takes in both
    /// turning methods.
    /// </summary>
    public float leftRightLerpSpeed = 3;

    private float targetLeanRatio;
    private float prevLeanRatio;
    private bool leanRatioChanged;

    /// <summary>
    /// Chooses the easing in UpdateAnimWeight; the enum default is Lerp.
    /// </summary>
    public UpdateWeightMode updateWeightMode;

    #endregion

    /// <summary>
    /// Must be assigned before Init, which copies charCtrl from it; the turning methods read input
    /// and forward speed through it.
    /// </summary>
    public CharacterContainer charCtnr;
    public MCharacterController charCtrl;

    #region ai public
    public bool cancelingSlowDown;

    public bool isSlowingDown;

    public float leftSlowDownTime;

    public float rightSlowDownTime;
    #endregion

    /// <summary>
    /// The component-wide wrap mode Once is set first, then overridden per state; ClampForever
    /// keeps jump, slow-down, fall-over and landing playing at their last frame, where Landing and
    /// FallOver compare time with length.
    /// </summary>
    private void Awake()
    {
        animation.wrapMode = WrapMode.Once;

        // Each lookup expects the clip to exist on the component; the indexer yields null for an
        // unknown name, and the layer assignment below would then throw.
        prepareJiquanAnim = animation[CharacterAnimEnum.PREPARE_JIQUAN];
        prepareBaishouAnim = animation[CharacterAnimEnum.PREPARE_BAISHOU];
        preJumpAnim = animation[CharacterAnimEnum.PRE_JUMP];
        jumpAnim = animation[CharacterAnimEnum.JUMP];
        jumpLeftAnim = animation[CharacterAnimEnum.JUMP_LEFT];
        jumpRightAnim = animation[CharacterAnimEnum.JUMP_RIGHT];
        moveForwardAnim = animation[CharacterAnimEnum.MOVE_FORWARD];
        turnLeftAnim = animation[CharacterAnimEnum.TURN_LEFT];
        turnRightAnim = animation[CharacterAnimEnum.TURN_RIGHT];
        speedUpAnim = animation[CharacterAnimEnum.SPEED_UP];
		superSpeedUpAnim = animation[CharacterAnimEnum.SUPER_SPEED_UP];
        slowDownLeftAnim = animation[CharacterAnimEnum.SLOW_DOWN_LEFT];
        slowDownRightAnim = animation[CharacterAnimEnum.SLOW_DOWN_RIGHT];
        fallOverAnim = animation[CharacterAnimEnum.FALL_OVER];
        cheerAnim = animation[CharacterAnimEnum.CHEER];
        idleInAirAnim = animation[CharacterAnimEnum.IDLE_AIR];
        rollingVertInAirAnim = animation[CharacterAnimEnum.ROLLING_VERT];
        rollingHorizInAirAnim = animation[CharacterAnimEnum.ROLLING_HORIZ];
        landingAnim = animation[CharacterAnimEnum.LANDING];
        preLandingAnim = animation[CharacterAnimEnum.PRE_LANDING];
        glideIdleAnim = animation[CharacterAnimEnum.GLIDE_IDLE];

        prepareJiquanAnim.layer = AnimLayer.PrepareJiquan;
        prepareBaishouAnim.layer = AnimLayer.PrepareBaishou;
        prepareBaishouAnim = animation[CharacterAnimEnum.PREPARE_BAISHOU];

        preJumpAnim.layer = AnimLayer.Jump;
        jumpAnim.layer = AnimLayer.Jump;
        jumpLeftAnim.layer = AnimLayer.Jump;
        jumpRightAnim.layer = AnimLayer.Jump;

        moveForwardAnim.layer = AnimLayer.MoveForwad;
        turnLeftAnim.layer = AnimLayer.TurnLeft;
        turnRightAnim.layer = AnimLayer.TurnRight;
        speedUpAnim.layer = AnimLayer.SpeedUp;
		superSpeedUpAnim.layer = AnimLayer.SuperSpeedUp;
        slowDownLeftAnim.layer = AnimLayer.SlowDown;
        slowDownRightAnim.layer = AnimLayer.SlowDown;
        idleInAirAnim.layer = AnimLayer.IdleInAir;
        rollingVertInAirAnim.layer = AnimLayer.RollingInAir;
        rollingHorizInAirAnim.layer = AnimLayer.RollingInAir;
        fallOverAnim.layer = AnimLayer.FallOver;
        landingAnim.layer = AnimLayer.Landing;
        preLandingAnim.layer = AnimLayer.PreLanding;

        cheerAnim.layer = AnimLayer.Cheer;

        glideIdleAnim.layer = AnimLayer.GlideIdle;

        prepareJiquanAnim.wrapMode = WrapMode.Once;
        prepareBaishouAnim.wrapMode = WrapMode.Once;

        preJumpAnim.wrapMode = WrapMode.ClampForever;
        jumpAnim.wrapMode = WrapMode.ClampForever;
        jumpLeftAnim.wrapMode = WrapMode.ClampForever;
        jumpRightAnim.wrapMode = WrapMode.ClampForever;
        moveForwardAnim.wrapMode = WrapMode.Once;
        turnLeftAnim.wrapMode = WrapMode.Once;
        turnRightAnim.wrapMode = WrapMode.Once;
        speedUpAnim.wrapMode = WrapMode.Once;
		superSpeedUpAnim.wrapMode = WrapMode.Once;
        slowDownLeftAnim.wrapMode = WrapMode.ClampForever;
        slowDownRightAnim.wrapMode = WrapMode.ClampForever;
        idleInAirAnim.wrapMode = WrapMode.Once;
        rollingVertInAirAnim.wrapMode = WrapMode.Once;
        rollingHorizInAirAnim.wrapMode = WrapMode.Once;
        fallOverAnim.wrapMode = WrapMode.ClampForever;
        landingAnim.wrapMode = WrapMode.ClampForever;
        preLandingAnim.wrapMode = WrapMode.Once;

        cheerAnim.wrapMode = WrapMode.Default;

        glideIdleAnim.wrapMode = WrapMode.Once;

        // Starting at move-forward keeps the first movement call from treating the character as
        // slowing down.
        prevAnim = moveForwardAnim;
    }

    private void Start()
    {
        Init();
    }

    public void Init()
    {
        // AI status comes from the scene container's entry for the root object's name, so that
        // name must be one the container knows.
        isAi = MainSceneContainer.Instance.GetCharContainer(transform.root.name).isAi;
        charCtrl = charCtnr.charCtrl;
    }

    /// <summary>
    /// Advances each movement state's weight one step toward targetWeight, so a blend only
    /// completes if callers keep invoking a movement method each frame. With Lerp, the default rate
    /// 2.5 and a 0.02 s frame, t is 0.05, closing 5% of the remaining gap; MoveTowards instead
    /// moves at most 0.05, reaching 1 from 0 in 20 frames.
    /// </summary>
    private void UpdateAnimWeight()
    {
        if (updateWeightMode == UpdateWeightMode.Lerp)
        {
            turnLeftAnim.weight = Mathf.Lerp(turnLeftAnim.weight, targetWeight.left, weightLerpTime * Time.deltaTime);
            turnRightAnim.weight = Mathf.Lerp(turnRightAnim.weight, targetWeight.right, weightLerpTime * Time.deltaTime);
            moveForwardAnim.weight = Mathf.Lerp(moveForwardAnim.weight, targetWeight.forward, weightLerpTime * Time.deltaTime);
            speedUpAnim.weight = Mathf.Lerp(speedUpAnim.weight, targetWeight.speedUp, weightLerpTime * Time.deltaTime);
            slowDownLeftAnim.weight = Mathf.Lerp(slowDownLeftAnim.weight, targetWeight.lSlowDown, weightLerpTime * Time.deltaTime);
            slowDownRightAnim.weight = Mathf.Lerp(slowDownRightAnim.weight, targetWeight.rSlowDown, weightLerpTime * Time.deltaTime);
			superSpeedUpAnim.weight = Mathf.Lerp(superSpeedUpAnim.weight, targetWeight.superSpeedUp, weightLerpTime * Time.deltaTime);
        }
        else if (updateWeightMode == UpdateWeightMode.MoveTowards)
        {
            turnLeftAnim.weight = Mathf.MoveTowards(turnLeftAnim.weight, targetWeight.left, weightLerpTime * Time.deltaTime);
            turnRightAnim.weight = Mathf.MoveTowards(turnRightAnim.weight, targetWeight.right, weightLerpTime * Time.deltaTime);
            moveForwardAnim.weight = Mathf.MoveTowards(moveForwardAnim.weight, targetWeight.forward, weightLerpTime * Time.deltaTime);
            speedUpAnim.weight = Mathf.MoveTowards(speedUpAnim.weight, targetWeight.speedUp, weightLerpTime * Time.deltaTime);
            slowDownLeftAnim.weight = Mathf.MoveTowards(slowDownLeftAnim.weight, targetWeight.lSlowDown, weightLerpTime * Time.deltaTime);
            slowDownRightAnim.weight = Mathf.MoveTowards(slowDownRightAnim.weight, targetWeight.rSlowDown, weightLerpTime * Time.deltaTime);
			// Super speed-up is eased with Lerp in every mode.
			superSpeedUpAnim.weight = Mathf.Lerp(superSpeedUpAnim.weight, targetWeight.superSpeedUp, weightLerpTime * Time.deltaTime);
        }
        else if (updateWeightMode == UpdateWeightMode.SmoothDamp)
        {
            // SmoothDamp's smoothTime here is weightLerpTime times deltaTime, doubled for
            // speed-up, and each call in turn updates the shared v.
            turnLeftAnim.weight = Mathf.SmoothDamp(turnLeftAnim.weight, targetWeight.left, ref v, weightLerpTime * Time.deltaTime);
            turnRightAnim.weight = Mathf.SmoothDamp(turnRightAnim.weight, targetWeight.right, ref v, weightLerpTime * Time.deltaTime);
            moveForwardAnim.weight = Mathf.SmoothDamp(moveForwardAnim.weight, targetWeight.forward, ref v, weightLerpTime * Time.deltaTime);
            speedUpAnim.weight = Mathf.SmoothDamp(speedUpAnim.weight, targetWeight.speedUp, ref v, weightLerpTime * Time.deltaTime*2);
            slowDownLeftAnim.weight = Mathf.SmoothDamp(slowDownLeftAnim.weight, targetWeight.lSlowDown, ref v, weightLerpTime * Time.deltaTime);
            slowDownRightAnim.weight = Mathf.SmoothDamp(slowDownRightAnim.weight, targetWeight.rSlowDown, ref v, weightLerpTime * Time.deltaTime);
			superSpeedUpAnim.weight = Mathf.Lerp(superSpeedUpAnim.weight, targetWeight.superSpeedUp, weightLerpTime * Time.deltaTime);
        }

        // Air, landing and fall-over weights fade toward zero on every call whatever the mode, so
        // a return to ground movement gradually drops those poses.
        idleInAirAnim.weight = Mathf.Lerp(idleInAirAnim.weight, 0, weightLerpTime * Time.deltaTime);
        landingAnim.weight = Mathf.Lerp(landingAnim.weight, 0, weightLerpTime * Time.deltaTime);
        fallOverAnim.weight = Mathf.Lerp(fallOverAnim.weight, 0, weightLerpTime * Time.deltaTime);

        // Enabling the blended states makes them contribute at their current weights even when no
        // cross-fade started them.
        turnLeftAnim.enabled = true;
        turnRightAnim.enabled = true;
        moveForwardAnim.enabled = true;
        speedUpAnim.enabled = true;
		superSpeedUpAnim.enabled = true;
    }

    public void PrepareJiquan()
    {
		animation.CrossFade(CharacterAnimEnum.PREPARE_JIQUAN, toMoveforwardLerpRatio, PlayMode.StopAll);
    }

    public void PrepareBaishou()
    {
        animation.CrossFade(CharacterAnimEnum.PREPARE_BAISHOU, toMoveforwardLerpRatio,  PlayMode.StopAll);
    }

    public void Idle()
    {
		animation.CrossFade(CharacterAnimEnum.MOVE_FORWARD, toMoveforwardLerpRatio, PlayMode.StopAll);
    }

    /// <summary>
    /// During a slow-down the call only starts a cancel, once, guarded by cancelingSlowDown, and
    /// leaves the weights alone; otherwise it aims speed-up at full weight with every other channel
    /// at zero.
    /// </summary>
    public void SpeedUp()
    {
        if (prevAnim == slowDownLeftAnim || prevAnim == slowDownRightAnim)
        {
            if (!cancelingSlowDown)
            {
                CancelSlowDown();
            }

            return;
        }

        // Restores the default rate, which turning replaces with leftRightLerpSpeed.
        weightLerpTime = 2.5f;
        targetWeight.Set(0, 0, 0, 1, 0, 0, 0);
        UpdateAnimWeight();

        prevAnim = speedUpAnim;
    }

	/// <summary>
	/// Unlike SpeedUp, a current slow-down is left running here rather than cancelled.
	/// </summary>
	public void SuperSpeedUp()
	{
		if (prevAnim == slowDownLeftAnim || prevAnim == slowDownRightAnim)
		{
			return;
		}

		weightLerpTime = 2.5f;
		targetWeight.Set(0, 0, 0, 0, 0, 0, 1);
		UpdateAnimWeight();

		prevAnim = superSpeedUpAnim;
	}

    /// <summary>
    /// StopAll in the cross-fade also ends any other playing state, not just the two prepare states
    /// stopped first.
    /// </summary>
    public void MoveForwardAfterPrepare()
    {
        animation.Stop(CharacterAnimEnum.PREPARE_BAISHOU);
        animation.Stop(CharacterAnimEnum.PREPARE_JIQUAN);

		animation.CrossFade(CharacterAnimEnum.MOVE_FORWARD, toMoveforwardLerpRatio, PlayMode.StopAll);
    }

    /// <summary>
    /// AI characters skip it entirely; otherwise the same slow-down rule as SpeedUp applies before
    /// move-forward is aimed at full weight.
    /// </summary>
    public void MoveForward()
    {
        if (isAi)
        {
            return;
        }

        if(prevAnim == slowDownLeftAnim || prevAnim == slowDownRightAnim)
        {
            if (!cancelingSlowDown)
            {
                CancelSlowDown();
            }            

            return;
        }

        targetWeight.Set(0, 0, 1, 0, 0, 0, 0);
        weightLerpTime = 2.5f;
        UpdateAnimWeight();

        prevAnim = moveForwardAnim;
    }

    public void TurningLeft()
    {
        if (isAi)
        {
            return;
        }

        if(prevAnim == slowDownLeftAnim || prevAnim == slowDownRightAnim)
        {
            if (!cancelingSlowDown)
            {
                CancelSlowDown();
            }
            
            return;
        }

        // Lean scales with speed: with leanRatio 0.8, speed 7.5 and leanRatioDownSpeed 15, the
        // target is 0.8 × 0.5 = 0.4.
        targetLeanRatio = charCtnr.inputCtrl.leanRatio * Mathf.Clamp01(charCtnr.charCtrl.currForwardSpeed / leanRatioDownSpeed);

        weightLerpTime = temp / (charCtnr.charCtrl.currForwardSpeed / leanRatioDownSpeed);

        if (weightLerpTime > leftRightLerpSpeed)
        {
            weightLerpTime = leftRightLerpSpeed;
        }

        // Whatever the lines above produced, turning blends at leftRightLerpSpeed.
        weightLerpTime = leftRightLerpSpeed;

        var l = targetLeanRatio;

        // A positive lean splits weight between turn-left and either speed-up or move-forward, so
        // lean 0.4 gives left 0.4 and the other 0.6. A zero or negative lean keeps the previous
        // targets and prevAnim, though the weights still advance toward them.
        if (l > 0)
        {
            if (charCtnr.inputCtrl.SpeedUpPressing)
            {
                targetWeight.Set(l, 0, 0, 1 - l, 0, 0, 0);

                prevAnim = speedUpAnim;
            }
            else
            {
                targetWeight.Set(l, 0, 1 - l, 0, 0, 0, 0);

				prevAnim = turnLeftAnim;
            }            
        }

        UpdateAnimWeight();
    }

    /// <summary>
    /// Mirrors TurningLeft on the right-turn channel, reading the same leanRatio input.
    /// </summary>
    public void TurningRight()
    {
        if (isAi)
        {
            return;
        }

        if(prevAnim == slowDownLeftAnim || prevAnim == slowDownRightAnim)
        {
            if (!cancelingSlowDown)
            {
                CancelSlowDown();
            }            

            return;
        }

        targetLeanRatio = charCtnr.inputCtrl.leanRatio * Mathf.Clamp01(charCtnr.charCtrl.currForwardSpeed / leanRatioDownSpeed);

        weightLerpTime = temp / (charCtnr.charCtrl.currForwardSpeed / leanRatioDownSpeed);

        if (weightLerpTime > leftRightLerpSpeed)
        {
            weightLerpTime = leftRightLerpSpeed;
        }

        weightLerpTime = leftRightLerpSpeed;

        var r = targetLeanRatio;

        if (r > 0)
        {
            if (charCtnr.inputCtrl.SpeedUpPressing)
            {
                targetWeight.Set(0, r, 0, 1 - r, 0, 0, 0);

                prevAnim = speedUpAnim;
            }
            else
            {
                targetWeight.Set(0, r, 1 - r, 0, 0, 0, 0);

				prevAnim = turnRightAnim;
            }
        }

        UpdateAnimWeight();
        // prevAnim ends as turnRightAnim after every branch, including the speed-up one.
        prevAnim = turnRightAnim;
    }

    #region slow_down

    /// <summary>
    /// Two ways out of a slow-down. If it is still fading in, it cross-fades straight back to
    /// move-forward. Otherwise it plays jump-left or jump-right by side and leaves prevAnim on the
    /// slow-down state, so movement calls keep returning early; cancelingSlowDown blocks repeat
    /// cancels until WaitCanceling clears it after toJumpLerpRatio seconds.
    /// </summary>
    private void CancelSlowDown()
    {

        if (isSlowingDown)
        {
            animation.CrossFade(CharacterAnimEnum.MOVE_FORWARD, toMoveforwardLerpRatio);
            prevAnim = moveForwardAnim;

            isSlowingDown = false;

            return;
        }

        cancelingSlowDown = true;

        if (prevAnim == slowDownLeftAnim)
        {
            animation.Play(CharacterAnimEnum.JUMP_LEFT);
        }
        else
        {
            animation.Play(CharacterAnimEnum.JUMP_RIGHT);
        }
        StartCoroutine(WaitCanceling(toJumpLerpRatio));
    }

    /// <summary>
    /// Finishes a jump-out cancel: after the delay, 0.5 s by default, it returns to move-forward
    /// and releases both guards.
    /// </summary>
    IEnumerator WaitCanceling(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        animation.CrossFade(CharacterAnimEnum.MOVE_FORWARD, toMoveforwardLerpRatio);
        cancelingSlowDown = false;
        prevAnim = moveForwardAnim;
    }

    public void LeftSlowDown()
    {
        if (isAi)
        {
            return;
        }

        // The cross-fade starts only when no slow-down is current, so repeated calls keep the
        // running one.
        if (prevAnim != slowDownLeftAnim && prevAnim != slowDownRightAnim)
        {
            animation.CrossFade(CharacterAnimEnum.SLOW_DOWN_LEFT, toSlowDownLerpRatio, PlayMode.StopAll);

            prevAnim = slowDownLeftAnim;
        }

        // With toSlowDownLerpRatio 0.3, a call at state time 0.2 marks the slow-down as still
        // fading in, and a call at 0.4 does not.
        isSlowingDown = slowDownLeftAnim.time < toSlowDownLerpRatio;
        leftSlowDownTime = slowDownLeftAnim.time;
    }

    public void RightSlowDown()
    {
        if (isAi)
        {
            return;
        }

        // Same rules as LeftSlowDown for the right side; a call while the left slow-down is
        // current keeps that animation but measures isSlowingDown from the right state's time.
        if (prevAnim != slowDownLeftAnim && prevAnim != slowDownRightAnim)
        {
            animation.CrossFade(CharacterAnimEnum.SLOW_DOWN_RIGHT, toSlowDownLerpRatio, PlayMode.StopAll);

            prevAnim = slowDownRightAnim;
        }
        // 判断是否在做动画过渡


        isSlowingDown = slowDownRightAnim.time < toSlowDownLerpRatio;
        rightSlowDownTime = slowDownRightAnim.time;
    }

    #endregion

    #region jump

    public void PreJump()
    {
        animation.CrossFade(CharacterAnimEnum.PRE_JUMP, 0.2f);
    }

    /// <summary>
    /// Returns to move-forward with a 0.1 s fade; the side jump clips are played by CancelSlowDown.
    /// </summary>
    public void Jump()
    {
        animation.CrossFade(CharacterAnimEnum.MOVE_FORWARD, 0.1f);
    }

    #endregion

    #region in_air

    /// <summary>
    /// Skill.Stop also calls this for every skill except grab-right.
    /// </summary>
    public void IdleInAir()
    {
        if (isAi)
        {
            return;
        }

        prevAnim = idleInAirAnim;
        animation.CrossFade(CharacterAnimEnum.IDLE_AIR, toIdleInAirLerpRatio);
    }

    public void RollingVertInAir()
    {
        prevAnim = rollingVertInAirAnim;
        animation.CrossFade(CharacterAnimEnum.ROLLING_VERT, toIdleInAirLerpRatio);
    }

    public void RollingHorizInAir()
    {
        prevAnim = rollingHorizInAirAnim;
        animation.CrossFade(CharacterAnimEnum.ROLLING_HORIZ, toIdleInAirLerpRatio);
    }

    /// <summary>
    /// Runs before the landing cross-fade so the air poses are cut at once instead of fading out.
    /// </summary>
    private void StopInAirAnims()
    {
        animation.Stop(CharacterAnimEnum.ROLLING_HORIZ);
        animation.Stop(CharacterAnimEnum.ROLLING_VERT);
        animation.Stop(CharacterAnimEnum.IDLE_AIR);
    }

    /// <summary>
    /// Callers can poll this: it returns true once the landing state's time has reached its length,
    /// and AI characters get true at once with no animation.
    /// </summary>
    public bool Landing()
    {
        if (isAi)
        {
            return true;
        }

        StopInAirAnims();
        prevAnim = landingAnim;
        animation.CrossFade(CharacterAnimEnum.LANDING, toLandingLerpRatio);

        if (landingAnim.length <= landingAnim.time)
        {
            return true;
        }

        return false;
    }

    public void PreLanding()
    {
        if (isAi)
        {
            return;
        }

        prevAnim = preLandingAnim;
        animation.CrossFade(CharacterAnimEnum.PRE_LANDING, toLandingLerpRatio);
    }

    #endregion

    #region other_actions

    /// <summary>
    /// Same polling pattern as Landing, but without the AI exception.
    /// </summary>
    public bool FallOver()
    {
        prevAnim = fallOverAnim;
        animation.CrossFade(CharacterAnimEnum.FALL_OVER, 0.1f);

        if (fallOverAnim.length <= fallOverAnim.time)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For a cheer, slow-down-left fades in and two cheer plays are queued after it; otherwise
    /// fall-over plays and stops everything else.
    /// </summary>
    public void CharFinished(bool isCheer)
    {
        if (isCheer)
        {
            animation.CrossFade(CharacterAnimEnum.SLOW_DOWN_LEFT, toTurningLerpRatio, PlayMode.StopAll);
            animation.CrossFadeQueued(CharacterAnimEnum.CHEER, toCheerLerpRatio);
			animation.CrossFadeQueued(CharacterAnimEnum.CHEER, toCheerLerpRatio);
        }
        else
        {
			animation.CrossFade(CharacterAnimEnum.FALL_OVER, toMoveforwardLerpRatio, PlayMode.StopAll);
        }
    }

    public void GlideIdle()
    {
        prevAnim = glideIdleAnim;
        // Speed is reset so the clip plays forward even if an earlier call changed it.
        glideIdleAnim.speed = 1;
        animation.Play(CharacterAnimEnum.GLIDE_IDLE, PlayMode.StopAll);
    }

    public void GlideLanding()
    {
        // Switches instantly, with no cross-fade.
        animation.Play(CharacterAnimEnum.MOVE_FORWARD, PlayMode.StopAll);
    }

    #endregion

    #region retain_anim_then_loop

    /// <summary>
    /// 暂停动画里最后的动作，当做循环
    /// </summary>
    public void RetainAnim(AnimationState anim, float seconds)
    {
        StartCoroutine(AnimRetain(anim, seconds));
    }

    /// <summary>
    /// Zero speed freezes the state on its current frame for the given seconds, then normal speed
    /// resumes; StuntSkill uses this to hold a stunt's final pose for 0.5 s.
    /// </summary>
    IEnumerator AnimRetain(AnimationState anim, float seconds)
    {
        anim.speed = 0;
        yield return new WaitForSeconds(seconds);
        anim.speed = 1;
    }

    #endregion

    public void BackPlayGrabRight()
    {
        // Started by name so CancelBackPlayGrabRight can stop it with the same string; Skill.Play
        // cancels it before cross-fading its own clip.
        StartCoroutine("GrabRightBackPlay");
    }

    /// <summary>
    /// 取消倒播
    /// </summary>
    public void CancelBackPlayGrabRight()
    {
        StopCoroutine("GrabRightBackPlay");
    }

    IEnumerator GrabRightBackPlay()
    {
        var anim = animation[CharacterAnimEnum.GRAB_RIGHT];

        // Time is clamped to the clip length, then speed -1 plays the clip backward. The wait of
        // time + 0.1 s covers the reverse run at unit speed (time 0.8 gives 0.9 s) before speed
        // returns to 1 and idle-air takes over.
        anim.time = anim.time > anim.length ? anim.length : anim.time;
        anim.speed = -1;

        animation.CrossFade(CharacterAnimEnum.GRAB_RIGHT);
        yield return new WaitForSeconds(anim.time + 0.1f);
        anim.speed = 1;

        prevAnim = idleInAirAnim;
        animation.CrossFade(CharacterAnimEnum.IDLE_AIR, 0.2f);
    }
}
