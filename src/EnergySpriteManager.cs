/*
 * Drives the energy bar and relays presses on it. SetEnergy fills the bar and both glow sprites to
 * energy/maxEnergy. It tweens for half a second when the change exceeds 0.1 and sets the fill
 * directly otherwise. A press calls energyUseCallback only when the player has enough energy and
 * CanClick is true.
 */
using UnityEngine;
using DG.Tweening;


public class EnergySpriteManager : MonoBehaviour
{
    public delegate void EnergyUseCallback();
    public EnergyUseCallback energyUseCallback;
    public UISprite energySprite;
    public UISprite energyGlowOutSprite;
    public UISprite energyGlowInSprite;
    public UISprite energyLightningSprite;
    CharacterContainer charContainer;
    Tweener energyBarTweener;
    bool canClick = true;
    public bool CanClick {
        get {
            return canClick;
        }
    set {
      canClick = value;
    } 
    }

    /// <summary>
    /// Pressed tint is RGB (4, 191, 255) out of 255; unpressed is plain white.
    /// </summary>
    Color pressedColor = new Color(4/255f, 191/255f, 1f);
    Color unPressedColor = new Color(1f, 1f, 1f);


	void Awake() {
        if (!energySprite) {
            energySprite = GetComponent<UISprite>();
        }
        if (!energyGlowOutSprite) {
            energyGlowOutSprite = transform.Find("sptGlowOut").GetComponent<UISprite>();
        }
        if (!energyGlowInSprite) {
            energyGlowInSprite = transform.Find("sptGlowIn").GetComponent<UISprite>();
        }
        if (!energyLightningSprite) {
            energyLightningSprite = transform.Find("sptLightning").GetComponent<UISprite>();
        }
        // Needs all three sprites found above; every bar starts empty.
        ResetEnergySprites();
	}

    void Start()
    {
        charContainer = MainSceneContainer.Instance.GetCharContainer("Player");
    }

    /*
     * OnHover will cause OnPress(false), refer to
     * UIButton.cs: void OnHover(bool isHover) and OnPress(bool);
     */
    void OnPress(bool pressed) {
        // The else also catches a press without enough energy or before Start has found the
        // player. A press with enough energy but CanClick false changes no color.
        if (pressed && charContainer && charContainer.scoreCtrl.EnergyEnough())
        {
            if (canClick && energyUseCallback != null)
            {
                energyUseCallback();
                energyLightningSprite.color = pressedColor;
            }
        }
        else
        {
            energyLightningSprite.color = unPressedColor;
        }
    }

	public void SetEnergy(float energy, float maxEnergy) {
        if (!energySprite) {
            return;
        }
        // maxEnergy must be nonzero. Energy 30 of 100 with the bar at 0.5 differs by 0.2, so it
        // tweens.
        float endValue = energy / maxEnergy;
        if (Mathf.Abs(energySprite.fillAmount - endValue) > 0.1f)
        {
            if (energyBarTweener != null)
            {
                // Stopping the old tween keeps two tweens from writing fillAmount at once.
                energyBarTweener.Kill();
            }
            // SetUpdate(true) runs the tween on unscaled time, so it still moves when timeScale is
            // 0; OnUpdate keeps the glows matched to the bar.
            energyBarTweener = DOTween.To(() => energySprite.fillAmount, x => energySprite.fillAmount = x, endValue, 0.5f)
                .OnUpdate(() =>
                {
                    energyGlowOutSprite.fillAmount = energySprite.fillAmount;
                    energyGlowInSprite.fillAmount = energySprite.fillAmount;
                })
                .SetUpdate(true);
        }
        else
        {
            if (energyBarTweener != null)
            {
                // Killed so a running tween cannot overwrite the direct value on a later frame.
                energyBarTweener.Kill();
            }
            energySprite.fillAmount = energy / maxEnergy;
            energyGlowOutSprite.fillAmount = energy / maxEnergy;
            energyGlowInSprite.fillAmount = energy / maxEnergy;
        }        
	}

    void ResetEnergySprites() {
        energySprite.fillAmount = 0f;
        energyGlowInSprite.fillAmount = 0f;
        energyGlowOutSprite.fillAmount = 0f;
    }

}
