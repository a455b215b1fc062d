/*
 * Assembles one rider, player or AI, and owns its per-rider controllers. Awake picks the Character
 * and Board, builds both models, nests them under the RollContainer and the board bone, sets their
 * layers, and creates the ScoreManager and CharacterMachine. Opening events play the start pose,
 * and Init puts the rider back on the start point and resets every controller. TriggerLevelFinish
 * reports the result once and enters the finish state, and each change of main or child state
 * replays the matching sound for the player.
 */
using UnityEngine;
using System.Collections;
using System;

public class CharacterContainer : MonoBehaviour {

	// component scripts
	public MCharacterController charCtrl;
	public GlideController glideCtrl ;
	public InputController inputCtrl ;
	public CharacterAnimController charAnimCtrl ; 

	public SkillController skillCtrl ;
	public SkillInputManager  SkillInputManager ;

	public ScoreManager scoreCtrl ;
	public CharacterMachine charMachine ;
	public CharEffectsCtrl charEffectCtrl ;

	public PlayerNavi playerNavi;
	public AINavigation aiNavi;

	GameObject charObj ;
	public GameObject boardObj;

	public Transform boardHead, boardMid, boardTail;
	public Transform leftHand, rightHand ;

	public enum MainState {
		InAir,OnGround,Finish, None
	}
	
	
	public enum ChildState {
		StuntSkill,Idle,MoveForward,SpeedUp,TurnLeft,TurnRight
		
		,SlowDown,Landing,FallOver
	}
	
	// whether character is ai or player
	public bool IsFinished = false ;
	public bool isAi = false ;

	public Character character ;
	public Board board ;

	MainState currMainState ;
	ChildState currChildState ;
	
	/// <summary>
	/// AIManager sets these in rank mode from the 1-based level config minus one. Awake falls back
	/// to 0 when they are still -1.
	/// </summary>
	public float aiSpeed = -1;
	public int aiCharId = -1;
	public int aiBoardId = -1 ;

	public bool prepareJiquan = true ;


	void Awake()
	{
		if ( isAi )
		{
			aiNavi = GetComponent<AINavigation>() ;

			if ( aiCharId == -1 )
			{
				Debug.LogWarning( "aiCharId!!!" );
				aiCharId = 0;
			}

			// This indexes the list by position, so aiCharId is a list index rather than a
			// Character Id.
			character = GameData.Instance.playerData.characters[ aiCharId ];

			if ( aiBoardId == -1 )
			{
				aiBoardId = 0 ;
			}

			board = GameData.Instance.playerData.boards[ aiBoardId ] ;
		}
		else
		{
			playerNavi = GetComponent<PlayerNavi>() ;

			character = CommonContainer.Scene.SelectedCharacter ;

			// These are the fallbacks when nothing was selected: the third character and the
			// second-to-last board.
			if ( character == null ) character 
				= GameData.Instance.playerData.characters[ 2 ];


			board = CommonContainer.Scene.SelectedBoard ;

			if ( board == null ) 
				board = GameData.Instance.playerData.boards[ 
					GameData.Instance.playerData.boards.Count
					- 2 ] ;
		}

		charObj = character.ConstructGameObject () ;
		charObj.name = character.Name ;

		boardObj = board.ConstructGameObject () ;
		boardObj.name = board.Name ;

		// Components are added by type name, then fetched back to wire their container references.
		charObj.AddComponent( "CharacterAnimController" );
		charObj.AddComponent( "SkillController" );

		charAnimCtrl = charObj.GetComponent<CharacterAnimController>();
		skillCtrl = charObj.GetComponent<SkillController>();
		skillCtrl.charContainer = this ;

		charAnimCtrl.charCtnr = this ;


		GameObject rollerContainer = transform.FindChild("RollContainer").gameObject;

		// Init reapplies these same constants, so a reset rider matches a freshly built one.
		rollerContainer.transform.localRotation = CommonContainer.Constants.InnerObjInitialRotation;
		rollerContainer.transform.localPosition = CommonContainer.Constants.InnerObjInitialPosition;


		charCtrl.innerObj = rollerContainer ;

		charObj.transform.parent = rollerContainer.transform;


		charObj.transform.localPosition = CommonContainer.Constants.RealModelInitialPosition ;
		charObj.transform.localRotation = CommonContainer.Constants.RealModelInitialRotation ;

		boardObj.animation.RemoveClip( "board-show" );

		// BoardContainer holds the capsule collider; moving it under the board model makes the
		// collider follow the board's pose.
		Transform capsuleColliderGo = transform.Find( "BoardContainer" );
		capsuleColliderGo.parent = boardObj.transform ;
		capsuleColliderGo.transform.localPosition = new Vector3( 0, 0, 0 );
		capsuleColliderGo.transform.localRotation = Quaternion.identity ;

		capsuleColliderGo.GetComponent< CapsuleCollider >().center = new Vector3( 0, 0.14f, 0 );
		capsuleColliderGo.GetComponent< CapsuleCollider >().height = 1.7f ;

		// initializing model

		GameObject boardBone = charObj.transform.Find(
					   CommonContainer.Constants.BoardPath).gameObject;

		// The board model takes the board bone's parent and local pose, turned 90° about y, and
		// the bone itself is destroyed further down.
		boardObj.transform.parent = boardBone.transform.parent ;
		boardObj.transform.localPosition = boardBone.transform.localPosition;
		boardObj.transform.localRotation = boardBone.transform.localRotation;

		boardObj.transform.Rotate( 0, 90, 0 );

		// The head and tail markers sit 0.75 forward and back along the board's local z; the
		// middle marker keeps its world position.
		boardHead.parent = boardObj.transform ;
		boardHead.transform.SetLocalPositionZ( 0.75f ) ;
		boardMid.parent = boardObj.transform ;
		boardTail.parent = boardObj.transform ;
		boardTail.transform.SetLocalPositionZ( -0.75f ) ;


		// Only the player's hand markers are attached to the model's hand bones and zeroed there.
		if ( ! isAi )
		{
			leftHand.parent = charObj.transform.Find( "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand" );
			rightHand.parent = charObj.transform.Find( "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand" );
			
			leftHand.localPosition = Vector3.zero;
			leftHand.localRotation = Quaternion.identity;
			rightHand.localPosition = Vector3.zero;
			rightHand.localRotation = Quaternion.identity ;
		}

		Destroy( boardBone );
		
		CommonContainer.Functions.SetLayerRecursively ( charObj , isAi ?
		                                               LayerMask.NameToLayer("AI") :
		                                               LayerMask.NameToLayer("Player") ) ;
		
		CommonContainer.Functions.SetLayerRecursively ( boardObj , isAi ?
		                                               LayerMask.NameToLayer("AI") :
		                                               LayerMask.NameToLayer("Player") );

		scoreCtrl = new ScoreManager();

		if ( ! glideCtrl )
			glideCtrl = GetComponent< GlideController>();

		// The machine id is 1 for the player and 5 for each AI. Its constructor finds this
		// container again by GameObject name.
		charMachine = !isAi ? new CharacterMachine( 1, this.gameObject.name)
										: new CharacterMachine( 5, this.gameObject.name ) ;

	}
	
	public MainState CurrMainState{
		get{
			return currMainState;
		}
		// Every assignment, even of the same value, replays the state sound.
		set{
			currMainState = value;
			PlayAudioByState();

		}
	}
	
	public ChildState CurrChildState{
		get {
			return currChildState;
		}
		set {
			currChildState = value;
			PlayAudioByState();
		}
	}

	void OnEnable()
	{
		// These handlers are subscribed only while the component is enabled; OnDisable removes
		// exactly these two.
		GameEventManager.GameOpenningStart  += GameOpenningStart;
		GameEventManager.GameOpenningOver += GameOpenningOver;
	}

	void OnDisable()
	{
		GameEventManager.GameOpenningStart  -= GameOpenningStart;
		GameEventManager.GameOpenningOver -= GameOpenningOver;
	}

	void OnDestroy()
	{
		// The machine is no component: it goes with its rider, e.g. when the race scene is left.
		charMachine.Release();
	}

	void GameOpenningStart()
	{
		// A random delay of 0 to 1.5 s keeps riders from striking their start pose in step.
		StartCoroutine( DoPrepareAnim( UnityEngine.Random.Range( 0f, 1.5f ) ) );
	}

	IEnumerator DoPrepareAnim( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );

		// prepareJiquan picks between the two pose animations; it defaults to true.
		if ( prepareJiquan )
			charAnimCtrl.PrepareJiquan();
		else
			charAnimCtrl.PrepareBaishou();
	}

	void GameOpenningOver()
	{
		charAnimCtrl.MoveForwardAfterPrepare();

		if ( charEffectCtrl )
		    charEffectCtrl.Init();
	}

	public void Init()
	{


		transform.position = MainSceneContainer.Instance.racetrackManager.startPoint.position;
		transform.rotation = MainSceneContainer.Instance.racetrackManager.startPoint.rotation;
		
		GameObject rollerContainer = transform.FindChild("RollContainer").gameObject;
		rollerContainer.transform.localRotation = CommonContainer.Constants.InnerObjInitialRotation;
		rollerContainer.transform.localPosition = CommonContainer.Constants.InnerObjInitialPosition;
		
		charObj.transform.localPosition = CommonContainer.Constants.RealModelInitialPosition ;
		charObj.transform.localRotation = CommonContainer.Constants.RealModelInitialRotation ;
		
		rigidbody.velocity = Vector3.zero ; 
		
        scoreCtrl.Init();
		charMachine.StateMachine.ChangeState( null ) ;

		charCtrl.Init();
		
		if ( charEffectCtrl )
		charEffectCtrl.Init();
		
		charAnimCtrl.Init();
		
		
		IsFinished = false;
		
		// The navigator reset comes last, after the rider is placed on the start point, because
		// AINavigation.Init aims from the current position.
		if ( isAi )
		{
			aiNavi.Init();
		}
		else
		{
			playerNavi.Init();
		}
	}
	
	public void TriggerLevelFinish()
	{
		// This guard means a second trigger neither reports the finish twice nor re-enters the
		// finish state.
		if ( IsFinished ) return ;

		IsFinished = true ;

		if ( ! isAi )
		{
			playerNavi.isFinished = true ;
			// The level-finished event waits for the end of the frame, after CharFinish and the
			// state change below have run.
			StartCoroutine( DelayLevelFinish() );
			MainSceneContainer.Instance.CharFinish( true );
		}
		else
		{
			aiNavi.isFinished = true ;
			MainSceneContainer.Instance.CharFinish( false );
		}

		charMachine.StateMachine.ChangeState( charMachine.finishState );
	}
	
	IEnumerator DelayLevelFinish()
	{
		yield return new WaitForEndOfFrame();
		GameEventManager.TriggerLevelFinished();
	}
	 
	// used to play character' sound
	public void PlayAudioByState()
	{
		// Sound follows only the player. The finished, None (set while gliding) and in-air states
		// all stop the ground sound.
		if ( isAi ) return ;

		if ( IsFinished ) 
		{
			AudioManager.Instance.StopOnGround() ;
			return;
		}

		if ( currMainState == MainState.None )
		{
			AudioManager.Instance.StopOnGround();
			return ;
		}

		if ( currMainState == MainState.InAir )
		{
			AudioManager.Instance.StopOnGround();
			return ;
		}

		// Idle and StuntSkill have no case and leave the current sound as it is.
		switch ( currChildState )
		{
			case ChildState.MoveForward:
			case ChildState.SpeedUp:
			case ChildState.TurnLeft:
			case ChildState.TurnRight:

				// The priority is super speed-up, then boost, then plain movement. Each special
				// sound restarts only once its duration has passed since it last began.
				if ( charCtrl.shouldSuperSpeedUp
				    && Time.time - prevSuperSpeedUpTime
				    		> charCtrl.prevSuperSpeedUpDuration )
				{
					prevSuperSpeedUpTime = Time.time ;
					AudioManager.Instance.PlaySuperSpeedUp( charCtrl.superSpeedUpDuration ) ;
				}
				else if ( charCtrl.shouldBoost && Time.time - prevBoostTime > Booster.boostDuration )
				{
					prevBoostTime = Time.time ;
					AudioManager.Instance.PlayBoost() ;
				}
				else
				{
					AudioManager.Instance.PlayMoveforward() ;
				}
				break;
			case ChildState.FallOver :
				AudioManager.Instance.PlayFalldown() ;
				break;
			case ChildState.Landing :
				AudioManager.Instance.PlayLanding() ;
				break;
			case ChildState.SlowDown :
				AudioManager.Instance.PlaySlowdown() ;
				break;
		}

	}

	// for boost, speed up
	float prevBoostTime = -1 * float.MaxValue;
	float prevSuperSpeedUpTime = -1 * float.MaxValue;
	
}
