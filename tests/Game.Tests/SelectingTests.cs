/*
 * Drives the selecting scene end to end through the Play harness: Enter builds a returning player,
 * optionally rewrites and saves its data, reopens the main menu and taps Play or Shop. Each test
 * then feeds Play.Do text commands (click, wait, drag, key, leave, return, quit) and reads the UI
 * back with Play.Active, Play.Text and Play.Get. Reload restarts from the save folder, so its
 * result shows only what was written to disk and not what Play.Player holds in memory.
 */
using System;
using UnityEngine;
using Xunit;

// The selecting scene (issue 5): from the main menu into the warehouse, the level cards and the race.
public class SelectingTests
{
    /// <summary>
    /// Each prefix ends with a slash so that a child name can be appended directly; the grid
    /// asserts use TrimEnd('/') when they need the LevelGrid object itself.
    /// </summary>
    const string Top = "UI Root/TopPanel/", Pop = "UI Root/PopupPanel/", Char = "UI Root/PopupPanel/WarehousePopup/CharPanel/";
    const string Grid = "UI Root/RacePanel/ScrollView/LevelGrid/";

    /// <summary>A returning player with the given save changes taps the main menu's Play (or Shop) button.</summary>
    static string Enter(Action<PlayerData> save = null, bool shop = false)
    {
        // The save is only rewritten when a change is given. After saving, the menu is reopened
        // from the same folder, so the tap below lands on a menu started with the changed data.
        string folder = Play.ReturningPlayer();
        if (save != null)
        {
            save(Play.Player);
            GameData.Instance.Save();
            Play.ToMainMenu(folder);
        }
        // The wait lets the scene load before the scene name is checked.
        Play.Do("click UI Root/MainPanel/" + (shop ? "shopButton" : "singlePlayerButton"), "wait 1");
        Assert.Equal("SelectingScene", Application.loadedLevelName);
        return folder;
    }



    /// <summary>The save as it would be read back on the next start.</summary>
    static PlayerData Reload(string folder) { Play.Start(folder); return Play.Player; }

    [Fact]
    public void WarehouseBubbleShowsOnlyWhenSomethingIsAffordable()
    {
        // With the default save, 2000 coins can buy the 1500 board, so the bubble is on. The
        // second Enter starts a fresh returning player with 1000 coins, which is too few.
        Enter();
        Assert.True(Play.Active(Top + "BtnWarehouse/Bubble"));   // 2000 coins buy the board Forest (1500)
        Enter(p => p.coin = 1000);
        Assert.False(Play.Active(Top + "BtnWarehouse/Bubble"));
        Assert.Equal("1000", Play.Text(Top + "BtnCoin/lblCoin"));
    }

    [Fact]
    public void ShopButtonOpensTheWarehouseAtOnceAndItsCloseReturnsToTheMenu()
    {
        // The Shop button opens the warehouse by itself, without a click on BtnWarehouse.
        Enter(shop: true);
        Play.Do("wait 1");
        Assert.True(Play.Active(Pop + "WarehousePopup/CharPanel"));
        Assert.Equal("Forest", Play.Text(Char + "lblBoardName"));   // the affordable item the bubble points at
        Play.Do("click " + Top + "BtnBack", "wait 1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
        // The flag is cleared after use, so a later Play entry does not open the warehouse again.
        Assert.False(SceneManager.ShowShopImmedietlyInSelecting);
    }

    [Fact]
    public void WarehouseOpensAndClosesWhileTheRacePanelMovesAwayAndBack()
    {
        Enter();
        Play.Do("click " + Top + "BtnWarehouse", "wait 1");
        Assert.True(Play.Active(Pop + "WarehousePopup/CharPanel"));
        Assert.False(Play.Active(Top + "BtnWarehouse/Bubble"));
        // While the warehouse is open, the race panel is moved off screen rather than hidden. Main
        // Camera is active only during that time.
        Assert.Equal(new Vector3(-4000, -4000, 0), Shell.Find("UI Root/RacePanel").transform.localPosition);
        Assert.True(Play.Active("Main Camera"));
        // The first Back only closes the popup and stays in SelectingScene; a second Back is
        // needed to leave the scene.
        Play.Do("click " + Top + "BtnBack", "wait 1");
        Assert.False(Play.Active(Pop + "WarehousePopup"));
        Assert.Equal(Vector3.zero, Shell.Find("UI Root/RacePanel").transform.localPosition);
        Assert.False(Play.Active("Main Camera"));
        Assert.Equal("SelectingScene", Application.loadedLevelName);
    }

    [Fact]
    public void ChoosingShowsEachItemAndSavesOnlyAnOwnedChoiceOnBack()
    {
        // Only character 2 is marked owned and no coins are available, so no item is affordable
        // and the warehouse opens on the first character.
        Enter(p => { p.coin = 0; p.characters[2].OwnedByPlayer = true; });
        Play.Do("click " + Top + "BtnWarehouse", "wait 1");
        Assert.Equal("Jack", Play.Text(Char + "lblCharName"));
        Assert.Equal("Just ride.", Play.Text(Char + "lblMotto"));
        // Jack is owned, so Upgrade shows instead of Buy, and there is no left arrow on the first
        // item.
        Assert.True(Play.Active("Player/Jack") && Play.Active(Char + "BtnUpgrade") && !Play.Active(Char + "BtnBuy") && !Play.Active(Char + "BtnCharLeft"));
        Assert.Equal(0.2f, Play.Get<UISlider>(Char + "Attrs/Speed").value, 3);   // speed 20 on 10..60
        Assert.Equal(0.4f, Play.Get<UISlider>(Char + "Attrs/SpeedLimit").value, 3);
        Play.Do("click " + Char + "BtnCharRight");
        Assert.Equal("Lily", Play.Text(Char + "lblCharName"));
        Assert.True(Play.Active("Player/Lily") && !Play.Active("Player/Jack") && Play.Active(Char + "Lock") && Play.Active(Char + "BtnBuy"));
        Assert.Equal("3000", Play.Text(Char + "BtnBuy/lblPrice"));
        Play.Do("click " + Char + "BtnCharRight");
        Assert.Equal("Max", Play.Text(Char + "lblCharName"));
        Assert.False(Play.Active(Char + "BtnBuy"));
        Play.Do("click " + Char + "TabBoard", "click " + Char + "BtnBoardRight");
        Assert.Equal("Forest", Play.Text(Char + "lblBoardName"));
        // A board has no SpeedLimit slider.
        Assert.True(Play.Active("Player/Forest") && Play.Active(Char + "BtnBuy") && !Play.Active(Char + "Attrs/SpeedLimit"));
        // The first Back closes the popup and the second leaves the scene; the selection is
        // applied on the way out.
        Play.Do("click " + Top + "BtnBack", "wait 1", "click " + Top + "BtnBack", "wait 1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
        Assert.Equal(2, Play.Player.selectedCharIdx);   // Max is owned
        Assert.Equal(0, Play.Player.selectedBoardIdx);  // Forest is not: the old board stays
    }

    [Fact]
    public void LeavingTheAppSavesAChoiceKeptInMemoryAndSetsTheNotificationsUntilReturn()
    {
        string folder = Enter(p => { p.coin = 0; p.characters[2].OwnedByPlayer = true; });
        // Leaving the app schedules a notification, and returning cancels it.
        Assert.Contains("device: internalSetNotification(1", Play.Do("leave"));
        Assert.Contains("device: internalCancelNotification(0)", Play.Do("return"));
        Play.Do("click " + Top + "BtnWarehouse", "wait 1", "click " + Char + "BtnCharRight", "click " + Char + "BtnCharRight");
        Play.Do("click " + Top + "BtnBack", "wait 1", "click " + Top + "BtnBack", "wait 1");
        // With notifications turned off, quit produces no device calls at all.
        Play.Settings.notification = false;
        Assert.DoesNotContain("device:", Play.Do("quit"));
        // Reload reads the folder after quit, so index 2 must have been written to disk.
        Assert.Equal(2, Reload(folder).selectedCharIdx);   // Max
    }

    [Fact]
    public void DraggingOnTheModelAreaTurnsTheRider()
    {
        Enter(p => p.coin = 0);
        Play.Do("click " + Top + "BtnWarehouse", "wait 1");
        Transform jack = Shell.Find("Player/Jack").transform;
        Vector3 before = jack.forward;
        // Dragging on the label must not turn the model; only SwipeArea does.
        Play.Do("drag " + Char + "lblCharName 100 0");
        Assert.Equal(before, jack.forward);
        Play.Do("drag " + Char + "SwipeArea 100 0");
        // A 100 pixel drag at 0.01 radians per pixel gives -1 radian, which is about -57.3
        // degrees.
        Assert.Equal(-57.3f, Math3d.AngleAroundAxis(before, jack.forward, Vector3.up), 1);   // -100 * 0.01 radians
    }

    [Fact]
    public void BuyingTakesThePriceAndOwnsTheItemOrOpensTheCoinShop()
    {
        string folder = Enter();
        Play.Do("click " + Top + "BtnWarehouse", "wait 1");   // opens on Forest, the affordable board
        // The purchase takes 1500 of the 2000 coins, leaving 500.
        Play.Do("click " + Char + "BtnBuy", "wait 1");
        Assert.Equal("500", Play.Text(Top + "BtnCoin/lblCoin"));
        Assert.False(Play.Active(Char + "BtnBuy") || Play.Active(Char + "Lock"));
        // With 500 coins, Lily's 3000 price opens the coin shop instead, and she stays unowned.
        Play.Do("click " + Char + "TabChar", "click " + Char + "BtnCharRight", "click " + Char + "BtnBuy", "wait 1");
        Assert.True(Play.Active(Pop + "ShopPopup/CoinItemGrid/CoinItem0"));   // Lily costs 3000
        Assert.False(Play.Player.characters[1].OwnedByPlayer);
        // Reload confirms that both the coin deduction and the board ownership were persisted.
        PlayerData saved = Reload(folder);
        Assert.Equal(500, saved.coin);
        Assert.True(saved.boards[1].OwnedByPlayer);
    }

    [Fact]
    public void UpgradeStepsCost500AndAreCommittedOnFinish()
    {
        string folder = Enter(p => p.coin = 1200);
        // The first click on BtnUpgrade enters upgrade mode and relabels the button Finish; a
        // second click leaves the mode.
        Play.Do("click " + Top + "BtnWarehouse", "wait 1", "click " + Char + "BtnUpgrade");
        Assert.Equal("Finish", Play.Text(Char + "BtnUpgrade/Label"));
        Assert.True(Play.Active(Char + "Attrs/BtnSpeedUp") && !Play.Active(Char + "BtnCharRight") && !Play.Active(Char + "lblCharName"));
        // The first two steps cost 1000 of the 1200 coins. The third step finds 200 coins, opens
        // the coin shop and is not applied.
        Play.Do("click " + Char + "Attrs/BtnSpeedUp", "click " + Char + "Attrs/BtnSpeedUp", "click " + Char + "Attrs/BtnSpeedUp", "wait 1");
        Assert.Equal("22", Play.Text(Char + "Attrs/lblSpeed"));    // the third step is short of coins
        Assert.True(Play.Active(Pop + "ShopPopup"));
        // Back closes the coin shop. Clicking Finish then commits the upgrades, as the reload
        // shows: 200 coins and a speed of 21.0.
        Play.Do("click " + Top + "BtnBack", "wait 1", "click " + Char + "BtnUpgrade");
        Assert.Equal("Upgrade", Play.Text(Char + "BtnUpgrade/Label"));
        PlayerData saved = Reload(folder);
        Assert.Equal(200, saved.coin);
        Assert.Equal(21.0, saved.characters[0].AjustedAttr.maxForwardSpeed, 3);
    }

    [Fact]
    public void UpgradeStopsAtTheLimitAndIsCommittedOnTabSwitch()
    {
        string folder = Enter(p => p.characters[0].AjustedAttr.maxForwardSpeed = 29.5);   // limit 30: one step left
        // With 2000 coins the warehouse opens on the affordable board, so TabChar is needed to
        // reach the rider.
        Play.Do("click " + Top + "BtnWarehouse", "wait 1", "click " + Char + "TabChar", "click " + Char + "BtnUpgrade");
        // Only one step fits under the limit of 30. The coins drop by a single 500, and the second
        // click is ignored.
        Play.Do("click " + Char + "Attrs/BtnSpeedUp", "click " + Char + "Attrs/BtnSpeedUp", "wait 1");
        Assert.Equal("40", Play.Text(Char + "Attrs/lblSpeed"));
        Assert.Equal("1500", Play.Text(Top + "BtnCoin/lblCoin"));
        // Switching tabs commits the pending upgrade without Finish.
        Play.Do("click " + Char + "TabBoard");
        Assert.Equal(30.0, Reload(folder).characters[0].AjustedAttr.maxForwardSpeed, 3);
    }

    [Fact]
    public void LevelCardsShowLocksAndStarsAndGoOnTheCentredCardStartsItsRace()
    {
        string folder = Enter(p => { p.highestLevelId = 3; p.levelPerforms[1].StarNum = 3; p.levelPerforms[2].StarNum = 1; p.selectedCharIdx = 0; });
        // Level cards are named by level id. levelPerforms[i] gives the stars of LevelItem i: 3
        // stars light Star0 to Star2, and 1 star lights only Star0.
        Assert.Equal(10, Shell.Find(Grid.TrimEnd('/')).transform.childCount);
        Assert.Equal("1", Play.Text(Grid + "LevelItem1/levelIdLabel"));
        Assert.True(Play.Active(Grid + "LevelItem1/Star2") && Play.Active(Grid + "LevelItem2/Star0") && !Play.Active(Grid + "LevelItem2/Star1"));
        Assert.True(!Play.Active(Grid + "LevelItem3/Lock") && Play.Active(Grid + "LevelItem4/Lock"));
        // At highestLevelId 3, LevelItem3 is the last unlocked card, and the grid centres on it at
        // start.
        Assert.Equal("LevelItem3", Play.Get<CenterLevelItem>(Grid.TrimEnd('/')).centeredObject.name);   // the highest unlocked
        SelectSceneContainer.Instance.popupManager.PopupObjective();   // the view-only form, without Go
        // Escape closes that popup, so the Go checks below start with no popup open.
        Play.Do("key Escape", "wait 1");
        // Go on an uncentred card does nothing. Clicking LevelItem4 and then its Go also opens
        // nothing, because the card is locked.
        Play.Do("click " + Grid + "LevelItem2/BtnGo", "click " + Grid + "LevelItem4", "click " + Grid + "LevelItem4/BtnGo", "wait 1");
        Assert.False(Play.Active(Pop + "ObjectivePopup"));   // not centred, then locked
        // Clicking a card centres it, and its position then matches the scroll view; only after
        // that does Go open the objective.
        Play.Do("click " + Grid + "LevelItem2", "click " + Grid + "LevelItem2/BtnGo", "wait 1");
        Assert.Equal(Vector3.zero, Shell.Find(Grid + "LevelItem2").transform.position - Shell.Find("UI Root/RacePanel/ScrollView").transform.position);
        Assert.Equal("Level 2", Play.Text(Pop + "ObjectivePopup/titleLabel"));
        Assert.Equal("Best Rank:", Play.Text(Pop + "ObjectivePopup/lblBestTimeOrRank"));
        Assert.True(Play.Active(Pop + "ObjectivePopup/BtnGo"));
        Play.Do("click " + Pop + "ObjectivePopup/BtnGo", "wait 1");
        Assert.Equal("GameScene_Switzerland", Application.loadedLevelName);
        Assert.Equal(2, CommonContainer.Scene.SelectedLevel.level_id);
        // The chosen level id is saved before the race scene loads.
        Assert.Equal(2, Reload(folder).selectedLevelId);
    }

    [Fact]
    public void SpShopSellsSpForCoinsAndCountsThemOrOpensTheCoinShop()
    {
        // Starting with 1 sp and 1500 coins, each single pack costs 500: two packs leave 500 and
        // make 3 sp.
        string folder = Enter(p => p.coin = 1500);
        Assert.Equal("1", Play.Text(Top + "BtnSp/lblSp"));
        Play.Do("click " + Top + "BtnSp", "wait 1");
        Assert.Equal("5", Play.Text(Pop + "BuySpPopup/spItemGrid/SpItem1/spNumLabel"));
        Play.Do("click " + Pop + "BuySpPopup/spItemGrid/SpItem0");
        Assert.Equal("2", Play.Text(Top + "BtnSp/lblSp"));
        // The 5 pack costs more than the 500 coins left, so the coin shop opens and the sp count
        // stays at 3.
        Play.Do("click " + Pop + "BuySpPopup/spItemGrid/SpItem0", "click " + Pop + "BuySpPopup/spItemGrid/SpItem1", "wait 1");
        Assert.Equal("3", Play.Text(Top + "BtnSp/lblSp"));
        Assert.True(Play.Active(Pop + "ShopPopup"));   // 500 left is short of the 5 pack
        PlayerData saved = Reload(folder);
        Assert.Equal(500, saved.coin);
        Assert.Equal(3, saved.sp);
    }

    [Fact]
    public void EscapeClosesTheTopPopupThenSavesAndReturnsToTheMenu()
    {
        // With no coins, the warehouse opens on board 0. Two right steps reach board 2 (Flame),
        // which is the one marked owned.
        Enter(p => { p.coin = 0; p.boards[2].OwnedByPlayer = true; });
        Play.Do("click " + Top + "BtnWarehouse", "wait 1", "click " + Char + "TabBoard", "click " + Char + "BtnBoardRight", "click " + Char + "BtnBoardRight");
        Assert.Equal("Flame", Play.Text(Char + "lblBoardName"));
        // The first Escape closes only the top popup. The second Escape leaves the scene and keeps
        // the owned Flame selection.
        Play.Do("key Escape", "wait 1");
        Assert.False(Play.Active(Pop + "WarehousePopup"));
        Assert.Equal("SelectingScene", Application.loadedLevelName);
        Play.Do("key Escape", "wait 1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
        Assert.Equal(2, Play.Player.selectedBoardIdx);
    }
}
