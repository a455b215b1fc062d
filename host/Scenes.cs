using UnityEngine;

// The scene builders: what each scene of the game would hold, made in code, since the engine's
// scene files are not here.
public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("PreLoadingScene_Fake", () => { Transform root = Build.Obj("UI Root").transform; root.gameObject.AddComponent<FakeLoading>().loadingBar = Build.Add<UISlider>("LoadingBar", root); });
        Engine.RegisterScene("PreLoadingScene", () => { Transform root = Build.Obj("UI Root").transform; root.gameObject.AddComponent<PreLoading>().loadingBar = Build.Add<UISlider>("LoadingBar", root); });
        Engine.RegisterScene("MainMenuScene", MainMenu);
        Engine.RegisterScene("SelectingScene", Selecting);
        foreach (string name in new[] { "GameScene_USA", "GameScene_Japan", "GameScene_Switzerland", "GameScene_Britain", "GameScene_Russia", "BonusLevel" })
            Engine.RegisterScene(name, Race);
    }
}
