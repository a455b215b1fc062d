/*
 * Rescales and repositions its transform against an 800 by 480 layout, measured in the parent
 * UIRoot's virtual pixels, and redoes this on every screen resize while enabled.
 */
using UnityEngine;
using System.Collections;


public class UIAjust : MonoBehaviour
{
	public enum AjustType
	{
		Width,
		Height,
		Both
	}
	
	public AjustType ajustType;
	
	private float width;
	private float height;
	private Vector3 srcScale;
	private Vector3 srcPosition;
	public float standardWidth = 800;
    public float standardHeight = 480;

	void Awake ()
	{
		// Captured once, so repeated resizes scale from the original size and position instead of
		// compounding.
		srcScale = transform.localScale;
		srcPosition = transform.localPosition;
		SetScreenSize();
	}
	
	void OnEnable ()
	{
	    UICamera.onScreenResize += SetScreenSize;
	}
	
	void OnDisable ()
	{
	    UICamera.onScreenResize -= SetScreenSize;
	}
	
	void SetScreenSize ()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		
	    if (root != null)
		{
	        // Example: activeHeight 480 on a 1280x720 screen gives factor 0.667, width 854 and
	        // height 480, so widthFactor is 1.0675.
	        float factor = (float)root.activeHeight / Screen.height;
            // A portrait reading is retried at the end of the frame instead of being applied.
            if (Screen.width < Screen.height)
            {
                //(MEIZU, 头脑存在的问题)
                StartCoroutine(DelaySetScreenSize());
                return;
            }
            width = Mathf.CeilToInt(Screen.width * factor);                         
            height = Mathf.CeilToInt(Screen.height * factor);
	    }
		// Without a UIRoot above, width and height keep the values from the last call.
		float widthFactor = width / standardWidth;

        switch (ajustType)
        {
            case AjustType.Width:
                transform.localScale = new Vector3(widthFactor * srcScale.x, srcScale.y, srcScale.z);
				break;
            case AjustType.Height:
                transform.localScale = new Vector3(srcScale.x, widthFactor * srcScale.y, srcScale.z);
				break;
            case AjustType.Both:
                transform.localScale = new Vector3(widthFactor * srcScale.x, widthFactor * srcScale.y, srcScale.z);
				break;
        }
        // X scales by width and Y by height, always from the position captured in Awake.
        transform.SetLocalPositionX(srcPosition.x * widthFactor);
        transform.SetLocalPositionY(srcPosition.y * (height / standardHeight));
	}

    IEnumerator DelaySetScreenSize()
    {
        yield return new WaitForEndOfFrame();
        SetScreenSize();
    }
}
