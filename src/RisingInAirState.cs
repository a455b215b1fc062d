/*
 * An in-air child state whose Enter, Execute and Exit all do nothing.
 */
using MStateMachine;
using UnityEngine;

public partial class RisingInAirState : State<InAirState>
{

}

public partial class RisingInAirState : State<InAirState>
{

    public override void Execute(InAirState inAirState)
    {

    }

    public override void Enter(InAirState inAirState)
    {

    }

    public override void Exit(InAirState inAirState)
    {
    }
}
