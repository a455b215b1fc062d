/*
 * Ground child state for turning left: each tick it plays the left-turn animation, turns the
 * controller, then switches to the state matching any other input.
 */
using MStateMachine;
using UnityEngine;

public partial class TurningLeftState : State<OnGroundState>
{

}

public partial class TurningLeftState : State<OnGroundState>
{

    private InputController inputCtrl;
    private CharacterAnimController charAnimCtrl;
    private MCharacterController charCtrl;
    public override void Execute(OnGroundState onGroundState)
    {
        charAnimCtrl.TurningLeft();
        charCtrl.TurningLeft();
        // Left input keeps the state turning.
        switch (inputCtrl.CurrOnGroundInputting)
        {
            case InputController.OnGroundInputting.Moveforward:
                onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
                break;
            case InputController.OnGroundInputting.SlowDown:
                onGroundState.StateMachine.ChangeState(onGroundState.slowDownState);
                break;
			// Releasing input returns to moving forward rather than to idle.
			case InputController.OnGroundInputting.None:
                    onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
				break;
			// Right input switches straight to the opposite turn.
			case InputController.OnGroundInputting.Right:
				onGroundState.StateMachine.ChangeState(onGroundState.turningRightState);
				break;
        }
    }

    public override void Enter(OnGroundState onGroundState)
    {
        // References are set only here, so Execute depends on Enter running first.
        inputCtrl = onGroundState.charContainer.inputCtrl;
        charAnimCtrl = onGroundState.charContainer.charAnimCtrl;
        charCtrl = onGroundState.charContainer.charCtrl;
        onGroundState.charContainer.CurrChildState = CharacterContainer.ChildState.TurnLeft;
    }

    public override void Exit(OnGroundState onGroundState)
    {

    }
}
