/*
 * Parent state for airborne skiing. It owns a child machine holding the idle and stunt-skill
 * states and updates that machine every tick. It triggers the pre-landing animation under a
 * speed-based height test, and returns SkiState to the ground state once grounded. Enter looks up
 * the container by name and marks the main state as InAir. For a human player it clears the jump
 * press and enables the skill buttons, which Exit disables again.
 */
using MStateMachine;
using UnityEngine;


public partial class InAirState : State<SkiState>
{
    protected StateMachine<InAirState> stateMachine;
    private Collision collisionInfo;
    // Children state of the InAirState class
    public IdleInAirState idleState = new IdleInAirState();
    public StuntSkillInAirState stuntSkillingState = new StuntSkillInAirState();
}


public partial class InAirState : State<SkiState>
{
    public CharacterContainer charContainer;
    public string charName;
    private Quaternion toQuat;
    private float vY;
    private float preHeight;
    public InAirState(string charName)
    {
        stateMachine = new StateMachine<InAirState>();
        stateMachine.Init(this);
        this.charName = charName;
    }

    public StateMachine<InAirState> StateMachine
    {
        get
        {
            return stateMachine;
        }
    }

    public override void Execute(SkiState player)
    {
        vY = charContainer.charCtrl.rigidbody.velocity.y;
        // For example, vY of -12 gives preHeight 2.8, so PreLanding fires when the character is
        // falling, is less than 2.8 above the ground, and the child is idleState.
        preHeight = Mathf.Abs(0.23333333f * vY);
        if (vY < 0f && preHeight > charContainer.charCtrl.heightFromGround 
            && stateMachine.CurState == idleState)
        {
            charContainer.charAnimCtrl.PreLanding();
        }
        stateMachine.Update();
        // The grounded check runs after the child update, so the child still executes on the tick
        // the character lands.
        if (charContainer.charCtrl.IsGrounded())
        {
            player.StateMachine.ChangeState(player.onGroundState);
        }
    }

    public override void Enter(SkiState player)
    {
        charContainer = MainSceneContainer.Instance.GetCharContainer(charName);
        charContainer.CurrMainState = CharacterContainer.MainState.InAir;
        if (!charContainer.isAi)
        {
            charContainer.SkillInputManager.SetJumpPressed(false);
            UIController.Instance.skillInputManager.SetSkillBtnEnable();
        }
        stateMachine.ChangeState(null);
        stateMachine.ChangeState(stuntSkillingState);
    }

    public override void Exit(SkiState player)
    {
        if (!charContainer.isAi)
        {
            UIController.Instance.skillInputManager.SetSkillBtnDisable();
        }
    }

    public void OnCollision(Collision collision)
    {
    }
}
