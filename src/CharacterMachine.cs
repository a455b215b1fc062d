/*
 * Per-rider state-machine entity holding the ski, glide and finish states. It enters skiing on the
 * global GameStart event and steps its current state on each Update. The subscription made in the
 * constructor is dropped by Release, which CharacterContainer calls when it is destroyed.
 */
using UnityEngine;
using MStateMachine;

public class CharacterMachine : BaseGameEntity {


	public  State<CharacterMachine> skiState ;
	public State<CharacterMachine> glideState ;
	public State<CharacterMachine> finishState;
	
	
	protected StateMachine<CharacterMachine> stateMachine;
	public CharacterContainer charContainer;
	public string charName;


	public CharacterMachine( int id, string charName )
			:base( id )
	{
		stateMachine = new StateMachine<CharacterMachine>();
		stateMachine.Init(this, null,null,null);

		Debug.LogWarning( charName );

		skiState = new SkiState( charName );
		glideState = new GlideState( charName );
		finishState = new FinishState();

		this.charName = charName ;
		
		// Found by the name passed in; GlideState looks its container up the same way.
		charContainer = MainSceneContainer.Instance.GetCharContainer( charName ) ;

		// Its rider lets go of this with Release when destroyed.
		GameEventManager.GameStart += GameStart ;
	}

	public void Release()
	{
		GameEventManager.GameStart -= GameStart ;
	}

	void GameStart()
	{
		stateMachine.ChangeState( skiState );
	}

	public override void Init ()
	{

	}
	
	public  StateMachine<CharacterMachine>  StateMachine{
		get {
			return stateMachine ;
		}
	}

	public override void Update () {
		stateMachine.Update();
	}
}
