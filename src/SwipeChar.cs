using UnityEngine;

public class SwipeChar : MonoBehaviour {

	private GameObject charObj;
	public float swipeSnapyness = 0.01f;

    void OnPress(bool pressing)
    {
        if (pressing)
        {
            // The model is captured once per press, so the whole drag turns the same model.
            charObj = SelectSceneContainer.Instance.selectChar.GetSelectingCharObj();
        }
    }

	void OnDrag(Vector2 delta)
	{
        if (charObj)
		{
			// Scaled by swipeSnapyness (0.01 by default) and negated, so a 100-pixel drag to the
			// right turns by -1.
			charObj.transform.RotateAroundLocal(charObj.transform.up, -delta.x * swipeSnapyness);
		}
    }
}
