/*
 * Shows the pressing sprite only while the button is held down, hiding it at start and on release.
 */
using UnityEngine;

public class MButton : MonoBehaviour {

    public UISprite pressingSprite;
	// Use this for initialization
	void Start () {
        pressingSprite.enabled = false;
	}
	
    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            pressingSprite.enabled = true;
        }
        else
        {
            pressingSprite.enabled = false;
        }
    }
}
