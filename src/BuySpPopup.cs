/*
 * Builds the SP purchase list once on Awake: it creates one SpItem prefab copy in the grid for
 * each configured SP amount and gives it that amount and the price at the same index.
 */
using UnityEngine;

public class BuySpPopup : PopupBase {

	[SerializeField]
	private UIGrid spItemGrid;

	// Use this for initialization
	void Awake () {
		InitSpItems();
	}

	private void InitSpItems()
	{
		GameObject spItemPrefab = Resources.Load("UI/SpItem") as GameObject;
		// spNums and prices are read as parallel arrays by index, so prices needs at least as many
		// entries as spNums.
		for (int i = 0; i < ConfigManager.spItemConfig.spNums.Length; ++i)
		{
			GameObject spItem = Instantiate(spItemPrefab) as GameObject;
			spItem.name = "SpItem" + i;
			spItemGrid.AddChild(spItem.transform);
			// The scale is reset after the item is parented into the grid, so each item keeps its
			// prefab size under the grid.
			spItem.transform.localScale = Vector3.one;
			spItem.GetComponent<SpItem>().Init(ConfigManager.spItemConfig.spNums[i], ConfigManager.spItemConfig.prices[i]);
		}
	}

}
