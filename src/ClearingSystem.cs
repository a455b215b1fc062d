/*
 * Computes the end-of-level result. Clear takes one of two paths. A tutorial adds a fixed coin
 * bonus to the saved player data, records three stars with the level's time and score, saves, and
 * pops up the tutorial result. Any other level counts stars: one for finishing, one for reaching
 * the score target, and one for meeting the target of the level's mode. It then turns stars and
 * score into Coin and pops up the result after two seconds. Start must run before Clear, because
 * Clear reads currLevelInfo.
 */
using UnityEngine;
using System.Collections;

public class ClearingSystem : MonoBehaviour
{
    public int Score { get; set; }
    public int TimeUsed { get; set; }
    public int Rank { get; set; }
    public int FlagNum { get; set; }

    public int Coin { get; set; }
    public int StarNum { get; set; }
    public bool ShouldClearTutorial { get; set; }

    private int oneStarCoin = 200;
    private int twoStarCoin = 500;
    private int threeStarCoin = 900;
    private int tutorialCoin = 100;
    /// <summary>
    /// Taken from MainSceneContainer in Start; Clear uses its level_id, level_mode and reward.
    /// </summary>
    private ConfigManager.LevelConfig.LevelInfo currLevelInfo;

    void Start()
    {
        Init();
        currLevelInfo = MainSceneContainer.Instance.levelInfo;
    }

    public void Init()
    {
        Score = 0;
        TimeUsed = 0;
        Rank = 0;
        Coin = 0;
        StarNum = 0;
    }

    public void Clear()
    {
        // Rounded to the nearest integer; ClearTiming recomputes the same value for timed levels.
        TimeUsed = Mathf.RoundToInt(MainSceneContainer.Instance.LevelTimeUsed);

        if (ShouldClearTutorial)
        {
            GameData.Instance.playerData.coin += tutorialCoin;
            
            GameData.Instance.playerData.levelPerforms[currLevelInfo.level_id].Time = TimeUsed;
            GameData.Instance.playerData.levelPerforms[currLevelInfo.level_id].StarNum = 3;
            GameData.Instance.playerData.levelPerforms[currLevelInfo.level_id].Score = Mathf.RoundToInt(MainSceneContainer.Instance.LevelScore);
            
            StartCoroutine(DelayPopupClearingTutorial());
            GameData.Instance.Save();
        } else
        {
            ClearFinish();
            ClearScore();

            // A level_mode other than these three adds no third star, so StarNum stays at most 2.
            switch (currLevelInfo.level_mode)
            {
                case ConfigManager.LevelConfig.LevelMode.Time:
                    ClearTiming();
                    break;
                case ConfigManager.LevelConfig.LevelMode.Rank:
                    ClearRank();
                    break;
                case ConfigManager.LevelConfig.LevelMode.Flag:
                    ClearFlag();
                    break;
            }

            Platform.FlurryLog_WinLevel(currLevelInfo.level_id);

            // The reward share rises with stars: 20%, 40%, 70%, then the full reward at three. For
            // reward 1000, 2 stars and Score 2345: 700 + 234 = 934.
            if (StarNum == 0)
            {
                Coin = (int)(currLevelInfo.reward * 0.2f);
            }
            else if (StarNum == 1)
            {
                Coin = (int)(currLevelInfo.reward * 0.4f);
            }
            else if (StarNum == 2)
            {
                Coin = (int)(currLevelInfo.reward * 0.7f);
            }
            else
            {
                Coin = currLevelInfo.reward;
            }
            // Integer division drops the remainder, so 2345 adds 234.
            Coin += Score / 10; // 分數換算成金幣

            StartCoroutine(DelayPopupClearing());
        }
    }

    IEnumerator DelayPopupClearing()
    {
        yield return new WaitForSeconds(2f);
        MainSceneContainer.Instance.popupManager.PopupClearing(currLevelInfo);
    }

    IEnumerator DelayPopupClearingTutorial()
    {
        yield return new WaitForSeconds(2f);
        MainSceneContainer.Instance.popupManager.PopupClearingTutorial();

        // Shown at most once, because the flag in settingData is set right after.
        if (!GameData.Instance.settingData.isRatingShown)
        {
            MainSceneContainer.Instance.popupManager.PopupRating();
            GameData.Instance.settingData.isRatingShown = true;
        }
    }

    void ClearFinish()
    {
        StarNum++;
    }

    void ClearScore()
    {
        Score = Mathf.RoundToInt(MainSceneContainer.Instance.LevelScore);
        // Star targets come from CommonContainer.Scene.SelectedLevel, while the reward comes from
        // currLevelInfo.
        if (Score >= CommonContainer.Scene.SelectedLevel.score)
        {
            StarNum++;
        }
    }

    void ClearTiming()
    {
        TimeUsed = Mathf.RoundToInt(MainSceneContainer.Instance.LevelTimeUsed);
        // Lower is better: meeting the time target exactly still earns the star.
        if (TimeUsed <= CommonContainer.Scene.SelectedLevel.time)
        {
            StarNum++;
        }
    }

    void ClearRank()
    {
        Rank = MainSceneContainer.Instance.PlayerRank;
        // Lower is better here too; a rank equal to the target earns the star.
        if (Rank <= CommonContainer.Scene.SelectedLevel.rank)
        {
            StarNum++;
        }
    }

    void ClearFlag()
    {
        FlagNum = MainSceneContainer.Instance.PlayerFlagNum;
        if (FlagNum >= CommonContainer.Scene.SelectedLevel.flag_num)
        {
            StarNum++;
        }
    }
}
