/*
 * Holds the player's saved state: name, coins, sp, owned characters and boards, per-level results,
 * selections, bonus timers and per-level entered flags. The constructor builds defaults from
 * ConfigManager's character, board and level configs, so those configs must be loaded before a
 * PlayerData is created. Level ids map to array slots as id minus one, so level 1 is slot 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerData : RWData{
	public static readonly string prefsKey = "PlayerData";

	public string name;
	public long coin;
	public long sp;

	//Owning Chars
	public List<Character> characters;
	public List<Board> boards;
	public List<LevelPerform> levelPerforms;
	public int selectedCharIdx;
	public int selectedBoardIdx;
	public int selectedLevelId;
	public int highestLevelId;
	public int dailyBonusProgress;
	public long lastDailyBonusTime;
	public long lastBonusLevelTime;
	public int lastFreeCoinCountOfDay;
	public bool[] levelEntered;

	public PlayerData(){
		name = string.Empty;
		coin = 2000;
		sp = 1;
		
		InitOwningChars();
		InitOwningBoards();
		InitLevelPerforms();
		
		selectedCharIdx = 0;
		selectedBoardIdx = 0;
		selectedLevelId = 1;
		highestLevelId = 1;
		
		dailyBonusProgress = 3;
		// -1 stands for "no bonus taken yet".
		lastDailyBonusTime = -1;
		lastBonusLevelTime = -1;
		
		// Sized from levelPerforms, so it must run after InitLevelPerforms.
		levelEntered = new bool[levelPerforms.Count];
		for(int i = 0; i < levelEntered.Length; i++){
			levelEntered[i] = false;
		}
	}//PlayerData

	public bool IsLevelEntered(int levelId){
		// Unlike SetLevelEntered, this has no range check, so an id outside 1 to Length throws
		// IndexOutOfRangeException.
		return levelEntered[levelId - 1];
	}//IsLevelEntered

	public void SetLevelEntered(int levelId){
		int idx = levelId - 1;
		// For example, with 10 levels, ids 1 to 10 map to slots 0 to 9, and id 0 or 11 is only
		// logged.
		if(idx >= 0 && idx < levelEntered.Length){
			levelEntered[idx] = true;
		}//if
		else{
			Debug.LogError("SetLevelEntered--levelId illegal!");
		}//else
	}//SetLevelEntered

	private void InitLevelPerforms(){
		int levelConfigCount = ConfigManager.levelConfig.levelConfigs.Count;
		levelPerforms = new List<LevelPerform>();
		for(int i = 0; i < levelConfigCount; i++){
			LevelPerform levelPerform = new LevelPerform(ConfigManager.levelConfig.levelConfigs[i].level_id);
			levelPerforms.Add(levelPerform);
		}//for
	}//InitLevelPerforms

	/// <summary>
	/// Throws away all stored level results and rebuilds fresh ones from the current level config.
	/// Called after that config has been reduced for worst-tier devices.
	/// </summary>
	public void ConfigLevelPerformForLowPerformDevice(){
		if(levelPerforms == null){
			levelPerforms = new List<LevelPerform>();
		}//if
		levelPerforms.Clear();

		int levelConfigCount = ConfigManager.levelConfig.levelConfigs.Count;
		for(int i = 0; i < levelConfigCount; i++){
			LevelPerform levelPerform = new LevelPerform(ConfigManager.levelConfig.levelConfigs[i].level_id);
			levelPerforms.Add(levelPerform);
		}//for
	}//ConfigLevelPerformForLowPerformDevice

	/// <summary>
	/// Reads parallel config arrays by index i, so each speed, gravity and owned array needs at
	/// least names.Length entries.
	/// </summary>
	private void InitOwningChars(){
		//Load Characters Config
		int charCount = ConfigManager.charactersConfig.names.Length;

		characters = new List<Character>();
		for(int i = 0; i < charCount; i++){
			//rolling
			Character.Attributes attr = new Character.Attributes();
			attr.maxForwardSpeed = ConfigManager.charactersConfig.moveSpeeds[i];
			attr.skillingSpeed = ConfigManager.charactersConfig.rollSpeeds[i];
			attr.inAirGravAcc = ConfigManager.charactersConfig.inAirGravAcc[i];
			
			//limiting
			Character.Attributes limitingAttr = new Character.Attributes();
			limitingAttr.maxForwardSpeed = ConfigManager.charactersConfig.limitMoveSpeeds[i];
			limitingAttr.skillingSpeed = ConfigManager.charactersConfig.limitRollSpeeds[i];
			limitingAttr.inAirGravAcc = ConfigManager.charactersConfig.limitInAirGravAcc[i];

			// Each character's id is its index in the config arrays.
			Character character = new Character(
				i, ConfigManager.charactersConfig.names[i],
				attr, limitingAttr,  ConfigManager.charactersConfig.owned[i]);

			characters.Add(character);
		}
	}//InitOwningChars

	private void InitOwningBoards(){
		int count = ConfigManager.boardConfig.names.Length;
		boards = new List<Board>();
		for(int i = 0; i < count; i++){
			// Each board's id is its index, and its owned state comes from the config.
			Board board = new Board(i, ConfigManager.boardConfig.names[i], ConfigManager.boardConfig.owned[i]);
			boards.Add(board);
		}//for
	}//InitOwningBoards
}//PlayerData
