/*
 * PayData names the six slot symbols, maps a name back to its index (-1 when unknown) and holds
 * the reel sizes. Tile shows one symbol by sprite name and slides with DOTween to its slot in the
 * reel. On a reel's final step the slide takes ten times longer and eases with outBackCurve.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class PayData {

    public static string COIN = "slot-coin";
    public static string BOARD = "slot-board";
    public static string CHAR = "slot-char";
    public static string BOARD_PACK = "slot-boardpack";
    public static string CHAR_PACK = "slot-charpack";
    public static string ICON = "slot-icon";

    public static int totalSymbols = 6;
    /// <summary>
    /// Symbol ids are indexes into this array, so SetTileType needs a type from 0 to 5.
    /// </summary>
    public static string[] itemName = { PayData.COIN, PayData.BOARD, PayData.CHAR, PayData.BOARD_PACK, PayData.CHAR_PACK, PayData.ICON };
    public static bool down = true;
    public static int totalCell = 6;

    public static int GetId(string type)
    {
        for (int i = 0; i < PayData.itemName.Length; i++)
        {
            if (PayData.itemName[i] == type)
            {
                return i;
            }
        }
        return -1;
    }
}

public class Tile : MonoBehaviour
{

    public AnimationCurve outBackCurve;
    private int _type;
    public int idx = 0;

    public UISprite sprites;
    public Vector2 cellItemSize = new Vector2(110, 70);
    public int cellItemNum = 6;

    public void SetTileType(int type)
    {
        _type = type;
        sprites.spriteName = PayData.itemName[type];
        sprites.MakePixelPerfect();
    }

    public int GetTileType()
    {
        return _type;
    }

    public void ResetPos()
    {
        // Places the tile one cell above the top slot: with a height of 70 and six cells, y is 210
        // + 70 = 280.
        this.transform.localPosition = new Vector3(0, cellItemSize.y * cellItemNum / 2 + cellItemSize.y, 0);
    }

    public void TweenMoveTo(bool isLast)
    {
        // The top tile snaps to its slot, and TweenMove leaves it where it is.
        if (idx == 0)
        { //最头部
            this.transform.localPosition = new Vector3(0, cellItemSize.y * cellItemNum / 2 - idx * cellItemSize.y, 0);
        }
        // With the default sizes the target slot y is 210 - 70 × idx, for example 0 for idx 3.
        TweenMove(this.transform, this.transform.localPosition,
            new Vector3(0, cellItemSize.y * cellItemNum / 2 - idx * cellItemSize.y, 0),
            isLast);
    }

    void TweenMove(Transform tr, Vector3 pos1, Vector3 pos2, bool isLast)
    {
        if (idx == 0)
        { //最尾部
        }
        else
        {
            tr.localPosition = pos1;

            // The final move lasts tweenMoveDuration × 10, which is 3 seconds at 0.3; every other
            // move lasts one step, matching RepeatAction's interval.
            if (isLast)
            {
                tr.DOLocalMove(pos2, NGUITools.FindInParents<SlotMachine>(this.transform).tweenMoveDuration * 10, false).SetEase(outBackCurve);
            }
            else
            {
                tr.DOLocalMove(pos2, NGUITools.FindInParents<SlotMachine>(this.transform).tweenMoveDuration, false);
            }
        }
    }

    void TweenMove2Back(Transform tr, Vector3 pos1, Vector3 pos2, Vector3 pos3)
    {

        tr.localPosition = pos1;
        Sequence s = DOTween.Sequence();
        s.Append(tr.DOLocalMove(pos2, 0.1f, false)).Append(tr.DOLocalMove(pos3, 0.1f, false));
    }

    IEnumerator DelayAction(float dTime, System.Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();

    }


}
