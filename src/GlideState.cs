/*
 * Top-level glide state for CharacterMachine, with a nested machine of idle, left and right
 * sub-states. Enter swaps the board for the glider, clears the main state, and raises gliding
 * flags on the camera and glide controller. Execute runs the sub-state, adds score and spends
 * energy, and drops back to skiing when needed. Exit restores the board, plays the landing and
 * resets the temporary glide score.
 */
using UnityEngine;
using MStateMachine;

public class GlideState : State< CharacterMachine > {

	protected StateMachine<GlideState> stateMachine;
	public CharacterContainer charContainer;
	public string charName;

    // sub state
    public State<GlideState> glideIdleState = new GlideIdle();
    public State<GlideState> glideLeftState = new GlideLeft();
    public State<GlideState> glideRightState = new GlideRight();
    MCharacterController charCtrl;
    InputController inputCtrl;
    ScoreManager scoreCtrl;

	public GlideState( string charName )
	{
		stateMachine = new StateMachine<GlideState>();

		stateMachine.Init( this, null, null, null );

		this.charName = charName ;

		charContainer = MainSceneContainer.Instance.GetCharContainer( charName ) ;
	}
	
	public  StateMachine<GlideState>  StateMachine{
		get {
			return stateMachine ;
		}
	}

	public override void Execute (CharacterMachine player)
	{
        stateMachine.Update();

        scoreCtrl.KeepAddingGlideScore();

        if (inputCtrl.GlideUpPressing)
            scoreCtrl.UsingGlideEnergy();

        // A finished rider stays gliding. Otherwise skiing resumes when energy runs out, or when
        // glide-up is released less than 1 unit above ground.
        if (charContainer.IsFinished)
        {
        }
        else
        {
            if (!scoreCtrl.HasGlideEnergy()
                || (!inputCtrl.GlideUpPressing
                    && charCtrl.heightFromGround < 1))
            {
                player.StateMachine.ChangeState(player.skiState);
            }
        }
	}

	public override void Enter (CharacterMachine player)
	{
        // These are cached here because Execute and CancelGlide use them, so Enter must run before
        // either.
        charCtrl = charContainer.charCtrl;
        inputCtrl = charContainer.inputCtrl;
        scoreCtrl = charContainer.scoreCtrl;

        charContainer.glideCtrl.ShowGlider();
        charContainer.glideCtrl.HideBoard();
        // None makes PlayAudioByState stop the ground sound.
        charContainer.CurrMainState = CharacterContainer.MainState.None;

        stateMachine.ChangeState(glideIdleState);

        MainSceneContainer.Instance.cameraCtrl.IsGliding = true ;

        charContainer.glideCtrl.IsGliding = true ;
	}

	public override void Exit (CharacterMachine player)
	{
        CancelGlide();

        MainSceneContainer.Instance.cameraCtrl.IsGliding = false;

        charContainer.glideCtrl.IsGliding = false;
	}
    private void CancelGlide()
    {
        Debug.LogWarning(charContainer);
        charContainer.glideCtrl.ShowBoard();
        charContainer.glideCtrl.HideGlider();
        charContainer.charAnimCtrl.GlideLanding();
        scoreCtrl.ResetTempGlideScore();
    }
}
