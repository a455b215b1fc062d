/*
 * Builds the main menu scene in code: a Platform object, a UI root with a hidden top panel, a
 * popup panel whose PopupManager is handed each popup, the slot machine with its tile template and
 * prize panel, the menu's buttons, the name prompt, and the scene manager wired to them.
 * References are set by hand first and Build.Fill runs after, because Fill only fills fields that
 * are still empty. The later lookups by child name (toggles, day buttons, menu buttons) find
 * children that Fill created from field names.
 */
using UnityEngine;

// The main menu scene.
public static partial class Scenes
{
    static void MainMenu()
    {
        Build.Obj("Platform").AddComponent<Platform>(); // kept across scenes; a second copy removes itself
        Transform root = Build.Obj("UI Root").transform;
        root.gameObject.AddComponent<UIRoot>();
        root.gameObject.layer = LayerMask.NameToLayer("UI");

        // Shown over the popups with the back button and the coin count; hidden while no popup is open.
        Transform top = Build.Add<UIPanel>("TopPanel", root).transform;
        top.GetComponent<UIPanel>().depth = 12;
        UIButton back = Build.Button("BtnBack", top);
        // The coin label hangs under the MoreCoin object created on this same line, which top.Find
        // returns.
        Build.Obj("MoreCoin", top).AddComponent<MoreCoin>().coinLabel = Build.Label("lblCoin", top.Find("MoreCoin"));
        top.gameObject.SetActive(false);

        Transform popups = Build.Add<UIPanel>("PopupPanel", root).transform;
        PopupManager popMgr = popups.gameObject.AddComponent<PopupManager>();
        OptionsPopup options = Build.Fill(Build.Popup<OptionsPopup>("OptionsPopup", popups));
        // The toggles are found among the children the Fill above made from the popup's fields, so
        // this must follow it. A name with no such child makes Find return null, and AddComponent
        // then throws.
        foreach (string toggle in new[] { "musicButton", "soundButton", "stickOrTiltButton", "notificationButton" })
            Build.Fill(options.transform.Find(toggle).gameObject.AddComponent<ChangeBtnState>());
        Build.Label("lblName", options.transform.Find("stickOrTiltButton"), "STICK");
        popMgr.optionsPopup = options;
        popMgr.creditPopup = Build.Fill(Build.Popup<CreditPopup>("CreditPopup", popups));
        popMgr.exitAppPopup = Build.Fill(Build.Popup<ExitAppPopup>("ExitAppPopup", popups));
        popMgr.ratingPopup = Build.Fill(Build.Popup<RatingPopup>("RatingPopup", popups));
        popMgr.limitedTimeOfferPopup = Build.Fill(Build.Popup<LimitedTimeOfferPopup>("LimitedTimeOfferPopup", popups));
        popMgr.shopPopup = Build.Fill(Build.Popup<ShopPopup>("ShopPopup", popups));
        popMgr.dailyBonusPopup = Build.Fill(Build.Popup<DailyBonusPopup>("DailyBonusPopup", popups));
        // The same holds here: day1Button through day7Button come from Fill on the daily bonus
        // popup. Each button gets a Sprite holding the Received and Claim sprites, and an sptFlow
        // beside it.
        for (int day = 1; day <= 7; day++)
        {
            Transform btn = popMgr.dailyBonusPopup.transform.Find("day" + day + "Button");
            Transform sprite = Build.Add<UISprite>("Sprite", btn).transform;
            Build.Add<UISprite>("Received", sprite).spriteName = "received";
            Build.Add<UISprite>("Claim", sprite).spriteName = "claim";
            Build.Add<UISprite>("sptFlow", btn).spriteName = "flow";
        }

        // The slot: reels built by SlotMachine from its tile prefab, the spin button bound in the
        // scene, the prize panel (SlotAwardManager) with its coin item and three 3D slots.
        SlotPopup slot = Build.Popup<SlotPopup>("SlotPopup", popups);
        SlotMachine machine = Build.Add<SlotMachine>("SlotMachine", slot.transform);
        // The tile template lives under an inactive holder, so the template itself never shows in
        // the scene.
        Transform prefabs = Build.Obj("Prefabs", root).transform;
        prefabs.gameObject.SetActive(false);
        Tile tile = Build.Add<Tile>("Tile", prefabs);
        tile.sprites = tile.gameObject.AddComponent<UISprite>();
        // The curve overshoots: it reaches 1.1 at 0.7 of the way and settles at 1 at the end.
        tile.outBackCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.1f), new Keyframe(1, 1));
        machine.cellItemPrefab = tile.gameObject;
        SlotAwardManager award = Build.Add<SlotAwardManager>("AwardPanel", slot.transform);
        award.coinObj = Build.Add<UISprite>("Coin", award.transform).gameObject;
        Build.Label("lblCoin", award.coinObj.transform);
        for (int i = 0; i < 3; i++)
            Build.Obj("Pos3D" + i, award.transform).transform.localPosition = new Vector3(-200 + 200 * i, 0, 0);
        machine.slotAwardMngr = award;
        // Fill runs only after cellItemPrefab and slotAwardMngr are set, so it keeps those two and
        // makes blanks only for the rest.
        Build.Fill(machine);
        // The slot popup is not filled, so these three fields, set through reflection, are all it
        // is given here.
        Build.Set(slot, "spinButton", Build.Button("BtnSpin", slot.transform, machine, "DoSpin"));
        Build.Set(slot, "AwardPanel", award.gameObject);
        Build.Set(slot, "slotMachine", machine);
        popMgr.slotPopup = slot;

        // The menu's buttons; the daily bonus button carries its tip, more games its red dot.
        BeginningUIController ui = Build.Add<BeginningUIController>("MainPanel", root);
        ui.gameObject.AddComponent<UIPanel>();
        ui.topPanel = top.GetComponent<UIPanel>();
        ui.backButton = back;
        ui.popupManager = popMgr;
        // As with the machine, the hand-set references come first so Fill keeps them.
        // singlePlayerButton, dailyBonusButton and moreGamesButton below are children that Fill
        // creates.
        Build.Fill(ui);
        Prefabs.GuideTarget(ui.transform.Find("singlePlayerButton"), "PLAY");
        DailyBonusBtn daily = ui.transform.Find("dailyBonusButton").gameObject.AddComponent<DailyBonusBtn>();
        daily.tip = Build.Add<UISprite>("tip", daily.transform);
        daily.tip.spriteName = "tip";
        MoreGamesWarning moreGames = ui.transform.Find("moreGamesButton").gameObject.AddComponent<MoreGamesWarning>();
        UISprite dot = Build.Add<UISprite>("sptRedDot", moreGames.transform);
        dot.spriteName = "reddot";
        moreGames.warningSprite = dot.gameObject;

        // The name prompt: its save button bound to SaveName as the inspector holds it.
        SavePlayerName names = Build.Add<SavePlayerName>("NameYourPlayer", root);
        // The prompt points at its own object.
        names.nameYourPlayerObj = names.gameObject;
        names.playerNameInput = Build.Add<UIInput>("InputName", names.transform);
        names.errorLabel = Build.Label("lblError", names.transform);
        Build.Button("BtnSave", names.transform, names, "SaveName");

        // The manager stands at the scene root, outside the UI root, and its Player object is a
        // blank child.
        MainMenuSceneMgr mgr = Build.Add<MainMenuSceneMgr>("MainMenuSceneMgr");
        mgr.popMgr = popMgr;
        mgr.beginningUiCtrl = ui;
        mgr.playerObj = Build.Obj("Player", mgr.transform);
    }
}
