/*
 * Ground child state for skiing ahead: each tick it picks the forward animation from the speed
 * flags and input, moves the character forward, then switches on slow-down or turning input.
 */
using MStateMachine;
using UnityEngine;

public partial class MoveForwardState : State<OnGroundState>
{

}

public partial class MoveForwardState : State<OnGroundState>
{

    private InputController inputCtrl;
    private CharacterAnimController charAnimCtrl;
    private MCharacterController charCtrl;

    public override void Execute(OnGroundState onGroundState)
    {
        // Priority: the super-speed animation when either controller flag is set, even without
        // input; then speed-up while the button is held; otherwise the plain forward animation.
        if (charCtrl.shouldSuperSpeedUp || charCtrl.shouldBoost)
        {
            charAnimCtrl.SuperSpeedUp();
        }
        else if (inputCtrl.SpeedUpPressing)
        {
            charAnimCtrl.SpeedUp();
        }
        else
        {
            charAnimCtrl.MoveForward();
        }
        // Movement runs every tick, whichever animation was chosen.
        charCtrl.MoveForward();
        // None or Moveforward input keeps the state.
        switch (inputCtrl.CurrOnGroundInputting)
        {
            case InputController.OnGroundInputting.SlowDown:
                onGroundState.StateMachine.ChangeState(onGroundState.slowDownState);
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
        // References are set only here, so Execute depends on Enter running first.
        inputCtrl = onGroundState.charContainer.inputCtrl;
        charAnimCtrl = onGroundState.charContainer.charAnimCtrl;
        charCtrl = onGroundState.charContainer.charCtrl;
        onGroundState.charContainer.CurrChildState = CharacterContainer.ChildState.MoveForward;
    }

    public override void Exit(OnGroundState onGroundState)
    {

    }
}
