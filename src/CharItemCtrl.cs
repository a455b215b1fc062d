/*
 * Clicking a character item moves it between the alternative and selected containers.
 * currContainer records which one holds it, and Start sets it to the alternative container.
 */
using UnityEngine;

public class CharItemCtrl : MonoBehaviour 
{

	public SelectedCharContainer selectedContainer;
	public AlternativeCharContainer alternativeContainer;

	private UIDragDropContainer currContainer;
	
	public UISprite bgSprite;
	public UISprite fgSprite;
	
	public UILabel nameLabel;

    public int aiLevel = 0;
	// Use this for initialization
	void Start () 
	{
		currContainer = alternativeContainer;
	}

	void OnClick()
	{
	    Debug.LogWarning("Click");
		if(currContainer == alternativeContainer)
		{
			if(selectedContainer.CanAddAiItem())
			{
			    Debug.LogWarning("Can");
				// Removal runs before adding because OnRemoveAiItem finds the grid through the
				// current parent. The drag-scroll component is removed while the item is selected,
				// and re-added on return, bound to the nearest parent UIScrollView.
				alternativeContainer.OnRemoveAiItem(gameObject);
				Destroy(transform.GetComponent<UIDragScrollView>());
				
				selectedContainer.OnAddAiItem(gameObject);
				currContainer = selectedContainer;
            }
		}
		else
		{
			selectedContainer.OnRemoveAiItem(gameObject);
			
			alternativeContainer.OnAddAiItem(gameObject);
			gameObject.AddComponent<UIDragScrollView>().scrollView = NGUITools.FindInParents<UIScrollView>(transform);
			
			currContainer = alternativeContainer;
		}
	}
}
