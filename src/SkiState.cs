/*
 * Top skiing state under CharacterMachine. It builds its ground and air child states and starts on
 * the ground after a rotation reset. It updates the child every tick, then hands the character
 * machine to the glide state while glide-up is held and glide energy is above 0.01.
 */
using MStateMachine;
using UnityEngine;


public partial class SkiState : State<CharacterMachine>
{
    public State<SkiState> onGroundState;
    public State<SkiState> inAirState;
}
public partial class SkiState : State<CharacterMachine>
{
    protected StateMachine<SkiState> stateMachine;
    private CharacterContainer charContainer;
    public string charName;
    public SkiState(string charName)
    {
        stateMachine = new StateMachine<SkiState>();
        stateMachine.Init(this);
        onGroundState = new OnGroundState(charName);
        inAirState = new InAirState(charName);
        this.charName = charName;
        charContainer = MainSceneContainer.Instance.GetCharContainer(charName);
    }
    public StateMachine<SkiState> StateMachine
    {
        get
        {
            return stateMachine;
        }
    }
    public override void Execute(CharacterMachine player)
    {
        stateMachine.Update();
        // The glide check follows the child update, so the child still runs on the tick the glide
        // switch is made.
        if (charContainer.inputCtrl.GlideUpPressing
            && charContainer.scoreCtrl.GlideEnergy > 0.01f)
        {
            player.StateMachine.ChangeState(player.glideState);
        }
    }

    public override void Enter(CharacterMachine player)
    {
        charContainer.charCtrl.ResetCharacterRotation(0f);
        stateMachine.ChangeState(onGroundState);
    }

    public override void Exit(CharacterMachine player)
    {
        stateMachine.ChangeState(null);
    }
}
