/*
 * Routes every scene switch through ChangeScene, which records the target in CurrScene and
 * CurrSceneName and then loads the PreLoadingScene. PreLoading reads CurrSceneName to load the
 * real target. SwitchToGame chooses the game scene from the selected level's map string. Back acts
 * on CurrScene, and while it is still NONE it first works out the scene from the loaded level
 * name. ShowShopImmedietlyInSelecting is shared state that the warehouse popup reads and clears.
 */
using UnityEngine;

public static class SceneManager {
    private const string fakeLoadingScene = "PreLoadingScene_Fake";

    private const string mainMenuSceneName = "MainMenuScene";
    private const string selectingSceneName = "SelectingScene";
    private const string loadingSceneName = "PreLoadingScene";
    private const string gameScene_USA_Name = "GameScene_USA";
    private const string gameScene_Japan_Name = "GameScene_Japan";
    private const string gameScene_Switzerland_Name = "GameScene_Switzerland";
    private const string gameScene_Britain_Name = "GameScene_Britain";
    private const string gameScene_Russia_Name = "GameScene_Russia";
    private const string gameScene_Bonus_Name = "BonusLevel";
   
    /// <summary>
    /// Stays NONE until a switch happens, so Back must work the scene out from the loaded level.
    /// </summary>
    public static SceneEnum CurrScene = SceneEnum.NONE;

    /// <summary>
    /// Defaults to the main menu, so a loader that runs before any switch loads that scene.
    /// </summary>
    public static string CurrSceneName = mainMenuSceneName;

    public enum SceneEnum
    {
        FAKE_LOADING,
        PRE_LOADING,
        MAIN_MENU,
        SELECTING,
		NONE,
        GAME_USA,
        GAME_JAPAN,
        GAME_SWITZERLAND,
        GAME_BRITAIN,
        GAME_RUSSIA,
        GAME_BONUS
    }

    public static bool ShowShopImmedietlyInSelecting;


    private static void ChangeScene(SceneEnum scene)
    {
        CurrScene = scene;
        // Enum values with no case here keep the previous CurrSceneName while CurrScene still
        // changes.
        switch (scene)
        {
            case (SceneEnum.MAIN_MENU):
                CurrSceneName = mainMenuSceneName;
                break;
            case (SceneEnum.GAME_USA):
                CurrSceneName = gameScene_USA_Name;
                break;
            case (SceneEnum.GAME_JAPAN):
                CurrSceneName = gameScene_Japan_Name;
				break;
            case (SceneEnum.GAME_SWITZERLAND):
                CurrSceneName = gameScene_Switzerland_Name;
                break;
            case (SceneEnum.GAME_BRITAIN):
                CurrSceneName = gameScene_Britain_Name;
                break;
            case (SceneEnum.GAME_RUSSIA):
                CurrSceneName = gameScene_Russia_Name;
                break;
            case (SceneEnum.GAME_BONUS):
                CurrSceneName = gameScene_Bonus_Name;
                break;
            case (SceneEnum.SELECTING):
                CurrSceneName = selectingSceneName;
                break;
        }

        // CurrSceneName must be set before this call, because the loading scene reads it.
        Application.LoadLevel(loadingSceneName);
    }


    public static void SwitchToSelecting()
    {
        ChangeScene(SceneEnum.SELECTING);
    }

	public static void SwitchToSelecting(bool showShopImmedietlyInSelecting)
	{
		ChangeScene(SceneEnum.SELECTING);
        // Set after the switch; the overload without a parameter leaves any earlier value
        // untouched.
        ShowShopImmedietlyInSelecting = showShopImmedietlyInSelecting;
	}

    public static void SwitchToGame()
    {
		// Five country names match literal strings and the bonus level matches its scene name; any
		// other map value loads nothing.
		string map = CommonContainer.Scene.SelectedLevel.map;
        if (map == "USA")
        {
            ChangeScene(SceneEnum.GAME_USA);
        }
		else if (map == "Japan")
		{
			ChangeScene(SceneEnum.GAME_JAPAN);
		}
		else if (map == "Switzerland")
		{
			ChangeScene(SceneEnum.GAME_SWITZERLAND);
		}
		else if (map == "Britain")
		{
			ChangeScene(SceneEnum.GAME_BRITAIN);
		}
		else if (map == "Russia")
		{
			ChangeScene(SceneEnum.GAME_RUSSIA);
		}
        else if (map == gameScene_Bonus_Name)
        {
            ChangeScene(SceneEnum.GAME_BONUS);
        }
		

    }

    

    public static void SwitchToMainMenu()
    {
        // Resets the time scale so the menu runs at normal speed, whatever value a game scene left
        // behind.
        Time.timeScale = 1;

        ChangeScene(SceneEnum.MAIN_MENU);
    }

    public static void Back()
    {
        Debug.LogWarning(CurrScene);
        // Only the main menu, selecting and NONE states react; in game scenes Back does nothing.
        switch (CurrScene)
        {
            case (SceneEnum.MAIN_MENU):
                {
                    Debug.LogWarning("popupExitApp");
                    MainMenuSceneMgr.Instance.popMgr.PopupExitApp();
                    break;
                }
            case (SceneEnum.SELECTING):
                {
                    ChangeScene(SceneEnum.MAIN_MENU);
                    break;
                }
            case SceneEnum.NONE:
                {
                    // If the loaded scene is not one of these three names, CurrScene stays NONE
                    // and Back does nothing.
                    SetCurrScene();
                    if (CurrScene != SceneEnum.NONE)
                    {
                        // Recurses at most once, because CurrScene is no longer NONE.
                        Back();
                    }
                    break;
                }
        }
    }

    private static void SetCurrScene()
    {
        // Matches the main menu, selecting and USA scenes and sets the name and the enum together.
        var sName = Application.loadedLevelName;
        if (sName == mainMenuSceneName)
        {
            CurrSceneName = mainMenuSceneName;
            CurrScene = SceneEnum.MAIN_MENU;
        }
        else if (sName == selectingSceneName)
        {
            CurrSceneName = selectingSceneName;
            CurrScene = SceneEnum.SELECTING;
        }
        else if (sName == gameScene_USA_Name)
        {
            CurrSceneName = gameScene_USA_Name;
            CurrScene = SceneEnum.GAME_USA;
        }
    }
}
