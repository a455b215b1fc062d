/*
 * Steps one reel column of a slot machine. RollCells rotates the tiles so the last becomes first,
 * can force the front tile to show targetType, and tweens every tile. Have checks whether the
 * column holds a given tile type.
 */
using UnityEngine;
using System.Collections.Generic;

public class Line : MonoBehaviour {

    public int idx = 0;
    public SlotMachine slotMachine;
    public Tile[] items;
    public int targetType = 0; //设个一个要显示的类型值

    public void RollCells(bool isLast, bool shouldSetTarget)
    {
        List<Tile> preList = new List<Tile>();
        int lastIndex = PayData.totalCell - 1;
        items[lastIndex].idx = 0;
        preList.Add(items[lastIndex]);
        int cheatIdx = 0;

        for (int i = 0; i < lastIndex; i++)
        {
            items[i].idx = i + 1;
            preList.Add(items[i]);

            if (items[i].GetTileType() == targetType)
            {
                cheatIdx = i + 1;
            }
        }

        // Example with cells A,B,C,D: the order becomes D,A,B,C. If B holds targetType, cheatIdx
        // is 2, so B takes D's type and D shows the target. The last cell is never scanned, so
        // with no match only D changes.
        if (shouldSetTarget)
        {
            preList[cheatIdx].SetTileType(preList[0].GetTileType());
            preList[0].SetTileType(targetType);
        }

        if (isLast && idx == slotMachine.totalLine - 1)
        {
            slotMachine.BeforeShowAward();
        }

        items = preList.ToArray();

        for (int i = 0; i < PayData.totalCell; i++)
        {
            items[i].TweenMoveTo(isLast);
        }
    }

    internal bool Have(int type)
    {
        foreach (Tile tile in items)
        {
            if (tile != null && tile.GetTileType() == type)
            {
                return true;
            }
        }

        return false;
    }
}
