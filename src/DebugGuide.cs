/*
 * On click, closes the top popup, clears the tutorial, in-game tutorial and rating-shown flags,
 * saves them, and loads "PreLoadingScene_Fake".
 */
using UnityEngine;

public class DebugGuide : MonoBehaviour {

    void OnClick() {
        MainMenuSceneMgr.Instance.popMgr.CloseTopPopup();
        GameData.Instance.settingData.isTutorialOver = false;
        GameData.Instance.settingData.isInGameTutorialOver = false;
        GameData.Instance.settingData.isRatingShown = false;
        // Saving before the load keeps the reset flags for the scene that is loaded next.
        GameData.Instance.Save();
        Application.LoadLevel("PreLoadingScene_Fake");
    }
}
