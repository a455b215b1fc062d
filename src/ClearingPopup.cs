/*
 * Shows the level-complete result and records it in the player's save. Show reads the run's stars,
 * score, time, rank, flags and coins from MainSceneContainer's clearingSystem and compares them
 * with the level's stored LevelPerform. It keeps the better values, unlocks the next level when
 * earned, logs star and duration events through Platform, adds coins and saves. After saving,
 * ShowStars reveals the stars one at a time and tweens the coin field. Update copies that field to
 * the label every frame, so the label counts up. The back, retry and next buttons are wired only
 * while the popup is enabled.
 */
using UnityEngine;
using System.Collections;

public class ClearingPopup : PopupBase {

	public UISprite[] stars;
	public UILabel bestScoreLabel;
	public UILabel bestTimeOrRankLabel;
	public UILabel coinLabel;

	[SerializeField]
	private ObjectiveItem[] items;

	public UIButton backButton;
	public UIButton retryButton;
	public UIButton nextButton;

	/// <summary>
	/// Stars earned in this run, read in Show. It sets how many stars ShowStars reveals and which
	/// star event is logged.
	/// </summary>
	private int starNum;
	/// <summary>
	/// Value shown in coinLabel. OnEnable resets it to 0, Show sets it to the run's collected
	/// coins, and ShowStars tweens it.
	/// </summary>
	private int coin;
	/// <summary>
	/// Set by Show. Retry and GoNextLevel read its level_id, so they rely on Show having run first.
	/// </summary>
	private ConfigManager.LevelConfig.LevelInfo currLevelInfo = null;

	public float starTweenTime = 0.2f;

	void OnEnable()
	{
		EventDelegate.Add(backButton.onClick, GoBack);
		EventDelegate.Add(retryButton.onClick, Retry);
		EventDelegate.Add(nextButton.onClick, GoNextLevel);

		Init();
	}

	void OnDisable()
	{
		EventDelegate.Remove(backButton.onClick, GoBack);
		EventDelegate.Remove(retryButton.onClick, Retry);
		EventDelegate.Remove(nextButton.onClick, GoNextLevel);
	}


	private void Init()
	{
		coin = 0;
	}

	private void GoBack()
	{
		Platform.HideFeatureViewInGame();
		SceneManager.SwitchToSelecting();
	}

	private void Retry()
	{
		Platform.HideFeatureViewInGame();
		MainSceneContainer.Instance.Retry();
		Platform.FlurryLog_LevelEndRetry(currLevelInfo.level_id);
	}

	private void GoNextLevel()
	{
		Platform.HideFeatureViewInGame();
		int currLevelId = currLevelInfo.level_id;
		// A level advances only when its id is below the number of stored level records; the next
		// level is stored and saved before the scene switch.
		if (currLevelId < GameData.Instance.playerData.levelPerforms.Count)
		{
			CommonContainer.Scene.SelectedLevel = ConfigManager.levelConfig.GetLevelInfo(currLevelId + 1);
			GameData.Instance.playerData.selectedLevelId = CommonContainer.Scene.SelectedLevel.level_id;
			GameData.Instance.playerData.Save(PlayerData.prefsKey);
			SceneManager.SwitchToGame();
		}
	}

	public void Show(ConfigManager.LevelConfig.LevelInfo levelInfo) {
		Platform.ShowFeatureViewInGame();

		Platform.ShowFullScreenSmall();

		// Show can run before the base popup setup, so the dimmer and tweener are created on
		// demand.
		if (dimmer == null || tweener == null) {
			base.Init ();
		}
		dimmer.active = true;
		tweener.tweenGroup = 0;
		tweener.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
		tweener.Play (true);

		// The stars start hidden, and ShowStars reveals them after the delay.
		foreach(UISprite star in stars)
		{
			star.gameObject.active = false;
		}

		starNum = MainSceneContainer.Instance.clearingSystem.StarNum;
		coin = MainSceneContainer.Instance.gameCoinManager.coinNum;
		currLevelInfo = levelInfo;

		items[0].SetContent("Finish", true);
		// Ticked as ClearingSystem gives the score star: a score equal to the target counts.
		items[1].SetContent("Get score > " + levelInfo.score, MainSceneContainer.Instance.clearingSystem.Score >= levelInfo.score);

		// levelPerforms is indexed by level_id. On a new best, the "sptNew" marker's fade restarts
		// from its beginning; otherwise its tween and sprite are turned off, so a marker from an
		// earlier show stays hidden.
		int bestScore = GameData.Instance.playerData.levelPerforms[levelInfo.level_id].Score;
		int currScore = MainSceneContainer.Instance.clearingSystem.Score;
		if (currScore > bestScore)
		{
			bestScore = currScore;
			bestScoreLabel.text = bestScore.ToString();
			TweenAlpha ta = bestScoreLabel.transform.Find("sptNew").GetComponent<TweenAlpha>();
			if (ta)
			{
				ta.ResetToBeginning();
				ta.PlayForward();
			}
		}
		else
		{
			bestScoreLabel.text = bestScore.ToString();
			var ta = bestScoreLabel.transform.Find("sptNew").GetComponent<TweenAlpha>();
			if (ta)
			{
				ta.enabled = false;
			}
			bestScoreLabel.transform.Find("sptNew").GetComponent<UISprite>().enabled = false;
		}

		LevelPerform levelPerform = GameData.Instance.playerData.levelPerforms[levelInfo.level_id];
		ClearingSystem cs = MainSceneContainer.Instance.clearingSystem;
		// The record keeps the higher of the stored and run values, and the level counts as
		// finished whatever the star count.
		levelPerform.StarNum = (cs.StarNum > levelPerform.StarNum) ? cs.StarNum : levelPerform.StarNum;
		levelPerform.Score = (cs.Score > levelPerform.Score) ? cs.Score : levelPerform.Score;
		levelPerform.Finished = true;

		// The level mode picks the third objective and the record that the second label shows.
		if(levelInfo.level_mode == ConfigManager.LevelConfig.LevelMode.Time)
		{
			items[2].SetContent("Use Time < " + levelInfo.time + "s", cs.TimeUsed <= levelInfo.time);

			bestTimeOrRankLabel.transform.parent.GetComponent<UILabel>().text = "Best Time:";
			int bestTime = levelPerform.Time;
			int currTime = cs.TimeUsed;
			// A lower time is better, and a stored time of 0 or less means no record yet. Stored 0
			// with a run of 75 shows 75 as new; stored 60 with a run of 75 keeps 60.
			if (bestTime <= 0 || currTime < bestTime)
			{
				bestTime = currTime;
				bestTimeOrRankLabel.text = bestTime.ToString();
				TweenAlpha ta = bestTimeOrRankLabel.transform.Find("sptNew").GetComponent<TweenAlpha>();
				if (ta)
				{
					ta.ResetToBeginning();
					ta.PlayForward();
				}
			}
			else
			{
				bestTimeOrRankLabel.text = bestTime.ToString();
				var ta = bestTimeOrRankLabel.transform.Find("sptNew").GetComponent<TweenAlpha>();
				if (ta)
				{
					ta.enabled = false;
				}
				bestTimeOrRankLabel.transform.Find("sptNew").GetComponent<UISprite>().enabled = false;
			}
			levelPerform.Time = bestTime;
		}
		else if (levelInfo.level_mode == ConfigManager.LevelConfig.LevelMode.Rank)
		{
			items[2].SetContent("Get Rank <= " + levelInfo.rank, cs.Rank <= levelInfo.rank);

			bestTimeOrRankLabel.transform.parent.GetComponent<UILabel>().text = "Best Rank:";
			int bestRank = levelPerform.Rank;
			int currRank = cs.Rank;
			// Rank uses the same rule: a smaller number wins, and 0 or less means no stored rank.
			if (bestRank <= 0 || currRank < bestRank)
			{
				bestRank = currRank;
				bestTimeOrRankLabel.text = bestRank.ToString();
				TweenAlpha ta = bestTimeOrRankLabel.transform.Find("sptNew").GetComponent<TweenAlpha>();
				ta.ResetToBeginning();
				ta.PlayForward();
			}
			else
			{
				bestTimeOrRankLabel.text = bestRank.ToString();
				var ta = bestTimeOrRankLabel.transform.Find("sptNew").GetComponent<TweenAlpha>();
				if (ta)
				{
					ta.enabled = false;
				}
				bestTimeOrRankLabel.transform.Find("sptNew").GetComponent<UISprite>().enabled = false;
			}
			levelPerform.Rank = bestRank;
		}
		else if (levelInfo.level_mode == ConfigManager.LevelConfig.LevelMode.Flag)
		{
			// Flag mode stores its record as a time under "Best Time:" with the same lower-wins
			// rule, but its else branch only updates the label text.
			items[2].SetContent("Get Flags >= " + levelInfo.flag_num, cs.FlagNum >= levelInfo.flag_num);

			bestTimeOrRankLabel.transform.parent.GetComponent<UILabel>().text = "Best Time:";
			int bestTime = levelPerform.Time;
			int currTime = cs.TimeUsed;
			Debug.LogWarning("BestTime:" + bestTime);
			Debug.LogWarning("currTime:" + currTime);
			if (bestTime <= 0 || currTime < bestTime)
			{
				bestTime = currTime;
				bestTimeOrRankLabel.text = bestTime.ToString();
				TweenAlpha ta = bestTimeOrRankLabel.transform.Find("sptNew").GetComponent<TweenAlpha>();
				ta.ResetToBeginning();
				ta.PlayForward();
			}
			else
			{
				bestTimeOrRankLabel.text = bestTime.ToString();
			}
			levelPerform.Time = bestTime;
		}

		int highestLevelId = GameData.Instance.playerData.highestLevelId;
		// The next button starts hidden. It is shown when this is the highest unlocked level and
		// at least one star was earned, which also unlocks the next level. With highest 4, a
		// one-star clear of level 4 and 6 configs, highest becomes 5. It is also shown when a
		// later level is already unlocked.
		nextButton.gameObject.SetActiveRecursively(false);
		if (highestLevelId == levelInfo.level_id && cs.StarNum >= 1)
		{
			if (levelInfo.level_id + 1 < ConfigManager.levelConfig.levelConfigs.Count)
			{
				GameData.Instance.playerData.highestLevelId = levelInfo.level_id + 1;
				nextButton.gameObject.SetActiveRecursively(true);
			}
		}
		else if (levelInfo.level_id + 1 < ConfigManager.levelConfig.levelConfigs.Count && highestLevelId > levelInfo.level_id)
		{
			nextButton.gameObject.SetActiveRecursively(true);
		}

		// Only 1 to 3 stars log an event; 0 logs nothing. A first entry into the level logs an
		// extra event.
		switch (starNum)
		{
			case 1:

				Platform.FlurryLog_LevelOneStar(levelInfo.level_id);
				if (MainSceneContainer.Instance.isFirstEnterLevel)
				{
					Platform.FlurryLog_LevelFirstOneStar(levelInfo.level_id);
				}

				break;
			case 2:

				Platform.FlurryLog_LevelTwoStar(levelInfo.level_id);
				if (MainSceneContainer.Instance.isFirstEnterLevel)
				{
					Platform.FlurryLog_LevelFirstTwoStar(levelInfo.level_id);
				}

				break;
			case 3:

				Platform.FlurryLog_LevelThreeStar(levelInfo.level_id);
				if (MainSceneContainer.Instance.isFirstEnterLevel)
				{
					Platform.FlurryLog_LevelFirstThreeStar(levelInfo.level_id);
				}

				break;
		}

		// Run duration is bucketed at 60 and 120 seconds. A TimeUsed of 90 logs the 1–2 minute
		// event.
		if (cs.TimeUsed <= 60)
		{
			Platform.FlurryLog_LevelLess1Min(levelInfo.level_id);
		}
		else if (cs.TimeUsed <= 120)
		{
			Platform.FlurryLog_Level1Min_2Min(levelInfo.level_id);
		}
		else if (cs.TimeUsed > 120)
		{
			Platform.FlurryLog_Level2MinMore(levelInfo.level_id);
		}



		// The wallet gains the collected coins plus the clearingSystem bonus. The updated record
		// is written back to its slot, and one Save then stores everything changed above,
		// including highestLevelId.
		GameData.Instance.playerData.coin += coin + MainSceneContainer.Instance.clearingSystem.Coin;
		GameData.Instance.playerData.levelPerforms[levelInfo.level_id] = levelPerform;

		GameData.Instance.Save();

		// The animation starts only after the data is saved.
		StartCoroutine(ShowStars());

	}

	IEnumerator ShowStars()	
	{
			// With 3 stars, they appear at 1.0, 1.3 and 1.6 seconds, and the coin tween starts at
			// 1.9 seconds.
			yield return new WaitForSeconds(1.0f);

	for (int i = 0; i < starNum; ++i)
	{
			stars[i].gameObject.SetActiveRecursively(true);
			TweenScale ts = stars[i].GetComponent<TweenScale>();
			ts.ResetToBeginning();
			ts.PlayForward();
	    yield return new WaitForSeconds(0.3f);
	}

	// Tweens coin over 1 second up to its current value plus the clearingSystem bonus. The target
	// is computed when the tween starts.
	DG.Tweening.DOTween.To(()=> coin, x=> coin = x, coin + MainSceneContainer.Instance.clearingSystem.Coin, 1.0f);

	}

	void Update()
	{
		// Refreshed every frame, so the label follows the tween as it runs.
		coinLabel.text = coin.ToString();
	}


}
