/*
 * Shop listing coin packs. On enable it fills the grid from the coin item config and hides the
 * feature view. On disable it may show that view again, and it resets its layer to UI.
 */
using UnityEngine;

/// <summary>
/// Shop popup.
/// </summary>
public class ShopPopup : PopupBase
{
    [SerializeField]
    private UIGrid coinItemGrid;

    void OnEnable()
    {
        InitCoinItems();

        Platform.HideFeatureView();
        
    }

    void OnDisable()
    {
        // 回到selet场景且没有popup窗口时显示选关界面的会员界面
        if (SceneManager.CurrScene == SceneManager.SceneEnum.SELECTING && SelectSceneContainer.Instance.popupManager.GetPopupCount() == 0)
        {
            Platform.ShowFeatureView();

        }
        gameObject.layer = LayerMask.NameToLayer("UI");
    }

    /// <summary>
    /// Inits the coin items.
    /// </summary>
    private void InitCoinItems()
    {
        // Items are built once. A grid that already has children is left as it is, so reopening
        // the shop does not duplicate them.
        if (coinItemGrid.GetChildList().size > 0)
        {
            return;
        }

        GameObject prefab = Resources.Load("UI/CoinItem") as GameObject;

        for (int i = 0; i < ConfigManager.coinItemConfig.coinNums.Length; i++)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            go.name = "CoinItem" + i;
            coinItemGrid.AddChild(go.transform);
            go.transform.localScale = Vector3.one;
            go.GetComponent<CoinItem>().Init(i, ConfigManager.coinItemConfig.coinNums[i], ConfigManager.coinItemConfig.prices[i]);
        }
    }
}
