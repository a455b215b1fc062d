/*
 * Shows a warning sprite until the more-games button has been clicked once; the click sets and
 * saves a flag so the sprite stays hidden on later starts.
 */
using UnityEngine;

public class MoreGamesWarning : MonoBehaviour {

    public GameObject warningSprite;

	// Use this for initialization
	void Start () {
        warningSprite.active = !GameData.Instance.settingData.isMoreGamesShown;
	}

    void OnClick() {
        if(!GameData.Instance.settingData.isMoreGamesShown) {
            GameData.Instance.settingData.isMoreGamesShown = true;
            // The flag is saved right away so that the sprite stays hidden after a restart.
            GameData.Instance.settingData.Save(SettingData.prefsKey);
            warningSprite.active = false;
        }
    }
}
