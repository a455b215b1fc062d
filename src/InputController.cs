/*
 * Turns stick or tilt input, or an angle supplied through AiInput, into target move and turn
 * speeds, a ground or air steering state and a lean ratio for the character. For a player
 * character, each FixedUpdate converts the stick axis into an angle measured from straight up,
 * sets speed-up and slow-down flags from that angle, and then passes either that angle or a
 * filtered accelerometer tilt mapped to an angle into SetInputStatus. SetInputStatus sorts the
 * angle into Moveforward, Left, Right or SlowDown, samples the two curves built in ResetCurves and
 * hands the results to charCtrl.SetSpeed. Game events show and hide the joystick, and an energy
 * sprite callback triggers a super speed-up.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Input控制器
/// </summary>
public class InputController : MonoBehaviour {

    #region Public Fields
    public enum InputMode {
        Joystick,   // 摇杆输入
        Gyroscope   // 陀螺仪输入
    }

    public enum OnGroundInputting {
        Left,
        Right,
        None,
        SlowDown,
        Moveforward,
    }
    public enum InAirInputting {
        Left,
        Right,
        None,
        SlowDown,
        Moveforward,
    }
    #endregion

    #region Private Fields
    Rect joysticRect;
    Rect skillBtnRect;

    OnGroundInputting currOnGroundInputting = OnGroundInputting.None;
    InAirInputting currInAirInputting = InAirInputting.None;
    #endregion

    #region Public Properties
    public OnGroundInputting CurrOnGroundInputting {
        get { return currOnGroundInputting; }
        set { currOnGroundInputting = value; }
    }
    public InAirInputting CurrInAirInputting {
        get { return currInAirInputting; }
        set { currInAirInputting = value; }
    }
    public bool SpeedUpPressing {
        get { return speedUpPressing; }
    }

    public bool GlideUpPressing {
        get {
            return glideUpPressing;
        }
        set {
            glideUpPressing = value;
        }
    }
    #endregion
    /*****************************************************************************/
    //Joystick Control
    [SerializeField]
    private NGUIJoystick myJoystick;

    [SerializeField]
    //inspector中可赋值
    private AnimationCurve angularSpeedCurve;
    [SerializeField]
    private AnimationCurve speedUpSpeedCurve;
    [SerializeField]
    private AnimationCurve xAngularSpeedCurve;
    [SerializeField]
    private AnimationCurve yAngularSpeedCurve;
    /// <summary>
    /// Set from the stick angle on each player step: true inside ±maxSpeedUpWhileTurningAngle. In
    /// gyroscope mode it selects the narrower tilt-to-angle mapping.
    /// </summary>
    public bool speedUpPressing = false;
    private bool slowDownPressing = false;

    public Ease ease;
    public float duration;

    /// <summary>
    /// Defaults to Joystick, the first enum value, until Start or UpdateInputMode picks a mode from
    /// the player's settings.
    /// </summary>
    private InputMode inputMode;
    /// <summary>
    /// Recomputed on every GetAcceleration call from the two public interval fields.
    /// </summary>
    float LowPassFilterFactor;
    /// <summary>
    /// Added to the filtered tilt y before clamping. Nothing here changes it from 0.
    /// </summary>
    float compensate = 0;
    /// <summary>
    /// Degrees from stick-up in (-180, 180]. Positive values are to the left, negative to the
    /// right, and 180 is straight down. Holds CommonContainer.Constants.JoystickNoneAngle while the
    /// stick is in its dead zone.
    /// </summary>
    public float joystickAngle = 0;

    public UIWidget blankArea;
    public CharacterContainer charContainer;

    private float maxForwardSpeed;
    private float maxAngularSpeed;

    public float maxSpeedUpAngle;
    public float maxSpeedUpWhileTurningAngle;
    public float maxTurningAngle;

    public UILabel angleLabel;
    public UILabel leanRatioLabel;

    /// <summary>
    /// Runs before OnEnable, which reads charContainer, so charContainer must be assigned here. The
    /// joystick is looked up under the UIRoot only if the inspector left it empty. For a player it
    /// is hidden until GameStart shows it.
    /// </summary>
    void Awake() {
		if(!myJoystick) {
			myJoystick = ((UIRoot)FindObjectOfType(typeof(UIRoot))).transform.Find("InputUIContainer/NguiJoystick").GetComponent<NGUIJoystick>();
		}
        maxSpeedUpAngle = ConfigManager.joystickConfig.maxSpeedUpAngle;
        maxSpeedUpWhileTurningAngle = ConfigManager.joystickConfig.maxSpeedUpWhileTurningAngle;
        maxTurningAngle = ConfigManager.joystickConfig.maxTurningAngle;
        charContainer = this.GetComponent<CharacterContainer>();
        if(!charContainer.isAi) {
            OnDisableInputting();
        }
    }

    private bool glideUpPressing = false;
    private EnergySpriteManager energyUse;

    /// <summary>
    /// 初始化摇杆对应的值，获得陀螺仪输出的向量，并与inputMode connect
    /// </summary>
    void Start () {
        charContainer = this.gameObject.GetComponent<CharacterContainer>();
        // The curves built in ResetCurves need these speeds, so they must be read before that call
        // at the end of Start.
        maxForwardSpeed = charContainer.charCtrl.maxForwardSpeed;
        maxAngularSpeed = charContainer.charCtrl.maxAngularSpeed;

        if(!charContainer.isAi) {
            if(myJoystick == null) {
                Debug.LogError("No Joystick Found!");
            }
            if(GameData.Instance.settingData.isStick) {
                SetInputMode(InputMode.Joystick);
            } else {
                // Seeding the filter with the current reading keeps it from easing up from zero
                // over the first seconds.
                lowPassValue = Input.acceleration;
                Input.gyro.enabled = true;
                SetInputMode(InputMode.Gyroscope);
            }
        }
        ResetCurves();
    }

    private void OnEnable() {
        // Each handler added here is removed in OnDisable, so re-enabling does not subscribe
        // twice.
        GameEventManager.GameOpenningStart += OnDisableInputting;
        GameEventManager.GameStart += OnEnableInputting;
        GameEventManager.LevelFinished += OnDisableInputting;
        Input.gyro.enabled = true;
        // Use Energy
        if(!charContainer.isAi) {
            Transform energyTransform = UIController.Instance.transform.Find("TopPanel/sptEnergy");
            if(energyTransform) {
                energyUse = energyTransform.GetComponent<EnergySpriteManager>();
                // The callback is assigned, not added, so it replaces any other handler. OnDisable
                // sets it back to null.
                energyUse.energyUseCallback = OnUseEnergy;
            }
        }
    }

    private void OnDisable() {
        GameEventManager.GameOpenningStart -= OnDisableInputting;
        GameEventManager.GameStart -= OnEnableInputting;
        GameEventManager.LevelFinished -= OnDisableInputting;
        if(!charContainer.isAi && energyUse)
            energyUse.energyUseCallback = null;
    }

    /// <summary>
    /// Super speed-up fires only on the ground with enough energy. The energy is reset afterwards,
    /// so a second use needs a refill.
    /// </summary>
    private void OnUseEnergy() {
        if(charContainer.scoreCtrl.EnergyEnough() && charContainer.CurrMainState == CharacterContainer.MainState.OnGround) {
           charContainer.charCtrl.OnSuperSpeedUp();
           charContainer.scoreCtrl.ResetEnergy();
        }

    }

    /// <summary>
    /// Same check and effect as OnUseEnergy.
    /// </summary>
    private void OnDoubleClick() {
        if(charContainer.scoreCtrl.EnergyEnough() && charContainer.CurrMainState == CharacterContainer.MainState.OnGround) {
            charContainer.charCtrl.OnSuperSpeedUp();
            charContainer.scoreCtrl.ResetEnergy();
        }
    }

    public void OnEnableInputting() {
        if(!charContainer.isAi) {
            // Shows the joystick object together with all of its children.
            myJoystick.gameObject.SetActiveRecursively(true);
        }
    }

    public void OnDisableInputting() {
        if(!charContainer.isAi) {
            myJoystick.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Builds both curves in code, replacing whatever the inspector held. It depends on the config
    /// thresholds from Awake and the max speeds from Start. In the speed curve, maxForwardSpeed *
    /// 2/3 is evaluated left to right in float. For example, 30 gives 20 at
    /// maxSpeedUpWhileTurningAngle, then the curve falls to 0 at maxTurningAngle and stays there up
    /// to 180.
    /// </summary>
    private void ResetCurves() {
        // 摇杆角度到速度
        speedUpSpeedCurve = new AnimationCurve(
            new Keyframe(0, maxForwardSpeed),
            new Keyframe(maxSpeedUpAngle, maxForwardSpeed),
            new Keyframe(maxSpeedUpWhileTurningAngle, maxForwardSpeed * 2/3),
            new Keyframe(maxTurningAngle, 0),
            new Keyframe(maxTurningAngle, 0),
            new Keyframe(180, 0)
            );
        // 摇杆角度到转向角度
        Keyframe Joystick2AngularCurveKey2 = new Keyframe(10, 0);
        // A zero in-tangent and unit out-tangent at 10 degrees keep the turn rate at 0 for small
        // deflections. The curve then climbs toward maxAngularSpeed at 50 degrees and drops back
        // to 0 at maxTurningAngle. It is sampled with the absolute angle, so left and right turn
        // equally.
        Joystick2AngularCurveKey2.inTangent = 0;
        Joystick2AngularCurveKey2.outTangent = 1;
        angularSpeedCurve = new AnimationCurve(
            new Keyframe(0, 0),
            Joystick2AngularCurveKey2,
            new Keyframe(50, maxAngularSpeed),
            new Keyframe(maxTurningAngle, 0),
            new Keyframe(180, 0)
            );
    }

    /// <summary>
    /// 刷新摇杆输入数据对inputController调用
    /// </summary>
    void FixedUpdate () {
        // Order matters: the angle is computed first, the flags are derived from it, and both
        // input paths then read the angle and the flags.
        if(!charContainer.isAi) {
            CalcJoystickAngle(myJoystick.JoystickAxis);
            UpdateSpeedUpPressingAndSlowDownPressing();
            switch(inputMode) {
                case InputMode.Joystick:
                    JoystickInputting();
                    break;
                case InputMode.Gyroscope:
                    GyroscopeInputting();
                    break;
            }
        }
    }

    // 控制inputMode
    public void SetInputMode(InputMode mode) {
        // AI characters keep the default mode, because their input comes only through AiInput.
        if(!charContainer.isAi)
            inputMode = mode;
    }

    Vector3 lowPassValue = Vector3.zero;
    /// <summary>
    /// With these defaults the filter factor is (1/60)/1 ≈ 0.0167, so each call moves the value
    /// about 1.7% of the way toward the current reading.
    /// </summary>
    public float AccelerometerUpdateInterval = 1.0f / 60.0f;
    public float LowPassKernelWidthInSeconds = 1.0f;

    /*陀螺仪低通滤波器，lerp()*/
    private Vector3 GetAcceleration() {
        // Example: with a filtered y of 0 and a raw y of 0.6, one call gives about 0.01. Because
        // of this slow response, a sudden tilt steers only gradually.
        LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
        lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LowPassFilterFactor);
        return lowPassValue;
    }

    // 将摇杆上的坐标转化为数据
    float joyPositionX;
    float joyPositionY;

    private void CalcJoystickAngle(Vector2 JoystickAxis) {
        joyPositionX = JoystickAxis.x;
        joyPositionY = JoystickAxis.y; //2d joystick
        Vector2 joystickAxis = new Vector2(joyPositionX, joyPositionY);
        // Deflections shorter than 0.3 count as no input and produce the sentinel angle instead of
        // a direction.
        if(joystickAxis.magnitude < 0.3f) {
            joystickAngle = CommonContainer.Constants.JoystickNoneAngle;
        } else {
            // Subtracting 90 puts stick-up at 0. Up (0,1) gives 0, left (-1,0) gives 90, right
            // (1,0) gives -90, and down (0,-1) gives -180.
            joystickAngle = Mathf.Rad2Deg * Mathf.Atan2(joystickAxis.y, joystickAxis.x) - 90;
            // Values of -180 and below get 360 added. Atan2's range minus 90 is [-270, 90], so
            // this folds it into (-180, 180], and straight down becomes 180.
            joystickAngle = (joystickAngle > -180) ? joystickAngle : joystickAngle + 360;
        }

        // The skill controller receives the same angle, or the sentinel, on every player step.
        charContainer.skillCtrl.JoystickAngle = joystickAngle;
    }

    //若摇杆角度在正负maxSpeedUpWhileTurningAngle范围内， speedUpPressing置为true，否则为false；若摇杆角度在正负maxTurningAngle ~ 正负180范围内slowDownPressing置为true 否则为false
    private void UpdateSpeedUpPressingAndSlowDownPressing() {
        if(this.charContainer.isAi) {
            this.speedUpPressing = true;
            return;
        }
        // Inside ±maxSpeedUpWhileTurningAngle the flags switch to speed up. At ±maxTurningAngle or
        // beyond, they switch to slow down.
        if(joystickAngle >= -maxSpeedUpWhileTurningAngle
         && joystickAngle <= maxSpeedUpWhileTurningAngle) {
            speedUpPressing = true;
            slowDownPressing = false;
        } else if((joystickAngle <= -maxTurningAngle && joystickAngle >= -180)
        || (joystickAngle >= maxTurningAngle && joystickAngle <= 180)) {
            slowDownPressing = true;
            speedUpPressing = false;
        } else {
            // Angles between maxSpeedUpWhileTurningAngle and maxTurningAngle on either side clear
            // both flags.
            speedUpPressing = false;
            slowDownPressing = false;
        }
    }

    #region Methods
    #region Gyro Inputting Methods


    /// <summary>
    /// 陀螺仪输入1
    /// </summary>
    private void GyroscopeInputting() {
        // Even in gyroscope mode, the stick decides the regime. A stick pulled back brakes, a
        // stick pushed forward takes the narrow tilt mapping, and no stick input takes the wide
        // one.
        float angle = 0;
        // 179 is sampled past maxTurningAngle whenever that threshold is below 179, where both
        // curves give 0 and SetInputStatus reports SlowDown.
        if(slowDownPressing) {
            //触底减速
            angle = 179;
            
        } else if(speedUpPressing) {
            Vector3 accelerationPressing = GetAcceleration();
            float yPressing = accelerationPressing.y + compensate;
            // Tilt is clamped to ±maxYaw, so the mapping below never exceeds its upper angle.
            yPressing = yPressing > maxYaw ? maxYaw : yPressing;
            yPressing = yPressing < -maxYaw ? -maxYaw : yPressing;
            //计算角度
            if(yPressing < -minYaw) {
                // Example with minYaw 0.1, maxYaw 1, maxSpeedUpAngle 20 and
                // maxSpeedUpWhileTurningAngle 60: y = -0.55 gives 0.45/0.9 = 0.5, then 0.5*40 + 20
                // - 1 = 39, so the angle is -39, a right turn.
                angle = -((Mathf.Abs(yPressing) - minYaw) / (maxYaw - minYaw) * (maxSpeedUpWhileTurningAngle - maxSpeedUpAngle) + maxSpeedUpAngle - 1);
            } else if(yPressing > minYaw) {
                angle = (Mathf.Abs(yPressing) - minYaw) / (maxYaw - minYaw) * (maxSpeedUpWhileTurningAngle - maxSpeedUpAngle) + maxSpeedUpAngle - 1;
            } else {
                // Inside the tilt dead zone, angle 1 falls in the Moveforward band whenever
                // maxSpeedUpAngle is at least 1.
                angle = 1;
            }

        } else {
            // 减速时
            if(CurrOnGroundInputting == OnGroundInputting.SlowDown) {
                Debug.LogWarning("slowdown???");
                // The stick that braked is let go: tilt steers again from the next step.
                CurrOnGroundInputting = OnGroundInputting.None;
                // Returning skips SetInputStatus, so the speeds last sent to charCtrl stay in
                // place for this step.
                return;
            }
            // Without a stick command, tilt alone steers. The same mapping as above is used, but
            // it can reach up to maxTurningAngle - 1.
            Vector3 acceleration = GetAcceleration();
            float y = acceleration.y + compensate;
            y = y > maxYaw ? maxYaw : y;
            y = y < -maxYaw ? -maxYaw : y;
            // A level device clears the flags and both states, then returns without sending new
            // speeds.
            if(y >= -minYaw && y <= minYaw) {
                this.speedUpPressing = false;
                this.slowDownPressing = false;
                CurrOnGroundInputting = OnGroundInputting.None;
                CurrInAirInputting = InAirInputting.None;
                return;
            } else {
                if(y < -minYaw) {
                    angle = -((Mathf.Abs(y) - minYaw) / (maxYaw - minYaw) * (maxTurningAngle - maxSpeedUpAngle) + maxSpeedUpAngle - 1);
                } else if(y > minYaw) {
                    angle = (Mathf.Abs(y) - minYaw) / (maxYaw - minYaw) * (maxTurningAngle - maxSpeedUpAngle) + maxSpeedUpAngle - 1;
                }
            }
        }
        // Gyroscope input always counts as full deflection. This avoids the half turn rate and
        // gives full lean scaling.
        SetInputStatus(angle, 1);
    }

    #endregion

    #region Joystick Inputting Methods

    // 摇杆输入2
    private void JoystickInputting() {
        // The sentinel is matched within float.Epsilon. Any other angle is passed on together with
        // the real stick deflection.
        if(Mathf.Abs(joystickAngle - CommonContainer.Constants.JoystickNoneAngle) > float.Epsilon) {
            if(inputMode == InputMode.Joystick) {
                SetInputStatus(joystickAngle, myJoystick.JoystickAxis.magnitude);
            }
        } else {
            OnJoystickMoveEnd();
        }
    }

    /// <summary>
    /// Clears the flags, the skill angle and both states. SetLeanRatio with angle 0 makes the
    /// target 0, so leanRatio eases halfway toward 0 on each call.
    /// </summary>
    private void OnJoystickMoveEnd() {
        this.speedUpPressing = false;
        this.slowDownPressing = false;
        charContainer.skillCtrl.JoystickAngle = CommonContainer.Constants.JoystickNoneAngle;
        CurrOnGroundInputting = OnGroundInputting.None;
        CurrInAirInputting = InAirInputting.None;
        SetLeanRatio(0, this.charContainer.charCtrl.rigidbody.velocity.magnitude, 0, maxForwardSpeed, Mathf.Abs(0), 0, this.maxLeanAngle, 0);
    }
    #endregion

    /*input 触发 set velocity*/
    // 接收来自输入的数据，计算得到该物体前进方向
    /// <summary>
    /// 接收来自输入的数据，计算得到该物体前进方向
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="joystickMag">摇杆推出幅度</param>
    private void SetInputStatus(float angle, float joystickMag) {
        // An exact match with the sentinel, for example from AiInput, is handled as a released
        // stick.
        if(angle.Equals(CommonContainer.Constants.JoystickNoneAngle)) {
            this.OnJoystickMoveEnd();
            return;
        }

        // Bands, using thresholds 20/60/90 as an example: |angle| ≤ 20 is Moveforward, so exactly
        // 20 moves forward. 45 is Left, -70 is Right, and 120 or -120 is SlowDown.
        if(charContainer.CurrMainState == CharacterContainer.MainState.OnGround) {
            if(angle >= -maxSpeedUpAngle && angle <= maxSpeedUpAngle) {
                CurrOnGroundInputting = OnGroundInputting.Moveforward;
            } else if(angle >= maxSpeedUpAngle && angle < maxSpeedUpWhileTurningAngle) {
                CurrOnGroundInputting = OnGroundInputting.Left;
            } else if(angle >= -maxSpeedUpWhileTurningAngle && angle < -maxSpeedUpAngle) {
                CurrOnGroundInputting = OnGroundInputting.Right;
            } else if(angle >= maxSpeedUpWhileTurningAngle && angle < maxTurningAngle) {
                CurrOnGroundInputting = OnGroundInputting.Left;
            } else if(angle >= -maxTurningAngle && angle < -maxSpeedUpWhileTurningAngle) {
                CurrOnGroundInputting = OnGroundInputting.Right;
            } else {
                CurrOnGroundInputting = OnGroundInputting.SlowDown;
            } 
            
            targetAngularSpeed = angularSpeedCurve.Evaluate(Mathf.Abs(angle));
            // On the ground, a stick pushed only 0.3 to 0.6 of the way halves the turn rate.
            // Smaller deflections never reach here from the stick, because they become the
            // sentinel.
            if(joystickMag > 0.3f && joystickMag <= 0.6f) {
                targetAngularSpeed *= 0.5f;
            }
            targetMoveSpeed = speedUpSpeedCurve.Evaluate(Mathf.Abs(angle));
            charContainer.charCtrl.SetSpeed(targetMoveSpeed, targetAngularSpeed);
            // The incoming angle is written back, so gyroscope or AI angles are visible here until
            // the next player step recomputes the field from the stick.
            joystickAngle = angle;

            // Left maps to -1, Right to 1, and every other state to 0.
            int leftOrRight = 0;
            if(CurrOnGroundInputting == OnGroundInputting.Left) {
                leftOrRight = -1;
            }
            if(CurrOnGroundInputting == OnGroundInputting.Right) {
                leftOrRight = 1;
            }
            // The lean is measured from the absolute angle over a range of 0 to maxLeanAngle (90).
            SetLeanRatio(joystickMag, this.charContainer.charCtrl.rigidbody.velocity.magnitude, 0, maxForwardSpeed, Mathf.Abs(angle), 0, this.maxLeanAngle, leftOrRight);
        } else if(charContainer.CurrMainState == CharacterContainer.MainState.InAir) {
            // In the air, the same bands apply, but the turn rate is never halved for partial
            // deflection.
            if(angle >= -maxSpeedUpAngle && angle <= maxSpeedUpAngle) {
                CurrInAirInputting = InAirInputting.Moveforward;
            } else if(angle >= maxSpeedUpAngle && angle < maxSpeedUpWhileTurningAngle) {
                CurrInAirInputting = InAirInputting.Left;
            } else if(angle >= -maxSpeedUpWhileTurningAngle && angle < -maxSpeedUpAngle) {
                CurrInAirInputting = InAirInputting.Right;
            } else if(angle >= maxSpeedUpWhileTurningAngle && angle < maxTurningAngle) {
                CurrInAirInputting = InAirInputting.Left;
            } else if(angle >= -maxTurningAngle && angle < -maxSpeedUpWhileTurningAngle) {
                CurrInAirInputting = InAirInputting.Right;
            } else {
                CurrInAirInputting = InAirInputting.SlowDown;
            } 
            
            targetAngularSpeed = angularSpeedCurve.Evaluate(Mathf.Abs(angle));
            targetMoveSpeed = speedUpSpeedCurve.Evaluate(Mathf.Abs(angle));
            charContainer.charCtrl.SetSpeed(targetMoveSpeed, targetAngularSpeed);
            joystickAngle = angle;

            int leftOrRight = 0;
            if(CurrInAirInputting == InAirInputting.Left) {
                leftOrRight = -1;
            }
            if(CurrInAirInputting == InAirInputting.Right) {
                leftOrRight = 1;
            }
            SetLeanRatio(joystickMag, this.charContainer.charCtrl.rigidbody.velocity.magnitude, 0, maxForwardSpeed, Mathf.Abs(angle), 0, this.maxLeanAngle, leftOrRight);
        } else {
            // In any other main state, the angle is only classified, and no speeds or lean are
            // sent.
            if(angle >= -maxSpeedUpAngle && angle <= maxSpeedUpAngle) {
                CurrOnGroundInputting = OnGroundInputting.Moveforward;
            } else if(angle >= maxSpeedUpAngle && angle < maxSpeedUpWhileTurningAngle) {
                CurrOnGroundInputting = OnGroundInputting.Left;
            } else if(angle >= -maxSpeedUpWhileTurningAngle && angle < -maxSpeedUpAngle) {
                CurrOnGroundInputting = OnGroundInputting.Right;
            } else if(angle >= maxSpeedUpWhileTurningAngle && angle < maxTurningAngle) {
                CurrOnGroundInputting = OnGroundInputting.Left;
            } else if(angle >= -maxTurningAngle && angle < -maxSpeedUpWhileTurningAngle) {
                CurrOnGroundInputting = OnGroundInputting.Right;
            } else {
                CurrOnGroundInputting = OnGroundInputting.SlowDown;
            }
        }
    }


    /// <summary>
    /// Tilt dead zone and clamp for the accelerometer y axis: readings within ±minYaw count as
    /// level, and readings beyond ±maxYaw are cut to it.
    /// </summary>
    public float minYaw = 0.1f;
    public float maxYaw = 1f;

    private float targetAngularSpeed;

    private float targetMoveSpeed;

    public float leanRatio;
    public float targetLeanRatio;
    private float maxLeanAngle = 90f;
    /// <summary>
    /// At 0.5, each SetLeanRatio call closes half of the remaining gap to the target.
    /// </summary>
    public float leanRatioLerpT = 0.5f;
    //设置倾斜比
    public void SetLeanRatio(float joystickMagnitude, float speed, float minSpeed, float maxSpeed, float angle, float minLeanAngle, float maxLeanAngle, int leftOrRight) {
        // Example: angle 45 over 0..90 gives 0.5. Magnitude 0.5 scales it by (0.2/0.4) = 0.5,
        // giving a target of 0.25, and a leanRatio of 0 moves to 0.125. The magnitude factor is
        // clamped to [0.5, 1], so full deflection keeps the target as it is.
        targetLeanRatio = (angle - minLeanAngle) / (maxLeanAngle - minLeanAngle);
        targetLeanRatio = targetLeanRatio > 1 ? 1 : targetLeanRatio;
        targetLeanRatio *= Mathf.Clamp((joystickMagnitude - 0.3f) / (0.7f - 0.3f), 0.5f, 1);
        leanRatio = Mathf.Lerp(leanRatio, targetLeanRatio, leanRatioLerpT);
    }

    /// <summary>
    /// Re-applies the player's stick or tilt setting with the same steps Start uses, re-seeding the
    /// filter when switching to tilt.
    /// </summary>
    public void UpdateInputMode() {
        if(!charContainer.isAi) {
            if(GameData.Instance.settingData.isStick) {
                SetInputMode(InputMode.Joystick);
            } else {
                lowPassValue = Input.acceleration;
                Input.gyro.enabled = true;
                SetInputMode(InputMode.Gyroscope);
            }
        }
    }

    /// <summary>
    /// AI characters drive the same classification, speed and lean path, bypassing the stick and
    /// the speed-up flags.
    /// </summary>
    public void AiInput(float angle, float joystickMag) {
        SetInputStatus(angle, joystickMag);
    }
    #endregion
}
