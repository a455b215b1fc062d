using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the program does: the host's builders and frame loop, typed commands,
// on a save folder of the test's own.
public static class Play
{
    /// <summary>Starts the program on a new, empty save folder (or the given one).</summary>
    public static string Start(string saveFolder = null)
    {
        saveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "ski-test-" + Guid.NewGuid().ToString("N"));
        Engine.SaveFolder = saveFolder;
        Engine.Reset();
        // Statics a new process starts without (Engine.Reset sends no OnDisable, so old listeners would stay).
        typeof(GameData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(EventManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (FieldInfo f in typeof(GameEventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            f.SetValue(null, null);
        SceneManager.ShowShopImmedietlyInSelecting = false;
        SceneManager.CurrScene = SceneManager.SceneEnum.NONE;
        SceneManager.CurrSceneName = "MainMenuScene";
        CommonContainer.Constants.dailyBonusShownOnEnterGame = false;
        Shell.Boot();
        return saveFolder;
    }

    /// <summary>Runs typed commands and returns what `show` and the game printed meanwhile.</summary>
    public static string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                Shell.Execute(command, output);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>From the start to the main menu: the splash's 5 s and the load.</summary>
    public static void ToMainMenu(string saveFolder = null)
    {
        Start(saveFolder);
        Do("wait 6");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
    }

    /// <summary>From the start to the main menu with a save whose tutorial is over and whose daily bonus is
    /// taken today, as a returning player has.</summary>
    public static string ReturningPlayer()
    {
        string folder = Start();
        Settings.isTutorialOver = true;
        Settings.isInGameTutorialOver = true;
        Player.lastDailyBonusTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        GameData.Instance.Save();
        ToMainMenu(folder);
        return folder;
    }

    public static T Get<T>(string path) where T : Component
    {
        GameObject go = Shell.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go.GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<UILabel>(path).text;
    }

    public static bool Active(string path)
    {
        GameObject go = Shell.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static PlayerData Player { get { return GameData.Instance.playerData; } }
    public static SettingData Settings { get { return GameData.Instance.settingData; } }
}
