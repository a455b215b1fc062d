using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drag-and-drop container with one fixed slot per fields entry. Added items are kept in order, and
/// item i springs to slot i.
/// </summary>
public class SelectedCharContainer : UIDragDropContainer {

	public Transform[] fields;
	private List<GameObject> aiItems;
	private UIGrid mGrid;

	// Use this for initialization
	void Start () {
		aiItems = new List<GameObject>(fields.Length);
	}

	public void OnAddAiItem(GameObject go)
	{
		if (!aiItems.Contains(go))
		{
			aiItems.Add(go);
			go.transform.parent = UIDragDropRoot.root;
			go.transform.parent = reparentTarget != null ? reparentTarget : transform;
			mGrid = go.transform.parent.GetComponent<UIGrid>();
			if (mGrid != null)
			{
				mGrid.Reposition();
			}
			else
			{
				Reposition();
			}
			go.SetActiveRecursively(false);
			// Toggling the object off and on re-runs its disable and enable handlers after
			// reparenting.
			go.SetActiveRecursively(true);
		}
		else
		{
			// A duplicate add is only logged.
			Debug.LogWarning("Not Contain");
		}
	}

	/// <summary>
	/// Callers should check this before adding, because Reposition reads fields at each item's
	/// index.
	/// </summary>
	public bool CanAddAiItem()
	{
		  if (aiItems.Count >= fields.Length)
		  {
			return false;
		  }
		return true;
	}

	/// <summary>
	/// Removing an item shifts later items down a slot: removing the first of three moves the
	/// others to slots 0 and 1.
	/// </summary>
	public void OnRemoveAiItem(GameObject go)
	{
		if (aiItems.Contains(go))
		{
			aiItems.Remove(go);
			Reposition();
		}
	}

	private void Reposition()
	{
		for (int i = 0; i < aiItems.Count; i++)
		{
			var child = aiItems[i];
			// Each item springs toward its slot at strength 15, not jumping into place.
			SpringPosition.Begin(child, fields[i].localPosition, 15f);
		}
	}
}
