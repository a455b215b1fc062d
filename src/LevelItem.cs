/*
 * Fills one level entry of the select screen and starts that level from its go button. Set stores
 * the level's progress and config, caches the enclosing CenterLevelItem and draws the preview,
 * stars, lock and id, and later enables redraw them. A level starts only when its item is centered
 * and unlocked.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour
{
    [SerializeField]
    private UISprite previewSprite;
    [SerializeField]
    private UIButton buyRaceButton;
    [SerializeField]
    private UIButton goButton;
    [SerializeField]
    private GameObject[] stars;
    [SerializeField]
    private GameObject levelLock;
    [SerializeField]
    private UILabel levelIdLabel;

    private int id;
    private LevelPerform levelPerform;
    private ConfigManager.LevelConfig.LevelInfo levelInfo;

    private CenterLevelItem centerOnChild;
    private bool inited;

    void Awake()
    {
        EventDelegate.Add(goButton.onClick, GoPlay);
    }

    public void Set(LevelPerform levelPerform, ConfigManager.LevelConfig.LevelInfo levelInfo)
    {
        id = levelInfo.level_id;
        this.levelPerform = levelPerform;
        this.levelInfo = levelInfo;

        // Cached once per Set call, so GoPlay and BuyRace can compare its centered object with
        // this item.
        centerOnChild = NGUITools.FindInParents<CenterLevelItem>(gameObject);
        Init();
    }

    void OnEnable()
    {
        // Until Set has run, levelInfo and levelPerform are unset, so nothing is drawn.
        if (inited)
        {
            Init();
        }
    }

    void Init()
    {
        // 地图缩略图
        previewSprite.spriteName = "preview-" + levelInfo.map;

        // 解锁状态
        if (levelPerform.Finished)
        {
            levelLock.active = false;
        }

        // 显示星星
        foreach (var star in stars)
        {
            star.active = false;
        }
        // Turns on the first StarNum stars after clearing them all; for example, StarNum 2 shows
        // stars[0] and stars[1].
        for (var i = 0; i < this.levelPerform.StarNum; i++)
        {
            stars[i].active = true;
        }

        // 解锁
        if (id <= GameData.Instance.playerData.highestLevelId)
        {
            // Levels up to the player's highest unlocked id are open, and this overrides the
            // Finished check above.
            levelLock.active = false;
            if (id == GameData.Instance.playerData.highestLevelId)
            {
                // The highest unlocked level becomes the preselected level of the race selection.
                SelectSceneContainer.Instance.selectRace.SelectingLevel = this.levelInfo;
            }
        }
        else
        {
            levelLock.active = true;
        }

        levelIdLabel.text = id.ToString();
        levelIdLabel.MakePixelPerfect();

        inited = true;
    }

    void OnClick()
    {
        if (centerOnChild.centeredObject != gameObject)
        {

        }
    }

    //买车道
    public void BuyRace()
    {
        if (centerOnChild.centeredObject != gameObject)
            return;
    }

    public void GoPlay()
    {
        // Clicks are ignored unless this item or its parent is the centered object; with no
        // CenterLevelItem ancestor the check is skipped.
        if (centerOnChild && centerOnChild.centeredObject != gameObject && centerOnChild.centeredObject != transform.parent.gameObject)
            return;

        if (id <= GameData.Instance.playerData.highestLevelId)
        {
            AudioManager.Instance.PlayBtnSound();

            SelectSceneContainer.Instance.selectRace.SelectingLevel = this.levelInfo;
            // Stores this level as the selection, then opens the objective popup and passes it the
            // container's GoPlay.
            SelectSceneContainer.Instance.popupManager.PopupObjective(SelectSceneContainer.Instance.GoPlay, this.levelInfo);
        }
    }

    public void OnSelected()
    {

    }
}
