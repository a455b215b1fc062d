/*
 * Swaps the button between its normal and pressed sprites on press events, and shows the normal
 * sprite again whenever the button is enabled.
 */
using UnityEngine;

public class ButtonUI : MonoBehaviour
{
    public UISprite bg;
    public UISprite bgPressed;

    void OnEnable()
    {
        this.OnPress(false);
    }

    void OnPress(bool isPressing)
    {
        if (isPressing)
        {
            this.bg.gameObject.active = false;
            this.bgPressed.gameObject.active = true;
        }
        else
        {
            this.bg.gameObject.active = true;
            this.bgPressed.gameObject.active = false;
        }
    }
}
