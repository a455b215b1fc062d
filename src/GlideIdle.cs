/*
 * Straight-glide sub-state. Enter caches the glide, input and animation controllers from the
 * container. Each Execute plays the idle glide, lifts while glide-up is held, and hands over to
 * the left or right sub-state on steering input.
 */
using UnityEngine;
using MStateMachine;

public class GlideIdle : State<GlideState>
{
    GlideController glideCtrl;
    InputController inputCtrl;
    CharacterAnimController charAnimCtrl;
    public GlideIdle()
    {

    }
    public override void Execute(GlideState glideState)
    {
        charAnimCtrl.GlideIdle();
        glideCtrl.GlideIdle();

        if (inputCtrl.GlideUpPressing)
        {
            glideCtrl.GlideUp();
        }

        // Any other input value keeps the idle state.
        switch (inputCtrl.CurrOnGroundInputting)
        {
            case InputController.OnGroundInputting.Left:
                glideState.StateMachine.ChangeState(glideState.glideLeftState);
                break;
            case InputController.OnGroundInputting.Right:
                glideState.StateMachine.ChangeState(glideState.glideRightState);
                break;
        }
    }

    public override void Enter(GlideState glideState)
    {
        glideCtrl = glideState.charContainer.glideCtrl;
        inputCtrl = glideState.charContainer.inputCtrl;
        charAnimCtrl = glideState.charContainer.charAnimCtrl;
    }

    public override void Exit(GlideState glideState)
    {
    }
}
