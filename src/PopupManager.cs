/*
 * Keeps one stack of open popups. Each Popup method shows a popup only if it is not already on the
 * stack, pushes it and, for most of them, lifts the TopPanel's depth to topPanelPopupDepth.
 * CloseTopPopup hides the newest popup, and ClosePopup removes one from any position. When either
 * empties the stack, the TopPanel depth read in Awake is restored and the empty callback runs.
 * Message boxes open in response to UINotificaionArgs events while the manager is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a popup manager, which is responsible for the popup showing ang hiding.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public BuySpPopup buySpPopup;
    public ShopPopup shopPopup;
    public PausePopup pausePopup;
    public OptionsPopup optionsPopup;
    public MessageBoxPopup msgBoxPopup;
    public ObjectivePopup objectivePopup;
    public DailyBonusPopup dailyBonusPopup;
    public LimitedTimeOfferPopup limitedTimeOfferPopup;
    public SlotPopup slotPopup;
    public ClearingPopup clearingPopup;
    public ClearingTutorialPopup clearingTutorialPopup;
    public ExitAppPopup exitAppPopup;
    public GameObjectivePopup gameObjectivePopup;
    public RatingPopup ratingPopup;
    public CreditPopup creditPopup;
    public WarehousePopup warehousePopup;

    /// <summary>
    /// The top is the most recently opened popup; the Contains checks keep each popup on the stack
    /// at most once.
    /// </summary>
    private Stack<PopupBase> popingStack;
    public List<string> popingNames;

    public delegate void OnPopupListEmpty();

    private OnPopupListEmpty popupListEmptyDel;

    /// <summary>
    /// The 12 is replaced in Awake by the TopPanel's own depth. The 100 is used while any popup
    /// that raises the depth is open.
    /// </summary>
    private int topPanelDefaultDepth = 12;
    private int topPanelPopupDepth = 100;

    void Awake()
    {
        popingStack = new Stack<PopupBase>();
        // Awake expects a TopPanel with a UIPanel under the root. Every depth change below looks
        // it up again by name.
        topPanelDefaultDepth = transform.root.Find("TopPanel").GetComponent<UIPanel>().depth;
    }

    void OnEnable()
    {
        // Listening only while enabled keeps a disabled manager from opening message boxes.
        EventManager.Instance.AddListener<UINotificaionArgs>(PopupMsgBox);
    }

    void OnDisable()
    {
        EventManager.Instance.RemoveListener<UINotificaionArgs>(PopupMsgBox);
    }

    public void PopupMsgBox(UINotificaionArgs e)
    {
        // A notification that arrives while the message box is open is dropped, not queued.
        if (!popingStack.Contains(msgBoxPopup))
        {
            msgBoxPopup.CallNotification(e);
            popingStack.Push(msgBoxPopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupSp()
    {
        if (!popingStack.Contains(buySpPopup))
        {
            buySpPopup.Show();
            popingStack.Push(buySpPopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupShop()
    {
        if (!popingStack.Contains(shopPopup))
        {
            // A shop opened over the warehouse moves to the WarehouseFgUI layer;
            // ShopPopup.OnDisable puts it back on the UI layer.
            if (popingStack.Contains(warehousePopup))
            {
                NGUITools.SetLayer(shopPopup.gameObject, LayerMask.NameToLayer("WarehouseFgUI"));
            }

            shopPopup.Show();
            popingStack.Push(shopPopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupPause()
    {
        if (!popingStack.Contains(pausePopup))
        {
            pausePopup.Show();
            popingStack.Push(pausePopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupOptions()
    {
        if (!popingStack.Contains(optionsPopup))
        {
            optionsPopup.Show();
            popingStack.Push(optionsPopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupDailyBonus()
    {
        if (!popingStack.Contains(dailyBonusPopup))
        {
            dailyBonusPopup.Show();
            popingStack.Push(dailyBonusPopup);
            // Unlike the other methods, this one checks that the TopPanel exists and activates it
            // if it is inactive.
            UIPanel topPanel = transform.root.Find("TopPanel").GetComponent<UIPanel>();
            if (topPanel)
            {
                topPanel.depth = topPanelPopupDepth;
                if (!topPanel.gameObject.active)
                {
                    topPanel.gameObject.SetActiveRecursively(true);
                }
            }
        }
    }

    public void PopupLimitedTimeOffer()
    {
        if (!popingStack.Contains(limitedTimeOfferPopup))
        {
            limitedTimeOfferPopup.Show();
            popingStack.Push(limitedTimeOfferPopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupObjective(ObjectivePopup.OnPlayDelegate del, ConfigManager.LevelConfig.LevelInfo levelInfo)
    {
        if (!popingStack.Contains(objectivePopup))
        {
            objectivePopup.Show(del, levelInfo);
            popingStack.Push(objectivePopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupGameObjective( ConfigManager.LevelConfig.LevelInfo levelInfo)
    {
        if (!popingStack.Contains(gameObjectivePopup))
        {
            // No depth change here; the same holds for the clearing, clearing tutorial, rating,
            // credit and exit popups.
            gameObjectivePopup.Show(levelInfo);
            popingStack.Push(gameObjectivePopup);

        }
    }

    /// <summary>
    /// View-only objective: the parameterless ObjectivePopup.Show hides its Go button.
    /// </summary>
    public void PopupObjective()
    {
        if (!popingStack.Contains(objectivePopup))
        {
            objectivePopup.Show();
            popingStack.Push(objectivePopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupSlot()
    {
        if (!popingStack.Contains(slotPopup))
        {
            slotPopup.Show();
            popingStack.Push(slotPopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public void PopupClearing(ConfigManager.LevelConfig.LevelInfo levelInfo)
    {
        if (!popingStack.Contains(clearingPopup))
        {
            clearingPopup.Show(levelInfo);
            popingStack.Push(clearingPopup);
        }
    }

    public void PopupClearingTutorial()
    {
        if (!popingStack.Contains(clearingTutorialPopup))
        {
            clearingTutorialPopup.Show();
            popingStack.Push(clearingTutorialPopup);
        }
    }

    public void PopupRating()
    {
        if (!popingStack.Contains(ratingPopup))
        {
            ratingPopup.Show();
            popingStack.Push(ratingPopup);
        }
    }

    public void PopupCredit()
    {
        if (!popingStack.Contains(creditPopup))
        {
            creditPopup.Show();
            popingStack.Push(creditPopup);
        }
    }

    public void PopupExitApp()
    {
        if (!popingStack.Contains(exitAppPopup))
        {
            exitAppPopup.Show();
            popingStack.Push(exitAppPopup);
        }
    }

    public void PopupWarehouse()
    {
        if (!popingStack.Contains(warehousePopup))
        {
            warehousePopup.Show();
            popingStack.Push(warehousePopup);
            transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelPopupDepth;
        }
    }

    public bool CloseTopPopup()
    {
        // Returns false and does nothing when no popup is open.
        if (popingStack.Count > 0)
        {
            // The popup is popped before Hide runs, so the count check below sees the stack
            // without it.
            popingStack.Pop().Hide();

            if (popingStack.Count == 0)
            {
                // Example: with pause and objective open, the first close leaves the depth at 100.
                // The second close empties the stack, restores the default depth and fires the
                // callback.
                transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelDefaultDepth;

                if (popupListEmptyDel != null)
                {
                    popupListEmptyDel();
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes one popup from any position; a popup that is not on the stack is ignored. Example:
    /// with stack A,B,C and C on top, closing B pops C into list, pops and hides B, then pushes C
    /// back, giving A,C.
    /// </summary>
    public void ClosePopup(PopupBase popup)
    {
        if (popingStack.Contains(popup))
        {
            List<PopupBase> list = new List<PopupBase>();

            while (popingStack.Count > 0)
            {
                PopupBase popupBase = popingStack.Pop();

                if (popupBase != popup)
                {
                    list.Add(popupBase);
                }
                else
                {
                    popupBase.Hide();
                    break;
                }
            }

            // Pushed back from the last one popped, so the popups above the removed one keep
            // their order.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                popingStack.Push(list[i]);
            }
            list = null;

            // When the removal leaves nothing open, the depth and the callback are handled as in
            // CloseTopPopup.
            if (popingStack.Count == 0)
            {
                transform.root.Find("TopPanel").GetComponent<UIPanel>().depth = topPanelDefaultDepth;

                if (popupListEmptyDel != null)
                {
                    popupListEmptyDel();
                }
            }
        }
    }

    public bool Contains( PopupBase popup)
    {
        return popingStack.Contains(popup);
    }

    public int GetPopupCount()
    {
        return popingStack.Count;
    }
    /// <summary>
    /// Call for function to call when the popup stack is empty.
    /// </summary>
    /// <param name="del"></param>
    public void SetPopupEmptyDele(OnPopupListEmpty del)
    {
        // Only one callback is kept: a new call replaces the old one, and passing null stops the
        // notifications.
        popupListEmptyDel = del;
    }
}
