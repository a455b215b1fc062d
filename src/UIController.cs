/*
 * Drives the in-game HUD, reached through the static Instance. It follows GameEventManager events
 * to show the skill buttons and top panel during play and hide them otherwise. It also updates the
 * timer, level score, energy, glide controls and countdown sprite. Trick banners are forwarded to
 * a SkillLevelManager. Several references fall back to lookups by child path under this object
 * when the inspector leaves them unset.
 */
using UnityEngine;
using DG.Tweening;
public class UIController : MonoBehaviour
{
    private static UIController _instance;

    public UISprite countdownSprite;
    public UILabel levelScoreLabel;
    public UILabel tempScoreLabel;
    public UILabel bonusScoreLabel;
    public UILabel timingLable;
    public UIPanel topPanel;
    public UIButton grabLeftButton;
    public UIButton grabRightButton;
    public SkillInputManager skillInputManager;
    public EnergySpriteManager energySpriteManager;
    public UISprite glideEnergySprite;

    private const string tempScoreBase = "TempScore:";
    private const string levelScoreBase = "levelScore:";
    private const string bonusScoreBase = "BonusScore:";
    private const string fallOverAngleBase = "FallOverAngle:";

    public GameObject glideButton;
    public GameObject jumpButton;
    public UIButton pauseButton;
    public UILabel fallOverAngleLabel;
    public UISlider fallOverAngleSlider;

    public bool CanEnableAwesomeBtn { get; set; }

    private int oldTime;

    public Vector3 countDownSptInitialPos;
    public Vector3 countDownSptTweenedPos;

    public SkillLevelManager skillLevelManager;
    public float comboShowingDuration = 10f;

    /// <summary>
    /// Returns the cached instance or searches the scene. As a last resort it creates a bare
    /// GameObject with this component, whose inspector references are all unset.
    /// </summary>
    public static UIController Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UIController)) as UIController;
                if (!_instance)
                {
                    _instance = new GameObject("UIController").AddComponent(typeof(UIController)) as UIController;
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a disabled controller stops receiving game
    /// events.
    /// </summary>
    void OnEnable()
    {
        GameEventManager.GameOpenningStart += GameOpenningStart;
        GameEventManager.GameStart += GameStart;
        GameEventManager.LevelFinished += GameFinish;
    }

    void OnDisable()
    {
        GameEventManager.GameOpenningStart -= GameOpenningStart;
        GameEventManager.GameStart -= GameStart;
        GameEventManager.LevelFinished -= GameFinish;
    }

    /// <summary>
    /// GameStart and GameFinish use skillInputManager without this lookup, so it must be set in the
    /// inspector or by this method first.
    /// </summary>
    private void GameOpenningStart()
    {
        if (!skillInputManager)
        { skillInputManager = transform.Find("InputUIContainer/SkillBtnContainer").GetComponent<SkillInputManager>(); }
        skillInputManager.Hide();
        topPanel.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Read only when GameStart fires, so a change made during a level takes effect at the next
    /// start.
    /// </summary>
    private bool canShowPauseBtn = true;
    public bool CanShowPauseBtn
    {
        get { return canShowPauseBtn; }
        set { canShowPauseBtn = value; }
    }
    private void GameStart()
    {
        skillInputManager.Show();
        topPanel.gameObject.SetActiveRecursively(true);
        // The glide energy bar starts hidden in every level and appears only through ShowGlideBtn.
        glideEnergySprite.gameObject.SetActiveRecursively(false);
        pauseButton.gameObject.SetActiveRecursively(canShowPauseBtn);
    }

    private void GameFinish()
    {
        skillInputManager.Hide();
        topPanel.gameObject.SetActiveRecursively(false);
        glideEnergySprite.gameObject.SetActiveRecursively(false);
    }

    void Awake()
    {
        // A second controller destroys its own GameObject at once, so Instance keeps pointing at
        // the first.
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            Debug.LogError("Destroyed UIController");
            return;
        }

        _instance = this;

        // Energy sprites
        if (!energySpriteManager)
        {
            Transform t = transform.Find("TopPanel/sptEnergy");
            if (t)
            { energySpriteManager = t.GetComponent<EnergySpriteManager>(); }
            if (!energySpriteManager)
            { Debug.LogError("Energy sprite not found!"); }
        }
    }

    void Start()
    {
        EventDelegate.Add(pauseButton.onClick, Pause);
        timingLable.text = "00:00";
        countDownSptInitialPos = countdownSprite.transform.localPosition;
        // Captured once. The countdown sprite slides from its scene position to half its width
        // further left; for example, a 100-wide sprite moves 50 units.
        countDownSptTweenedPos = countdownSprite.transform.localPosition - new Vector3(countdownSprite.width / 2f, 0, 0);
        if (!skillLevelManager)
        { skillLevelManager = transform.Find("SkillLevelManager").GetComponent<SkillLevelManager>(); }
        if (!glideEnergySprite)
        { glideEnergySprite = transform.Find("TopPanel/sptGlideEnergy").GetComponent<UISprite>(); }
        if (glideEnergySprite)
        { glideEnergySprite.gameObject.SetActiveRecursively(false); }
    }

    /// <summary>
    /// t is whole seconds, shown as mm:ss; for example, 125 gives 02:05. Unchanged values skip
    /// formatting. oldTime starts at 0, so the 00:00 set in Start stays until t changes.
    /// </summary>
    public void SetTiming(int t)
    {
        if (t != oldTime)
        {
            int min = t / 60;
            int sec = t % 60;
            timingLable.text = string.Format("{0:D2}:{1:D2}", min, sec);
            oldTime = t;
        }
    }

    public void DisablePauseBtn()
    {
        pauseButton.isEnabled = false;
    }

    public void EnablePauseBtn()
    {
        pauseButton.isEnabled = true;
    }

    private void Pause()
    {
        AudioManager.Instance.PlayBtnSound();
        MainSceneContainer.Instance.GamePause();
    }

    private void InitLabels()
    {
        countdownSprite.gameObject.active = false;
    }

    /// <summary>
    /// A non-empty name restarts the sprite at its initial position. Over 1.5 s it then slides to
    /// the tweened x and fades its alpha from 1 to 0 with a cubic ease-in. Null or empty hides it.
    /// </summary>
    public void SetCountDownLabel(string val)
    {
        countdownSprite.gameObject.active = true;
        if (!string.IsNullOrEmpty(val))
        {
            countdownSprite.spriteName = val;
            countdownSprite.MakePixelPerfect();
            countdownSprite.transform.localPosition = countDownSptInitialPos;
            float duration = 1.5f;
            countdownSprite.transform.DOLocalMoveX(countDownSptTweenedPos.x, duration);
            countdownSprite.alpha = 1;
            DOTween.To(() => { return countdownSprite.alpha; }, x=> countdownSprite.alpha = x , 0.0f, duration).SetEase(Ease.InCubic);
        }
        else
        {
            countdownSprite.gameObject.active = false;
        }
    }

    public void EnableSkillButtons()
    {
        skillInputManager.CanInput = true;
    }

    public void DisableSkillButtons()
    {
        skillInputManager.CanInput = false;
    }

    public void UpdateTempScore(uint score)
    {
    }

    public void UpdateLevelScore(uint score)
    {
        levelScoreLabel.text = score.ToString();
    }

    public void UpdateEnergy(float energy, float maxEnergy)
    {
        energySpriteManager.SetEnergy(energy, maxEnergy);
    }

    /// <summary>
    /// Button references are looked up by path the first time. The glide button replaces the jump
    /// button and the glide energy bar is shown, which HideGlideBtn reverses.
    /// </summary>
    public void ShowGlideBtn()
    {
        if (!glideButton)
        {
            glideButton = transform.Find("InputUIContainer/SkillBtnContainer/BtnGlide").gameObject;
            jumpButton = transform.Find("InputUIContainer/SkillBtnContainer/BtnJump").gameObject;
        }
        if (glideButton)
        {
            glideButton.SetActiveRecursively(true);
            jumpButton.SetActiveRecursively(false);
        }

        if (!glideEnergySprite)
        { glideEnergySprite = transform.Find("TopPanel/sptGlideEnergy").GetComponent<UISprite>(); }
        if (glideEnergySprite)
        { glideEnergySprite.gameObject.SetActiveRecursively(true); }
    }

    public void HideGlideBtn()
    {
        if (!glideButton)
        {
            glideButton = transform.Find("InputUIContainer/SkillBtnContainer/BtnGlide").gameObject;
            jumpButton = transform.Find("InputUIContainer/SkillBtnContainer/BtnJump").gameObject;
        }
        if (glideButton)
        {
            glideButton.SetActiveRecursively(false);
            jumpButton.SetActiveRecursively(true);
        }


        if (!glideEnergySprite)
        { glideEnergySprite = transform.Find("TopPanel/sptGlideEnergy").GetComponent<UISprite>(); }
        if (glideEnergySprite)
        { glideEnergySprite.gameObject.SetActiveRecursively(false); }
    }

    /// <summary>
    /// val becomes the sprite's fillAmount, the filled fraction of the bar.
    /// </summary>
    public void UpdateGlideEnergy(float val)
    {
        if (!glideEnergySprite)
        { glideEnergySprite = transform.Find("TopPanel/sptGlideEnergy").GetComponent<UISprite>(); }
        if (glideEnergySprite)
        { glideEnergySprite.fillAmount = val; }
    }

    /// <summary>
    /// These methods only forward to skillLevelManager, which Start finds by child path if it is
    /// unset.
    /// </summary>
    public void ShowBigAirSprite(int score)
    {
        skillLevelManager.ShowBigAirSprite(score);
    }

    public void ShowJugglerSprite(int score)
    {
        skillLevelManager.ShowJugglerSprite(score);
    }

    public void ShowSkiMasterSprite(int score)
    {
        skillLevelManager.ShowSkiMasterSprite(score);
    }

    public void ShowGateTalentSprite(int score)
    {
        skillLevelManager.ShowGateTalentSprite(score);
    }

    public void ShowGateMasterSprite(int score)
    {
        skillLevelManager.ShowGateMasterSprite(score);
    }

    public void ShowGlideTalentSprite(int score)
    {
        skillLevelManager.ShowGlideTalentSprite(score);
    }

    public void ShowGlideMasterSprite(int score)
    {
        skillLevelManager.ShowGlideMasterSprite(score);
    }

    public void HideGlideSprite()
    {
        skillLevelManager.HideGlideSprite();
    }

    public void ShowPitySprite()
    {
        skillLevelManager.ShowPitySprite();
    }

    public void ShowPerfectSprite()
    {
        skillLevelManager.ShowPerfectSprite();
    }
}

/// <summary>
/// Holds only a direction vector and has no behaviour of its own.
/// </summary>
public class UIShake : MonoBehaviour
{
    public Vector3 direction;
}
