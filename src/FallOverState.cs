/*
 * Ground child state that holds the character in a fall-over. Every tick it slows the character
 * and plays the fall-over animation. Only after FallOver() reports true does it read the input and
 * leave for moving forward or turning. The controller references are cached in Enter, so Enter
 * must run before Execute.
 */
using MStateMachine;
using UnityEngine;

public partial class FallOverState : State<OnGroundState>
{

}

public partial class FallOverState : State<OnGroundState>
{
    private InputController inputCtrl;
    private CharacterAnimController charAnimCtrl;
    private MCharacterController charCtrl;

    public override void Execute(OnGroundState onGroundState)
    {
        charCtrl.SlowDown();
        if (charAnimCtrl.FallOver())
        {
            // With None, or any input not listed such as SlowDown, the state stays in fall-over
            // and keeps slowing down every tick.
            switch (inputCtrl.CurrOnGroundInputting)
            {
                case InputController.OnGroundInputting.Moveforward:
                    onGroundState.StateMachine.ChangeState(onGroundState.moveforwardState);
                    break;
                case InputController.OnGroundInputting.None:
                    break;
                case InputController.OnGroundInputting.Left:
                    onGroundState.StateMachine.ChangeState(onGroundState.turningLeftState);
                    break;
                case InputController.OnGroundInputting.Right:
                    onGroundState.StateMachine.ChangeState(onGroundState.turningRightState);
                    break;
            }
        }
    }

    public override void Enter(OnGroundState onGroundState)
    {
        inputCtrl = onGroundState.charContainer.inputCtrl;
        charAnimCtrl = onGroundState.charContainer.charAnimCtrl;
        charCtrl = onGroundState.charContainer.charCtrl;
        onGroundState.charContainer.CurrChildState = CharacterContainer.ChildState.FallOver;
    }

    public override void Exit(OnGroundState onGroundState)
    {
    }
}
