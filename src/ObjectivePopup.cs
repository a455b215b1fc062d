/*
 * Shows a level's goals and the player's best results before play. Show(target, levelInfo) fills
 * the labels from the level config and the saved level performance, keeps target as the play
 * callback and shows Go. The parameterless Show reuses the base animation but hides Go. Go runs
 * the callback without closing the popup, while Cancel drops the callback and asks the parent
 * PopupManager to close the top popup.
 */
using UnityEngine;

/// <summary>
/// Objective popup.
/// </summary>
public class ObjectivePopup : PopupBase
{
    public delegate void OnPlayDelegate();

    [SerializeField]
    private UIButton goButton;
    [SerializeField]
    private UIButton cancelButton;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private ObjectiveItem[] items;
    [SerializeField]
    private UILabel bestScoreLabel;
    [SerializeField]
    private UILabel bestTimeOrRankLabel;

    private OnPlayDelegate onPlayDele;

    void OnEnable()
    {
        EventDelegate.Add(goButton.onClick, PressGo);
        EventDelegate.Add(cancelButton.onClick, PressCancel);

        // Until the in-game tutorial is over the player cannot back out of the objective, so
        // Cancel is hidden; after it, Cancel is shown again.
        if (!GameData.Instance.settingData.isInGameTutorialOver)
        {
            cancelButton.gameObject.SetActiveRecursively(false);
        }
        else
        {
            cancelButton.gameObject.SetActiveRecursively(true);
        }
    }

    void OnDisable()
    {
        EventDelegate.Remove(goButton.onClick, PressGo);
        EventDelegate.Remove(cancelButton.onClick, PressCancel);
    }

    protected override void TweenOver()
    {
        dimmer.active = false;

        if (tweener.tweenGroup == 1)
        {
            EventDelegate.Remove(tweener.onFinished, TweenOver);
        }
    }

    public void Show( OnPlayDelegate target, ConfigManager.LevelConfig.LevelInfo levelInfo)
    {
        if (!dimmer || !tweener)
        {
            Init();
        }

        titleLabel.text = "Level " + levelInfo.level_id;
        items[0].SetContent("Finish", true);
        items[1].SetContent("Get score > " + levelInfo.score, true);

        bestScoreLabel.text = GameData.Instance.playerData.levelPerforms[levelInfo.level_id].Score.ToString();

        // The best-result labels read the saved performance for this level_id. Time mode shows the
        // best time; any other mode shows the best rank.
        if (levelInfo.level_mode == ConfigManager.LevelConfig.LevelMode.Time)
        {
            items[2].SetContent("Use Time < " + levelInfo.time + "s", true);
            // The caption is the UILabel on the parent of the value label, so the same pair of
            // labels serves both modes.
            bestTimeOrRankLabel.transform.parent.GetComponent<UILabel>().text = "Best Time:";
            bestTimeOrRankLabel.text = GameData.Instance.playerData.levelPerforms[levelInfo.level_id].Time.ToString();
        }
        else
        {
            items[2].SetContent("Get Rank < " + levelInfo.rank, true);
            bestTimeOrRankLabel.transform.parent.GetComponent<UILabel>().text = "Best Rank:";
            bestTimeOrRankLabel.text = GameData.Instance.playerData.levelPerforms[levelInfo.level_id].Rank.ToString();
        }

        dimmer.active = true;
        onPlayDele = target;
        // The view-only Show hides Go; with a play callback it is shown again.
        goButton.gameObject.SetActiveRecursively(true);

        // Group 0 is the show animation, and DoNotDisable keeps the popup active after it ends.
        // Hide uses group 1 instead.
        tweener.tweenGroup = 0;
        tweener.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
        tweener.Play(true);
    }

    public override void Show()
    {
        base.Show();
        goButton.gameObject.SetActiveRecursively(false);
    }
    
    private void PressCancel()
    {
        // The callback is cleared first, so a later Go press cannot start play after a cancel.
        onPlayDele = null;
        transform.parent.GetComponent<PopupManager>().CloseTopPopup();
    }

    private void PressGo()
    {
        // Go leaves closing to the callback. With no callback set, pressing it does nothing.
        if (onPlayDele != null)
        {
            onPlayDele();
        }
    }
}
