/*
 * Moves an item between two positions with its TweenPosition. Its sprites and label are raised one
 * depth step for the move, and TweenFinish lowers them again.
 */
using UnityEngine;

public class CharItemDragDrop : MonoBehaviour 
{

	public UISprite bgSprite;
	public UISprite fgSprite;
	
	public UILabel nameLabel;
	
	private TweenPosition tweener;
	// Use this for initialization
	void Start () 
	{
		tweener = GetComponent<TweenPosition>();
	}

	public void Tween(Vector3 startPos, Vector3 targetPos)
	{
		ChangeDepth(1);
		
		tweener.ResetToBeginning();
		tweener.from = startPos;
		tweener.to = targetPos;
		
		//make sure tween will play in uniform speed
		float sceneDist = Vector3.Distance(startPos, targetPos);
		float distDelta = sceneDist / Screen.width;
		// Duration is the distance divided by the screen width, in seconds. For example, a
		// 480-unit move on a 960-pixel-wide screen takes 0.5 s.
		tweener.duration = distDelta * 1.0f;
		
		tweener.PlayForward();
	}
	
	public void TweenFinish()
	{
		ChangeDepth(-1);
	}
	
	private void ChangeDepth(int val)
	{
		bgSprite.depth += val;
		fgSprite.depth += val;
		nameLabel.depth += val;
	}
}
