using System;
using LitJson;
using UnityEngine;
using Xunit;

// The tutorial (issue 8): GuideManager's steps from Config/Guide across the main menu, the selecting
// scene and level 1's first run (guide triggers along the track), its results, and its end.
public class TutorialTests
{
    const string Info = "GuideManager/GuideInfo", Skills = "UI Root/InputUIContainer/SkillBtnContainer/";

    /// <summary>Plays frames until done() holds (at most 200 s of frames).</summary>
    internal static void Until(Func<bool> done)
    {
        for (int i = 0; i < 10000 && !done(); i++)
            Play.Do("wait 0.02");
        Assert.True(done());
    }

    /// <summary>Plays on until the guide freezes time on its next step; returns the step's text.</summary>
    static string NextStep()
    {
        Until(() => Time.timeScale == 0);
        Assert.True(Play.Active(Info));
        return Play.Get<UILabel>(Info).text;
    }

    /// <summary>The program's start on a save of its own (or the given one).</summary>
    static string NewStart(string folder = null)
    {
        Play.ToMainMenu(folder);
        return Engine.SaveFolder;
    }

    /// <summary>The program's start for a player back from level 1's tutorial run, with today's daily bonus taken.</summary>
    static void BackFromLevel1()
    {
        string folder = Play.Start();
        Play.Settings.isInGameTutorialOver = true;
        Play.Player.lastDailyBonusTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        GameData.Instance.Save();
        NewStart(folder);
    }

    /// <summary>A new player's first three steps: play, level 1's Go, the objectives' Go; then level 1 loads.</summary>
    static void ToLevel1()
    {
        Play.Do("click UI Root/MainPanel/singlePlayerButton/singlePlayerButton");
        NextStep();
        Play.Do("click UI Root/RacePanel/ScrollView/LevelGrid/LevelItem1/BtnGo/BtnGo");
        NextStep();
        Play.Do("click UI Root/PopupPanel/ObjectivePopup/BtnGo/BtnGo");
        Until(() => Application.loadedLevelName == "GameScene_USA");
    }

    [Fact]
    public void GuideLeadsANewPlayerFromTheMainMenuToLevel1()
    {
        NewStart();
        // Step 0: the play button lifted above the dimmer (its new parent's panel), pointed at, the text, time frozen.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Tap PLAY", Play.Get<UILabel>(Info).text);
        Assert.True(Play.Get<UISprite>("GuideManager/Dimmer").enabled);
        Assert.Equal(505, Play.Get<UIPanel>("UI Root/MainPanel/singlePlayerButton").depth);
        Assert.True(Play.Active("UI Root/MainPanel/singlePlayerButton/singlePlayerButton/Label/Label/Pointer(Clone)"));
        Play.Do("key Escape", "wait 1");   // inert while the in-game tutorial is not over; no back button shown
        Assert.True(Application.loadedLevelName == "MainMenuScene" && !Play.Active("UI Root/TopPanel/BtnBack"));
        Play.Do("click UI Root/MainPanel/shopButton", "wait 1");   // the dimmer takes a tap beside the lifted button
        Assert.True(Application.loadedLevelName == "MainMenuScene" && Time.timeScale == 0);

        // The tap moves on and saves the progress; the next step, of the selecting scene, waits through the loading scene.
        Play.Do("click UI Root/MainPanel/singlePlayerButton/singlePlayerButton");
        Assert.Equal(1, JsonMapper.ToObject<SettingData>(PlayerPrefs.GetString(SettingData.prefsKey)).tutorialProgress);
        Assert.Equal("PreLoadingScene", Application.loadedLevelName);
        Assert.True(Time.timeScale == 1 && !Play.Active(Info));
        Assert.Contains("Tap GO", NextStep());
        Assert.True(Play.Active("UI Root/RacePanel/ScrollView/LevelGrid/LevelItem1/BtnGo/BtnGo/Label/Label/Pointer(Clone)"));
        Assert.Equal("SelectingScene", Application.loadedLevelName);
        Play.Do("key Escape", "wait 1");   // inert until the tutorial is over
        Assert.Equal("SelectingScene", Application.loadedLevelName);
        Play.Do("click UI Root/RacePanel/ScrollView/LevelGrid/LevelItem1/BtnGo/BtnGo");
        Assert.Contains("goals", NextStep());
        Assert.False(Play.Active("UI Root/PopupPanel/ObjectivePopup/BtnCancel"));
        Play.Do("click UI Root/PopupPanel/ObjectivePopup/BtnGo/BtnGo", "wait 8");

        // Level 1's first run: the countdown is over, no pause button, and no step before the first trigger.
        Assert.Equal("GameScene_USA", Application.loadedLevelName);
        Assert.True(Time.timeScale == 1 && !Play.Active(Info));
        Assert.False(Play.Active("UI Root/TopPanel/BtnPause"));
        Assert.True(Play.Settings.isInGameTutorialOver);
    }

    [Fact]
    public void RaceStepsWaitForTheirTriggersAndTheFinishGivesTheTutorialResults()
    {
        string folder = NewStart();
        ToLevel1();
        Transform player = GameObject.Find("Player").transform;
        Assert.Contains("JUMP", NextStep());
        Assert.True(player.position.z > Prefabs.GuideAt[0] - 5);   // shown at its trigger
        Play.Do("click " + Skills + "BtnJump/BtnJump");
        // Step 4 locks the energy button at half energy; a press let go too soon shows the step again.
        Assert.Contains("hold GRAB", NextStep());
        Assert.True(player.position.z > Prefabs.GuideAt[1] - 5);
        Play.Do("wait 0.6");
        Assert.False(UIController.Instance.energySpriteManager.CanClick);
        Assert.Equal(0.5f, Play.Get<UISprite>("UI Root/TopPanel/sptEnergy").fillAmount, 2);
        Play.Do("press " + Skills + "BtnGrabLeft/BtnGrabLeft", "wait 0.1", "release " + Skills + "BtnGrabLeft", "wait 0.1");
        Assert.Contains("hold GRAB", NextStep());
        Play.Do("press " + Skills + "BtnGrabLeft/BtnGrabLeft", "wait 0.6", "release " + Skills + "BtnGrabLeft");
        Assert.Contains("Hold GLIDE", NextStep());
        Play.Do("press " + Skills + "BtnGlide/BtnGlide", "wait 0.6", "release " + Skills + "BtnGlide");
        Assert.Contains("energy bar", NextStep());
        Assert.True(UIController.Instance.energySpriteManager.CanClick);   // step 6 unlocks it
        Play.Do("click UI Root/TopPanel/sptEnergy/sptEnergy");
        Assert.Contains("flags", NextStep());
        Play.Do("click UI Root/UIGuides/UIGuides");
        Assert.Contains("finish", NextStep());
        Play.Do("click UI Root/UIGuides/UIGuides");
        Assert.False(Play.Active("UI Root/UIGuides"));

        // The finish: the tutorial results, then the rating prompt; Back unlocks level 2, and the selecting scene's step shows.
        Until(() => Play.Active("UI Root/PopupPanel/RatingPopup"));
        Assert.True(Play.Active("UI Root/PopupPanel/ClearingTutorialPopup"));
        Assert.Equal(2100, Play.Player.coin);
        Play.Do("click UI Root/PopupPanel/RatingPopup/noButton", "wait 1", "click UI Root/PopupPanel/ClearingTutorialPopup/backButton");
        Assert.Contains("warehouse", NextStep());
        Assert.Equal("SelectingScene", Application.loadedLevelName);
        Assert.False(Play.Active("UI Root/RacePanel/ScrollView/LevelGrid/LevelItem2/Lock"));

        // All saved: +100 coins, 3 stars, level 2, the rating prompt seen (so never again).
        Play.Start(folder);
        Assert.Equal(2100, Play.Player.coin);
        Assert.Equal(3, Play.Player.levelPerforms[1].StarNum);
        Assert.Equal(2, Play.Player.highestLevelId);
        Assert.True(Play.Settings.isRatingShown);
    }

    [Fact]
    public void SelectingStepsAfterTheRaceEndTheTutorial()
    {
        // A player back from level 1's tutorial run: no guide in the main menu; the selecting scene resumes at index 9.
        BackFromLevel1();
        Assert.Null(Shell.Find("GuideManager"));
        Play.Do("click UI Root/MainPanel/singlePlayerButton");
        Assert.Contains("warehouse", NextStep());
        Play.Do("click UI Root/TopPanel/BtnWarehouse/BtnWarehouse");
        Assert.Contains("riders and boards", NextStep());
        Play.Do("click UI Root/PopupPanel/WarehousePopup/CharPanel/BtnCharRight/BtnCharRight", "wait 1");

        // The last step ends the tutorial: saved, the back key works again, and the guide is gone for good.
        Assert.True(Time.timeScale == 1 && !Play.Active(Info));
        Assert.True(JsonMapper.ToObject<SettingData>(PlayerPrefs.GetString(SettingData.prefsKey)).isTutorialOver);
        Play.Do("key Escape", "wait 0.5", "key Escape", "wait 1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
        Assert.Null(Shell.Find("GuideManager"));
        Play.Do("click UI Root/MainPanel/singlePlayerButton", "wait 2");
        Assert.True(Application.loadedLevelName == "SelectingScene" && Time.timeScale == 1 && Shell.Find("GuideManager") == null);

        // Step 10 with its pointed label gone shows without a pointer; with its button gone it is passed over.
        foreach (string gone in new[] { "BtnCharRight/Label", "BtnCharRight" })
        {
            BackFromLevel1();
            Play.Do("click UI Root/MainPanel/singlePlayerButton");
            NextStep();
            Shell.Find("UI Root/PopupPanel/WarehousePopup/CharPanel/" + gone).name = "Gone";
            Play.Do("click UI Root/TopPanel/BtnWarehouse/BtnWarehouse", "wait 1");
            if (gone != "BtnCharRight")
            {
                Assert.Contains("riders and boards", NextStep());
                Assert.Null(GameObject.Find("Pointer(Clone)"));
                Play.Do("click UI Root/PopupPanel/WarehousePopup/CharPanel/BtnCharRight/BtnCharRight", "wait 1");
            }
            Assert.True(Time.timeScale == 1 && !Play.Active(Info) && !Play.Get<UISprite>("GuideManager/Dimmer").enabled);
            Assert.True(Play.Settings.isTutorialOver);
        }
    }
}
