/*
 * Asks the player to rate the app. Either button closes it through the parent PopupManager, and
 * Yes first calls Platform.Rating.
 */
using UnityEngine;

public class RatingPopup : PopupBase {

    public UIButton yesButton;
    public UIButton noButton;
    
	void OnEnable () {
        EventDelegate.Add(yesButton.onClick, GoRating);
        EventDelegate.Add(noButton.onClick, NoRating);
	}
    void OnDisable()
    {
        EventDelegate.Remove(yesButton.onClick, GoRating);
        EventDelegate.Remove(noButton.onClick, NoRating);
    }
    void GoRating() 
    {
        Platform.Rating();
        transform.parent.GetComponent<PopupManager>().CloseTopPopup();
    }
    void NoRating()
    {
        Debug.LogWarning("Close Rating");
        transform.parent.GetComponent<PopupManager>().CloseTopPopup();
    }
    /// <summary>
    /// when show it's need to set RateFlag
    /// </summary>
    public override void Show()
    {
        // Showing the popup marks isRatingShown and saves at once, so the flag is set even if the
        // player declines.
        base.Show();
        GameData.Instance.settingData.isRatingShown = true;
        GameData.Instance.settingData.Save(SettingData.prefsKey);
    }
}
