/*
 * In-air child state that arms the stunt and rolling skills. Enter opens the skill cycle with the
 * Pre calls, and LandingState closes it with the Post calls. Execute waits for a rolling trigger,
 * then runs both skill updates each tick while keeping the character level.
 */
using MStateMachine;
using UnityEngine;

public partial class StuntSkillInAirState : State<InAirState>
{
    
}

public partial class StuntSkillInAirState : State<InAirState>
{
    private bool canDoSkill;
    private SkillController.RollingState prevState;
    private MCharacterController charCtrl;
    private SkillController skillCtrl;
    public override void Execute(InAirState inAirState)
    {
        if (canDoSkill)
        {
            // While skills are active, KeepHorizInAir is called twice per tick.
            charCtrl.KeepHorizInAir(1);
            skillCtrl.OnStuntSkill();
            skillCtrl.OnRollingSkill();
        }
        else
        {
            // Same trigger as IdleInAirState: DeRolling, a rolling state changed since Enter, or
            // CanRoll set after Enter cleared it; once set, canDoSkill stays true until the next
            // Enter.
            if (skillCtrl.GetRollingState() == SkillController.RollingState.DeRolling
                || prevState != skillCtrl.GetRollingState()
                || skillCtrl.CanRoll)
            {
                canDoSkill = true;
            }
        }
        charCtrl.KeepHorizInAir(1);
    }

    public override void Enter(InAirState inAirState)
    {
        charCtrl = inAirState.charContainer.charCtrl;
        skillCtrl = inAirState.charContainer.skillCtrl;
        inAirState.charContainer.CurrChildState = CharacterContainer.ChildState.StuntSkill;
        canDoSkill = false;
        skillCtrl.CanRoll = false;
        prevState = skillCtrl.GetRollingState();
        inAirState.charContainer.charAnimCtrl.IdleInAir();
        skillCtrl.PreOnStuntSkill();
        skillCtrl.PreOnRollingSkill();
    }

    public override void Exit(InAirState inAirState)
    {
    }
}
