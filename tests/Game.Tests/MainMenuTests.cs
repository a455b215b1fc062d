/*
 * Drives the game through the main menu as a player would, with Play's boot, typed commands and
 * waits. It checks the results in the live scene objects, in the settings and player data read
 * back from PlayerPrefs as JSON, and in what the billing calls print. Enter builds a save on a
 * fresh folder, saves it, then boots again on that same folder, so the menu reads the prepared
 * state from the save rather than from memory. Each call to Enter uses a new folder, so tests that
 * enter twice start over each time.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// Path prefixes of the menu's two panels; the object paths below are joined onto them.
    /// </summary>
    const string Menu = "UI Root/MainPanel/", Pop = "UI Root/PopupPanel/";

    /// <summary>The program from the start to the main menu on a save whose tutorial is over and whose
    /// daily bonus is taken today, changed first by setup.</summary>
    static void Enter(Action setup = null, bool tutorialOver = true)
    {
        // This first boot only supplies a new folder and fresh game data to edit; ToMainMenu boots
        // again on that folder below.
        string folder = Play.Start();
        Play.Settings.isTutorialOver = Play.Settings.isInGameTutorialOver = tutorialOver;
        Play.Player.lastDailyBonusTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (setup != null) setup();
        // Without this save the second boot would read none of the changes made above.
        GameData.Instance.Save();
        Play.ToMainMenu(folder);
    }

    /// <summary>
    /// Reads what the game last wrote under the key, so these checks hold only if the game saved
    /// after the change.
    /// </summary>
    static T Saved<T>(string key) { return JsonMapper.ToObject<T>(PlayerPrefs.GetString(key)); }
    /// <summary>
    /// The music player is the AudioSource on the scene's AudioManager object.
    /// </summary>
    static AudioSource Music { get { return ((AudioManager)UnityEngine.Object.FindObjectOfType(typeof(AudioManager))).GetComponent<AudioSource>(); } }

    [Fact]
    public void EnteringOnFirstLaunchSetsTheOfferWindowAndLoadsTheMenu()
    {
        // A first launch: a new empty folder and no prepared save.
        Play.ToMainMenu();
        SettingData saved = Saved<SettingData>(SettingData.prefsKey);
        Assert.False(saved.isFirstOpenGame);
        // The offer ends 48 hours after the first launch; the lower bound of 47.9 leaves six
        // minutes of slack for the boot and the load.
        Assert.InRange((saved.limitedTimeOfferEndTime - DateTime.Now).TotalHours, 47.9, 48);
        Play.Do("wait 0.1");
        Assert.True(Music.isPlaying);
        Assert.NotNull(Shell.Find("GuideManager"));
        Assert.NotNull(Shell.Find("SnowEffect(Clone)"));
        MainMenuSceneMgr mgr = MainMenuSceneMgr.Instance;
        // Six character models and seven boards are loaded and hidden, and none of the characters
        // has an object at that bone path.
        Assert.Equal(6, mgr.charObjs.Count(c => c != null && !c.activeSelf && c.transform.Find("Bip001/Dummy001/huaban") == null));
        Assert.Equal(7, mgr.boardObjs.Count(b => b != null && !b.activeSelf));
    }

    [Fact]
    public void PlayAndShopLoadSelectingThroughPreLoadingKeepingAudioAndPlatform()
    {
        Enter();
        // Kept so the checks below can show that the scene loads do not replace these two objects.
        UnityEngine.Object audio = UnityEngine.Object.FindObjectOfType(typeof(AudioManager)), platform = Platform.Instance;
        Play.Do("click " + Menu + "singlePlayerButton");
        // Both menu buttons pass through the loading scene first, and one second later the
        // selecting scene is up.
        Assert.Equal("PreLoadingScene", Application.loadedLevelName);
        Play.Do("wait 1");
        Assert.Equal("SelectingScene", Application.loadedLevelName);
        // The flag tells the selecting scene whether to open its shop: false after PLAY, true
        // after the shop button below.
        Assert.False(SceneManager.ShowShopImmedietlyInSelecting);
        Assert.True(audio && platform);
        Assert.Same(audio, UnityEngine.Object.FindObjectOfType(typeof(AudioManager)));
        Assert.Same(platform, Platform.Instance);

        // A new folder and boot, so the shop run starts from the menu again.
        Enter();
        Play.Do("click " + Menu + "shopButton");
        Assert.Equal("PreLoadingScene", Application.loadedLevelName);
        Assert.True(SceneManager.ShowShopImmedietlyInSelecting);
        Play.Do("wait 1");
        Assert.Equal("SelectingScene", Application.loadedLevelName);
    }

    [Fact]
    public void OptionsToggleAndSaveSettingsAndOpenCredits()
    {
        Enter();
        string o = Pop + "OptionsPopup/";
        // Every option starts on, so one click each turns music, sound, stick control and
        // notifications off.
        Play.Do("click " + Menu + "optionsButton", "wait 0.3", "click " + o + "musicButton", "click " + o + "soundButton",
            "click " + o + "stickOrTiltButton", "click " + o + "notificationButton", "click " + Menu + "singlePlayerButton", "wait 1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);   // the popup's dimmer takes the tap on PLAY
        Assert.True(Play.Active("UI Root/TopPanel/BtnBack"));   // the top panel, hidden on entry, comes with the popup
        SettingData saved = Saved<SettingData>(SettingData.prefsKey);
        Assert.False(saved.musicOn || saved.soundOn || saved.isStick || saved.notification);
        Assert.False(Music.isPlaying);
        // With stick off, the control button reads TILT.
        Assert.Equal("TILT", Play.Get<UILabel>(o + "stickOrTiltButton/lblName").text);
        Assert.True(Play.Active(o + "musicButton/unselectedWidget") && !Play.Active(o + "musicButton/selectedWidget"));

        // A second click turns the music back on, starts it again and saves at once.
        Play.Do("click " + o + "musicButton");
        Assert.True(Saved<SettingData>(SettingData.prefsKey).musicOn && Music.isPlaying);
        // With the accelerometer reported missing, the test expects this click to leave the saved
        // control choice unchanged.
        SystemInfo.supportsAccelerometer = false;
        Play.Do("click " + o + "stickOrTiltButton");
        Assert.False(Saved<SettingData>(SettingData.prefsKey).isStick);

        // Credits open on top of options, and each cancel closes only its own popup.
        Play.Do("click " + o + "creditsButton", "wait 0.3");
        Assert.True(Play.Active(Pop + "CreditPopup") && Play.Active(Pop + "OptionsPopup"));
        Play.Do("click " + Pop + "CreditPopup/cancelButton", "wait 0.3");
        Assert.False(Play.Active(Pop + "CreditPopup"));
        Play.Do("click " + o + "cancelButton", "wait 0.3");
        Assert.False(Play.Active(Pop + "OptionsPopup"));
    }

    [Fact]
    public void MoreGamesHidesTheRedDotForGood()
    {
        Enter();
        // The red dot shows until More Games is opened once; the saved flag keeps it hidden
        // afterwards.
        Assert.True(Play.Active(Menu + "moreGamesButton/sptRedDot"));
        Play.Do("click " + Menu + "moreGamesButton", "wait 0.2");
        Assert.False(Play.Active(Menu + "moreGamesButton/sptRedDot"));
        Assert.True(Saved<SettingData>(SettingData.prefsKey).isMoreGamesShown);
    }

    [Fact]
    public void DailyBonusGivesTheNextDaysCoinsOncePerServerDay()
    {
        // Moving the last claim 86400 s back makes today's bonus due; progress 2 means two days
        // are received and day 3 is the one to claim.
        Enter(() => { Play.Player.lastDailyBonusTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400; Play.Player.dailyBonusProgress = 2; });
        string d = Pop + "DailyBonusPopup/";
        Assert.True(Play.Active(d + "day3Button/sptFlow") && Play.Active(d + "day3Button/Sprite/Claim") && Play.Active(d + "day2Button/Sprite/Received"));
        // A day other than the due one pays nothing, so the save's 2000 coins stay.
        Play.Do("click " + d + "day1Button");
        Assert.Equal(2000, Play.Player.coin);
        Play.Do("click " + d + "day3Button", "wait 1.1");
        // Day 3 pays 1200: 2000 + 1200 = 3200, saved and shown in the top panel within 1.1 s.
        Assert.Equal(3200, Saved<PlayerData>(PlayerData.prefsKey).coin);
        Assert.Equal("3200", Play.Get<UILabel>("UI Root/TopPanel/MoreCoin/lblCoin").text);
        Assert.True(Play.Active(d + "day3Button/Sprite/Received") && !Play.Active(d + "day3Button/Sprite/Claim"));
        // Clicking day 3 again, or day 4, on the same day pays nothing, and progress stays at 3.
        Play.Do("click " + d + "day3Button", "click " + d + "day4Button");
        Assert.Equal(3200, Play.Player.coin);
        Assert.Equal(3, Play.Player.dailyBonusProgress);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DailyBonusDaySevenGivesTheEmirateBoardOrCoinsIfOwned(bool owned)
    {
        Enter(() =>
        {
            Play.Player.lastDailyBonusTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400;
            Play.Player.dailyBonusProgress = 6;
            // Whether the day 7 board is already owned is the case under test.
            Play.Player.boards.First(b => b.Name == "EMIRATE").OwnedByPlayer = owned;
        });
        Play.Do("click " + Pop + "DailyBonusPopup/day7Button");
        PlayerData saved = Saved<PlayerData>(PlayerData.prefsKey);
        Assert.True(saved.boards.First(b => b.Name == "EMIRATE").OwnedByPlayer);
        // Not owned: the board is given and the coins stay at 2000. Owned: 2500 coins instead, so
        // 2000 + 2500 = 4500.
        Assert.Equal(owned ? 4500 : 2000, saved.coin);
    }

    [Fact]
    public void LimitedTimeOfferCountsDownAndIsGivenOnlyWhenTheStoreReplies()
    {
        Enter();
        UILabel label = Play.Get<UILabel>(Menu + "limitedTimeOfferLabel");
        // The offer set on the first launch runs 48 h, so just after entry the label reads 47:59
        // and some seconds.
        Assert.Matches(@"^47:59:[0-5]\d$", label.text);
        // Cleared so that the match one second later proves the label is written again while the
        // menu runs.
        label.text = "";
        Play.Do("wait 1");
        Assert.Matches(@"^47:59:[0-5]\d$", label.text);

        // Play.Do returns what was printed; buying only asks the billing service, here for item 6.
        string asked = Play.Do("click " + Menu + "limitedTimeOfferButton", "wait 0.3", "click " + Pop + "LimitedTimeOfferPopup/buyButton", "wait 1");
        Assert.Contains("Platform Billing >_< id:[6]", asked);
        // Until the store answers, nothing is given: no flag, no Rainbow board, and the coins are
        // unchanged.
        Assert.False(Play.Settings.boughtLimitedTimeOffer || Play.Player.boards.First(b => b.Name == "Rainbow").OwnedByPlayer);
        Assert.Equal(2000, Play.Player.coin);

        // Opens the coin shop and then options above it, so the offer popup sits under two popups
        // when the purchase succeeds.
        Play.Do("click UI Root/TopPanel/MoreCoin", "wait 0.3");
        MainMenuSceneMgr.Instance.popMgr.PopupOptions();
        // Calls the store's success reply directly, as the store itself would.
        Platform.Instance.OnPurchaseSuccess("limitedtimeoffer");
        Play.Do("wait 1.1", "key Escape", "wait 0.3");   // the offer closes under two popups, which keep their order
        Assert.True(Play.Active(Pop + "ShopPopup") && !Play.Active(Pop + "OptionsPopup"));
        PlayerData saved = Saved<PlayerData>(PlayerData.prefsKey);
        Assert.True(saved.boards.First(b => b.Name == "Rainbow").OwnedByPlayer && saved.characters.First(c => c.Name == "Yuki").OwnedByPlayer);
        // The offer adds 30000 coins besides the board and the character: 2000 + 30000 = 32000.
        Assert.Equal(32000, saved.coin);
        Assert.True(Saved<SettingData>(SettingData.prefsKey).boughtLimitedTimeOffer);
        // Once the offer is bought, its popup and its menu button both go away.
        Assert.False(Play.Active(Pop + "LimitedTimeOfferPopup") || Play.Active(Menu + "limitedTimeOfferButton"));
    }

    /// <summary>Waits out a spin, then checks that what the award panel shows is owned and paid once
    /// the panel is tapped or the popup closed.</summary>
    static void SpinAndCollect(string collect)
    {
        // Taken after the spin cost is paid, so the award is measured from here.
        long before = Play.Player.coin;
        // 25 s covers the whole spin and the award panel appearing.
        Play.Do("wait 25");
        Assert.True(Play.Active(Pop + "SlotPopup/AwardPanel"));
        MainMenuSceneMgr mgr = MainMenuSceneMgr.Instance;
        // The award shows by turning on menu models, so the seven board slots and six character
        // slots are scanned.
        int[] boards = Enumerable.Range(0, 7).Where(i => mgr.boardObjs[i].activeSelf).ToArray();
        int[] chars = Enumerable.Range(0, 6).Where(i => mgr.charObjs[i].activeSelf).ToArray();
        // The coin label's text after its first character is parsed as the coin prize; with no
        // Coin object shown, the coin prize is 0.
        long coins = Play.Active(Pop + "SlotPopup/AwardPanel/Coin") ? long.Parse(Play.Get<UILabel>(Pop + "SlotPopup/AwardPanel/Coin/lblCoin").text.Substring(1)) : 0;
        Assert.True(coins > 0 || boards.Length + chars.Length > 0);
        Play.Do(collect, "wait 0.3");
        Assert.False(Play.Active(Pop + "SlotPopup/AwardPanel"));
        // The saved coins must have risen by at least the coin prize, and each shown model must
        // now be owned and hidden again.
        Assert.True(Saved<PlayerData>(PlayerData.prefsKey).coin >= before + coins);
        Assert.All(boards, i => Assert.True(Play.Player.boards[i].OwnedByPlayer && !mgr.boardObjs[i].activeSelf));
        Assert.All(chars, i => Assert.True(Play.Player.characters[i].OwnedByPlayer && !mgr.charObjs[i].activeSelf));
    }

    [Fact]
    public void SlotSpinCostsCoinsOnceAndGivesThePrizeOnTapOrClose()
    {
        Enter();
        // BtnSpin is tapped twice in a row, yet the fee is taken once: 2000 - 500 = 1500.
        Play.Do("click " + Menu + "slotButton", "wait 0.3", "click " + Pop + "SlotPopup/BtnSpin", "click " + Pop + "SlotPopup/BtnSpin");
        Assert.Equal(1500, Saved<PlayerData>(PlayerData.prefsKey).coin);
        // Tapping the award panel collects the prize and keeps the slot popup open for another
        // spin.
        SpinAndCollect("click " + Pop + "SlotPopup/AwardPanel");
        Assert.True(Play.Active(Pop + "SlotPopup"));
        Play.Do("click " + Pop + "SlotPopup/BtnSpin");
        // Back also collects, and it closes the popup and the top panel.
        SpinAndCollect("click UI Root/TopPanel/BtnBack");
        Assert.False(Play.Active(Pop + "SlotPopup") || Play.Active("UI Root/TopPanel"));
    }

    [Fact]
    public void SlotShortOfCoinsOpensTheCoinShop()
    {
        // 400 coins is less than the spin's 500, so the spin opens the coin shop and charges
        // nothing.
        Enter(() => Play.Player.coin = 400);
        Play.Do("click " + Menu + "slotButton", "wait 0.3", "click " + Pop + "SlotPopup/BtnSpin", "wait 0.3");
        Assert.True(Play.Active(Pop + "ShopPopup"));
        Assert.Equal(400, Play.Player.coin);
    }

    [Fact]
    public void CoinShopListsThePacksAndCreditsOneWhenTheStoreReplies()
    {
        Enter();
        // MoreCoin sits in the top panel, which shows only while a popup such as the slot popup is
        // open.
        Play.Do("click " + Menu + "slotButton", "wait 0.3", "click UI Root/TopPanel/MoreCoin", "wait 0.3");
        string grid = Pop + "ShopPopup/coinItemGrid";
        // There is one grid item per configured coin pack.
        Assert.Equal(ConfigManager.coinItemConfig.coinNums.Length, Shell.Find(grid).transform.childCount);
        grid += "/";
        Assert.Equal("13000", Play.Get<UILabel>(grid + "CoinItem1/coinNumLabel").text);
        Assert.Equal("$4.99", Play.Get<UILabel>(grid + "CoinItem1/priceLabel").text);
        // CoinItem1 is the first pack: 13000 coins for $4.99, bought as billing item 1.
        Assert.Contains("Platform Billing >_< id:[1]", Play.Do("click " + grid + "CoinItem1", "wait 1"));
        Assert.Equal(2000, Play.Player.coin);
        Platform.Instance.OnPurchaseSuccess("coin_499");
        // The store's reply for that pack credits it: 2000 + 13000 = 15000.
        Assert.Equal(15000, Saved<PlayerData>(PlayerData.prefsKey).coin);
    }

    [Fact]
    public void BackAndEscapeCloseTheTopPopupThenAskToExit()
    {
        // With the tutorial not over, Escape on the menu opens no exit prompt.
        Enter(null, false);
        Play.Do("key Escape", "wait 0.3");
        Assert.False(Play.Active(Pop + "ExitAppPopup"));

        Enter();
        // Escape closes the open popup first and asks nothing more.
        Play.Do("click " + Menu + "optionsButton", "wait 0.3", "key Escape", "wait 0.3");
        Assert.False(Play.Active(Pop + "OptionsPopup") || Play.Active(Pop + "ExitAppPopup"));
        Play.Do("click " + Menu + "slotButton", "wait 0.3", "click UI Root/TopPanel/BtnBack", "wait 0.3");
        Assert.False(Play.Active(Pop + "SlotPopup") || Play.Active("UI Root/TopPanel"));
        // With nothing open, Escape asks to exit; Escape again, or cancel, dismisses the prompt.
        Play.Do("key Escape", "wait 0.3");
        Assert.True(Play.Active(Pop + "ExitAppPopup"));
        Play.Do("key Escape", "wait 0.3");
        Assert.False(Play.Active(Pop + "ExitAppPopup"));
        Play.Do("key Escape", "wait 0.3", "click " + Pop + "ExitAppPopup/cancelButton", "wait 0.3");
        Assert.False(Play.Active(Pop + "ExitAppPopup"));
        // Yes only sets the engine's quit request, which is all that is checked.
        Play.Do("key Escape", "wait 0.3", "click " + Pop + "ExitAppPopup/yesButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PlayerNameIsSavedOnlyWhenValid()
    {
        Enter();
        string n = "UI Root/NameYourPlayer/";
        // An empty name and "Big Air" are both refused with the error label, and nothing is saved.
        foreach (string bad in new[] { "", "Big Air" })
        {
            Play.Do("type " + n + "InputName = " + bad);
            Play.Do("click " + n + "BtnSave");
            Assert.Equal("Invalid Name!", Play.Get<UILabel>(n + "lblError").text);
            Assert.Equal("", Saved<PlayerData>(PlayerData.prefsKey).name);
        }
        Play.Do("type " + n + "InputName = Yeti");
        Play.Do("click " + n + "BtnSave");
        Assert.Equal("Yeti", Saved<PlayerData>(PlayerData.prefsKey).name);
        // A valid name is saved, and the naming panel can no longer be found.
        Assert.Null(Shell.Find("UI Root/NameYourPlayer"));
    }
}
