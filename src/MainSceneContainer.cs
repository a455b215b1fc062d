/*
 * Per-scene hub for a race level. It settles which level is played, maps each character
 * GameObject's name to its CharacterContainer for lookups, and tracks race time, finish order and
 * the player's rank. It is a singleton that is found or created lazily. Static game events drive
 * it: opening-over starts the clock and fires game start, and level-finished stops the clock,
 * stores the player's score and runs the clearing system. Escape closes popups or pauses.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSceneContainer : MonoBehaviour{
	public int defaultLevelId=1;
	public int AiNum = 3;
	
	//record the result
	public float LevelScore;
	public float LevelTimeUsed;
	public int PlayerRank=0;
	public int PlayerFlagNum;
	
	public string[] playerNames;

	Dictionary<string, CharacterContainer> name2CharContainerMap;
	public MainCameraController cameraCtrl;
	public PopupManager popupManager;
	public RaceTrackManager racetrackManager;
	
	public ClearingSystem clearingSystem;
	
	public GameCoinManager gameCoinManager;
	UIController uiCtrl;
	
	public GameObject[] chars;
	
	public AIManager aiManager;

	public bool isFirstEnterLevel;
	//for game finished statistic
	
	#region Thread

	int finishedCharNum=0;
	public bool isGameFinished = false;
	bool isGaming = false;
	float updateGameTimeInterval = 1.0f;
	float openningTime = 0.0f;
	#endregion
	
	bool canBackPause=true;
	
	// Game Level Info
	public ConfigManager.LevelConfig.LevelInfo levelInfo;

	#region Singleton
	private static MainSceneContainer _instance;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static MainSceneContainer Instance {
		get {
			// If no instance is known yet, it searches the scene; as a last resort it creates a
			// new GameObject with this component, whose inspector references then start
			// unassigned.
			if (!_instance) {
				_instance = FindObjectOfType(typeof (MainSceneContainer)) as MainSceneContainer;
				if (!_instance) {
					GameObject obj = new GameObject();
					obj.name = "MainSceneContainer";
					_instance = obj.AddComponent(typeof (MainSceneContainer)) as MainSceneContainer;
				}
			}
			return _instance;
		}
	}
	#endregion
	
	
	#region Event Handler
	
	/// <summary>
	/// Handlers subscribed here are removed with the same delegates in OnDisable, so a disabled
	/// container stops receiving the static events.
	/// </summary>
	void OnEnable( ){
		GameEventManager.GameOpenningStart += GameOpenningStart;
		GameEventManager.GameOpenningOver += GameOpenningOver;
		
		GameEventManager.LevelFinished 	+= LevelFinished;
		
		CommonContainer.Constants.CameraRotateAlongCharacter = true;
	}
	
	void OnDisable(){
		GameEventManager.GameOpenningStart  -= GameOpenningStart;
		GameEventManager.GameOpenningOver   -= GameOpenningOver;
		
		GameEventManager.LevelFinished   -= LevelFinished;
	}

	#endregion
	
	void Awake(){
		// Keeps only the first instance: a duplicate destroys its own GameObject at once and skips
		// the rest of Awake.
		if (_instance != null && _instance != this){
			DestroyImmediate(gameObject);
			return;
		}
		_instance = this;
		
		// This overwrites any value set in the inspector.
		playerNames = new string[] { "Player", "AiPlayer0", "AiPlayer1", "AiPlayer2" };
        // When no level was selected beforehand, the loaded scene name picks a level id; any
        // unrecognised scene gets level 6.
        if (CommonContainer.Scene.SelectedLevel == null)
        {
            var levelName = Application.loadedLevelName;
            if (levelName == "GameScene_USA")
            {
                CommonContainer.Scene.SelectedLevel = ConfigManager.levelConfig.GetLevelInfo(1);
            }
            else if (levelName == "GameScene_Switzerland")
            {
                CommonContainer.Scene.SelectedLevel = ConfigManager.levelConfig.GetLevelInfo(2);
            }
            else if (levelName == "GameScene_Russia")
            {
                CommonContainer.Scene.SelectedLevel = ConfigManager.levelConfig.GetLevelInfo(8);
            }
            else if (levelName == "GameScene_Britain")
            {
                CommonContainer.Scene.SelectedLevel = ConfigManager.levelConfig.GetLevelInfo(9);
            }
            else if (levelName == "GameScene_Japan")
            {
                CommonContainer.Scene.SelectedLevel = ConfigManager.levelConfig.GetLevelInfo(10);
            }
			else{
                CommonContainer.Scene.SelectedLevel = ConfigManager.levelConfig.GetLevelInfo(6);
			}
        }
		levelInfo = CommonContainer.Scene.SelectedLevel ;
		// The map is built in Awake so it exists when other scripts' Start methods call
		// GetCharContainer.
		InitCharMap();
		uiCtrl = UIController.Instance;
        aiManager.Init();
	
		
		Platform.FlurryLog_EnterLevel( levelInfo.level_id );
		
		// The first visit is recorded and saved at once, so isFirstEnterLevel is true only on the
		// first ever entry to this level.
		if( !GameData.Instance.playerData.IsLevelEntered( levelInfo.level_id ) ){
			isFirstEnterLevel = true;
			GameData.Instance.playerData.SetLevelEntered( levelInfo.level_id );
			GameData.Instance.playerData.Save( PlayerData.prefsKey );
			
			Platform.FlurryLog_FirstEnterLevel( levelInfo.level_id );
		}
	}
	
	/// <summary>
	/// Fires the opening-start event. The tutorial runs only on level 1 while the in-game tutorial
	/// is unfinished, and then both the pause button and the Escape pause are disabled.
	/// </summary>
	void Start(){
		GameEventManager.TriggerGameOpenningStart();
		
		if( !gameCoinManager ){
			gameCoinManager = GameCoinManager.Instance;
		}
		
		//-------------------Play In-Game Tutorial-----------------
		
		if( levelInfo.level_id==1
			&& !GameData.Instance.settingData.isInGameTutorialOver ){
			clearingSystem.ShouldClearTutorial = true;
			uiCtrl.CanShowPauseBtn = false;
			canBackPause = false;
			InitGuide();
		}
		else{

			clearingSystem.ShouldClearTutorial = false;
			uiCtrl.CanShowPauseBtn = true;
			canBackPause = true;	

		}

	}
	
	/// <summary>
	/// Marks the tutorial as over and saves that before anything is spawned, so it is shown once
	/// even if the player leaves midway. It then instantiates the guide prefabs from Resources; the
	/// UI guide is parented under UIController at unit scale and starts inactive.
	/// </summary>
	void InitGuide(){
		
		GameData.Instance.settingData.isInGameTutorialOver = true;
		GameData.Instance.settingData.Save( SettingData.prefsKey );

		GameObject flagPrefabObj = Instantiate( Resources.Load("Guide/Flags") ) as GameObject;
		GameObject gliderPrefabObj = Instantiate( Resources.Load("Guide/GliderTrigger") ) as GameObject;
		GameObject uiGuideObj = Instantiate( Resources.Load("Guide/UIGuides") ) as GameObject;	
		uiGuideObj.name = "UIGuides";
		if( uiGuideObj ){
			uiGuideObj.transform.parent = uiCtrl.transform;
			uiGuideObj.transform.localPosition = new Vector3(0,30.0f,0);
			uiGuideObj.transform.localScale = Vector3.one;
			uiGuideObj.transform.localRotation = Quaternion.identity;
			uiGuideObj.SetActiveRecursively( false );
		}
		
		GameObject guide3 = Instantiate( Resources.Load("Guide/zGuide_3" )as GameObject ) as GameObject;
		GameObject guide4 = Instantiate( Resources.Load("Guide/zGuide_4" )as GameObject ) as GameObject;
		GameObject guide5 = Instantiate( Resources.Load("Guide/zGuide_5" )as GameObject ) as GameObject;
		GameObject guide6 = Instantiate( Resources.Load("Guide/zGuide_6" )as GameObject ) as GameObject;
		GameObject guide7 = Instantiate( Resources.Load("Guide/zGuide_7" )as GameObject ) as GameObject;
		
		GameObject guide8 = Instantiate( Resources.Load("Guide/zGuide_8" )as GameObject ) as GameObject;
		
	}
	
	/// <summary>
	/// Resets finish counting, rank and the finished flag for a new race.
	/// </summary>
	public void Init(){
		finishedCharNum = 0;
		PlayerRank = 0;
		isGameFinished = false;
	}

	/// <summary>
	/// Restores time scale 1 first, because pausing sets it to 0. It then clears the player's state
	/// machine before switching back to the game scene.
	/// </summary>
	public void Retry(){
		Time.timeScale = 1.0f;
		GetCharContainer( "Player" ).charMachine.StateMachine.ChangeState( null );
		SceneManager.SwitchToGame();
	}
	
	/// <summary>
	/// Keys are GameObject names, so chars must have unique names; Dictionary.Add throws on a
	/// duplicate. Odd indexes (1, 3) get prepareJiquan true and even indexes (0, 2) get false.
	/// </summary>
	void InitCharMap(){

		name2CharContainerMap = new Dictionary<string, CharacterContainer>();
		for( int i=0;i<chars.Length; i++ ){
			CharacterContainer charContainer = chars[i].GetComponent<CharacterContainer>();
			name2CharContainerMap.Add( chars[i].name, charContainer );
			
			//odd index prepare jiquan
			charContainer.prepareJiquan =  ( i % 2 == 0 )? false:true;
		}
	}
	
	
	#region GetObjects
	
	/// <summary>
	/// Returns null for an unknown name, or when called before the map is built.
	/// </summary>
	public CharacterContainer GetCharContainer( string charName ){
		if( (name2CharContainerMap!=null) && (name2CharContainerMap.ContainsKey( charName )) ){
			return name2CharContainerMap[charName];
		}
		return null;
	}
	
	
	#endregion
	
	#region Some Button Event Handler
	
	public void GamePause(){
		// Time scale 0 also freezes Time.time and the repeating timer update, so paused time does
		// not count toward LevelTimeUsed.
		Time.timeScale = 0.0f;
		popupManager.PopupPause();
	}
	
	void UpdateGameTime(){
		if( isGaming ){
			// Elapsed scaled time since the opening ended, shown rounded to whole seconds: for
			// example, 12.6 s displays as 13.
			LevelTimeUsed = Time.time-openningTime;
			uiCtrl.SetTiming( Mathf.RoundToInt(LevelTimeUsed ) );
		}	
	}
	
	void Update() { 
		if( isGaming ){
			// While racing, forces a garbage collection on every 30th frame, about once a second
			// at 30 fps.
			if( Time.frameCount % 30 == 0)
			System.GC.Collect(); 
		}
		
		if (Input.GetKeyDown (KeyCode.Escape)){
			
			// Escape does nothing while a clearing popup is open. Otherwise, during the race it
			// closes the top popup, and it pauses only when there was no popup to close and
			// pausing is allowed.
			if( popupManager.Contains( popupManager.clearingPopup )
				||popupManager.Contains( popupManager.clearingTutorialPopup ) ){
				return;	
			}
			if( isGaming){
				if( !popupManager.CloseTopPopup() 
					&& canBackPause ){
					GamePause();
				}
			}
			
		}
	}
	#endregion
	
    public void CharFinish(bool isPlayer)
    {
        // Each call counts one more finished character. The player's rank is the count when the
        // player finishes; for example, finishing after two AIs gives rank 3.
        finishedCharNum++;

        if( isPlayer )
        {
            PlayerRank = finishedCharNum;
        }
    }
	

	void LevelFinished(){
		
		AudioManager.Instance.PlayGameFinishedMusic();
		isGameFinished = true;
		// One last update before isGaming is cleared makes LevelTimeUsed hold the final time.
		// After that the repeating invoke still fires but does nothing.
		UpdateGameTime();
		isGaming = false;
		LevelScore = GetCharContainer( "Player" ).scoreCtrl.LevelScore;
		uiCtrl.DisablePauseBtn();
		
		clearingSystem.Clear();
	}
	
	
	void GameOpenningOver(){
		isGaming = true;
		openningTime = Time.time;
		// Refreshes the timer label right away and then every second.
		InvokeRepeating( "UpdateGameTime", 0, updateGameTimeInterval );
		
		uiCtrl.EnablePauseBtn();
		
		GameEventManager.TriggerGameStart();
	}
	void GameOpenningStart(){
	}
	
	
	/// <summary>
	/// Plays the tick sound for each nonzero number and the go sound at 0, and shows the number on
	/// the countdown label.
	/// </summary>
	public void CountDown( int num ){
		if( num!=0 ){
			AudioManager.Instance.PlayCountdown();
		}
		else{
			AudioManager.Instance.PlayCountdownGo();
		}
		uiCtrl.SetCountDownLabel( num.ToString() );
		
	}
}
