/*
 * Glide child state for a left turn: each tick it turns left through GlideController, adds a climb
 * while glide-up is held, and switches to the right-turn or idle glide state depending on input.
 */
using MStateMachine;

public class GlideLeft : State<GlideState>
{
    private GlideController glideCtrl;
    private InputController inputCtrl;
    private CharacterAnimController charAnimCtrl;

    public override void Execute(GlideState glideState)
    {
        glideCtrl.GlideLeft();
        if (inputCtrl.GlideUpPressing)
        {
            // GlideUp runs after GlideLeft, so while climbing it replaces the turn's target
            // velocity and sets the status to Up.
            glideCtrl.GlideUp();
        }
        switch (inputCtrl.CurrOnGroundInputting)
        {
            case InputController.OnGroundInputting.Right:
                glideState.StateMachine.ChangeState(glideState.glideRightState);
                break;
            case InputController.OnGroundInputting.None:
                glideState.StateMachine.ChangeState(glideState.glideIdleState);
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
