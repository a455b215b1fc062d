/*
 * An in-air child state that does nothing each tick; on entry it slows the character and then
 * stops it.
 */
using MStateMachine;
using UnityEngine;

public partial class CollidingInAirState : State<InAirState>
{

}

public partial class CollidingInAirState : State<InAirState>
{

    public override void Execute(InAirState inAirState)
    {

    }

    public override void Enter(InAirState inAirState)
    {
        inAirState.charContainer.charCtrl.SlowDown();
        inAirState.charContainer.charCtrl.JustStop();
    }

    public override void Exit(InAirState inAirState)
    {
    }
}
