/*
 * Shows a tip sprite on the daily bonus button when the server day is later than the day of the
 * last bonus. On the first refresh after entering the game it also opens the daily bonus popup if
 * a day has passed and the in-game tutorial is over. The first refresh waits until the end of the
 * first frame.
 */
using UnityEngine;
using System.Collections;

public class DailyBonusBtn : MonoBehaviour {

    public UISprite tip;

	// Use this for initialization
	void Start () {
        if(!tip) {
            // Falls back to the UISprite on the first child when no tip is assigned.
            tip = transform.GetChild(0).GetComponent<UISprite>();
        }
        StartCoroutine(DelayRefresh());
	}

    long DayDiff() {
        long serverTime = TimeManager.Instance.GetServerTime();
        // A negative server time yields -1, so the tip stays hidden and no popup opens.
        if(serverTime < 0) {
            return -1;
        }
        long lastBonusTime = GameData.Instance.playerData.lastDailyBonusTime;
        // Compares day numbers, not elapsed time: a server time of 864005 and a last bonus of
        // 863600 give 10 - 9 = 1 although only 405 units passed.
        return serverTime / 86400 - lastBonusTime / 86400;
    }

    IEnumerator DelayRefresh() {
        yield return new WaitForEndOfFrame();
        Refresh();
    }

    public void Refresh() {
        long dayDiff = DayDiff();
        // The static flag is set before the check, so this popup attempt happens once even when
        // dayDiff is -1 at that time.
        if(!CommonContainer.Constants.dailyBonusShownOnEnterGame) {//daily bonus not shown yet on entering game, show it
            CommonContainer.Constants.dailyBonusShownOnEnterGame = true;
            Debug.LogWarning("a");
            if(dayDiff > 0 && GameData.Instance.settingData.isInGameTutorialOver) {
                MainMenuSceneMgr.Instance.popMgr.PopupDailyBonus();
            }
        }
        if(tip) {
            tip.enabled = dayDiff > 0;
        }
    }
}
