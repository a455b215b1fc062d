/*
 * Holds one level's result: finished flag, score, time, rank and stars, keyed by level id.
 */
using UnityEngine;

public class LevelPerform {
	public int Id;
	public bool Finished;
	public int Score;
	public int Time;
	public int Rank;
	public int StarNum;

	public LevelPerform(int id){
		Id = id;
		Finished = false;
		Score = 0;
		Time = 0;
		Rank = 0;
		StarNum = 0;
	}


	public LevelPerform(){
		
	}

}
