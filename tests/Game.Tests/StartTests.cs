/*
 * Boots the game through Play and checks three things: that the splash scene gives way to the main
 * menu between 4.9 and 5.9 seconds, that a save reads back after a restart, and that the config
 * tables keep the orderings and minimum sizes the tests assert.
 */
using System.Linq;
using ConfigManager;
using ConfigManager.LevelConfig;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootShowsTheSplashThenLoadsTheMainMenu()
    {
        Play.Start();
        string splash = Play.Do("show");
        Assert.Contains("scene PreLoadingScene_Fake", splash);
        Assert.Contains("UI Root/LoadingBar value=", splash);
        // Still on the splash at 4.9 s, but in the main menu one second later.
        Play.Do("wait 4.9");
        Assert.Equal("PreLoadingScene_Fake", Application.loadedLevelName);
        Play.Do("wait 1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void ASaveReadsBackWhatWasSaved()
    {
        // Start returns the save folder, and Start(folder) restarts on that save, so the values
        // checked afterwards come from the written save.
        string folder = Play.Start();
        Play.Player.coin = 1234;
        Play.Player.levelPerforms[1].Score = 77;
        Play.Settings.musicOn = false;
        GameData.Instance.Save();

        Play.Start(folder);
        Assert.Equal(1234, Play.Player.coin);
        Assert.Equal(77, Play.Player.levelPerforms[1].Score);
        Assert.False(Play.Settings.musicOn);
        // The reloaded save holds one perform entry per configured level.
        Assert.Equal(levelConfig.levelConfigs.Count, Play.Player.levelPerforms.Count);
    }

    [Fact]
    public void ConfigKeepsTheRulesTheCodeReliesOn()
    {
        var levels = levelConfig.levelConfigs;
        // Each level_id must equal its list index.
        for (int i = 0; i < levels.Count; i++)
            Assert.Equal(i, levels[i].level_id);
        foreach (int id in new[] { 1, 2, 6, 8, 9, 10 })
            Assert.NotNull(levelConfig.GetLevelInfo(id));
        // Skips index 0 and compares the sorted, distinct map names.
        Assert.Equal(new[] { "BonusLevel", "Britain", "Japan", "Russia", "Switzerland", "USA" },
            levels.Skip(1).Select(l => l.map).Distinct().OrderBy(m => m).ToArray());
        Assert.All(levels.Where(l => l.level_mode == LevelMode.Rank), l => Assert.True(l.ais.Length >= 3));
        Assert.True(charactersConfig.names.Length >= 6 && charactersConfig.owned[0]);
        Assert.Contains("Yuki", charactersConfig.names);
        Assert.True(boardConfig.names.Length >= 7);
        Assert.Contains("Rainbow", boardConfig.names);
        Assert.Contains("EMIRATE", boardConfig.names);
        // Element-by-element match, so both arrays must list the same coin counts in the same
        // order.
        Assert.Equal(Platform.coinCount.Length, coinItemConfig.coinNums.Length);
        for (int i = 0; i < coinItemConfig.coinNums.Length; i++)
            Assert.Equal(Platform.coinCount[i], coinItemConfig.coinNums[i]);
        // The three angles must rise strictly, and the largest must stay below 180.
        Assert.True(joystickConfig.maxSpeedUpAngle < joystickConfig.maxSpeedUpWhileTurningAngle);
        Assert.True(joystickConfig.maxSpeedUpWhileTurningAngle < joystickConfig.maxTurningAngle && joystickConfig.maxTurningAngle < 180);
    }
}
