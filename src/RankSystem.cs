using UnityEngine;

//Arbitrates the race
public class RankSystem : MonoBehaviour {

	public PlayerNavi playerNavi;
	public AINavigation aiNavi0;
	public AINavigation aiNavi1;
	public AINavigation aiNavi2;


	public UILabel rankLabel;
	public UILabel rankBaseLabel;
	public int rank=1;
	
	float rankUpdateInterval=0.3f;

	// Use this for initialization
	void Start () {
		// Only Rank mode keeps this component; other modes show a fixed 1/1.
		if( MainSceneContainer.Instance.levelInfo.level_mode != ConfigManager.LevelConfig.LevelMode.Rank ){
			rankBaseLabel.text = "/1  Rank";
			rankLabel.text = "1";
			Destroy( this );
		}
		else{
			rankBaseLabel.text = "/4  Rank";
			rank = 1; 
			InvokeRepeating( "UpdateRank", rankUpdateInterval, rankUpdateInterval);
		}
		
	
	}
	
	void UpdateRank(){
		// Rank is 1 plus the number of AIs ahead; if any navigator is missing the rank stays 1.
		rank = 1;
		if( playerNavi && aiNavi0 && aiNavi1 && aiNavi2 ){
			
			if( CompareTo( aiNavi0 ) < 0 ){
				rank ++;
			}
			if( CompareTo( aiNavi1 ) < 0 ){
				rank ++;
			}
			if( CompareTo( aiNavi2 ) < 0 ){
				rank ++;
			}
		}
		rankLabel.text = rank.ToString();
	}
	
	//1). 0 if player and ai is on same planes and on same dist
	//2). -1 if player is behind AI
	//3). 1 if player is in front of AI
	int CompareTo( AINavigation ai ){
		int ret = playerNavi.currTargetPointIdx.CompareTo( ai.currTargetPointIdx );
		
		if( ret == 0 ){
			// With the same target index, a smaller distance to the plane means further along, so
			// the comparison is negated.
			ret = playerNavi.currDist2TargetPoint.CompareTo( ai.currDist2TargetPlane );
			ret = -( ret );
		}
		return ret;
	}
}
