/*
 * Fills a grid with one item per configured level, then centres the grid on the item to show. Show
 * and Hide move the race panel into view or far off-screen, and SaveSelected stores the chosen
 * level id in player data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectRacetrack : MonoBehaviour
{

	[SerializeField] UILabel racePriceLabel;
	[SerializeField] UILabel raceNameLabel;
	[SerializeField] GameObject container;
	[SerializeField] UIAtlas atlas;
	
    public UIPanel racePanel;
	public ConfigManager.LevelConfig.LevelInfo SelectingLevel = null;
	public UIGrid levelItemGrid;
	public GameObject levelItemPrefab;

	private List<ConfigManager.LevelConfig.LevelInfo> levelInfos;
	private List<LevelPerform> levelPerforms;
	private List<UISprite> racePreviews;
	private int currRaceIdx;
	

	void Awake()
	{
		ShowLevelItems();
	}

	void ShowLevelItems()
	{
		//add all levels
		levelPerforms = GameData.Instance.playerData.levelPerforms;
		levelInfos = ConfigManager.levelConfig.levelConfigs;
		int highestLevelId = GameData.Instance.playerData.highestLevelId;
		
		Transform toShow = null;
		
		// Entry 0 of the level configs gets no item, so item i pairs levelPerforms[i] with
		// levelInfos[i] and becomes grid child i-1.
		for (int i = 1; i < levelInfos.Count; i++)
		{
			GameObject o = (GameObject)Instantiate(levelItemPrefab);
			o.name = "LevelItem"+i;
			if (o)
			{
				// Before the in-game tutorial is over the first item is centred; afterwards the
				// child for highestLevelId is picked, e.g. id 3 is child 2.
				if(!GameData.Instance.settingData.isInGameTutorialOver)
				{
					if(i==1)
					{
						toShow = o.transform;
					}
				}
				levelItemGrid.AddChild(o.transform);
				o.transform.localScale = Vector3.one;
				o.transform.localPosition = Vector3.zero;
				LevelItem item = o.GetComponent<LevelItem>();
				item.Set(levelPerforms[i], levelInfos[i]);
			}
			
			if(GameData.Instance.settingData.isInGameTutorialOver) 
			{
				toShow = levelItemGrid.GetChild(highestLevelId-1);
			}
			
		}
		
		StartCoroutine(ShowHighestLevel(toShow));
	}
	
	IEnumerator ShowHighestLevel(Transform toShow)
	{
		// Centring waits for the end of the frame, after the items created in Awake are in the
		// scene.
		yield return new WaitForEndOfFrame();
		if(toShow)
		{
			levelItemGrid.GetComponent<CenterLevelItem>().CenterOn(toShow);
		}
	}

	// Update is called once per frame
	void Update () {

	}

    void BuyRaceConfirm()
    {
        DoBuyRace();
    }

    void DoBuyRace()
    {
    }
		
	internal void Show ()
	{
		racePanel.transform.localPosition = Vector3.zero;
	}
	
	internal void Hide ()
	{
		racePanel.transform.localPosition = new Vector3(-4000, -4000, 0);
	}
	
	internal void SaveSelected()
	{
		GameData.Instance.playerData.selectedLevelId = SelectingLevel.level_id;
	}
}
