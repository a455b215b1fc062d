/*
 * Shows a trick banner, a score of up to four digits beside it, and a separate perfect-or-pity
 * sprite. Show calls set currSkillLevel, play tween group 0 to bring the sprites in, and pass the
 * score to ShowNumber. Hide calls play tween group 1 and disable the sprites from the tweeners'
 * onFinished callbacks. Update closes the two gate banners on a timer. The other levels stay up
 * until a hide call or a perfect/pity call.
 */
using UnityEngine;

public class SkillLevelManager : MonoBehaviour
{
    /// <summary>
    /// Seconds a gate banner stays up. Update measures it from showingGateEffectBeginTime, which is
    /// set when a gate banner is shown.
    /// </summary>
    public float showingGateEffectDuration = 2f;
    private float showingGateEffectBeginTime;

    public UISprite perfectOrPitySprite;

    public UISprite skillLevelSprite;
    /// <summary>
    /// Prefix for every sprite name used here, including the digit sprites SkillLevel_0 to
    /// SkillLevel_9.
    /// </summary>
    private string skillLevelSpriteNameBase = "SkillLevel_";
    private SkillLevel currSkillLevel;

    public UISprite unitSprite;
    public UISprite decadeSprite;
    public UISprite hundredSprite;
    public UISprite thousandSprite;
    private int thousandDigit;
    private int hundredDigit;
    private int decadeDigit;
    private int unitDigit;
    /// <summary>
    /// -1 matches no digit, so the next ShowNumber redraws every digit. HideNumber restores these
    /// values.
    /// </summary>
    private int prevThousandDigit = -1;
    private int prevHundredDigit = -1;
    private int prevDecadeDigit = -1;
    private int prevUnitDigit = -1;

    public UIPlayTween skillLevelSpriteTweener;
    public UIPlayTween perfectOrPitySpriteTweener;
    public UIPlayTween numberSpriteTweener;

    void Start()
    {
        if (skillLevelSpriteTweener) { skillLevelSpriteTweener.resetOnPlay = true; }
        if (perfectOrPitySpriteTweener) { perfectOrPitySpriteTweener.resetOnPlay = true; }
        if (numberSpriteTweener) { numberSpriteTweener.resetOnPlay = true; }
        skillLevelSprite.enabled = false;
        perfectOrPitySprite.enabled = false;
        thousandSprite.enabled = false;
        hundredSprite.enabled = false;
        decadeSprite.enabled = false;
        unitSprite.enabled = false;
    }

    void Update()
    {
        // Only the gate levels expire on their own. With the default 2 s, a gate banner shown at
        // 10.0 s is hidden on the first frame after 12.0 s.
        if (currSkillLevel == SkillLevel.GateTalent || currSkillLevel == SkillLevel.GateMaster)
        {
            if (Time.time - showingGateEffectBeginTime > showingGateEffectDuration)
            {
                currSkillLevel = SkillLevel.None;
                HideGateSprite();
            }
        }
    }

    #region Skill Level
    /// <summary>
    /// The banner is reset to x = -240 and to pixel-perfect size each time, because ShowNumber lays
    /// out the digits from this sprite's position and width.
    /// </summary>
    private void ShowSkillLevelSpriteEffect(string spriteName)
    {
        AudioManager.Instance.PlaySkillFinish();

        //Show
        skillLevelSprite.enabled = true;
        skillLevelSprite.spriteName = spriteName;
        skillLevelSprite.transform.localPosition = new Vector3(-240, 0, 0);
        skillLevelSprite.MakePixelPerfect();
        if (skillLevelSpriteTweener)
        {
            skillLevelSpriteTweener.tweenGroup = 0;
            skillLevelSpriteTweener.Play(true);
        }
    }

    /// <summary>
    /// Runs as the hide tween's onFinished callback and removes itself, so the completion of a
    /// later show tween does not disable the banner.
    /// </summary>
    private void DisableSkillLevelSprite()
    {
        skillLevelSprite.enabled = false;
        EventDelegate.Remove(skillLevelSpriteTweener.onFinished, DisableSkillLevelSprite);
    }

    private void HideSkillLevelSprite()
    {
        // Clearing the level makes the next Show call of any kind replay the entrance.
        currSkillLevel = SkillLevel.None;
        if (skillLevelSpriteTweener)
        {
            EventDelegate.Add(skillLevelSpriteTweener.onFinished, DisableSkillLevelSprite);
            skillLevelSpriteTweener.tweenGroup = 1;
            skillLevelSpriteTweener.Play(true);
        }
        HideNumber();
    }

    /// <summary>
    /// Repeating the current level only updates the score and does not replay the banner. Switching
    /// levels replays the entrance of both the banner and the number. Juggler, SkiMaster,
    /// GlideTalent and GlideMaster follow the same pattern.
    /// </summary>
    public void ShowBigAirSprite(int score)
    {
        if (currSkillLevel != SkillLevel.BigAir)
        {
            ShowSkillLevelSpriteEffect(skillLevelSpriteNameBase + "BigAir");
            currSkillLevel = SkillLevel.BigAir;
            ShowNumber(score, true);
        }
        else
        { ShowNumber(score, false); }
    }

    public void ShowJugglerSprite(int score)
    {
        if (currSkillLevel != SkillLevel.Juggler)
        {
            ShowSkillLevelSpriteEffect(skillLevelSpriteNameBase + "Juggler");
            currSkillLevel = SkillLevel.Juggler;
            ShowNumber(score, true);
        }
        else
        { ShowNumber(score, false); }
    }

    public void ShowSkiMasterSprite(int score)
    {
        if (currSkillLevel != SkillLevel.SkiMaster)
        {
            ShowSkillLevelSpriteEffect(skillLevelSpriteNameBase + "SkiMaster");
            currSkillLevel = SkillLevel.SkiMaster;
            ShowNumber(score, true);
        }
        else
        { ShowNumber(score, false); }
    }

    /// <summary>
    /// Gate banners always replay, even for the same level, and restart the timer that Update uses
    /// to hide them.
    /// </summary>
    public void ShowGateTalentSprite(int score)
    {
        ShowSkillLevelSpriteEffect(skillLevelSpriteNameBase + "GateTalent");
        currSkillLevel = SkillLevel.GateTalent;
        ShowNumber(score, true);
        showingGateEffectBeginTime = Time.time;
    }


    public void ShowGateMasterSprite(int score)
    {
        ShowSkillLevelSpriteEffect(skillLevelSpriteNameBase + "GateMaster");
        currSkillLevel = SkillLevel.GateMaster;
        ShowNumber(score, true);
        showingGateEffectBeginTime = Time.time;
    }

    public void HideGateSprite()
    {
        HideSkillLevelSprite();
    }

    public void ShowGlideTalentSprite(int score)
    {
        if (currSkillLevel != SkillLevel.GlideTalent)
        {
            ShowSkillLevelSpriteEffect(skillLevelSpriteNameBase + "GlideTalent");
            currSkillLevel = SkillLevel.GlideTalent;
            ShowNumber(score, true);
        }
        else
        { ShowNumber(score, false); }
    }

    public void ShowGlideMasterSprite(int score)
    {
        if (currSkillLevel != SkillLevel.GlideMaster)
        {
            ShowSkillLevelSpriteEffect(skillLevelSpriteNameBase + "GlideMaster");
            currSkillLevel = SkillLevel.GlideMaster;
            ShowNumber(score, true);
        }
        else
        { ShowNumber(score, false); }
    }

    public void HideGlideSprite()
    {
        HideSkillLevelSprite();
    }
    #endregion Skill Level

    #region Number
    private void ShowNumber(int num, bool replay)
    {
        // Scores outside 0 to 9999 are ignored and leave the display unchanged.
        if (num < 0 || num > 9999) { return; }

        if (replay)
        {
            numberSpriteTweener.tweenGroup = 0;
            numberSpriteTweener.Play(true);
        }

        // Splits the score into digits. For example, 1234 gives 1, 2, 3, 4 and 507 gives 0, 5, 0,
        // 7.
        thousandDigit = num / 1000;
        hundredDigit = (num - thousandDigit * 1000) / 100;
        decadeDigit = (num - thousandDigit * 1000 - hundredDigit * 100) / 10;
        unitDigit = num - thousandDigit * 1000 - hundredDigit * 100 - decadeDigit * 10;

        // With a thousands digit, the chain is banner, thousands, hundreds, tens, units. Otherwise
        // the thousands sprite is hidden and hundreds sits directly beside the banner. Hundreds is
        // always drawn, so 57 appears as 057.
        if (thousandDigit > 0)
        {
            if (replay |= thousandDigit != prevThousandDigit)
            { UpdateDigitSprite(thousandSprite, thousandDigit, skillLevelSprite); }
            if (replay |= hundredDigit != prevHundredDigit)
            { UpdateDigitSprite(hundredSprite, hundredDigit, thousandSprite); }
        }
        else
        {
            thousandSprite.enabled = false;
            // The prevThousandDigit check covers a drop below 1000. For example, from 1050 to 50
            // the hundreds digit stays 0, but it must move left to sit beside the banner.
            if (replay |= hundredDigit != prevHundredDigit || prevThousandDigit > 0)
            { UpdateDigitSprite(hundredSprite, hundredDigit, skillLevelSprite); }
        }

        if (replay |= decadeDigit != prevDecadeDigit)
        { UpdateDigitSprite(decadeSprite, decadeDigit, hundredSprite); }
        if (replay |= unitDigit != prevUnitDigit)
        { UpdateDigitSprite(unitSprite, unitDigit, decadeSprite); }

        // Stored after drawing so the next call redraws only digits that changed, and those to
        // their right, which sit next to them.
        prevThousandDigit = thousandDigit;
        prevHundredDigit = hundredDigit;
        prevDecadeDigit = decadeDigit;
        prevUnitDigit = unitDigit;
    }

    /// <summary>
    /// Sizes the sprite to its atlas width and places its centre so its left edge meets
    /// leftSprite's right edge. For example, a 40-wide left sprite at x = 0 and a 30-wide digit put
    /// the digit at x = 35. The position tween is then rebased to rise 30 units from that spot.
    /// </summary>
    private void UpdateDigitSprite(UISprite sprite, int digit, UISprite leftSprite)
    {
        sprite.spriteName = skillLevelSpriteNameBase + digit;
        sprite.width = sprite.GetAtlasSprite().width;
        sprite.transform.localPosition = leftSprite.transform.localPosition + new Vector3((leftSprite.width + sprite.width) * 0.5f, 0, 0);
        TweenPosition tweenPos = sprite.GetComponent<TweenPosition>();
        if (tweenPos)
        {
            tweenPos.from = sprite.transform.localPosition;
            tweenPos.to = sprite.transform.localPosition + new Vector3(0, 30, 0);
        }
        sprite.enabled = true;
    }

    private void DisableDigitSprites()
    {
        unitSprite.enabled = false;
        decadeSprite.enabled = false;
        hundredSprite.enabled = false;
        thousandSprite.enabled = false;
        EventDelegate.Remove(numberSpriteTweener.onFinished, DisableDigitSprites);
    }

    /// <summary>
    /// Resetting the previous digits makes the next ShowNumber redraw and re-place every digit,
    /// even when the score repeats.
    /// </summary>
    private void HideNumber()
    {
        if (numberSpriteTweener)
        {
            EventDelegate.Add(numberSpriteTweener.onFinished, DisableDigitSprites);
            numberSpriteTweener.tweenGroup = 1;
            numberSpriteTweener.Play(true);
        }
        prevThousandDigit = -1;
        prevHundredDigit = -1;
        prevDecadeDigit = -1;
        prevUnitDigit = -1;
    }
    #endregion Number

    #region Perfect Or Pity
    private void ShowPerfectOrPitySpriteEffect(string spriteName)
    {
        AudioManager.Instance.PlaySkillFinish();

        //Show
        perfectOrPitySprite.enabled = true;
        perfectOrPitySprite.spriteName = spriteName;
        perfectOrPitySprite.transform.localPosition = Vector3.zero;
        perfectOrPitySprite.MakePixelPerfect();
        perfectOrPitySpriteTweener.Play(true);
    }

    public void ShowPitySprite()
    {
        // The trick banner and its number are hidden first, so the result sprite replaces them.
        HideSkillLevelSprite();
        ShowPerfectOrPitySpriteEffect(skillLevelSpriteNameBase + "Pity");
    }

    public void ShowPerfectSprite()
    {
        HideSkillLevelSprite();
        ShowPerfectOrPitySpriteEffect(skillLevelSpriteNameBase + "Perfect");
    }
    #endregion Perfect Or Pity

    /// <summary>
    /// currSkillLevel starts as None, the zero value, and returns to it whenever the banner is
    /// hidden.
    /// </summary>
    private enum SkillLevel
    {
        None = 0,
        BigAir,
        Juggler,
        SkiMaster,
        GateTalent,
        GateMaster,
        GlideTalent,
        GlideMaster,
    }
}
