/*
 * Shows a coin count on its child label lblCoin and plays its UIPlayTween; when the tween
 * finishes, the one stored callback, if any, is called.
 */
using UnityEngine;

public class UICoinTweener : MonoBehaviour
{
    public delegate void TweenOverCallback();

	private UILabel coinLabel;
	
	private UIPlayTween tweener;
	
	public TweenOverCallback tweenOverCallback;

	void Awake ()
	{
		tweener = GetComponent<UIPlayTween>();
		coinLabel = transform.Find("lblCoin").GetComponent<UILabel>();
		EventDelegate.Add(tweener.onFinished, TweenOver);
	}

	private void TweenOver()
	{
		if(tweenOverCallback != null)
		{
			tweenOverCallback();
		}
	}

    public void Play()
    {
		tweener.Play(true);
    }
	
	public void SetTweenOverCallBack(TweenOverCallback callback)
	{
		// Replaces any earlier callback; only one is kept.
		tweenOverCallback = callback;
	}
	
	public void SetCoinNum(int num)
	{
		coinLabel.text = num.ToString();
	}
}
