/*
 * Glide child state for a right turn: each tick it turns right through GlideController, adds a
 * climb while glide-up is held, and switches to the left-turn or idle glide state depending on
 * input.
 */
using MStateMachine;

public class GlideRight : State<GlideState>
{
    private GlideController glideCtrl;
    private InputController inputCtrl;
    private CharacterAnimController charAnimCtrl;

    public override void Execute(GlideState glideState)
    {
        glideCtrl.GlideRight();
        if (inputCtrl.GlideUpPressing)
        {
            // GlideUp runs after GlideRight, so while climbing it replaces the turn's target
            // velocity and sets the status to Up.
            glideCtrl.GlideUp();
        }
        switch (inputCtrl.CurrOnGroundInputting)
        {
            case InputController.OnGroundInputting.Left:
                glideState.StateMachine.ChangeState(glideState.glideLeftState);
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
