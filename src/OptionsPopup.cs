/*
 * Lets the player toggle music, sound, stick or tilt input and notifications, and open credits.
 * Each toggle flips a local flag, redraws the button through its ChangeBtnState and applies the
 * change. Music and sound go to AudioManager, while stick mode and notifications are written into
 * settingData and saved. InitBtn runs on every enable, so the flags and buttons are reloaded from
 * settingData each time the popup opens.
 */
using UnityEngine;

/// <summary>
/// Options popup.
/// </summary>
public class OptionsPopup : PopupBase
{
    [SerializeField]
    private UIButton cancelButton;
    [SerializeField]
    private UIButton musicButton;
    [SerializeField]
    private UIButton soundButton;
    [SerializeField]
    private UIButton stickOrTiltButton;
    [SerializeField]
    private UIButton notificationButton;
    [SerializeField]
    private UIButton creditsButton;

    /// <summary>
    /// Local copies of the settings, loaded by InitBtn. The click handlers flip these rather than
    /// reading settingData again.
    /// </summary>
    private bool musicOnSelected;
    private bool soundOnSelected;
    private bool stickOnSelected;
    private bool notificationOnSelected;

    void Awake()
    {

    }

    void OnEnable()
    {
        EventDelegate.Add(cancelButton.onClick, Cancel);
        EventDelegate.Add(musicButton.onClick, OnMusicBtnClick);
        EventDelegate.Add(soundButton.onClick, OnSoundBtnClick);
        EventDelegate.Add(stickOrTiltButton.onClick, OnStickOrTiltBtnClick);
        EventDelegate.Add(notificationButton.onClick, OnNotificationBtnClick);
        EventDelegate.Add(creditsButton.onClick, OnCreditsBtnClick);

        InitBtn();
    }

    void OnDisable()
    {
        EventDelegate.Remove(cancelButton.onClick, Cancel);
        EventDelegate.Remove(musicButton.onClick, OnMusicBtnClick);
        EventDelegate.Remove(soundButton.onClick, OnSoundBtnClick);
        EventDelegate.Remove(stickOrTiltButton.onClick, OnStickOrTiltBtnClick);
        EventDelegate.Remove(notificationButton.onClick, OnNotificationBtnClick);
        EventDelegate.Remove(creditsButton.onClick, OnCreditsBtnClick);
    }

    void Cancel()
    {
        transform.parent.GetComponent<PopupManager>().CloseTopPopup();
    }

    void InitBtn()
    {
        // These three buttons are forced active before their states are drawn. The notification
        // button is not touched here.
        musicButton.gameObject.SetActiveRecursively(true);
        soundButton.gameObject.SetActiveRecursively(true);
        stickOrTiltButton.gameObject.SetActiveRecursively(true);

        BtnSelected(musicButton, GameData.Instance.settingData.musicOn);
        musicOnSelected = GameData.Instance.settingData.musicOn;
        BtnSelected(soundButton, GameData.Instance.settingData.soundOn);
        soundOnSelected = GameData.Instance.settingData.soundOn;
        BtnSelected(stickOrTiltButton, GameData.Instance.settingData.isStick);
        stickOnSelected = GameData.Instance.settingData.isStick;
        BtnSelected(notificationButton, GameData.Instance.settingData.notification);
        notificationOnSelected = GameData.Instance.settingData.notification;
    }

    /// <summary>
    /// Each button must carry a ChangeBtnState component, which supplies its on and off looks.
    /// </summary>
    void BtnSelected(UIButton btn, bool selected)
    {
        if (selected)
        {
            btn.GetComponent<ChangeBtnState>().OnBtnSelected();
        }
        else
        {
            btn.GetComponent<ChangeBtnState>().OnBtnUnselected();
        }
    }

    void OnMusicBtnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        musicOnSelected = !musicOnSelected;
        BtnSelected(musicButton, musicOnSelected);
        // This popup does not write musicOn itself; any storing of the new state is up to
        // AudioManager.
        AudioManager.Instance.UpdateMusicStatus(musicOnSelected);
    }

    void OnSoundBtnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        soundOnSelected = !soundOnSelected;
        BtnSelected(soundButton, soundOnSelected);
        AudioManager.Instance.UpdateSoundStatus(soundOnSelected);
    }

    void OnStickOrTiltBtnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        // Without an accelerometer, tilt cannot be used, so only the toast is shown and the stick
        // flag, caption and saved setting stay as they are.
        if (SystemInfo.supportsAccelerometer == false)
        {
            Platform.ToastLong("The device do not support Accelerometer!");
            return;
        }

        stickOnSelected = !stickOnSelected;
         GameData.Instance.settingData.isStick = stickOnSelected;
         stickOrTiltButton.transform.Find("lblName").GetComponent<UILabel>().text = stickOnSelected ? "STICK" : "TILT";
        BtnSelected(stickOrTiltButton, stickOnSelected);
        // The field is set before Save, so the stored settings include the new mode.
        GameData.Instance.settingData.Save(SettingData.prefsKey);
    }

    void OnNotificationBtnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        notificationOnSelected = !notificationOnSelected;
        GameData.Instance.settingData.notification = notificationOnSelected;
        BtnSelected(notificationButton, notificationOnSelected);
        GameData.Instance.settingData.Save(SettingData.prefsKey);

        // Turning notifications on schedules them all through Platform; turning them off cancels
        // them all.
        if (notificationOnSelected)
        {
            Platform.SetAllNotifications();
        }
        else
        {
            Platform.CancleAllNotification();
        }
    }

    void OnCreditsBtnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        // Credits are pushed on top of this popup by the parent PopupManager, so closing credits
        // returns here.
        transform.parent.GetComponent<PopupManager>().PopupCredit();
    }
}
