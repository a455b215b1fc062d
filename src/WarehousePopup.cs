/*
 * Opens the selecting scene's character/board panel. During the tutorial it shows the default
 * panel; otherwise it shows the character or board panel at the most expensive index when
 * ShouldShowCharOrBoardOrNot is 1 or -1. When the popup was opened through
 * SwitchToSelecting(true), hiding it returns to the main menu and clears the flag instead of doing
 * a normal hide.
 */
using UnityEngine;

public class WarehousePopup : PopupBase {
    public override void Show()
    {
        base.Show();
        
        // The feature view stays up when the shop flag brought the player here.
        if(!SceneManager.ShowShopImmedietlyInSelecting)
            Platform.HideFeatureView();

        if (!GameData.Instance.settingData.isTutorialOver)
        {
            SelectSceneContainer.Instance.OnShowCharPanel();
            return;
        }
        if (SelectSceneContainer.Instance.ShouldShowCharOrBoardOrNot == 1)
        {
            SelectSceneContainer.Instance.OnShowCharPanel(true, SelectSceneContainer.Instance.MostExpensiveCharIdx);
        }
        else if (SelectSceneContainer.Instance.ShouldShowCharOrBoardOrNot == -1)
        {
            SelectSceneContainer.Instance.OnShowCharPanel(false, SelectSceneContainer.Instance.MostExpensiveBoardIdx);
        }
        else
        {
            SelectSceneContainer.Instance.OnShowCharPanel();
        }
    }
    public override void Hide()
    {
        if (SceneManager.ShowShopImmedietlyInSelecting)
        {
            SceneManager.SwitchToMainMenu();
            SceneManager.ShowShopImmedietlyInSelecting = false;
            return;
        }

        base.Hide();
        SelectSceneContainer.Instance.OnHideCharPanel();
        Platform.ShowFeatureView();
    }
}
