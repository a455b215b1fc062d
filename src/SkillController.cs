/*
 * Runs a character's in-air tricks: held stunt animations (grab left, right, front, and dance),
 * plus rolling its parent transform in the direction of the joystick. Each phase has three steps.
 * Pre* resets counters and, for rolling, fixes the world-space roll axes. On* runs once per frame.
 * PostOnStuntSkill disables the skill buttons, and PostOnRollingSkill commits or discards the
 * score. stuntDuration and rollDuration are shared between the phases, and both feed
 * charContainer.scoreCtrl. isStuntSkilling, which OnStuntSkill sets, keeps the rolling code from
 * overriding the stunt animation. Start has to run before any of this, because it builds the
 * skills and the speed curve from charContainer.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonContainer;
using DG.Tweening;
using DG.Tweening.Core;


#region character skills

public class SkillEnum
{
    public const string GRAB_FRONT = "GrabFront";
    public const string GRAB_BACK = "GrabBack";
    public const string GRAB_LEFT = "GrabLeft";
    public const string GRAB_RIGHT = "GrabRight";
    public const string DANCE = "Dance";

    public const string AWESOME = "Awesome";
    public const string ROLL_LEFT = "RollLeft";
    public const string ROLL_RIGHT = "RollRight";
    public const string ROLL_FRONT = "RollFront";
    public const string ROLL_BACK = "RollBack";

    /// <summary>
    /// Contains only the grab front/back names and the four roll names; GrabLeft, GrabRight, Dance
    /// and Awesome are not in it.
    /// </summary>
    public static List<string> SkillList = new List<string>()
    {
        GRAB_FRONT,
        GRAB_BACK,
		ROLL_LEFT,
        ROLL_RIGHT,
        ROLL_FRONT,
        ROLL_BACK
    };
}
#endregion
public class SkillController : MonoBehaviour {

    public bool CanRoll;

    Skill grabLeftSkill;
    Skill grabRightSkill;
    Skill danceSkill;
    Skill grabFrontSkill;

    public float rollCircleRequiredTime = 0;
    /// <summary>
    /// Any Inspector value is replaced in Start by charContainer.charCtrl.rollAugularSpeed.
    /// </summary>
    [SerializeField]
    private float rollAngularSpeed;    //moving-fast角速度；360/moving-fast -->周期
    public AnimationCurve rollAngularSpeedCurve;

    /// <summary>
    /// Read on every call to GetRollingState. Any value outside -180..180, such as
    /// Constants.JoystickNoneAngle, yields DeRolling.
    /// </summary>
    public float JoystickAngle = 0;

    #region 滚动方向的角度范围

    private float minRollFrontAngle = 0;
    private float maxRollFrontAngle;
    private float minRollFrontAndLeftAngle;    //正面偏左
    private float maxRollFrontAndLeftAngle;
    private float minRollLeftAngle;    //正左方
    private float maxRollLeftAngle;
    private float minRollLeftAndBackAngle;   //后面偏左方
    private float maxRollLeftAndBackAngle;
    private float minRollFrontAndRightAngle;   //正面偏右
    private float maxRollFrontAndRightAngle;
    private float minRollRightAngle;   //正右方
    private float maxRollRightAngle;
    private float minRollRightAndBackAngle;    //后面偏右
    private float maxRollRightAndBackAngle;

    #endregion 

    float rollFrontDuration = 0,
			rollLeftDuration = 0,
			rollRightDuration = 0,
			rollBackDuration = 0;

	float rollFrontAngle = 0,
			rollLeftAngle = 0,
			rollRightAngle = 0,
			rollBackAngle = 0;
	float rollDuration;

    /// <summary>
    /// World-space axes computed once in PreOnRollingSkill, so they stay fixed while the parent
    /// spins during the roll.
    /// </summary>
    Vector3 rollFrontAxis,
        rollBackAxis,
        rollLeftAxis,
        rollRightAxis,
        rollFrontAndLeftAxis,
        rollFrontAndRightAxis,
        rollLeftAndBackAxis,
        rollRightAndBackAxis;

    int skillLayer = 2;
    public bool IsRolling = false;

    /// <summary>
    /// Snapshot of where derolling began. OnRollingSkill clears isInitedDeRoll on every rolling
    /// frame, so each new deroll starts from the current pose.
    /// </summary>
    float deRollStartTime;
    Quaternion deRollStartLocalRotation;
    bool isInitedDeRoll;

    public enum RollingState
    {
        Front = 0,
        Left = 1,
        Right = 2,
        FrontAndLeft = 3,
        FrontAndRight = 4,
        LeftAndBack = 5,
        RightAndBack = 6,
        Back = 7,
        DeRolling = 8,
        None = 9
    }

    /// <summary>
    /// Last state seen by OnRollingSkill, together with how long it has been held. The held time
    /// selects the point on the speed curve.
    /// </summary>
    RollingState prevRollState = RollingState.None;

    float stuntDuration;

    bool isStuntSkilling;
    public CharacterContainer charContainer;

    /// <summary>
    /// Sets the joystick angle ranges and the roll speed curve. It reads charContainer.charCtrl, so
    /// charContainer must be assigned first.
    /// </summary>
    void InitVarsOfOnRollingSkill()
    {
        #region 角度位置设定，以身体Z轴为中心线，Z轴作为切准线的法线，向量OP作为初始位置向量，切准线作为基准线，顺时针旋转360度，0度位置为角色正面

        //角度范围
        minRollFrontAngle = -22.5f;
        maxRollFrontAngle = 22.5f;

        minRollFrontAndLeftAngle = maxRollFrontAngle;
        maxRollFrontAndLeftAngle = 67.5f;

        minRollLeftAngle = maxRollFrontAndLeftAngle;
        maxRollLeftAngle = 112.5f;

        minRollLeftAndBackAngle = maxRollLeftAngle;
        maxRollLeftAndBackAngle = 157.5f;

        minRollFrontAndRightAngle = -67.5f;
        maxRollFrontAndRightAngle = minRollFrontAngle;

        minRollRightAngle = -112.5f;
        maxRollRightAngle = minRollFrontAndRightAngle;

        minRollRightAndBackAngle = -157.5f;
        maxRollRightAndBackAngle = minRollRightAngle;


        // These assignments widen the four main ranges to 90° each. The diagonal ranges keep what
        // was assigned above: FrontAndLeft 22.5..67.5, LeftAndBack 67.5..157.5, FrontAndRight
        // -67.5..-22.5, RightAndBack -157.5..-112.5.
        minRollFrontAngle = -45;
        maxRollFrontAngle = 45;
        minRollLeftAngle = 45;
        maxRollLeftAngle = 135;
        minRollRightAngle = -135;
        maxRollRightAngle = -45;
        #endregion

        #region 滚动速率
        rollAngularSpeed = this.charContainer.charCtrl.rollAugularSpeed;
        // This is the time for one full turn: a speed of 180 gives 2 seconds. A speed of 0 makes
        // it infinite.
        rollCircleRequiredTime = 360 / rollAngularSpeed;
        // With a speed of 180, the rate starts at 135°/s and reaches 360°/s after a direction has
        // been held for 2 seconds.
        rollAngularSpeedCurve = new AnimationCurve(new Keyframe(0, rollAngularSpeed * 0.75f),
            new Keyframe(2, rollAngularSpeed * 2.00f));
        #endregion
    }

	void Start () {
        grabLeftSkill = new Skill("GrabLeft",
                                  "grab-left",
                                  animation,
                                  skillLayer,
                                  WrapMode.ClampForever,
                                  this.charContainer,
                                  1f);
        grabRightSkill = new Skill("GrabRight",
                                   "grab-right",
                                   animation,
                                   skillLayer,
                                   WrapMode.ClampForever,
                                   this.charContainer,
                                   1f);
        danceSkill = new Skill("Dance",
                                    "dance",
                                    animation,
                                    skillLayer,
                                    WrapMode.Loop,
                                    this.charContainer,
                                    1f);
        grabFrontSkill = new Skill("GrabFront",
                                   "grab-front",
                                   animation,
                                   skillLayer,
                                   WrapMode.Loop,
                                   this.charContainer,
                                   1f);
       
        InitVarsOfOnRollingSkill();

	}

    public bool IsStuntSkilling()
    {
        // Any one of the four held skills playing counts as stunting. The skills are created in
        // Start, so this must not be called before then.
        return grabLeftSkill.IsPlaying()
            || grabRightSkill.IsPlaying()
            || grabFrontSkill.IsPlaying()
            || danceSkill.IsPlaying();
    }

    bool doSkillLogged = false;
    #region 旋转用的变量
    float prevRollDuration = 0;
    #endregion

    /// <summary>
    /// Enables the buttons only for a human player, and zeroes stuntDuration so that OnStuntSkill
    /// accumulates from the start of this phase.
    /// </summary>
    public void PreOnStuntSkill()
    {
        if (!charContainer.isAi)
        {
            UIController.Instance.EnableSkillButtons();
        }
        stuntDuration = 0;
        isStuntSkilling = false;
    }

    public void OnStuntSkill()
    {
        if (IsStuntSkilling())
        {
            isStuntSkilling = true;
            // Time accumulates only on frames where a stunt is playing, so separate holds within
            // one phase add up.
            stuntDuration += Time.deltaTime;
            charContainer.scoreCtrl.SetTempScore(stuntDuration, rollDuration);
            charContainer.scoreCtrl.SetTempEnergy(stuntDuration, rollDuration);

        }
        else
        {
            isStuntSkilling = false;
        }
    }

    public void PostOnStuntSkill()
    {
        if (!charContainer.isAi)
        {
            UIController.Instance.DisableSkillButtons();
        }
    }

    public void OnGrabLeft(bool pressed)
    {
        if (pressed)
        {
            grabLeftSkill.Play();
        }
        else
        {
            grabLeftSkill.Stop();
        }
        // doSkillLogged is never reset here, so only the first press or release of any of the four
        // skills logs the level, once per component.
        if (!doSkillLogged)
        {
            doSkillLogged = true;
            Platform.FlurryLog_LevelDoSkill(MainSceneContainer.Instance.levelInfo.level_id);
        }
    }

    public void OnGrabRight(bool pressed)
    {
        if (pressed)
        {
            grabRightSkill.Play();
        }
        else
        {
            grabRightSkill.Stop();
        }
        if (!doSkillLogged)
        {
            doSkillLogged = true;
            Platform.FlurryLog_LevelDoSkill(MainSceneContainer.Instance.levelInfo.level_id);
        }

    }

    public void OnDance(bool pressed)
    {
        if (pressed)
        {
            danceSkill.Play();
        }
        else
        {
            danceSkill.Stop();
        }
        if (!doSkillLogged)
        {
            doSkillLogged = true;
            Platform.FlurryLog_LevelDoSkill(MainSceneContainer.Instance.levelInfo.level_id);
        }
    }

    public void OnGrabFront(bool pressed)
    {
        if (pressed)
        {
            grabFrontSkill.Play();
        }
        else
        {
            grabFrontSkill.Stop();
        }
        if(!doSkillLogged)
        {
            doSkillLogged = true;
            Platform.FlurryLog_LevelDoSkill(MainSceneContainer.Instance.levelInfo.level_id);
        }
    }

    /// <summary>
    /// Zeroes the per-direction counters and recomputes the eight roll axes from the current pose.
    /// </summary>
    internal void PreOnRollingSkill()
    {
        #region 各个方向的时间初始化
        rollFrontDuration = 0;
        rollLeftDuration = 0;
        rollRightDuration = 0;
        rollBackDuration = 0;

        rollFrontAngle = 0;
        rollBackAngle = 0;
        rollLeftAngle = 0;
        rollRightAngle = 0;

        rollFrontAxis = new Vector3(-1f, 0, 0);
        // Euler(0, -90, 0) maps local (-1, 0, 0) to (0, 0, -1) before the conversion to world
        // space. The diagonal (-1, 0, -1) becomes (1, 0, -1), whose length is √2, so the Normalize
        // call is needed.
        rollFrontAxis = CommonContainer.Constants.InnerObjInitialRotation * rollFrontAxis;
        rollFrontAxis = transform.TransformDirection(rollFrontAxis);
        rollFrontAxis.Normalize();

        rollLeftAxis = new Vector3(0, -1f, 0);
        rollLeftAxis = CommonContainer.Constants.InnerObjInitialRotation * rollLeftAxis;
        rollLeftAxis = transform.TransformDirection(rollLeftAxis);
        rollLeftAxis.Normalize();

        // Opposite directions reuse the negated axes, so Back and Right rotate exactly against
        // Front and Left.
        rollBackAxis = -rollFrontAxis;
        rollRightAxis = -rollLeftAxis;

        rollFrontAndLeftAxis = new Vector3(-1f, 0, -1f);
        rollFrontAndLeftAxis = CommonContainer.Constants.InnerObjInitialRotation * rollFrontAndLeftAxis;
        rollFrontAndLeftAxis = transform.TransformDirection(rollFrontAndLeftAxis);
        rollFrontAndLeftAxis.Normalize();

        rollFrontAndRightAxis = new Vector3(-1f, 0, 1f);
        rollFrontAndRightAxis = CommonContainer.Constants.InnerObjInitialRotation * rollFrontAndRightAxis;
        rollFrontAndRightAxis = transform.TransformDirection(rollFrontAndRightAxis);
        rollFrontAndRightAxis.Normalize();
        rollLeftAndBackAxis = -rollFrontAndRightAxis;
        rollRightAndBackAxis = -rollFrontAndLeftAxis;

        #endregion
        
        rollDuration = 0;
        isInitedDeRoll = false;

        // None is never returned by GetRollingState, so the first frame always counts as a change
        // of state.
        prevRollState = RollingState.None;
        prevRollDuration = 0;
    }

    internal void PostOnRollingSkill(bool succeededLanding)
    {
        IsRolling = false;
        if (succeededLanding)
        {
            // A temporary score of at least 200 shows the perfect sprite. Either way, a successful
            // landing commits both the score and the energy, while a failed landing discards the
            // energy.
            if (charContainer.scoreCtrl.TempScore >= 200)
            {
                UIController.Instance.ShowPerfectSprite();
            }

            charContainer.scoreCtrl.UpdateLevelScore();
            charContainer.scoreCtrl.UpdateEnergy();
        }
        else
        {
            charContainer.scoreCtrl.ResetTempEnergy();
            UIController.Instance.ShowPitySprite();
        }
    }

    internal void OnRollingSkill()
    {
        RollingState curRollState = GetRollingState();
        float deltaTime = Time.deltaTime;
        // Only real roll directions add to rollDuration and energy; the score is updated on every
        // frame.
        if (curRollState != RollingState.DeRolling &&
            curRollState != RollingState.None)
        {
            rollDuration += deltaTime;
            charContainer.scoreCtrl.SetTempEnergy(stuntDuration, rollDuration);
            IsRolling = true;
            isInitedDeRoll = false;
        }

        charContainer.scoreCtrl.SetTempScore(stuntDuration, rollDuration);

        #region 旋转控制
        // Holding the same state keeps climbing the speed curve; any change restarts it at this
        // frame's deltaTime.
        if (prevRollState == curRollState)
        {
            prevRollDuration += deltaTime;
        }
        else
        {
            prevRollDuration = deltaTime;
            prevRollState = curRollState;
        }

        // Step in degrees for this frame. For example, at 135°/s with deltaTime 0.02, the step is
        // 2.7°.
        float rollCurAngle = rollAngularSpeedCurve.Evaluate(prevRollDuration) * deltaTime;
        switch (curRollState)
        {
            case RollingState.Front:
                {
                    RollKernel(ref rollFrontAngle, ref rollBackAngle, rollCurAngle, rollFrontAxis);
                    if (!isStuntSkilling)
                    {
                        charContainer.charAnimCtrl.RollingVertInAir();
                    }
                    break;
                }
            case RollingState.Back:
                {
                    RollKernel(ref rollBackAngle, ref rollFrontAngle, rollCurAngle, rollBackAxis);
                    if (!isStuntSkilling)
                    {
                        charContainer.charAnimCtrl.RollingVertInAir();
                    }
                    break;
                }

            case RollingState.Left:
                {
                    RollKernel(ref rollLeftAngle, ref rollRightAngle, rollCurAngle, rollLeftAxis);
                    if (!isStuntSkilling)
                    {
                        charContainer.charAnimCtrl.RollingHorizInAir();
                    }
                    break;
                }
            case RollingState.Right:
                {
                    RollKernel(ref rollRightAngle, ref rollLeftAngle, rollCurAngle, rollRightAxis);
                    if (!isStuntSkilling)
                    {
                        charContainer.charAnimCtrl.RollingHorizInAir();
                    }
                    break;
                }

            // The diagonal states and DeRolling both land here: the roll eases back toward the
            // rest rotation. Rolling is reported as finished once the parent is within 2° of it.
            default:
                {
                    if (!isStuntSkilling)
                    {
                        charContainer.charAnimCtrl.IdleInAir();
                    }
                    DeRolling(deltaTime);
                    if (Quaternion.Angle(transform.parent.localRotation, CommonContainer.Constants.InnerObjInitialRotation) < 2)
                    {
                        IsRolling = false;
                    }
                    break;
                }
        }
        #endregion
    }

    void RollKernel(ref float rollAngle, ref float deRollAngle, float angle, Vector3 axis)
    {
        // Rotation in the opposite direction is unwound first. For example, if Front holds 90 and
        // the player turns to Back with steps of 3°, Front drops to 87 while the parent still
        // rotates by 3°. The unwinding can overshoot slightly below zero before the new direction
        // starts counting.
        if (deRollAngle > 0)
        {
            deRollAngle -= angle;
        }
        else
        {
            rollAngle += angle;
            rollAngle %= 360;
        }
        Rolling(angle, axis);
    }

    #region 已按指定轴旋转
    void Rolling(float angle, Vector3 axis)
    {
        // Rotating around the parent's own position spins it in place, without moving it.
        transform.parent.RotateAround(transform.parent.position, axis, angle);
    }

    #endregion 

    #region 矫正倾斜角度
    void DeRolling(float t)
    {
        if (!isInitedDeRoll)
        {
            deRollStartLocalRotation = transform.parent.localRotation;
            deRollStartTime = Time.time;
            isInitedDeRoll = true;
        }

        // Because the time is scaled by 2, the interpolation reaches the rest rotation 0.5 seconds
        // after derolling starts; Quaternion.Lerp clamps t at 1 after that.
        transform.parent.localRotation = Quaternion.Lerp(deRollStartLocalRotation,
                                                CommonContainer.Constants.InnerObjInitialRotation,
                                                (Time.time - deRollStartTime) * 2);
    }

    public RollingState GetRollingState()
    {
        //注意 JoystickAngle 的坐标值，初始化状态为正 0 度，往左为正坐标(0,180)，往右为负坐标（-180，0）
        float curAngle = this.JoystickAngle;
        #region "在正前面" 正右方向偏移45度
        // Checks run in order and the ranges are inclusive, so an angle of exactly 45 or -45 is
        // Front.
        if (curAngle >= minRollFrontAngle && curAngle <= maxRollFrontAngle)
        {
            return RollingState.Front;
        }
        #endregion

        #region "在正后面" 正左方向偏移45度，
        // 135 and -135 land here before Left and Right are checked. Together the four main ranges
        // cover all of -180..180, so any angle in that span returns one of them.
        if (
             (curAngle >= -180 && curAngle <= minRollRightAngle) ||
             (curAngle >= maxRollLeftAngle && curAngle <= 180)
            )
        {
            return RollingState.Back;
        }
        #endregion

        #region "在正左边"
        if (curAngle >= minRollLeftAngle && curAngle <= maxRollLeftAngle)
        {
            return RollingState.Left;
        }
        #endregion

        #region "在正右边"
        if (curAngle >= minRollRightAngle && curAngle <= maxRollRightAngle)
        {
            return RollingState.Right;
        }
        #endregion

        #region "在偏前左"
        if (curAngle >= minRollFrontAndLeftAngle && curAngle <= maxRollFrontAndLeftAngle)
        {
            return RollingState.FrontAndLeft;
        }
        #endregion

        #region "在偏后左"
        if (curAngle >= minRollLeftAndBackAngle && curAngle <= maxRollLeftAndBackAngle)
        {
            return RollingState.LeftAndBack;
        }
        #endregion

        #region "在偏前右"
        if (curAngle >= minRollFrontAndRightAngle && curAngle <= maxRollFrontAndRightAngle)
        {
            return RollingState.FrontAndRight;
        }
        #endregion

        #region "在偏后右"
        if (curAngle >= minRollRightAndBackAngle && curAngle <= maxRollRightAndBackAngle)
        {
            return RollingState.RightAndBack;
        }
        #endregion
        // Reached only by angles outside -180..180, such as -200.
        return RollingState.DeRolling;
    }
    #endregion 

}
