/*
 * Builds the selecting scene's objects in code: a tagged main camera, an empty player object, a
 * coin manager, and an NGUI root holding a top panel, a race panel and a popup panel. It then
 * creates SelectSceneContainer, SelectCharacter and SelectRacetrack and assigns each widget it
 * builds to their fields, so those scripts find their buttons, labels and sliders already set. The
 * three helper methods build the objective, coin shop and message box popups and hand them back
 * for PopupManager's fields. The container's own references to the other managers and panels are
 * assigned only at the end, once everything they point to exists.
 */
using UnityEngine;

// The selecting scene: characters, boards, levels.
public static partial class Scenes
{
    static void Selecting()
    {
        GameObject cam = Build.Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // Nothing is added to the player object here; it reaches SelectCharacter only through
        // playerObj, further down.
        GameObject player = Build.Obj("Player");
        Build.Obj("CoinManager").AddComponent<CoinManager>();

        Transform root = Build.Obj("UI Root").transform;
        UIRoot uiRoot = root.gameObject.AddComponent<UIRoot>();
        root.gameObject.layer = LayerMask.NameToLayer("UI");
        Build.Add<Camera>("Camera", root).gameObject.AddComponent<UICamera>();
        UIPanel top = Build.Add<UIPanel>("TopPanel", root);
        // Depth 12 draws the top panel over the race panel, whose depth is left at its default.
        top.depth = 12;
        UIPanel race = Build.Add<UIPanel>("RacePanel", root);
        PopupManager pm = Build.Add<PopupManager>("PopupPanel", root);

        // The scene's managers: the container first, so its Awake registers it before the others look it up.
        GameObject mgr = Build.Obj("SelectSceneContainer");
        SelectSceneContainer ssc = mgr.AddComponent<SelectSceneContainer>();
        SelectCharacter sc = mgr.AddComponent<SelectCharacter>();
        // SelectRacetrack goes on the race panel's object, not on the manager object with the
        // other two.
        SelectRacetrack sr = race.gameObject.AddComponent<SelectRacetrack>();

        // Top panel: back, warehouse (bubble as child 0), coins (tap -> coin shop), SP (tap -> SP shop, bound in the scene).
        ssc.backButton = Build.Button("BtnBack", top.transform);
        ssc.warehouseButton = Build.Button("BtnWarehouse", top.transform);
        Build.Obj("Bubble", ssc.warehouseButton.transform).SetActive(false);   // shown by SelectSceneContainer.Start
        Prefabs.GuideTarget(ssc.warehouseButton.transform, "WAREHOUSE");
        MoreCoin coin = Build.Button("BtnCoin", top.transform).gameObject.AddComponent<MoreCoin>();
        // A chained assignment, so MoreCoin and the container write to the same coin label.
        coin.coinLabel = ssc.coinLabel = Build.Label("lblCoin", coin.transform);
        // The SP label is built as a child of the SP button, which is the only button here built
        // with the popup manager and a popup name.
        ssc.spLabel = Build.Label("lblSp", Build.Button("BtnSp", top.transform, pm, "PopupSp").transform);

        // Popups.
        WarehousePopup warehouse = pm.warehousePopup = Build.Popup<WarehousePopup>("WarehousePopup", pm.transform);
        pm.objectivePopup = SelectingObjectivePopup(pm.transform);
        pm.shopPopup = CoinShopPopup(pm.transform);
        pm.msgBoxPopup = MsgBoxPopup(pm.transform);
        BuySpPopup sp = pm.buySpPopup = Build.Popup<BuySpPopup>("BuySpPopup", pm.transform);
        // Of the popups, only this one is passed to Build.Fill here; the objective popup is filled
        // inside its builder, and the shop and message box are returned without it.
        Build.Fill(sp);

        // The character panel shows inside the warehouse popup; SelectCharacter reads its widgets.
        Transform cp = Build.Add<UIPanel>("CharPanel", warehouse.transform).transform;
        // The same panel is handed to both the container and SelectCharacter.
        ssc.charPanel = sc.charPanel = cp.GetComponent<UIPanel>();
        ssc.charPanel.depth = 51;   // over the warehouse's dimmer
        sc.charLeftButton = Build.Button("BtnCharLeft", cp);
        sc.charRightButton = Build.Button("BtnCharRight", cp);
        Prefabs.GuideTarget(sc.charRightButton.transform, ">");
        sc.boardLeftButton = Build.Button("BtnBoardLeft", cp);
        sc.boardRightButton = Build.Button("BtnBoardRight", cp);
        sc.selectCharButton = Build.Button("TabChar", cp);
        sc.selectBoardButton = Build.Button("TabBoard", cp);
        Build.Fill(sc.selectCharButton.gameObject.AddComponent<ChangeBtnState>());
        Build.Fill(sc.selectBoardButton.gameObject.AddComponent<ChangeBtnState>());
        sc.charNameLabel = Build.Label("lblCharName", cp);
        sc.boardNameLabel = Build.Label("lblBoardName", cp);
        sc.charMottoLabel = Build.Label("lblMotto", cp);
        sc.lockButton = Build.Button("Lock", cp);
        sc.buyCharButton = Build.Button("BtnBuy", cp);
        sc.charPriceLabel = Build.Label("lblPrice", sc.buyCharButton.transform);
        sc.upgradeButton = Build.Button("BtnUpgrade", cp);
        Build.Label("Label", sc.upgradeButton.transform, "Upgrade");
        Build.Add<SwipeChar>("SwipeArea", cp);
        // Attrs holds three rows, each with a value slider, a limit slider, a value label and an
        // upgrade button; the labels are set through Build.Set by field name, while the sliders
        // and buttons are assigned directly.
        Transform attrs = Build.Obj("Attrs", cp).transform;
        sc.moveforwardSpeedSlider = Build.Add<UISlider>("Speed", attrs);
        sc.moveforwardSpeedLimitSlider = Build.Add<UISlider>("SpeedLimit", attrs);
        Build.Set(sc, "moveforwardSpeedValueLabel", Build.Label("lblSpeed", attrs));
        sc.moveforwardSpeedUpgrader = Build.Button("BtnSpeedUp", attrs);
        sc.inAirGravAccSlider = Build.Add<UISlider>("Gravity", attrs);
        sc.inAirGravAccLimitSlider = Build.Add<UISlider>("GravityLimit", attrs);
        Build.Set(sc, "inAirGravAccValueLabel", Build.Label("lblGravity", attrs));
        sc.inAirGravAccUpgrader = Build.Button("BtnGravityUp", attrs);
        sc.skillSpeedSlider = Build.Add<UISlider>("Skill", attrs);
        sc.skillSpeedLimitSlider = Build.Add<UISlider>("SkillLimit", attrs);
        Build.Set(sc, "skillSpeedValueLabel", Build.Label("lblSkill", attrs));
        sc.skillSpeedUpgrader = Build.Button("BtnSkillUp", attrs);
        sc.playerObj = player;
        Build.Fill(sc);

        // Race panel: the level grid, centred by CenterLevelItem, filled from the LevelItem prefab.
        sr.racePanel = race;
        sr.levelItemGrid = Build.Add<UIGrid>("LevelGrid", Build.Obj("ScrollView", race.transform).transform);
        sr.levelItemGrid.gameObject.AddComponent<CenterLevelItem>();
        // The cast gives null if no asset is at UI/LevelItem or if that asset is not a GameObject.
        sr.levelItemPrefab = Resources.Load("UI/LevelItem") as GameObject;
        Build.Fill(sr);

        ssc.uiRoot = uiRoot;
        ssc.racePanel = race;
        ssc.popupManager = pm;
        ssc.mainCam = cam.GetComponent<Camera>();
        ssc.selectChar = sc;
        ssc.selectRace = sr;
    }

    /// <summary>The objective popup: title, three goal rows, best score and best time/rank (under its caption label), Go and Cancel.</summary>
    static ObjectivePopup SelectingObjectivePopup(Transform parent)
    {
        ObjectivePopup p = Build.Popup<ObjectivePopup>("ObjectivePopup", parent);
        Build.Set(p, "items", Items(p.transform));
        // The caption label is a child of the popup, and the field gets the "Value" label nested
        // under it.
        Build.Set(p, "bestTimeOrRankLabel", Build.Label("Value", Build.Label("lblBestTimeOrRank", p.transform).transform));
        Build.Set(p, "goButton", Build.Button("BtnGo", p.transform));
        // This looks up BtnGo by name, so it depends on the button built on the line above keeping
        // that name.
        Prefabs.GuideTarget(p.transform.Find("BtnGo"), "GO");
        Build.Set(p, "cancelButton", Build.Button("BtnCancel", p.transform));
        // The popup goes through Build.Fill only after all its fields are set, and what Fill
        // returns is handed back.
        return Build.Fill(p);
    }

    /// <summary>The coin shop: a grid that ShopPopup fills with UI/CoinItem on enable.</summary>
    static ShopPopup CoinShopPopup(Transform parent)
    {
        ShopPopup p = Build.Popup<ShopPopup>("ShopPopup", parent);
        // Only the grid is built; no items are added to it here.
        Build.Set(p, "coinItemGrid", Build.Add<UIGrid>("CoinItemGrid", p.transform));
        return p;
    }

    /// <summary>The message box: title, text, OK.</summary>
    static MessageBoxPopup MsgBoxPopup(Transform parent)
    {
        MessageBoxPopup p = Build.Popup<MessageBoxPopup>("MessageBoxPopup", parent);
        p.titleLabel = Build.Label("lblTitle", p.transform);
        p.infoLabel = Build.Label("lblInfo", p.transform);
        p.okButton = Build.Button("BtnOk", p.transform);
        return p;
    }
}
