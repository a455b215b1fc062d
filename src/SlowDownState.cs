/*
 * Ground child state for braking. Each tick it slows the character and plays a left or right
 * braking animation based on the joystick angle captured at entry. Once the braking animation ends
 * it pins the character down with gravity off, and Exit restores both. It leaves on forward or
 * turning input.
 */
using MStateMachine;
using UnityEngine;

public partial class SlowDownState : State<OnGroundState>
{

}

public partial class SlowDownState : State<OnGroundState>
{
    private InputController inputCtrl;
    private CharacterAnimController charAnimCtrl;
    private MCharacterController charCtrl;
    private float enterSlowDownAngle;

    public override void Execute(OnGroundState onGroundState)
    {
        // Unity's null check covers Execute running before Enter has cached the controller, or
        // after that controller is destroyed.
        if (!charCtrl)
        {
            return;
        }
        charCtrl.SlowDown();
        // With maxTurningAngle 30, an entry angle of 35 plays the left variant, -35 the right one,
        // and 10 neither.
        if (enterSlowDownAngle >= inputCtrl.maxTurningAngle)
        {
            charAnimCtrl.LeftSlowDown();
        }
        else if (enterSlowDownAngle <= -inputCtrl.maxTurningAngle)
        {
            charAnimCtrl.RightSlowDown();
        }
        if (!charAnimCtrl.isSlowingDown)
        {
            // Stays set for the rest of this state; only Exit undoes it.
            charCtrl.shouldPinDown = true;
            charCtrl.rigidbody.useGravity = false;
        }
        switch (inputCtrl.CurrOnGroundInputting)
        {
            case InputController.OnGroundInputting.Moveforward:
                onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
                break;
            case InputController.OnGroundInputting.Left:
                onGroundState.StateMachine.ChangeState(onGroundState.turningLeftState);
                break;
            case InputController.OnGroundInputting.Right:
                onGroundState.StateMachine.ChangeState(onGroundState.turningRightState);
                break;
        }
    }

    public override void Enter(OnGroundState onGroundState)
    {
        inputCtrl = onGroundState.charContainer.inputCtrl;
        charAnimCtrl = onGroundState.charContainer.charAnimCtrl;
        charCtrl = onGroundState.charContainer.charCtrl;
        onGroundState.charContainer.CurrChildState = CharacterContainer.ChildState.SlowDown;
        // Read once, so turning the joystick while braking does not change the animation side.
        enterSlowDownAngle = inputCtrl.joystickAngle;
    }

    public override void Exit(OnGroundState onGroundState)
    {
        if (!charCtrl)
        {
            return;
        }
        charCtrl.shouldPinDown = false;
        charCtrl.rigidbody.useGravity = true;
    }
}
