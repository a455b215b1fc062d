/*
 * Parent state for skiing on the ground. It owns a child machine with the idle, move, turn,
 * slow-down, landing and fall-over states, starts it in idle, and updates it every tick. After
 * that update it hands SkiState to the air state when the character is not grounded. Otherwise it
 * mirrors the speed-up button into the controller. Enter picks landing when SkiState's previous
 * state was the air state, and otherwise resets rotation and moves forward.
 */
using MStateMachine;
using UnityEngine;

public partial class OnGroundState : State<SkiState>
{
    protected StateMachine<OnGroundState> stateMachine;
    protected Collision collisionInfo;
    public string charName;
    public CharacterContainer charContainer;
    // Children state of the OnGroundState class
    public State<OnGroundState> idleState = new IdleState();
    public State<OnGroundState> moveforwardState = new MoveForwardState();
    public State<OnGroundState> turningLeftState = new TurningLeftState();
    public State<OnGroundState> turningRightState = new TurningRightState();
    public State<OnGroundState> slowDownState = new SlowDownState();
    public State<OnGroundState> landingState = new LandingState();
    public State<OnGroundState> fallOverState = new FallOverState();

    public OnGroundState(string charName)
    {
        stateMachine = new StateMachine<OnGroundState>();
        stateMachine.Init(this, idleState);
        this.charName = charName;
        // The container is fetched at construction, so it must already be registered when SkiState
        // builds this state.
        charContainer = MainSceneContainer.Instance.GetCharContainer(charName);
    }
    public StateMachine<OnGroundState> StateMachine
    {
        get 
        {
            return stateMachine; 
        }
    }
    public Collision CollisionInfo
    {
        get { return collisionInfo; }
    }
    public override void Execute(SkiState player)
    {
        stateMachine.Update();
        // While the child is LandingState, losing ground contact does not leave for the air state.
        if (!(stateMachine.CurState is LandingState) && !charContainer.charCtrl.IsGrounded())
        {
            player.StateMachine.ChangeState(player.inAirState);
            // Returning skips the speed-up update for this tick.
            return;
        }
        if (charContainer.inputCtrl.SpeedUpPressing)
        {
            charContainer.charCtrl.ShouldSpeedUp = true;
        }
        else
        {
            charContainer.charCtrl.ShouldSpeedUp = false;
        }
    }

    public override void Enter(SkiState player)
    {
        charContainer.CurrMainState = CharacterContainer.MainState.OnGround;
        if (player.StateMachine.PreState == player.inAirState)
        {
            stateMachine.ChangeState(landingState);
        }
        else
        {
            charContainer.charCtrl.ResetCharacterRotation(0f);
            stateMachine.ChangeState(moveforwardState);
        }
    }

    public override void Exit(SkiState player)
    {
        stateMachine.ChangeState(null);
        // Clearing the flag here keeps it from staying set after the character leaves the ground.
        charContainer.charCtrl.ShouldSpeedUp = false;
    }

    private bool CanClimb()
    {
        // Only the first contact is read, so collisionInfo must hold at least one contact.
        Vector3 targetNormal = collisionInfo.contacts[0].normal;
        // Flipping makes the normal face against the character's forward; e.g. a normal 120
        // degrees from backward becomes 60 degrees from it.
        if (Vector3.Angle(targetNormal, -charContainer.charCtrl.transform.forward) > 90f)
        {
            targetNormal = -targetNormal;
        }
        // Climbable only when the normal lies within maxClimbGradient degrees of the character's
        // up axis.
        if (Vector3.Angle(targetNormal, charContainer.charCtrl.transform.up) > CommonContainer.Constants.maxClimbGradient)
        {
            Debug.Log("Can not climb!");
            return false;
        }
        Debug.Log("Can climb!");
        return true;
    }
}
