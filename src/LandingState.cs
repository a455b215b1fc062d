/*
 * Ground child state for touching down after a jump. For a human player only, Enter runs Init,
 * which picks one of three outcomes from the inner object's tilt and closes the skill cycle with
 * the Post calls. A nearly level pose eases back to rest while the landing animation plays; a
 * steep tilt snaps to rest and goes to fall-over; anything else waits for the animation. Execute
 * runs DoLanding until isLanded, letting input leave early, then snaps the rotation and moves on.
 */
using MStateMachine;
using UnityEngine;

public partial class LandingState : State<OnGroundState>
{

}

public partial class LandingState : State<OnGroundState>
{
    private InputController inputCtrl;
    private CharacterAnimController charAnimCtrl;
    private MCharacterController charCtrl;
    private SkillController skillCtrl;
    /// <summary>
    /// Rest rotation of the inner object, used both as the easing target and as the snap target.
    /// </summary>
    private Quaternion toQuat = CommonContainer.Constants.InnerObjInitialRotation;
    private bool isLanded;
    private float angleToRotate;
    private Vector3 normal;
    private Vector3 touchPoint;
    private GameObject innerObj_;
    private bool shouldAjust180;
    private float diffAngleAroundY;

    public override void Execute(OnGroundState onGroundState)
    {
        // Before isLanded, None keeps the character landing; each other listed input leaves early
        // and resets the character rotation with 0.01.
        if (!isLanded)
        {
            DoLanding(onGroundState);
            if (!shouldAjust180)
            {
                charCtrl.ResetCharacterRotation(0.01f);
            }
            switch (inputCtrl.CurrOnGroundInputting)
            {
                case InputController.OnGroundInputting.Moveforward:
                    onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
                    charCtrl.ResetCharacterRotation(0.01f);
                    break;
                case InputController.OnGroundInputting.Left:
                    onGroundState.StateMachine.ChangeState(onGroundState.turningLeftState);
                    charCtrl.ResetCharacterRotation(0.01f);
                    break;
                case InputController.OnGroundInputting.Right:
                    onGroundState.StateMachine.ChangeState(onGroundState.turningRightState);
                    charCtrl.ResetCharacterRotation(0.01f);
                    break;
                case InputController.OnGroundInputting.SlowDown:
                    onGroundState.StateMachine.ChangeState(onGroundState.slowDownState);
                    charCtrl.ResetCharacterRotation(0.01f);
                    break;
            }
        }
        else
        {
            // Once landed, the inner object is snapped to rest and any listed input leads out,
            // None included, which goes to moving forward.
            innerObj_.transform.localRotation = toQuat;
            switch (inputCtrl.CurrOnGroundInputting)
            {
                case InputController.OnGroundInputting.Moveforward:
                    onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
                    break;
                case InputController.OnGroundInputting.None:
                    onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
                    break;
                case InputController.OnGroundInputting.Left:
                    onGroundState.StateMachine.ChangeState(onGroundState.turningLeftState);
                    break;
                case InputController.OnGroundInputting.Right:
                    onGroundState.StateMachine.ChangeState(onGroundState.turningRightState);
                    break;
                case InputController.OnGroundInputting.SlowDown:
                    onGroundState.StateMachine.ChangeState(onGroundState.slowDownState);
                    break;
            }
        }
    }

    private void DoLanding(OnGroundState onGroundState)
    {
        if (shouldAjust180)
        {
            // Each tick covers about a tenth of the remaining rotation, so 30 degrees off drops
            // under 2 degrees after roughly 26 ticks.
            innerObj_.transform.localRotation
                = Quaternion.Lerp(innerObj_.transform.localRotation, toQuat, 0.1f);
            // Both conditions are needed: the animation must report done and the inner object must
            // be within 2 degrees of rest.
            if (charAnimCtrl.Landing()
                && Quaternion.Angle(innerObj_.transform.localRotation, toQuat) < 2f)
            {
                isLanded = true;
            }
        }
        else
        {
            // AI characters always take this path, since Init never runs for them.
            if (charAnimCtrl.Landing())
            {
                isLanded = true;
            }
        }
    }
    private void Init(OnGroundState onGroundState)
    {
        // Without an inner object no outcome is chosen and both flags stay false, so DoLanding
        // waits only for the animation.
        if (!innerObj_)
        {
            return;
        }
        // Decide whether should ajust the character by 180 degree
        Vector3 currEulerAngle = innerObj_.transform.localRotation.eulerAngles;
        Vector3 toEulerAngle = toQuat.eulerAngles;
        // Pitch and roll are each compared by shortest signed angle, so a local x of 355 against 0
        // counts as 5 degrees and selects this path if z is also within 10.
        if (Mathf.Abs(Mathf.DeltaAngle(currEulerAngle.x, toEulerAngle.x)) < 10f
            && Mathf.Abs(Mathf.DeltaAngle(currEulerAngle.z, toEulerAngle.z)) < 10f) //should ajust 180
        {
            isLanded = false;
            shouldAjust180 = true;
            skillCtrl.PostOnRollingSkill(true);
            skillCtrl.PostOnStuntSkill();
        }
        else
        {
            // Decide whether should fall over
            float targetAngle = Vector3.Angle(innerObj_.transform.up, onGroundState.charContainer.transform.up);
            // The tilt is the angle between the inner object's up axis and the container's up
            // axis; beyond minFallOverAngle the landing fails.
            if (targetAngle > CommonContainer.Constants.minFallOverAngle)
            {
                isLanded = false;
                shouldAjust180 = false;
                innerObj_.transform.localRotation = toQuat;
                // Only the fall-over case closes the rolling skill with false; both other outcomes
                // pass true.
                skillCtrl.PostOnRollingSkill(false);
                skillCtrl.PostOnStuntSkill();
                // The switch to fall-over is made from Enter itself, by way of Init.
                onGroundState.StateMachine.ChangeState(onGroundState.fallOverState);
            }
            else
            {
                isLanded = false;
                shouldAjust180 = false;
                skillCtrl.PostOnRollingSkill(true);
                skillCtrl.PostOnStuntSkill();
            }
        }
    }

    public override void Enter(OnGroundState onGroundState)
    {
        inputCtrl = onGroundState.charContainer.inputCtrl;
        charAnimCtrl = onGroundState.charContainer.charAnimCtrl;
        charCtrl = onGroundState.charContainer.charCtrl;
        skillCtrl = onGroundState.charContainer.skillCtrl;
        innerObj_ = charCtrl.innerObj;
        shouldAjust180 = false;
        isLanded = false;

        onGroundState.charContainer.CurrChildState = CharacterContainer.ChildState.Landing;

        if (!onGroundState.charContainer.isAi)
        {
            Init(onGroundState);
        }
    }

    public override void Exit(OnGroundState onGroundState)
    {
        // Runs on every exit, whichever path led out of landing.
        CommonContainer.Constants.CameraRotateAlongCharacter = true;
    }
}
