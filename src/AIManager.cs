/*
 * Prepares the race's AI riders. In rank mode it copies each AI's character, board and speed from
 * the level config onto its CharacterContainer, moves any AI off the player's character, and sends
 * the last navigator down the alternate branch. In other modes it destroys the AIs and then
 * itself. A timer started in Awake drives one AINavigation per tick, in turn.
 */
using UnityEngine;
using ConfigManager.LevelConfig;
using System.Collections.Generic;


public class AIManager : MonoBehaviour {

	public  LevelInfo levelInfo ;

	public  GameObject[] ais ;
	public  AINavigation[] aiNavis ;

	int currUpdateAiIdx = 0 ;

	List< CharacterContainer > charCtnrs = new List< CharacterContainer >();

	void Awake()
	{
		InitAiNavi();
	}

	void Start () {

	}

	void InitAiNavi()
	{
		// The first tick comes after 1 s, then one every 0.15 s; with three navigators, each one
		// updates every 0.45 s.
		InvokeRepeating("AiUpdate" , 1.0f , 0.15f );
	}

	void InitAiSkin()
	{
		List< Character > characters = GameData.Instance.playerData.characters ;
		int charIdOfSelf = CommonContainer.Scene.SelectedCharacter.Id ;

		for ( int i = 0 ; i < charCtnrs.Count ; ++ i )
		{
			// Only AIs whose character matches the player's are moved. Each steps forward
			// cyclically, skipping the player's character and other AIs' picks; with 4 characters,
			// index 3 wraps to 0.
			if ( characters[ charCtnrs[i].aiCharId ].Id == charIdOfSelf )
			{
				charCtnrs[i].aiCharId ++ ;
				charCtnrs[i].aiCharId %= characters.Count ;

				while ( characters[ charCtnrs[i].aiCharId ].Id == charIdOfSelf
				       || IsRepeated( charCtnrs[i].aiCharId, i ) )
				{
					charCtnrs[i].aiCharId ++ ;
					charCtnrs[i].aiCharId %= characters.Count ;				
				}
			}
		}
	}

	bool IsRepeated( int id, int except )
	{
		bool repeated = false ;

		for ( int i = 0 ; i < charCtnrs.Count ; ++ i )
		{
			if ( except != i )
				if ( charCtnrs[i].aiCharId == id )
 				{
					repeated = true ;
					break ;
				}
		}

		return repeated ;
	}


	public void Init () {
		if ( levelInfo == null )
		{
			levelInfo = MainSceneContainer.Instance.levelInfo ;
		}

		if ( levelInfo.level_mode == LevelMode.Rank )
		{

			int j = 0 ;
			for ( int i = 0 ; i < ais.Length ; ++ i )
			{
				CharacterContainer tmpContainer = ais[i].GetComponent<CharacterContainer>() ;

				// Config ids are 1-based. CharacterContainer.Awake reads these fields to pick its
				// models, so they only take effect if set before that Awake runs.
				tmpContainer.aiCharId = levelInfo.ais[j].char_id - 1;
				tmpContainer.aiBoardId = levelInfo.ais[j].board_id - 1;
				tmpContainer.aiSpeed = (float)levelInfo.ais[j].speed;

				j ++ ;

				charCtnrs.Add( tmpContainer );
			}

			InitAiSkin();

			aiNavis[ aiNavis.Length - 1 ].UseAnotherWayIfCan = true ;
			// 最后一条ai走另一条分叉路径
		}
		else
		{
			for ( int i = ais.Length - 1 ; i >= 0 ; -- i )
			{
				DestroyImmediate( ais[i] );
			}

			ais = null ;

			Destroy( this.gameObject );
			// 排位模式之外，不允许AI存在
		}
	}

	void AiUpdate()
	{
		aiNavis[ currUpdateAiIdx ].AiUpdate();

		currUpdateAiIdx ++;

		if ( currUpdateAiIdx > aiNavis.Length - 1 )
		{
			currUpdateAiIdx = 0 ;
		}

	}


	public static void ShowInterstitial()
	{
		AndroidJavaClass javaCls = new AndroidJavaClass("com.ads.ad.ADCode");
		javaCls.CallStatic("showInterstitial");
	}
}
