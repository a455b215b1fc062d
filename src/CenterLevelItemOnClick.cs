using UnityEngine;

/// <summary>
/// Attaching this script to a child of the grid will center that child when it's clicked.
/// </summary>

public class CenterLevelItemOnClick : MonoBehaviour
{
	void OnClick ()
	{
        CenterLevelItem centerOnChild = NGUITools.FindInParents<CenterLevelItem>(gameObject);
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);

        if (centerOnChild != null)
        {
			if (centerOnChild.enabled)
			{
				centerOnChild.CenterOn(transform);
			}
		}
		else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
		{
			// Figure out the difference between the chosen child and the panel's center in local coordinates
			UIScrollView sv = panel.GetComponent<UIScrollView>();

			// Negated because the panel has to move opposite to the child's offset from the panel
			// centre for the child to end up in the middle.
			Vector3 center = -panel.cachedTransform.InverseTransformPoint(transform.position);
			// An axis the scroll view cannot move keeps the panel's current position, so centring
			// never scrolls that way.
			if (!sv.canMoveHorizontally) center.x = panel.cachedTransform.localPosition.x;
			if (!sv.canMoveVertically) center.y = panel.cachedTransform.localPosition.y;

			SpringPanel.Begin(panel.cachedGameObject, center, 6f);
		}
	}
}
