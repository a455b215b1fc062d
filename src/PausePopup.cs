/*
 * In-game pause menu offering resume, retry, main menu and the level objective, plus music, sound
 * and stick or tilt toggles that work as on the options screen. Show also shows the in-game
 * feature view. Hide resets Time.timeScale to 1 and hides that view, and once the hide animation
 * ends, TweenOver calls the resume callback if one is set. Changing stick mode also asks the
 * player's input controller to switch mode.
 */
using UnityEngine;

/// <summary>
/// Pause popup.
/// </summary>
public class PausePopup : PopupBase
{
    public delegate void OnResumeDelegate();

    [SerializeField]
    private UIButton resumeButton;
    [SerializeField]
    private UIButton mainMenuButton;
    [SerializeField]
    private UIButton retryButton;
    [SerializeField]
    private UIButton objectiveButton;
    [SerializeField]
    private UIButton musicButton;
    [SerializeField]
    private UIButton soundButton;
    [SerializeField]
    private UIButton stickOrTiltButton;

    private bool musicOnSelected;
    private bool soundOnSelected;
    private bool stickOnSelected;

    private OnResumeDelegate onResumeDele;
    /// <summary>
    /// Looked up on every enable from the main scene's "Player" container; only the stick toggle
    /// uses it.
    /// </summary>
    private CharacterContainer charContainer;

    void OnEnable()
    {
        EventDelegate.Add(resumeButton.onClick, Resume);
        EventDelegate.Add(mainMenuButton.onClick, GoMainMenu);
        EventDelegate.Add(retryButton.onClick, Retry);
        EventDelegate.Add(objectiveButton.onClick, ShowObjective);
        EventDelegate.Add(musicButton.onClick, OnMusicBtnClick);
        EventDelegate.Add(soundButton.onClick, OnSoundBtnClick);
        EventDelegate.Add(stickOrTiltButton.onClick, OnStickOrTiltBtnClick);

        charContainer = MainSceneContainer.Instance.GetCharContainer("Player");
        InitBtn();
    }

    void OnDisable()
    {
        EventDelegate.Remove(resumeButton.onClick, Resume);
        EventDelegate.Remove(mainMenuButton.onClick, GoMainMenu);
        EventDelegate.Remove(retryButton.onClick, Retry);
        EventDelegate.Remove(objectiveButton.onClick, ShowObjective);
        EventDelegate.Remove(musicButton.onClick, OnMusicBtnClick);
        EventDelegate.Remove(soundButton.onClick, OnSoundBtnClick);
        EventDelegate.Remove(stickOrTiltButton.onClick, OnStickOrTiltBtnClick);
    }

    /// <summary>
    /// Unlike the options popup, the buttons are not reactivated here and there is no notification
    /// toggle.
    /// </summary>
    void InitBtn()
    {
        BtnSelected(musicButton, GameData.Instance.settingData.musicOn);
        musicOnSelected = GameData.Instance.settingData.musicOn;
        BtnSelected(soundButton, GameData.Instance.settingData.soundOn);
        soundOnSelected = GameData.Instance.settingData.soundOn;
        BtnSelected(stickOrTiltButton, GameData.Instance.settingData.isStick);
        stickOnSelected = GameData.Instance.settingData.isStick;
    }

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

        if (SystemInfo.supportsAccelerometer == false)
        {
            Platform.ToastLong("The device do not support Accelerometer!");
            return;
        }

        // Same steps as in the options popup, but the caption is left alone and the input
        // controller is refreshed after the save.
        stickOnSelected = !stickOnSelected;
        GameData.Instance.settingData.isStick = stickOnSelected;
        BtnSelected(stickOrTiltButton, stickOnSelected);
        GameData.Instance.settingData.Save(SettingData.prefsKey);
        charContainer.inputCtrl.UpdateInputMode();
    }

    protected override void TweenOver()
    {
        dimmer.active = false;

        if (tweener.tweenGroup == 1)
        {
            EventDelegate.Remove(tweener.onFinished, TweenOver);
        }

        // Runs only after the hide tween, so resuming waits for the closing animation.
        if (onResumeDele != null)
        {
            onResumeDele();
        }
    }

    public override void Show()
    {
        base.Show();
        Platform.ShowFeatureViewInGame();
    }

    public override void Hide()
    {
        base.Hide();
        // Any exit through the popup stack, including Resume, passes through here and restores
        // normal time.
        Time.timeScale = 1f;
        Platform.HideFeatureViewInGame();
    }

    void Resume()
    {
        AudioManager.Instance.PlayBtnSound();
        // Closes whatever popup is on top of the main scene's manager, which starts Hide.
        MainSceneContainer.Instance.popupManager.CloseTopPopup();
    }

    void GoMainMenu()
    {
        AudioManager.Instance.PlayBtnSound();
        Platform.HideFeatureViewInGame();
        // Time is reset before the scene switch because this path leaves the popup without going
        // through Hide.
        Time.timeScale = 1f;
        SceneManager.SwitchToSelecting();
        Platform.FlurryLog_LevelMiddleMainMenu(MainSceneContainer.Instance.levelInfo.level_id);
    }

    void Retry()
    {
        AudioManager.Instance.PlayBtnSound();
        // Time scale and the feature view are reset here, and Hide resets them again when
        // CloseTopPopup pops this popup. The retry runs before the close.
        Time.timeScale = 1f;
        Platform.HideFeatureViewInGame();
        MainSceneContainer.Instance.Retry();
        transform.parent.GetComponent<PopupManager>().CloseTopPopup();
        Platform.FlurryLog_LevelMiddleRetry(MainSceneContainer.Instance.levelInfo.level_id);
    }

    void ShowObjective()
    {
        AudioManager.Instance.PlayBtnSound();
        // The objective popup is pushed on top of the pause menu, which stays in the stack beneath
        // it.
        transform.parent.GetComponent<PopupManager>().PopupGameObjective(CommonContainer.Scene.SelectedLevel);
    }
}
