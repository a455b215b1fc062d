/*
 * Ground child state that keeps the character idle each tick and leaves on forward, slow-down or
 * turning input; OnGroundState starts its child machine in this state.
 */
using MStateMachine;
using UnityEngine;

public partial class IdleState : State<OnGroundState>
{

}

public partial class IdleState : State<OnGroundState>
{
    private MCharacterController charCtrl;
    public override void Execute(OnGroundState onGroundState)
    {
        charCtrl.Idle();
        // With None, or any input not listed, the character stays idle.
        switch (onGroundState.charContainer.inputCtrl.CurrOnGroundInputting)
        {
            case InputController.OnGroundInputting.Moveforward:
                onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
                break;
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
        // charCtrl is set only here, so Execute relies on Enter having run first.
        charCtrl = onGroundState.charContainer.charCtrl;
        onGroundState.charContainer.CurrChildState = CharacterContainer.ChildState.Idle;
    }

    public override void Exit(OnGroundState onGroundState)
    {
    }
}
