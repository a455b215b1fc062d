/*
 * Drives whole races on the placeholder track through the Play and RaceTests helpers and checks
 * pickups, AI riders, the finish and the results popup. Ride and ToFinish step the frame loop
 * until the player reaches a distance or crosses the finish, and Results adds the wait for the
 * popup to finish counting. Each test reads state back through UI labels, active flags, the
 * running objects and the JSON saved in PlayerPrefs. Coin sums are traced as the level's reward
 * share, plus a tenth of the score, plus the 25 coins caught.
 */
using System.Collections.Generic;
using System.Linq;
using ConfigManager;
using LitJson;
using UnityEngine;
using Xunit;

// The race's pickups, AI riders, finish and results (issue 7), ridden with no input straight down the placeholder
// track (Scenes: booster at 1000 m, ten flags from 1100 m 30 m apart, snowflake at 1450 m, three groups of five
// coins from 1500 m, finish at 2500 m, reached in about 108 s with 3300 points from the flags and 25 coins).
public class ResultsTests
{
    /// <summary>
    /// Ends with a slash so child names can be appended directly.
    /// </summary>
    const string Pop = "UI Root/PopupPanel/ClearingPopup/";

    /// <summary>
    /// A string, so tests compare it as the label shows it and parse it only to check single
    /// increments.
    /// </summary>
    static string Coins { get { return Play.Text("UI Root/TopPanel/Coin/lblCoin"); } }

    /// <summary>Rides on (0.1 s steps) until the player is past d metres down the track or has finished.</summary>
    static void Ride(CharacterContainer p, float d)
    {
        while (p.transform.position.z < RaceTests.OnTrack(d).z && !p.IsFinished) Play.Do("wait 0.1");
    }

    /// <summary>Rides on until the player crosses the finish.</summary>
    static void ToFinish(CharacterContainer p)
    {
        // Steps of 0.1 s can overshoot by a tenth of a second, so the last 30 m use 0.02 s steps
        // and the finish frame is found more closely.
        Ride(p, Scenes.RaceFinishAt - 30);
        while (!p.IsFinished) Play.Do("wait 0.02");
    }

    /// <summary>Rides on to the finish and waits until the results have counted up; the clearing system.</summary>
    static ClearingSystem Results(CharacterContainer p)
    {
        ToFinish(p);
        // The popup appears about 2 s after the finish (see the finish test), and the rest of the
        // 6 s lets the results count up until the back button shows.
        Play.Do("wait 6");
        // The back button is used as the sign that the results have settled.
        Assert.True(Play.Active(Pop + "backButton"));
        return MainSceneContainer.Instance.clearingSystem;
    }

    /// <summary>
    /// One tick per goal item: a goal counts as met when its Item&lt;i&gt;/finished child is
    /// active.
    /// </summary>
    static bool[] Ticks() { return Enumerable.Range(0, 3).Select(i => Play.Active(Pop + "Item" + i + "/finished")).ToArray(); }
    static int StarsShown() { return Enumerable.Range(0, 3).Count(i => Play.Active(Pop + "Star" + i)); }
    /// <summary>
    /// Reads what was written to PlayerPrefs rather than GameData.Instance, so the asserts check
    /// the saved record and not just memory.
    /// </summary>
    static PlayerData Saved() { return JsonMapper.ToObject<PlayerData>(PlayerPrefs.GetString(PlayerData.prefsKey)); }

    [Fact]
    public void TheBoosterBoostsForOneSecondThenIsLockedForFiveAndFlagLevelsHaveNone()
    {
        CharacterContainer p = RaceTests.Race(4);
        Ride(p, Scenes.RaceBoosterAt - 5);
        Assert.False(p.charCtrl.shouldBoost);
        int frames = 0;
        while (!p.charCtrl.shouldBoost && frames++ < 50) Play.Do("wait 0.02");
        // t0 is the first frame with the boost on, so the 1 s and the later 6.1 s are both
        // measured from the boost's start.
        float t0 = Time.time;
        Play.Do("wait 0.6");
        Assert.True(p.charCtrl.shouldBoost && RaceTests.Speed(p) > 26, "boosted: " + RaceTests.Speed(p));
        while (p.charCtrl.shouldBoost) Play.Do("wait 0.02");
        // Precision 1 means the boost time must round to 1.0 at one decimal place.
        Assert.Equal(1, Time.time - t0, 1);
        // Carried back up at once, the rider passes the booster again while it is locked: no boost.
        p.transform.position = RaceTests.OnTrack(Scenes.RaceBoosterAt - 15);
        // 100 frames of 0.02 s give 2 s of riding, which is long enough to pass the booster while
        // it is still locked.
        for (int i = 0; i < 100; i++, Play.Do("wait 0.02")) Assert.False(p.charCtrl.shouldBoost);
        // Without this check, the no-boost loop would prove nothing if the rider had not actually
        // reached the booster.
        Assert.True(p.transform.position.z > RaceTests.OnTrack(Scenes.RaceBoosterAt + 5).z);
        // 1 s of boost plus 5 s of lock ends at t0 + 6; the extra 0.1 s makes sure the lock is
        // over.
        Play.Do("wait " + (t0 + 6.1f - Time.time).ToString(System.Globalization.CultureInfo.InvariantCulture));
        p.transform.position = RaceTests.OnTrack(Scenes.RaceBoosterAt - 15);   // once the lock is over, it boosts again
        Ride(p, Scenes.RaceBoosterAt + 2);
        Assert.True(p.charCtrl.shouldBoost);

        RaceTests.Enter(3);   // a Flag level
        Play.Do("wait 0.1");
        // The Flag level's scene is built, but it has no Racetrack/jiasu object.
        Assert.True(Shell.Find("Racetrack/scene") != null && Shell.Find("Racetrack/jiasu") == null);
    }

    [Fact]
    public void EachFlagAdds25EnergyAndOneFlagAndFlagsInOrderBuildAStreakScore()
    {
        CharacterContainer p = RaceTests.Race(4);
        Ride(p, Scenes.RaceFlagsAt - 10);
        var seen = new List<string>();
        for (int flags = 0; flags < Scenes.RaceFlagCount;)
        {
            // Energy is read before the frame, so the value recorded with each flag is what it was
            // before that flag added its 25.
            float energy = Play.Get<UISprite>("UI Root/TopPanel/sptEnergy").fillAmount;   // before this frame's flag
            Play.Do("wait 0.02");
            // Frames without a new flag are skipped, so seen holds exactly one entry per flag in
            // pickup order.
            if (MainSceneContainer.Instance.PlayerFlagNum == flags) continue;
            flags++;
            seen.Add(Play.Text("UI Root/TopPanel/lblScore") + " " + energy + " " + Play.Get<UISprite>("UI Root/SkillLevelManager/sptSkillLevel").spriteName);
        }
        // 100, then 50 more for each flag of the streak; the last of the row, with the whole row behind it, is a master's (+50).
        Assert.Equal(new[] { "100 0 SkillLevel_GateTalent", "250 0.25 SkillLevel_GateTalent", "450 0.5 SkillLevel_GateTalent",
            "700 0.75 SkillLevel_GateTalent", "1000 1 SkillLevel_GateTalent", "1350 1 SkillLevel_GateTalent", "1750 1 SkillLevel_GateTalent",
            "2200 1 SkillLevel_GateTalent", "2700 1 SkillLevel_GateTalent", "3300 1 SkillLevel_GateMaster" }, seen);
        // Ten flags would add 250 energy, but the bar reached 1 at the fifth flag and stays there.
        Assert.Equal(1, Play.Get<UISprite>("UI Root/TopPanel/sptEnergy").fillAmount);   // capped at 100
    }

    [Fact]
    public void TheSnowflakeFliesTenCoinsToTheCounterOneEveryTenthOfASecond()
    {
        CharacterContainer p = RaceTests.Race(4);
        Ride(p, Scenes.RaceSnowflakeAt - 10);
        // Before the pickup the snowflake's arrow is still showing and no coins have been counted.
        Assert.True(Play.Active("Racetrack/scene/Snowflake/Wave_arrow") && Coins == "0");
        var at = new List<float>();
        // 100 frames of 0.02 s give a 2 s window, enough for ten coins at 0.1 s apart.
        for (int i = 0; i < 100; i++)
        {
            string before = Coins;
            Play.Do("wait 0.02");
            // Each change must be exactly +1, so coins arrive one at a time and never in a batch.
            if (Coins != before) { Assert.Equal(int.Parse(before) + 1, int.Parse(Coins)); at.Add(Time.time); }
        }
        Assert.False(Play.Active("Racetrack/scene/Snowflake/Wave_arrow"));
        Assert.Equal(10, at.Count);
        for (int i = 1; i < 10; i++)
            Assert.Equal(0.1f, at[i] - at[i - 1], 1);
    }

    [Fact]
    public void TrackCoinsShowTheFirstGroupAtTheStartAreCaughtOnceEachAndAGroupsEndShowsTheNext()
    {
        CharacterContainer p = RaceTests.Race(4);
        const string group = "CatchCoin/CoinGroup00";
        // Group names are the prefix plus an index, so the objects found are CoinGroup000 and
        // CoinGroup001.
        Transform first = Shell.Find(group + "0").transform, second = Shell.Find(group + "1").transform;
        Assert.Equal(5, first.Cast<Transform>().Count(c => c.gameObject.activeSelf));
        // The second group has no coins yet; it is filled only when the first group's end is
        // passed.
        Assert.Equal(0, second.childCount);
        Assert.True((first.Find("Coin000").position - RaceTests.OnTrack(Scenes.RaceCoinsAt)).magnitude < 0.1f);   // from Coin/GameScene_Britain_CoinPositions
        Ride(p, Scenes.RaceCoinsAt - 5);
        // Before the first coin group, the counter already holds the snowflake's ten.
        Assert.Equal("10", Coins);   // the snowflake's
        Ride(p, Scenes.RaceCoinsAt + 55);
        // The half second lets the caught coins finish flying to the counter before it is read.
        Play.Do("wait 0.5");
        Assert.Equal("15", Coins);
        Assert.Equal(0, first.Cast<Transform>().Count(c => c.gameObject.activeSelf));   // each flew to the counter
        Ride(p, Scenes.RaceCoinsAt + 65);   // past the group's end
        Assert.False(first.gameObject.activeSelf);
        // Passing the first group's end hides it and fills the second group with its five coins.
        Assert.Equal(5, second.Cast<Transform>().Count(c => c.gameObject.activeSelf));
        Ride(p, Scenes.RaceCoinsAt + 260);
        Play.Do("wait 0.5");
        // Ten from the snowflake plus three groups of five give 25.
        Assert.Equal("25", Coins);
    }

    [Fact]
    public void FlagsTheSnowflakeAndCoinsCountOnceWhenRiddenThroughAgain()
    {
        CharacterContainer p = RaceTests.Race(4);
        Ride(p, Scenes.RaceCoinsAt + 50);   // past the first coin group, short of its end
        Play.Do("wait 0.5");
        string once = MainSceneContainer.Instance.PlayerFlagNum + " " + Play.Text("UI Root/TopPanel/lblScore") + " " + Coins;
        // Ten flags, the streak total of 3300, and ten snowflake coins plus the first group's
        // five.
        Assert.Equal("10 3300 15", once);
        p.transform.position = RaceTests.OnTrack(Scenes.RaceFlagsAt - 20);   // carried back up above the flags
        Ride(p, Scenes.RaceCoinsAt + 50);
        Play.Do("wait 0.5");
        // The second pass must leave the flag count, score and coins exactly as they were after
        // the first.
        Assert.Equal(once, MainSceneContainer.Instance.PlayerFlagNum + " " + Play.Text("UI Root/TopPanel/lblScore") + " " + Coins);
    }

    [Fact]
    public void OnRankLevelsTheAisTakeTheLevelsRidersBoardsAndSpeedsAvoidThePlayersRiderAndRideThePoints()
    {
        Play.ReturningPlayer();
        // Choosing the character that level 2's first AI would ride makes the AI setup pick
        // another rider.
        CommonContainer.Scene.SelectedCharacter = Play.Player.characters[1];   // Lily, whom level 2's first AI would ride
        CommonContainer.Scene.SelectedBoard = Play.Player.boards[0];
        CommonContainer.Scene.SelectedLevel = levelConfig.GetLevelInfo(2);
        SceneManager.SwitchToGame();
        CharacterContainer p = RaceTests.UntilRace();
        CharacterContainer[] ais = Enumerable.Range(0, 3).Select(i => Play.Get<CharacterContainer>("AiPlayer" + i)).ToArray();
        Assert.Equal(new[] { "Leo", "Max", "Anna" }, ais.Select(a => a.character.Name));   // Lily, Max, Anna in the config: Lily passes on
        Assert.Equal(new[] { "Classic", "Forest", "Classic" }, ais.Select(a => a.board.Name));
        Play.Do("wait 7");
        // After 7 s no AI has reached a race point yet.
        Assert.All(ais, ai => Assert.Equal(0, ai.aiNavi.currTargetPointIdx));   // the first race point, at 50 m, is still ahead
        Play.Do("wait 29");   // 30 s of race
        // These are the speeds of level 2's three AIs in the level config.
        Assert.Equal(new[] { 18f, 19f, 20f }, ais.Select(a => a.charCtrl.maxForwardSpeed));
        foreach (CharacterContainer ai in ais)
        {
            // Every AI is at least 450 m down the track but at least 60 m behind the player, since
            // the AIs are slower.
            Assert.InRange(ai.transform.position.z, 450, p.transform.position.z - 60);
            Assert.InRange(ai.transform.position.x, -5, 5);
            // Ten or more race points reached shows the AIs steer along the points rather than
            // just rolling downhill.
            Assert.True(ai.aiNavi.currTargetPointIdx >= 9);
        }
        // Four riders, with the player leading.
        Assert.Equal("1", Play.Text("UI Root/TopPanel/Rank/lblRank"));
        Assert.Equal("/4  Rank", Play.Text("UI Root/TopPanel/Rank/lblRankBase"));
    }

    [Fact]
    public void AtTheFinishTheClockAndPauseStopAndTwoSecondsLaterTheResultsSaveAndNextStartsTheNextLevel()
    {
        CharacterContainer p = RaceTests.Race(1);
        // Level 1 has no AIs, so the player is alone and first of one.
        Assert.Equal("1 /1  Rank", Play.Text("UI Root/TopPanel/Rank/lblRank") + " " + Play.Text("UI Root/TopPanel/Rank/lblRankBase"));   // no AIs
        ToFinish(p);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "gameFinishedMusic" && s.isPlaying);
        Assert.Equal(1, MainSceneContainer.Instance.PlayerRank);
        float time = MainSceneContainer.Instance.LevelTimeUsed;
        // Up to 2 s after the finish, neither the popup nor the top panel shows, pause is off and
        // the clock stays frozen.
        Play.Do("wait 1.9");
        Assert.False(Play.Active("UI Root/PopupPanel/ClearingPopup") || Play.Active("UI Root/TopPanel"));
        Assert.False(UIController.Instance.pauseButton.isEnabled);
        Assert.Equal(time, MainSceneContainer.Instance.LevelTimeUsed);
        Play.Do("wait 0.2");
        Assert.True(Play.Active("UI Root/PopupPanel/ClearingPopup"));
        Play.Do("key Escape", "wait 4");
        // Escape neither closes the popup nor pauses the game: the time scale stays 1.
        Assert.True(Play.Active("UI Root/PopupPanel/ClearingPopup") && Time.timeScale == 1);   // Escape does nothing here

        // Three stars (time 108 s <= 120, 3300 points >= 500): the whole reward 200 + 3300 / 10, and the 25 coins caught.
        ClearingSystem cs = MainSceneContainer.Instance.clearingSystem;
        // 200 + 330 = 530, plus 25 caught coins gives 555.
        Assert.Equal(3, StarsShown());
        Assert.Equal(new[] { true, true, true }, Ticks());
        Assert.Equal("555", Play.Text(Pop + "lblCoin"));
        Assert.Equal("3300 Best Time: " + cs.TimeUsed, Play.Text(Pop + "lblBestScore") + " " + Play.Text(Pop + "lblBestTimeOrRank") + " " + Play.Text(Pop + "lblBestTimeOrRank/lblBest"));
        PlayerData saved = Saved();
        // The save began with 2000 coins; the level's 555 are added and written.
        Assert.Equal(2000 + 555, saved.coin);
        // Clearing level 1 unlocks level 2 as the highest level.
        Assert.Equal(2, saved.highestLevelId);
        LevelPerform best = saved.levelPerforms[1];
        Assert.True(best.Finished && best.StarNum == 3 && best.Score == 3300 && best.Time == cs.TimeUsed);

        Play.Do("click " + Pop + "nextButton", "wait 0.1");
        RaceTests.UntilRace();
        Assert.Equal("GameScene_Switzerland", Application.loadedLevelName);
        Assert.Equal(2, MainSceneContainer.Instance.levelInfo.level_id);
        Assert.Equal(2, Saved().selectedLevelId);
    }

    [Fact]
    public void TimeGoalMissedGivesOneStarKeepsTheBetterRecordAndRetryReplaysTheLevel()
    {
        string folder = Play.ReturningPlayer();
        LevelPerform earlier = Play.Player.levelPerforms[8];
        // A better earlier record on level 8 is set up to check that a weaker run does not replace
        // it.
        earlier.Score = 5000; earlier.Time = 90; earlier.StarNum = 2;
        GameData.Instance.Save();
        // Level 8: 100 s and 3500 points missed; 40% of 700 + 3300 / 10.
        ClearingSystem cs = Results(RaceTests.Enter(8, folder));
        // 40% of 700 is 280 and 3300 / 10 is 330, so the level gives 610; the label adds the 25
        // coins for 635.
        Assert.True(cs.StarNum == 1 && cs.TimeUsed > 100 && cs.Coin == 280 + 330);
        Assert.Equal(1, StarsShown());
        Assert.Equal(new[] { true, false, false }, Ticks());
        Assert.Equal("635", Play.Text(Pop + "lblCoin"));
        Assert.Equal("5000 90", Play.Text(Pop + "lblBestScore") + " " + Play.Text(Pop + "lblBestTimeOrRank/lblBest"));
        // With no new best the new-record mark stays off, and a one-star run gets no next button.
        Assert.False(Play.Get<UISprite>(Pop + "lblBestScore/sptNew").enabled || Play.Active(Pop + "nextButton"));
        LevelPerform kept = Saved().levelPerforms[8];
        // The saved record keeps the earlier, better score, time and stars.
        Assert.True(kept.Score == 5000 && kept.Time == 90 && kept.StarNum == 2);
        Assert.Equal(2000 + 635, Saved().coin);

        Play.Do("click " + Pop + "retryButton", "wait 0.1");
        RaceTests.UntilRace();
        Assert.Equal("GameScene_Russia", Application.loadedLevelName);
        Assert.Equal(8, MainSceneContainer.Instance.levelInfo.level_id);
        Assert.False(Play.Active("UI Root/PopupPanel/ClearingPopup"));
    }

    [Fact]
    public void RidersAreRankedInFinishOrderRankGoalMetAndMissedAndBackGoesToTheSelectingScene()
    {
        // Level 2: the AIs (18-20 m/s) finish behind the player; rank 1 <= 2, 3300 >= 1000: three stars.
        ClearingSystem cs = Results(RaceTests.Enter(2));
        Assert.True(cs.Rank == 1 && cs.StarNum == 3 && cs.Coin == 300 + 330);
        Assert.Equal("Best Rank: 1", Play.Text(Pop + "lblBestTimeOrRank") + " " + Play.Text(Pop + "lblBestTimeOrRank/lblBest"));
        // The extra 30 s lets all three slower AIs cross the finish.
        Play.Do("wait 30");
        Assert.True(Enumerable.Range(0, 3).All(i => Play.Get<CharacterContainer>("AiPlayer" + i).IsFinished));

        // Level 9: the AIs (25-27 m/s) cross first: rank 4 > 1, and 3300 < 4000: one star, 40% of 800 + 330.
        CharacterContainer p = RaceTests.Race(9);
        // After 75 s the faster AIs are already ahead, and the player's rank shows as 4.
        Play.Do("wait 75");
        Assert.Equal("4", Play.Text("UI Root/TopPanel/Rank/lblRank"));
        cs = Results(p);
        // 40% of 800 is 320, plus 330 gives 650; the label adds the 25 coins, giving 675.
        Assert.True(cs.Rank == 4 && cs.StarNum == 1 && cs.Coin == 320 + 330);
        Assert.Equal(new[] { true, false, false }, Ticks());
        Assert.Equal("675", Play.Text(Pop + "lblCoin"));
        Play.Do("click " + Pop + "backButton", "wait 1");
        Assert.Equal("SelectingScene", Application.loadedLevelName);
    }

    [Fact]
    public void FlagGoalMetAndMissed()
    {
        // Level 3: ten flags >= 10, 3300 >= 1500: three stars, 400 + 330.
        ClearingSystem cs = Results(RaceTests.Enter(3));
        // 400 + 330 = 730, plus 25 coins gives the total shown.
        Assert.True(cs.FlagNum == 10 && cs.StarNum == 3 && cs.Coin == 400 + 330);
        Assert.Equal("Get Flags >= 10", Play.Text(Pop + "Item2/content"));
        Assert.Equal(new[] { true, true, true }, Ticks());
        // Level 6: ten flags < 15, 3300 >= 1000: two stars, 70% of 600 + 330.
        cs = Results(RaceTests.Enter(6));
        // Ten flags miss the 15 goal; 70% of 600 is 420, plus 330 gives 750, and 775 with the
        // coins.
        Assert.True(cs.FlagNum == 10 && cs.StarNum == 2 && cs.Coin == 420 + 330);
        Assert.Equal(new[] { true, true, false }, Ticks());
        Assert.Equal(2, StarsShown());
        Assert.Equal("775", Play.Text(Pop + "lblCoin"));
    }
}
