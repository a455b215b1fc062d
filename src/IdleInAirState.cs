/*
 * An in-air child state that levels the character and hands over to the stunt-skill state once a
 * rolling trigger appears.
 */
using MStateMachine;
using UnityEngine;

public partial class IdleInAirState : State<InAirState>
{
    
}

public partial class IdleInAirState : State<InAirState>
{
    private bool isHoriz;
    private SkillController.RollingState prevState;
    private MCharacterController charCtrl;
    private SkillController skillCtrl;
    public override void Execute(InAirState inAirState)
    {
        // Levelling stops for good once KeepHorizInAir returns true, because the short-circuit
        // skips the call while isHoriz is set.
        if (!isHoriz && charCtrl.KeepHorizInAir(1))
        {
            isHoriz = true;
        }
        // Leaves when the rolling state is DeRolling, when it differs from the one snapshotted in
        // Enter, or when CanRoll was set after Enter cleared it.
        if (skillCtrl.GetRollingState() == SkillController.RollingState.DeRolling
            || prevState != skillCtrl.GetRollingState()
            || skillCtrl.CanRoll)
        {
            inAirState.StateMachine.ChangeState(inAirState.stuntSkillingState);
        }
    }

    public override void Enter(InAirState inAirState)
    {
        charCtrl = inAirState.charContainer.charCtrl;
        skillCtrl = inAirState.charContainer.skillCtrl;
        skillCtrl.CanRoll = false;
        isHoriz = false;
        prevState = skillCtrl.GetRollingState();
    }

    public override void Exit(InAirState inAirState)
    {
        
    }
}
