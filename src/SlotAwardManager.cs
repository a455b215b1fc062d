/*
 * Reveals and grants slot machine prizes. Init resets the list of shown objects and the pending
 * award and computes a screen-to-world scale. ShowAward draws boards and characters with weighted
 * random picks, activates their 3D models from MainMenuSceneMgr, records them in finalAward and
 * lays out up to three objects on the Pos3D anchors. OnClose runs OnClick, which grants the
 * recorded award, turns duplicates into coins and hides everything, so finalAward and awardObjList
 * carry state from ShowAward to the close. Init must run before ShowAward, as SlotMachine does.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotAwardManager : MonoBehaviour
{
    /// <summary>
    /// Prize counts that the slot machine requests for one spin.
    /// </summary>
    public class SlotAwardNum
    {
        public int coinNum;
        public int boardNum;
        public int charNum;
    }

    /// <summary>
    /// What a spin actually drew; OnClick grants it and adds duplicate refunds to coin.
    /// </summary>
    private class SlotAward
    {
        public int coin;
        public List<Character> chars;
        public List<Board> boards;

        public SlotAward()
        {
            coin = 0;
            chars = new List<Character>();
            boards = new List<Board>();
        }
    }

    public GameObject coinObj;

    private List<GameObject> awardObjList;
    private SlotAward finalAward;
    private UIRoot root;
    private float scaleCoe;
    public Vector3 charPosAjustment;

    /// <summary>
    /// These weights sum to 100, one for each board index in playerData.boards and
    /// MainMenuSceneMgr.boardObjs; the character weights likewise sum to 100.
    /// </summary>
    private float[] boardProbabilities = {30, 20, 15, 13, 10, 7, 5};
    private float[] charProbabilities = {40, 29, 15, 10, 5, 1};
    
    public void OnClose()
    {
        OnClick();
    }
    
    public void Init()
    {
        if (awardObjList == null)
        {
            awardObjList = new List<GameObject>();
        }
        gameObject.SetActiveRecursively(true);
        coinObj.SetActiveRecursively(false);

        finalAward = new SlotAward();

        root = NGUITools.FindInParents<UIRoot>(this.transform);
        // With NGUI's root scale this ratio converts screen pixels to world units, so the
        // character offset is 100 pixels down at any resolution.
        scaleCoe = (float)root.activeHeight / Screen.height * root.transform.lossyScale.y;
        charPosAjustment = new Vector3(0, -100, 0) * scaleCoe;
    }

    private int RouletteWheelSelection(float[] probabilities)
    {
        // The float draw can equal 100, which no cumulative sum exceeds, so for these tables -1
        // comes back only in that case.
        float randomNumber = UnityEngine.Random.Range(0f, 100f);
        float[] segmentArr = new float[probabilities.Length];

        for (int i = 0; i < segmentArr.Length; i++)
        {
            // Builds running sums and returns the first one above the draw; with the board
            // weights, a draw of 42.5 passes 30, hits 50 and returns 1.
            float lastNum = i > 0 ? segmentArr[i - 1] : 0;
            lastNum += probabilities[i];
            segmentArr[i] = lastNum;
            if (lastNum > randomNumber)
            {
                Debug.LogWarning(segmentArr);
                return i;
            }
        }

        return -1;
    }

    public bool IsCharacter(GameObject obj)
    {
        // Character models are recognised by a child named Bip001, and only they get
        // charPosAjustment.
        if (obj.transform.Find("Bip001"))
        {
            return true;
        }
        return false;
    }

    public void ShowAward(SlotAwardNum award)
    {
        int boardIdx = -1;
        int charIdx = -1;
        for (int i = 0; i < award.boardNum; i++)
        {
            int itemIdx = RouletteWheelSelection(boardProbabilities);

            // Rerolls while the pick is the unowned "Rainbow" board and the limited-time offer has
            // not ended, so the wheel never hands out that board for free. A -1 (no board) is kept.
            while (itemIdx != -1 && !GameData.Instance.playerData.boards[itemIdx].OwnedByPlayer && GameData.Instance.playerData.boards[itemIdx].Name == "Rainbow"
                && (GameData.Instance.settingData.limitedTimeOfferEndTime - System.DateTime.Now).TotalSeconds > 0)
            {
                itemIdx = RouletteWheelSelection(boardProbabilities);
            } 
            // When two boards are drawn, this rerolls until the second differs from the first
            // pick.
            while (boardIdx != -1 && itemIdx == boardIdx)
            {
                itemIdx = RouletteWheelSelection(boardProbabilities);
            }

            // A -1 pick shows nothing, so fewer objects than requested may appear.
            if (itemIdx != -1)
            {
                boardIdx = itemIdx;
                GameObject obj = MainMenuSceneMgr.Instance.boardObjs[itemIdx];
                obj.SetActiveRecursively(true);
                awardObjList.Add(obj);
                SetLayerRecursively(obj, LayerMask.NameToLayer("UI"));
                finalAward.boards.Add(MainMenuSceneMgr.Instance.boards[itemIdx]);
            }
        }

        for (int i = 0; i < award.charNum; i++)
        {
            int itemIdx = RouletteWheelSelection(charProbabilities);
            while (itemIdx != -1 && !GameData.Instance.playerData.characters[itemIdx].OwnedByPlayer && GameData.Instance.playerData.characters[itemIdx].Name == "Yuki"
                && (GameData.Instance.settingData.limitedTimeOfferEndTime - System.DateTime.Now).TotalSeconds > 0)
            {
                itemIdx = RouletteWheelSelection(charProbabilities);
            }
            while (charIdx != -1 && itemIdx == charIdx)
            {
                itemIdx = RouletteWheelSelection(charProbabilities);
            }

            if (itemIdx != -1)
            {
                charIdx = itemIdx;
                GameObject obj = MainMenuSceneMgr.Instance.charObjs[itemIdx];
                obj.SetActiveRecursively(true);                
                awardObjList.Add(obj);
                SetLayerRecursively(obj, LayerMask.NameToLayer("UI"));
                finalAward.chars.Add(MainMenuSceneMgr.Instance.chars[itemIdx]);
            }
        }

        if (award.coinNum > 0)
        {
            coinObj.SetActiveRecursively(true);
            // The coin count appears on the coin object's label, for example x2500.
            coinObj.GetComponentInChildren<UILabel>().text = "x" + award.coinNum;
            SetLayerRecursively(coinObj, LayerMask.NameToLayer("UI"));
            awardObjList.Add(coinObj);
            finalAward.coin = award.coinNum;
        }

        Transform pos = this.transform.Find("Pos3D0");
        Transform pos1 = this.transform.Find("Pos3D1");
        Transform pos2 = this.transform.Find("Pos3D2");
        Debug.LogWarning("award num: " + awardObjList.Count);
        // One object sits on Pos3D1. Two sit at the midpoints of Pos3D0–Pos3D1 and Pos3D1–Pos3D2,
        // at Pos3D0's height and depth. Three take Pos3D0 to Pos3D2. Other counts are not
        // positioned.
        switch (awardObjList.Count)
        {
            case 1:
                //中间
                awardObjList[0].transform.position = pos1.position;
                if (IsCharacter(awardObjList[0]))
                {
                    awardObjList[0].transform.position += charPosAjustment;
                }
                break;
            case 2:
                //两边
                for (int i = 0; i < awardObjList.Count; i++)
                {
                    float x = (this.transform.Find("Pos3D" + i).position.x + this.transform.Find("Pos3D" + (i+1)).position.x) / 2;
                    awardObjList[i].transform.position = new Vector3(x, pos.position.y, pos.position.z);
                    Debug.LogWarning("before ajust, awardObj" + i + " pos: " + awardObjList[i].transform.position);
                    if (IsCharacter(awardObjList[i]))
                    {
                        awardObjList[i].transform.position += charPosAjustment;
                    }
                    Debug.LogWarning("after ajust, awardObj" + i + " pos: " + awardObjList[i].transform.position);
                }
                break;
            case 3:
                for (int i = 0; i < awardObjList.Count; i++)
                {
                    pos = this.transform.Find("Pos3D" + i);
                    awardObjList[i].transform.position = pos.position;
                    Debug.LogWarning("before ajust, awardObj" + i + " pos: " + awardObjList[i].transform.position);
                    if (IsCharacter(awardObjList[i]))
                    {
                        awardObjList[i].transform.position += charPosAjustment;
                    }
                    Debug.LogWarning("after ajust, awardObj" + i + " pos: " + awardObjList[i].transform.position);
                }
                break;
        }
    }

    private void SetLayerRecursively(GameObject go, LayerMask layer)
    {
        // Includes the object's own transform but skips inactive children, so callers activate the
        // object first.
        Transform[] children = go.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            child.gameObject.layer = (int)layer;
        }
    }

    private void OnClick()
    {
        // With nothing shown there is nothing to grant; the list is cleared at the end, so a
        // second close grants nothing again.
        if (finalAward == null || awardObjList == null || awardObjList.Count == 0)
        {
            return;
        }
        foreach(Board board in finalAward.boards)
        {
            // A board the player already owns is paid out as its price in coins; for example, an
            // owned board priced 1000 plus a 2500-coin prize adds 3500.
            if (board.OwnedByPlayer)
            {
                finalAward.coin += board.Price;
            }
            else
            {
                board.OwnedByPlayer = true;
            }
        }
        foreach (Character c in finalAward.chars)
        {
            if (c.OwnedByPlayer)
            {
                finalAward.coin += c.Price;
            }
            else
            {
                c.OwnedByPlayer = true;
            }
        }
        // Adds the total, which can be zero when only unowned items were won.
        CoinManager.Instance.AddCoin(finalAward.coin, true);
        foreach (GameObject obj in awardObjList)
        {
            obj.SetActiveRecursively(false);
        }
        awardObjList.Clear();
        // Hides the whole award panel until the next Init reactivates it.
        gameObject.SetActiveRecursively(false);
    }
}
