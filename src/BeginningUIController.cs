/*
 * Drives the main menu buttons and the limited-time-offer countdown. Awake wires each button to a
 * handler that plays the button sound and then opens a popup, switches scene, or shows more games
 * after a short delay. Popup handlers turn on topPanel if it is off, and the popup manager calls
 * DisableTopPanel when its list empties, so the panel shows only while popups are open. Start
 * reads the saved offer end time and runs RefreshTimeLeftLabel once a second until the offer is
 * bought or expires, which hides the offer button and label and stops the repeat.
 */
using System;
using System.Collections;
using UnityEngine;

public class BeginningUIController : MonoBehaviour
{
    [SerializeField]
    private UIButton singlePlayerButton;

    [SerializeField]
    private UIButton shopButton;

    [SerializeField]
    private UIButton optionsButton;
    [SerializeField]
    private UIButton moreGamesButton;
    [SerializeField]
    private UIButton dailyBonusButton;

    [SerializeField]
    private UIButton limitedTimeOfferButton;
    [SerializeField]
    private UILabel limitedTimeOfferLabel;
    public UIButton slotButton;

    public PopupManager popupManager;

    public UIPanel topPanel;
    public UIButton backButton;

    private DateTime limitedTimeOfferEndTime;
    private TimeSpan timeLeft;

    void Awake()
    {
        EventDelegate.Add(this.singlePlayerButton.onClick, this.OnBtnPlayClicked);
        EventDelegate.Add(this.optionsButton.onClick, this.OnBtnOptionsClicked);
        EventDelegate.Add(this.shopButton.onClick, this.OnBtnShopClicked);
        EventDelegate.Add(this.moreGamesButton.onClick, this.OnBtnMoreGamesClicked);
        EventDelegate.Add(this.backButton.onClick, this.GoBack);
        EventDelegate.Add(this.dailyBonusButton.onClick, this.OnDailyBonusClicked);
        EventDelegate.Add(this.limitedTimeOfferButton.onClick, this.OnLimitedTimeOfferClicked);
        EventDelegate.Add(this.slotButton.onClick, this.OnSlotClicked);
        // This callback is the only place here that turns topPanel off; the popup handlers below
        // rely on it to hide the panel again after the last popup closes.
        this.popupManager.SetPopupEmptyDele(new PopupManager.OnPopupListEmpty(this.DisableTopPanel));
    }

    void Start()
    {
        // The end time is read once, so later changes to settingData during this scene are not
        // reflected in the countdown.
        this.limitedTimeOfferEndTime = GameData.Instance.settingData.limitedTimeOfferEndTime;
        // The first call runs at time 0, so the label is filled at once and then every second
        // until HideLimitedTimeOfferButton cancels it; the string must match the method name.
        this.InvokeRepeating("RefreshTimeLeftLabel", 0, 1);
    }

    /// <summary>
    /// refresh daily bonus
    /// </summary>
    public void RefreshDailyBonusBtn()
    {
        // Returns silently when the daily bonus button has no DailyBonusBtn component.
        DailyBonusBtn dbb = dailyBonusButton.GetComponent<DailyBonusBtn>();
        if (!dbb) {
            return;
        }
        dbb.Refresh();
    }

    void OnSlotClicked()
    {
        AudioManager.Instance.PlayBtnSound();
        popupManager.PopupSlot();
        if (!this.topPanel.gameObject.active)
        {
            this.topPanel.gameObject.SetActiveRecursively(true);
        }
    }

    void OnDailyBonusClicked()
    {
        AudioManager.Instance.PlayBtnSound();
        // Without a network the popup is not opened and topPanel is left as it was; only a short
        // toast is shown.
        if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable) {
            Platform.ToastShort("Network needed");
            return;
        }
        this.popupManager.PopupDailyBonus();
        if (!this.topPanel.gameObject.active)
        {
            this.topPanel.gameObject.SetActiveRecursively(true);
        }
    }

    void OnLimitedTimeOfferClicked()
    {
        AudioManager.Instance.PlayBtnSound();

        if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
        {
            Platform.ToastShort("Network needed");
            return;
        }
        this.popupManager.PopupLimitedTimeOffer();
        if (!this.topPanel.gameObject.active)
        {
            this.topPanel.gameObject.SetActiveRecursively(true);
        }
    }

    void GoBack()
    {
        AudioManager.Instance.PlayBtnSound();
        popupManager.CloseTopPopup();
    }

    void DisableTopPanel()
    {
        this.topPanel.gameObject.SetActiveRecursively(false);
    }

    void OnBtnOptionsClicked()
    {
        AudioManager.Instance.PlayBtnSound();
        popupManager.PopupOptions();
        if (!this.topPanel.gameObject.active)
        {
            this.topPanel.gameObject.SetActiveRecursively(true);
        }
    }

    void OnBtnMoreGamesClicked()
    {
        AudioManager.Instance.PlayBtnSound();
        // Returns at once; Platform.ShowMoreGames runs 0.1 seconds of scaled time later from the
        // coroutine.
        StartCoroutine(this.DelayShowMoreGames());
    }

    IEnumerator DelayShowMoreGames()
    {
        yield return new WaitForSeconds(0.1f);
        Platform.ShowMoreGames();
    }

    void OnBtnShopClicked()
    {
        AudioManager.Instance.PlayBtnSound();
        SceneManager.SwitchToSelecting(true);
    }

    void OnBtnPlayClicked()
    {
        AudioManager.Instance.PlayBtnSound();
        SceneManager.SwitchToSelecting();
    }

    /// <summary>
    /// Converts a pixel size to UIRoot units: with activeHeight 640 and Screen.height 1280 the
    /// ratio is 0.5, so (200, 100) becomes (100, 50); without a UIRoot the size is returned
    /// unchanged.
    /// </summary>
    Vector2 GetAjustedSize(Vector2 realSize)
    {
        Vector2 ajustedSize = realSize;
        UIRoot uiRoot = (UIRoot) FindObjectOfType(typeof(UIRoot));
        if (uiRoot != null)
        {
            float ratio = (float) uiRoot.activeHeight / Screen.height;
            ajustedSize.x = realSize.x * ratio;
            ajustedSize.y = realSize.y * ratio;
        }
        return ajustedSize;
    }

    /// <summary>
    /// disable the limited time offer button when times out or bought
    /// </summary>
    void HideLimitedTimeOfferButton()
    {
        // Cancelling first stops the once-a-second refresh so the hidden label is not rewritten.
        this.CancelInvoke("RefreshTimeLeftLabel");
        this.limitedTimeOfferButton.gameObject.SetActiveRecursively(false);
        this.limitedTimeOfferLabel.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// refresh the time label of times up label every second
    /// </summary>
    public void RefreshTimeLeftLabel()
    {
        if (GameData.Instance.settingData.boughtLimitedTimeOffer)
        {
            HideLimitedTimeOfferButton();
        }
        // Remaining time is recomputed from the local clock on every call.
        this.timeLeft = this.limitedTimeOfferEndTime - DateTime.Now;
        // Days are folded into the hour field, so 1 day, 2 hours, 5 minutes and 9 seconds shows as
        // "26:05:09".
        this.limitedTimeOfferLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", this.timeLeft.Hours + timeLeft.Days * 24, this.timeLeft.Minutes, this.timeLeft.Seconds);
        // Zero or negative time means the offer has ended, including the exact moment of expiry.
        if (this.timeLeft.TotalSeconds <= 0)
        {
            HideLimitedTimeOfferButton();
        }
    }

    /// <summary>
    /// Returns the value from the last refresh, so it can lag the clock by up to a second.
    /// </summary>
    public TimeSpan GetTimeLeft()
    {
        return this.timeLeft;
    }
}
