/*
 * Runs the multiplayer screen. The back button returns to the main menu, and AddAi instantiates
 * the CharItem prefab from Resources under the item grid and keeps it in charItems.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPlayerManager : MonoBehaviour 
{

	public UIButton backButton;
	
	public UIGrid charItemGrid;
	private List<GameObject> charItems;
	private readonly int maxCharNum = 4;


	void Awake()
	{
		EventDelegate.Add(backButton.onClick, GoBack);

		charItems = new List<GameObject>(maxCharNum);
	}
	
	void AddAi()
	{
		GameObject prefab = Resources.Load("UI/CharItem") as GameObject;
		GameObject charItem = Instantiate(prefab) as GameObject;
		
		charItem.name = "Ai";
		charItem.transform.localScale = Vector3.one;
		charItem.transform.parent = charItemGrid.transform;
		charItems.Add(charItem);
	}
	
	void Update()
	{
		// Releasing the A key removes the grid's first child and deactivates it. The if skips the
		// case where no child is returned.
		if (Input.GetKeyUp("a"))
		{
		    Transform child = charItemGrid.RemoveChild(0);
		    if (child)
		    {
		        child.gameObject.SetActiveRecursively(false);
		    }
		}
	}

	
	void GoBack()
	{
		SceneManager.SwitchToMainMenu();
	}
}
