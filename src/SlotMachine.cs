/*
 * Runs a three-reel slot machine. Start builds each reel as a Line with randomly typed Tile
 * children. DoSpin charges costPerSpin coins or opens the shop. Spin then decides the prize first
 * in CalcTarget, which gives each reel its target symbol and fills the shared award counts, and
 * DoRoll animates the reels toward them. canInput stays false from DoRoll until ShowAward has
 * handed award to the SlotAwardManager, so no spin can overwrite the counts in between. Closing
 * forwards to the award manager, which grants the prize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotMachine : MonoBehaviour
{
    public GameObject cellItemPrefab;
    public Vector3 cellSize = new Vector3(1.6f, 1.4f, 1f);
    public Vector2 cellItemSize = new Vector2(110, 70);

    public int cellItemNum = 6;

    private Transform[] lines;

    public int totalLine = 3;
    private bool canInput = true;
    public Tile[] items;
    public bool isAuto = false;
    public int costPerSpin = 500;
    public float tweenMoveDuration = 0.3f;

    /// <summary>
    /// Prize-tier weights that sum to 100, indexed as in CalcTarget: 90 for the 200-coin miss and 6
    /// for the 800-coin near miss, then the coin, board, character, board pack, character pack and
    /// icon triples.
    /// </summary>
    private float[] probabilities = { 90, 6, 2.5f, 0.5f, 0.2f, 0.5f, 0.2f, 0.1f };

    public AudioSource spinSound;
    public AudioSource stopSound;
    public AudioSource cashSound;
    
    /// <summary>
    /// Reused across spins; CalcTarget rewrites all three counts for every tier it handles.
    /// </summary>
    SlotAwardManager.SlotAwardNum award = new SlotAwardManager.SlotAwardNum();
    private Line[] lineList;
    private int totalSymbols;
    public SlotAwardManager slotAwardMngr;

    void Start()
    {
        totalSymbols = PayData.totalSymbols;
        InitArena();
        canInput = true;
        
    }

    void InitArena()
    {
        // Each reel gets a panel and a Line offset by one cell width; with a width of 110 the
        // reels sit at x -110, 0 and 110.
        lines = new Transform[totalLine];
        lineList = new Line[totalLine];
        for (int i = 0; i < totalLine; i++)
        {
            GameObject panel = new GameObject();
            panel.name = "Base" + (i + 1).ToString("000");
            panel.transform.parent = transform;

            panel.transform.localScale = Vector3.one;
            panel.transform.localPosition = Vector3.zero;

            GameObject lineObj = new GameObject();
            lineObj.transform.parent = panel.transform;
            Line line = lineObj.AddComponent<Line>();
            line.idx = i;
            Transform lineTransform = lineObj.transform;
            lines[i] = lineTransform;
            lineTransform.parent = panel.transform;

            lineTransform.localPosition = new Vector3(-cellItemSize.x + i * cellItemSize.x, 0f, 0f);
            lineTransform.localScale = Vector3.one;
            lineObj.name = "Line" + (i + 1).ToString("000");

            line.items = new Tile[PayData.totalCell];

            for (int j = 0; j < PayData.totalCell; j++)
            {
                GameObject item = Instantiate(cellItemPrefab) as GameObject;
                item.name = "Tile" + (j + 1).ToString("000");
                Transform t = item.transform;
                Tile tile = item.GetComponent<Tile>();
                int tileType = Random.Range(0, totalSymbols);
                while (line.Have(tileType))
                {
                    tileType = Random.Range(0, totalSymbols);
                }
                tile.SetTileType(tileType);
                line.items[j] = tile;
                tile.idx = j;


                t.parent = lineTransform;
                // Tiles stack downward from the top: with a height of 70 and cellItemNum 6, tile j
                // sits at 210 - 70j, from 210 down to -140.
                t.localPosition = new Vector3(0f, cellItemSize.y * cellItemNum / 2f - j * cellItemSize.y, 0f);
                t.localScale = Vector3.one;
                t.localRotation = Quaternion.identity;

            }

            line.idx = i;
            lineList[i] = line;
            line.slotMachine = this;
        }
        items = GetComponentsInChildren<Tile>();
    }

    public void DoSpin()
    {
		// Ignores taps while the reels spin or the award is pending.
		if (!canInput) {
			return;
		}

        AudioManager.Instance.PlayBtnSound();

        // Coins are deducted before the spin; short funds open the shop instead.
        if (CoinManager.Instance.Coin >= costPerSpin)
        {
            CoinManager.Instance.AddCoin(-costPerSpin, true);
            Spin();
        }
        else
        {
            MainMenuSceneMgr.Instance.popMgr.PopupShop();
		}
    }
    
    private void Spin()
    {
        CalcTarget();
        DoRoll();
    }

    private int RouletteWheelSelection(float[] probabilities)
    {
        // Draws a percentage from 0 to 100 and walks running sums of the weights; for example, 93
        // passes 90 and stops at 96, which gives tier 1.
        float randomNumber = Random.Range(0f, 1f) * 100;
        Debug.LogWarning("随到的概率：" + randomNumber);
        float[] segmentArr = new float[probabilities.Length];

        for (int i = 0; i < segmentArr.Length; i++)
        {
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

    private void CalcTarget()
    {
        List<int> targets = new List<int>(totalLine);

        //calc target
        int itemIdx = RouletteWheelSelection(probabilities);
        Debug.LogWarning("随到的奖品：" + itemIdx);

        // Tier 0 picks three different symbols, so no reels match, and pays 200 coins.
        if (itemIdx == 0)
        {
            //coin * 200
            int t = Random.Range(0, PayData.totalCell);
            while (targets.Contains(t))
            {
                t = Random.Range(0, PayData.totalCell);
            }
            targets.Add(t);

            t = Random.Range(0, PayData.totalCell);
            while (targets.Contains(t))
            {
                t = Random.Range(0, PayData.totalCell);
            }
            targets.Add(t);

            t = Random.Range(0, PayData.totalCell);
            while (targets.Contains(t))
            {
                t = Random.Range(0, PayData.totalCell);
            }
            targets.Add(t);

            award.coinNum = 200;
            award.boardNum = 0;
            award.charNum = 0;
        }
        else if (itemIdx == 1)
        {
            //多余的coin // 800
            int targetIndex = Random.Range(0, PayData.totalCell);
            while (targets.Contains(targetIndex))
            {
                targetIndex = Random.Range(0, PayData.totalCell);
            }
            int randomType = Random.Range(0, PayData.totalCell);
            while (randomType == targetIndex)
            {
                randomType = Random.Range(0, PayData.totalCell);
            }

            // Tier 1 fills all three reels with one symbol, then replaces a random reel with a
            // different symbol for a near miss; symbol 1 with odd one 4 can give 1, 1, 4.
            targets.Add(randomType);
            targets.Add(randomType);
            targets.Add(randomType);

            targets[Random.Range(0, 3)] = targetIndex;

            award.coinNum = 800;
            award.boardNum = 0;
            award.charNum = 0;
        }
        else if (itemIdx == 2)
        {
            // Matching tiers show the same symbol on all three reels, looked up by name in
            // PayData.
            GetTripleTargets(targets, PayData.COIN);
            award.coinNum = 2500;
            award.boardNum = 0;
            award.charNum = 0;
        }
        else if (itemIdx == 3)
        {
            GetTripleTargets(targets, PayData.BOARD);
            award.coinNum = 0;
            award.boardNum = 1;
            award.charNum = 0;
        }
        else if (itemIdx == 4)
        {
            GetTripleTargets(targets, PayData.CHAR);
            award.coinNum = 0;
            award.boardNum = 0;
            award.charNum = 1;
        }
        else if (itemIdx == 5)
        {
            GetTripleTargets(targets, PayData.BOARD_PACK);
            award.coinNum = 0;
            award.boardNum = 2;
            award.charNum = 0;
        }
        else if (itemIdx == 6)
        {
            GetTripleTargets(targets, PayData.CHAR_PACK);
            award.coinNum = 0;
            award.boardNum = 0;
            award.charNum = 2;
        }
        else if (itemIdx == 7)
        {
            GetTripleTargets(targets, PayData.ICON);
            award.coinNum = 2500;
            award.boardNum = 1;
            award.charNum = 1;
        }

        // Every tier adds exactly three targets, so this indexing needs totalLine to be no more
        // than three.
        for (int i = 0; i < lineList.Length; i++)
        {
            lineList[i].targetType = targets[i];
        }

        // Logs the spin and its tier index through Platform.
        Platform.FlurryLog_SlotStart();
        Platform.FlurryLog_SlotWin(itemIdx); 
    }

    private void GetTripleTargets(List<int> targets, string type)
    {
        // Copies targets[0], so the list must be empty when this is called.
        targets.Add(PayData.GetId(type));
        targets.Add(targets[0]);
        targets.Add(targets[0]);
    }

    private void DoRoll()
    {
        for (int i = 0; i < totalLine; i++)
        {
            Transform lineT = lines[i];
            // Each later reel rolls ten more steps, giving 30, 40 and 50 steps, so at 0.3 seconds
            // a step the reels finish stepping left to right after about 9, 12 and 15 seconds.
            int count = 30 + i * 10;
            StartCoroutine(RepeatAction(lineT.GetComponent<Line>(), tweenMoveDuration, count));
        }

        // Input stays locked until ShowAwardOver.
        canInput = false;
    }

    IEnumerator DelayAction(float dTime, System.Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();

    }

    /// <summary>
    /// Each call rolls one step and, after tweenMoveDuration, starts itself again with count one
    /// lower, ending after the step with count 1.
    /// </summary>
    IEnumerator RepeatAction(Line line, float dTime, int count)
    {
        
        if (count > 1)
        {

            // Only the last step (count 1) is marked final; the second flag is set when count
            // equals totalCell / 2 + 1, which is 4 for six cells.
            line.RollCells(false, count == PayData.totalCell / 2 + 1);
        }
        else
        {
            line.RollCells(true, count == PayData.totalCell / 2 + 1 );
        }

        if (--count > 0)
        {
            yield return new WaitForSeconds(tweenMoveDuration);
            StartCoroutine(RepeatAction(line, tweenMoveDuration, count));
        }
    }

    private void FindMatch()
    {        
        List<int> testAry = new List<int>();
        for (int i = 0; i < lines.Length; i++)
        {
            Line l = lines[i].GetComponent<Line>();

            for (int j = 0; j < l.items.Length; j++)
            {
                float y = l.items[j].transform.localPosition.y;
                if (y <= 10f && y >= -30f)
                {
                    testAry.Add(l.items[j].GetTileType());

                }
            }
        }
    }

    public void BeforeShowAward()
    {
        StartCoroutine(ShowAward());
    }

    IEnumerator ShowAward()
    {
        // Two waits of ten tween durations each, 6 seconds in total at 0.3, come before the award
        // is revealed.
        yield return new WaitForSeconds(tweenMoveDuration * 10);
        yield return new WaitForSeconds(tweenMoveDuration * 10);
        // Init must run before ShowAward to reset the pending award and the shown objects.
        slotAwardMngr.Init();
        slotAwardMngr.ShowAward(award);
        ShowAwardOver();
    }
    public void ShowAwardOver()
    {
        canInput = true;
    }

    public void OnClose()
    {
        // Forwards the close so the award manager grants what was shown.
        slotAwardMngr.OnClose();
    }
}
