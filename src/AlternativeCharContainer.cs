/*
 * Holds the pool of unselected character items. Added items are parented under reparentTarget, or
 * under this object if that is null, and the UIGrid there is re-sorted by each item's aiLevel.
 * Removing an item takes it out of its parent's grid and asks the grid to reposition.
 */
using UnityEngine;

public class AlternativeCharContainer : UIDragDropContainer 
{
	private UIGrid mGrid;
	
	public void OnAddAiItem(GameObject go)
	{
		go.transform.parent = reparentTarget != null ? reparentTarget : transform;
        mGrid = go.transform.parent.GetComponent<UIGrid>();
		if(mGrid != null)
        {
            mGrid.onCustomSort = OnCustomSort;
            mGrid.Reposition();
        }
        
        //make scrollview update bounds
        go.SetActiveRecursively(false);
        go.SetActiveRecursively(true);
	}

    /// <summary>
    /// Sorts grid children by CharItemCtrl.aiLevel in ascending order. For example, levels 3 and 1
    /// return 1, so the level-1 item comes first. Every child must have a CharItemCtrl.
    /// </summary>
    private int OnCustomSort(Transform left, Transform right)
    {
        int aiLeft = left.GetComponent<CharItemCtrl>().aiLevel;
        int aiRight = right.GetComponent<CharItemCtrl>().aiLevel;
        if(aiLeft < aiRight)
        {
            return -1;
        }
        else if (aiLeft > aiRight)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

	public void OnRemoveAiItem(GameObject go)
	{
        // The grid is found through the item's current parent, so this has to run before the item
        // is reparented.
        mGrid = go.transform.parent.GetComponent<UIGrid>();
		if(mGrid != null)
        {
            mGrid.RemoveChild(go.transform);
            Debug.LogWarning("remove");
            mGrid.repositionNow = true;
        }
	}

}
