/*
 * An in-air child state that calls AjustPosture each tick while the character is closer to the
 * ground than minAjustPostureHeight; its Enter and Exit do nothing.
 */
using MStateMachine;
using UnityEngine;

public partial class DropingInAirState : State<InAirState>
{

}

public partial class DropingInAirState : State<InAirState>
{

    public override void Execute(InAirState inAirState)
    {
        if (inAirState.charContainer.charCtrl.HeightFromGround < CommonContainer.Constants.minAjustPostureHeight)
        {
            inAirState.charContainer.charCtrl.AjustPosture();
        }
    }

    public override void Enter(InAirState inAirState)
    {
    }

    public override void Exit(InAirState inAirState)
    {
    }
}
