/*
 * Runs the main menu scene as a singleton. Awake keeps the first instance, destroys duplicates,
 * and on first launch sets the limited-time-offer end 48 hours ahead. Start sets up audio and snow
 * on high and middle performance tiers or turns music and sound off on others, spawns the guide
 * manager while the in-game tutorial is unfinished, schedules the ad, and either removes the slot
 * button on the lowest tier or builds hidden preview models for every saved board and character.
 * Update makes Escape close the top popup or go back a scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuSceneMgr : MonoBehaviour {

    public PopupManager popMgr;
    public BeginningUIController beginningUiCtrl;
    GameObject audioManagerObj;
    GameObject snowEffectObj;

    private static MainMenuSceneMgr _instance;

    public GameObject playerObj;
    public List<Character> chars;
    public List<Board> boards;
    public GameObject[] charObjs;	// all the character models
    public GameObject[] boardObjs;	// all the board models

    /// <summary>
    /// Lazy lookup: the cached instance, then a scene search, then a new GameObject with this
    /// component, so it never returns null, but a newly created instance has none of the inspector
    /// references set.
    /// </summary>
    public static MainMenuSceneMgr Instance {
        get {
            if (!_instance) {
                _instance = FindObjectOfType(typeof(MainMenuSceneMgr)) as MainMenuSceneMgr;
                if (!_instance) {
                    var obj = new GameObject { name = "MainMenuSceneMgr" };
                    _instance = obj.AddComponent(typeof(MainMenuSceneMgr)) as MainMenuSceneMgr;
                }
            }
            return _instance;
        }
    }

    void Awake() {
        // A duplicate is destroyed immediately and returns, so the first-launch setup below runs
        // only on the kept instance.
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        else
        {
            _instance = this;
        }

        if (GameData.Instance.settingData.isFirstOpenGame)
        {
            // The end is 48 hours after the local time of first launch and is saved at once;
            // BeginningUIController reads it as its countdown end.
            GameData.Instance.settingData.limitedTimeOfferEndTime = DateTime.Now + new TimeSpan(48, 0, 0);
            GameData.Instance.settingData.isFirstOpenGame = false;
            GameData.Instance.settingData.Save(SettingData.prefsKey);
            Platform.FlurryLog_FirstEnterGame();
        }
    }

	// Use this for initialization
	void Start () {
        if(PerformManager.IsHighPerform() || PerformManager.IsMiddlePerform()) {
            // Looks for an existing instance by Unity's default clone name before instantiating a
            // new one.
            audioManagerObj = GameObject.Find("AudioManager(Clone)");
            if(!audioManagerObj) {
                audioManagerObj = Instantiate(Resources.Load("Audio/AudioManager")) as GameObject;
                if(audioManagerObj) {
                    // Only a newly created audio manager is told the level loaded, and only after
                    // the end of the frame.
                    StartCoroutine(DelaySendMessage(audioManagerObj));
                }
            }
            snowEffectObj = GameObject.Find("SnowEffect(Clone)");
            if(!snowEffectObj) {
                snowEffectObj = Instantiate(Resources.Load("Effects/SnowEffect")) as GameObject;
            }
        } else {
            // These switches are changed in memory here and not saved in this method.
            GameData.Instance.settingData.musicOn = false;
            GameData.Instance.settingData.soundOn = false;
        }

        //not finished
        if(!GameData.Instance.settingData.isInGameTutorialOver) {
            // Returning here also skips the ad and the model loading further down.
            if(FindObjectOfType(typeof(GuideManager))) {
                return;
            }
            GameObject guideManager = Instantiate(Resources.Load("Guide/GuideManager")) as GameObject;
            if(guideManager) {
                guideManager.name = "GuideManager";
            }
        }

        StartCoroutine(DelayShowAd());
        if(PerformManager.IsSuperWorstPerform()) {
            InitSuperWorst();
        } else {
            // Boards load before characters; each model array index matches its data list index,
            // with null where no model was built.
            LoadBoards();
            LoadCharacters();
        }
    }

    void InitSuperWorst() {
        if(beginningUiCtrl.slotButton.gameObject) {
            Destroy(beginningUiCtrl.slotButton.gameObject);
        }
    }

    IEnumerator DelayShowAd() {
        yield return new WaitForEndOfFrame();
        // The static flag limits this ad to the first time the main menu is entered.
        if(!Platform.isFullScreenSmallShowed) {//show only in first enter in main menu scene
            Platform.isFullScreenSmallShowed = true;
            Platform.ShowFullScreenSmall();
        }
    }

    IEnumerator DelaySendMessage(GameObject go) {
        yield return new WaitForEndOfFrame();
        go.SendMessage("MainMenuLevelLoaded");
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {//back on screen
            Debug.LogWarning("Pressed ESC");
            // Escape is ignored until the in-game tutorial is over; when CloseTopPopup reports
            // that nothing was closed, the scene goes back instead.
            if(GameData.Instance.settingData.isInGameTutorialOver) {
                Debug.LogWarning("Tutorial is over, back");
                if(!popMgr.CloseTopPopup()) {
                    Debug.LogWarning("No appearing popup, goback");
                    SceneManager.Back();
                }
            }
        }
    }

    void LoadCharacters() {
        chars = GameData.Instance.playerData.characters;
        charObjs = new GameObject[chars.Count];
        for(int i = 0; i < chars.Count; i ++) {
            GameObject charObj = chars[i].ConstructGameObject();
            if(charObj) {
                charObjs[i] = charObj;
                charObj.transform.parent = playerObj.transform;
                charObj.transform.localPosition = Vector3.zero;
                // Every character model is turned 180 degrees around Y, scaled to half, set to
                // loop its named idle clip, and left inactive.
                charObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
                charObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                charObj.animation.wrapMode = WrapMode.Loop;
                charObj.animation.clip = charObj.animation["xuanren-zhangwang"].clip;
                charObj.SetActiveRecursively(false);

                //destroy board model in character models
                Transform boardTransform = charObj.transform.Find(CommonContainer.Constants.BoardPath);
                if(boardTransform) {
                    Destroy(boardTransform.gameObject);
                }
            }
        }
    }

    void LoadBoards() {
        boards = GameData.Instance.playerData.boards;
        boardObjs = new GameObject[boards.Count];
        for(int i = 0; i < boards.Count; i ++) {
            GameObject boardObj = boards[i].ConstructGameObject();
            if(boardObj) {
                boardObjs[i] = boardObj;
                boardObj.transform.parent = playerObj.transform;
                // Boards sit at a fixed offset from playerObj, apart from the characters at its
                // origin.
                boardObj.transform.localPosition = new Vector3(3.7f, 1.4f, -1.0f);
                boardObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
                boardObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                boardObj.animation.wrapMode = WrapMode.Loop;
                boardObj.animation.clip = boardObj.animation["board-show"].clip;
                boardObj.SetActiveRecursively(false);
            }
        }
    }
}
