/*
 * Shared popup behavior. Show lazily finds the "Dimmer" child and the UIPlayTween, plays tween
 * group 0 and turns the dimmer on. Hide plays group 1, which disables the object afterwards, and
 * registers TweenOver; when the hide ends, TweenOver hides the dimmer and unsubscribes itself.
 * Hide assumes Show has already set the tweener.
 */
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// This is base class of popups, which contains common popup methods and params.
/// </summary>
public class PopupBase : MonoBehaviour
{
    protected GameObject dimmer;
    protected UIPlayTween tweener;

    protected void Init()
    {
        // Init runs only while either reference is missing, so later calls to Show reuse both.
        dimmer = transform.Find("Dimmer").gameObject;

        if (!dimmer)
        {
            Debug.LogError("Can not find 'Dimmer'!");
        }

        tweener = GetComponent<UIPlayTween>();

        if (!tweener)
        {
            Debug.LogError("Can not find 'UIPlayTween' Component!");
        }
    }

    protected virtual void TweenOver()
    {
        dimmer.active = false;

        if (tweener.tweenGroup == 1)
        {
            EventDelegate.Remove(tweener.onFinished, TweenOver);
        }
    }

    public virtual void Show()
    {
        if (!tweener || !dimmer)
        {
            Init();
        }

        tweener.tweenGroup = 0;
        tweener.disableWhenFinished = DisableCondition.DoNotDisable;
        tweener.Play(true);

        dimmer.active = true;
    }

    public virtual void Hide()
    {
        AudioManager.Instance.PlayBtnSound();

        tweener.tweenGroup = 1;
        tweener.disableWhenFinished = DisableCondition.DisableAfterForward;
        EventDelegate.Add(tweener.onFinished, TweenOver);
        tweener.Play(true);
    }
}
