/*
 * Runs a step-by-step tutorial over the NGUI interface. The steps are read from the Config/Guide
 * JSON resource into a list of Guide objects, and an index marks the current step. Showing a step
 * lifts its target widget above a dimmer, either by raising its panel depth or by wrapping it in a
 * new panel. It also attaches GuideButton callbacks to the widget's button and sets Time.timeScale
 * to 0. A tap calls MoveNext, which hides and restores the step, saves progress and shows the next
 * step at once only if that step belongs to the current scene and needs no trigger; otherwise a
 * scene load, TriggerGuide or ShowGuide brings it up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class GuideManager : MonoBehaviour
{
    private static GuideManager _instance;
    /// <summary>
    /// Resolves the singleton lazily: an existing component in the scene is reused, otherwise a new
    /// object is created, and its Awake runs inside AddComponent, so the guide list is loaded and a
    /// step may be shown before this getter returns.
    /// </summary>
    public static GuideManager Instance { 
        get 
        { 
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(GuideManager)) as GuideManager;
                if (!_instance)
                {
                    _instance = new GameObject("GuideManager").AddComponent<GuideManager>();
                }
            }
            return _instance; 
        }
    }

    /// <summary>
    /// Index into guideList of the current step; it equals guideList.Count once every step has
    /// passed, which Update, TriggerGuide and PrepareGuideIfFound test before indexing.
    /// </summary>
    private int nextGuideIdx = 0;
    
    /// <summary>
    /// One tutorial step, filled from the config by JsonMapper; the private fields and the arrays
    /// hold what Show changes so that Hide can undo it.
    /// </summary>
    public class Guide
    {
        public int id;
        /// <summary>
        /// Path below srcWidget to the tappable child; when empty, the whole widget is the button.
        /// </summary>
        public string buttonRelativePath;
        /// <summary>
        /// Path from the UI root to the widget lifted above the dimmer; a leading "UIRoot/" is
        /// stripped by FindUIByPath.
        /// </summary>
        public string showingWidgetPath;

        public GameObject srcWidget, srcButton;
        /// <summary>
        /// Set only when the widget had no UIPanel of its own: the original parent and the wrapper
        /// created to carry the new panel.
        /// </summary>
        private Transform srcWidgetParent, srcWidgetNewParent;
        /// <summary>
        /// Extra widgets that each get a copy of the pointer sprite; InitPointingWidgets sizes the
        /// arrays below to this one and they share its indexes.
        /// </summary>
        public string[] pointingWidgetPaths;
        public GameObject[] pointingWidgets;
        public GameObject[] pointers;
        public Transform[] pointingWidgetParents, pointingWidgetNewParents;
        public int[] pointingWidgetPanelDepth;
        /// <summary>
        /// Hint text; each '#' becomes a line break when shown.
        /// </summary>
        public string info;

        public string sceneName;
        /// <summary>
        /// Index into sceneNames, set by InitGuideList and compared with the loaded level index.
        /// </summary>
        public int sceneId;
        /// <summary>
        /// When true, neither a scene load nor MoveNext shows the step; it waits for TriggerGuide
        /// or ShowGuide.
        /// </summary>
        public bool needTrigger;

        public GuideButton.CallbackType callbackType;

        public bool disableAfterCallback;

        /// <summary>
        /// Stays -1000 unless PullUpPanel found a UIPanel on the source widget and saved its depth;
        /// PushDownPanel reads this value to choose between unwrapping and restoring the depth.
        /// </summary>
        private int srcPanelDepth = -1000;

        /// <summary>
        /// With needInit false, the srcWidget and srcButton found earlier are reused and the
        /// lookup, panel lifting and pointers are skipped; only the callbacks and the overlay are
        /// refreshed.
        /// </summary>
        public void Show(bool needInit = true)
        {
            // Steps with id 4 and 6 switch whether the energy sprite can be clicked; step 4 also
            // sets the player's energy to half.
            if (id == 4)
            {
                UIController.Instance.energySpriteManager.CanClick = false;
                MainSceneContainer.Instance.GetCharContainer("Player").scoreCtrl.SetHalfEnergy();
            }
            if (id == 6)
            {
                UIController.Instance.energySpriteManager.CanClick = true;
            }

			InitSrcWidget(needInit);
            // Without its widget or button the step has nothing to tap, so it is passed over
            // instead of freezing play under the dimmer.
            if (!srcButton)
            {
                GuideManager.Instance.MoveNext();
                return;
            }
            
            if (needInit)
            {
                InitPointingWidgets();
            }
            EnableWidgetsBySituation();
            // Scaled time stops while the step is up; Hide sets it back to 1.
            Time.timeScale = 0;

            // Reports entry into this step id through Platform.
            Platform.FlurryLog_EnterGuideProgress(id);
        }

        /// <summary>
        /// Undoes Show: restores time, the source widget's panel or parent, the GuideButtons, each
        /// pointer and pointing widget, then hides the overlay.
        /// </summary>
        public void Hide()
        {
            Debug.LogWarning("Hide id:" + id);
            Time.timeScale = 1;
            PushDownPanel(srcWidget, ref srcPanelDepth, ref srcWidgetParent, ref srcWidgetNewParent);
            // GuideButton.CanDestroy decides whether the wrapping is removed from the button
            // again.
            if (srcButton && srcButton.GetComponent<GuideButton>().CanDestroy)
            {
                srcButton.RemoveComponentRecursively<GuideButton>();
            }
            if (pointers != null)
            {
                for (int i = 0; i < pointers.Length; i++)
                {
                    Debug.LogWarning("destroy pointers " + i);
                    GameObject.Destroy(pointers[i]);                    
                    // Each pointing widget is restored next to its pointer by the shared index;
                    // entries that never resolved are null and PushDownPanel passes over them.
                    PushDownPanel(pointingWidgets[i], ref pointingWidgetPanelDepth[i], ref pointingWidgetParents[i], ref pointingWidgetNewParents[i]);
                }
            }
            DisableAllWidgets();
            if (disableAfterCallback && srcWidget)
            {
                srcWidget.SetActiveRecursively(false);
            }

        }

        /// <summary>
        /// A widget with its own UIPanel has that depth saved and replaced by targetDepth;
        /// otherwise it is moved under a new child of its old parent, named like it and carrying a
        /// UIPanel at targetDepth, and both transforms are saved for PushDownPanel.
        /// </summary>
        private void PullUpPanel(GameObject go, ref int goPanelDepth, ref Transform goParent, ref Transform goNewParent)
        {
            UIPanel pnl = go.GetComponent<UIPanel>();
            if (pnl)
            {
                goPanelDepth = pnl.depth;
                pnl.depth = GuideManager.Instance.targetDepth;
            }
            else
            {

                goParent = go.transform.parent;
                if (goParent)
                {
                    goNewParent = NGUITools.AddChild(goParent.gameObject).transform;
                    goNewParent.name = go.name;
                    goNewParent.parent = goParent;
                }
                else
                {
                    // A widget with no parent gets a bare wrapper that has no parent either.
                    goNewParent = new GameObject().transform;
                }
                go.transform.parent = goNewParent;
                UIPanel newPnl = goNewParent.gameObject.AddComponent<UIPanel>();
                newPnl.depth = GuideManager.Instance.targetDepth;
            }
            // Deactivating and reactivating sends the widgets through disable and enable under the
            // panel now above them; the labels are then marked dirty so they rebuild.
            go.gameObject.SetActiveRecursively(false);
            go.gameObject.SetActiveRecursively(true);

            SetChildrenDirty<UILabel>(go);
        }

        private void SetChildrenDirty<T>(GameObject go) where T : UIWidget
        {
            SetChildrenDirty<T>(go.transform);
        }

        /// <summary>
        /// Depth-first walk that calls SetDirty on the T component of this transform and of every
        /// descendant.
        /// </summary>
        private void SetChildrenDirty<T>(Transform t) where T : UIWidget
        {
            T widget = t.GetComponent<T>();
            if (widget)
            {
                widget.SetDirty();
            }

            for (int i = 0; i < t.childCount; i++)
            {
                SetChildrenDirty<T>(t.GetChild(i));
            }
        }

        /// <summary>
        /// Reverses PullUpPanel by the depth value: -1000 means the widget was wrapped, so it
        /// returns to its old parent and the wrapper is destroyed; any other value is written back
        /// to the widget's own UIPanel. A null or destroyed widget is left alone.
        /// </summary>
        private void PushDownPanel(GameObject go, ref int goPanelDepth, ref Transform goParent, ref Transform goNewParent)
        {

            if (go)
            {
                if (goPanelDepth == -1000)
                {
                    go.transform.parent = goParent;
                    GameObject.Destroy(goNewParent.gameObject);
                }
                else
                {
                    UIPanel pnl = go.GetComponent<UIPanel>();
                    pnl.depth = goPanelDepth;
                }
            }

        }

        /// <summary>
        /// With needInit, the source widget is resolved from showingWidgetPath and the button from
        /// buttonRelativePath, and the widget is lifted. Whenever a widget is set, GuideButtons
        /// calling MoveNext are attached and the ripples are moved onto the button.
        /// </summary>
        private void InitSrcWidget(bool needInit = true)
        {
            if (needInit && !string.IsNullOrEmpty(showingWidgetPath))
            {
                srcWidget = GuideManager.Instance.FindUIByPath(showingWidgetPath);
                if (!srcWidget)
                {
                    Debug.LogError("UI not found, please check the path!");
                    return;
                }
            }
            if (srcWidget)
            {
                // reorder srcWidget and its uipanel, uiscrollview
                if (needInit)
                {
                    // Moves the whole guide overlay to the widget's layer, so the dimmer and
                    // ripples render with that widget.
                    SetGuideLayerSameAsSrcWidget(srcWidget.layer);
                    // Removing UIDragScrollView stops drags on the lifted widget from being passed
                    // to a scroll view.
                    UIDragScrollView dragScroll = srcWidget.GetComponent<UIDragScrollView>();
                    if (dragScroll)
                    {
                        GameObject.Destroy(dragScroll);
                    }

                    if (!string.IsNullOrEmpty(buttonRelativePath))
                    {
                        srcButton = GuideManager.Instance.FindUIByRelativePath(srcWidget.transform, buttonRelativePath);
                    }
                    else
                    {
                        srcButton = srcWidget;
                    }
                    PullUpPanel(srcWidget, ref srcPanelDepth, ref srcWidgetParent, ref srcWidgetNewParent);
                    if (!srcButton)
                    {
                        Debug.LogError("UI not found, please check the path!");
                        return;
                    }

                    if (!srcButton)
                    {
                        Debug.LogError("srcButton or cloneButton not found!");
                        return;
                    }
                }
                
                // wrap srcButton
                GuideButton[] gbs = srcButton.AddComponentRecursively<GuideButton, BoxCollider>();
                Debug.LogWarning("gbs length:" + gbs.Length);
                // Each GuideButton added over srcButton gets this step's MoveNext callback; ids 4
                // and 5 pass 0.5 as SetCallback's last argument and every other id passes 0.
                for (int i = 0; i < gbs.Length; i++)
                {
                    if (id == 4)
                    {
                        gbs[i].SetCallback(id, () => { GuideManager.Instance.MoveNext(); }, callbackType, 0.5f);
                    }
                    else if (id == 5)
                    {
                        gbs[i].SetCallback(id, () => { GuideManager.Instance.MoveNext(); }, callbackType, 0.5f);
                    }
                    else
                    {
                        gbs[i].SetCallback(id, () => { GuideManager.Instance.MoveNext(); }, callbackType, 0f);
                    }
                }

                // Places the ripples on the button in world space; UpdateGuideUIStatus keeps them
                // there every frame.
                GuideManager.Instance.ripples.transform.position = srcButton.transform.position;
            }

        }

        private void SetGuideLayerSameAsSrcWidget(int layer)
        {
            NGUITools.SetLayer(GuideManager.Instance.gameObject, layer);
        }

        /// <summary>
        /// The parallel arrays are allocated even when some paths are empty, so Hide can index all
        /// of them by the pointer index; every depth starts at -1000, as srcPanelDepth does.
        /// </summary>
        private void InitPointingWidgets()
        {
            if (pointingWidgetPaths == null || pointingWidgetPaths.Length == 0)
            {
                return;
            }
            pointingWidgets = new GameObject[pointingWidgetPaths.Length];
            pointers = new GameObject[pointingWidgetPaths.Length];
            pointingWidgetParents = new Transform[pointingWidgetPaths.Length];
            pointingWidgetNewParents = new Transform[pointingWidgetPaths.Length];
            pointingWidgetPanelDepth = new int[pointingWidgetPaths.Length];
            for (int i = 0; i < pointingWidgetPanelDepth.Length; i++)
            {
                pointingWidgetPanelDepth[i] = -1000;
            }
            for (int i = 0; i < pointingWidgetPaths.Length; i++)
            {
                if (string.IsNullOrEmpty(pointingWidgetPaths[i])) continue;
                pointingWidgets[i] = GuideManager.Instance.FindUIByPath(pointingWidgetPaths[i]);
                if (pointingWidgets[i])
                {
                    PullUpPanel(pointingWidgets[i], ref pointingWidgetPanelDepth[i], ref pointingWidgetParents[i], ref pointingWidgetNewParents[i]);
                }
                // A path that does not resolve gets no pointer, as an empty one.
                if (!pointingWidgets[i]) continue;

                // make pointer in proper position
                pointers[i] = GameObject.Instantiate(GuideManager.Instance.pointer.gameObject) as GameObject;
                // The template is hidden after each step (DisableAllWidgets), so the copy is shown here.
                pointers[i].SetActiveRecursively(true);
				Debug.LogWarning (pointers [i].name);
                UISprite sprite = pointers[i].GetComponent<UISprite>();
                if (sprite)
                {
                    sprite.MakePixelPerfect();
                    // Parented to the pointing widget so the copy moves and draws with it.
                    pointers[i].transform.parent = pointingWidgets[i].transform;
                    // Offsets the copy by half its pixel-perfect size down and to the left of the
                    // widget's origin; a 64x48 sprite sits at (-32, -24).
                    pointers[i].transform.localPosition = new Vector3(-sprite.width / 2, -sprite.height / 2, 0);
                    pointers[i].transform.localRotation = Quaternion.identity;
                    pointers[i].transform.localScale = Vector3.one;
                }
                else
                {
                    Debug.LogError("UISprite not found!");
                }
            }
            Debug.LogWarning("Pointers length:" + pointers.Length);
        }

        /// <summary>
        /// Hides the four shared overlay parts; pointer here is the template, and its copies are
        /// destroyed separately in Hide.
        /// </summary>
        private void DisableAllWidgets()
        {
            GuideManager.Instance.dimmer.enabled = false;
            GuideManager.Instance.ripples.gameObject.SetActiveRecursively(false);
            GuideManager.Instance.pointer.gameObject.SetActiveRecursively(false);
            NGUITools.SetActive(GuideManager.Instance.guideInfo.gameObject, false);
        }

        /// <summary>
        /// Resets the overlay, then turns on the dimmer, the ripples only when there is a button,
        /// and the hint label only when info has text.
        /// </summary>
        private void EnableWidgetsBySituation()
        {
			Debug.LogWarning ("EnableWidgetsBySituation");
            DisableAllWidgets();
            GuideManager.Instance.dimmer.enabled = true;

            if (srcButton)
            {
                GuideManager.Instance.ripples.gameObject.active = true;
				Debug.LogWarning ("enabled ripples");
            }

            Debug.LogWarning("info:" + info);
            if (!string.IsNullOrEmpty(info))
            {
                UILabel guideInfo = GuideManager.Instance.guideInfo;
                // info keeps the converted text, so a later Show finds no '#' left.
                info = info.Replace('#', '\n');
                guideInfo.text = info;
                if (!guideInfo.gameObject.active)
                {
                    guideInfo.gameObject.SetActiveRecursively(true);
                }
                guideInfo.enabled = true;
                guideInfo.SetDimensions(1, 1);
                guideInfo.MakePixelPerfect();
                // For ids 7 and 8, the label's local y is minus half the widget height minus half
                // the label height; a widget 100 high and a label 30 high give ceil(-(50 + 15)) =
                // -65.
                if (id == 7 || id == 8)
                {
                    guideInfo.transform.localPosition = new Vector3(0, (int)Mathf.Ceil(-(srcWidget.GetComponent<UIWidget>().height / 2 + guideInfo.height / 2)), 0);
                }

            }
        }


		/// <summary>
		/// Called every frame by Update: the dimmer's active state follows the button's, and the
		/// ripples follow the button's position.
		/// </summary>
		public void UpdateGuideUIStatus(){
			if(GuideManager.Instance.ripples != null &&  GuideManager.Instance.ripples.transform && srcButton){
				bool bShow = srcButton.gameObject.active;
				GuideManager.Instance.dimmer.gameObject.active = bShow;
				GuideManager.Instance.ripples.transform.position = srcButton.transform.position;
			}
		}
    }

    /// <summary>
    /// Keeps the first instance: any later one destroys its own object at once, so a single manager
    /// survives scene loads.
    /// </summary>
    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(this.gameObject);                      
            return;
        }
        _instance = this;

        DontDestroyOnLoad(this.gameObject);   

        Init();
    }

    /// <summary>
    /// Panel depth given to every lifted widget.
    /// </summary>
    public int targetDepth = 505;
    /// <summary>
    /// Base for FindUIByPath; it is looked up again on each scene load.
    /// </summary>
    public UIRoot uiRoot;

    /// <summary>
    /// Shared overlay parts reused by every step; pointer is a template that is copied for each
    /// pointing widget.
    /// </summary>
    public UISprite dimmer, guideSprite ,pointer;

    public UILabel guideInfo;

    public Transform ripples;

    private List<Guide> guideList;

    /// <summary>
    /// Copies the scene UIRoot's transform onto this object so the overlay matches the interface
    /// scale and position.
    /// </summary>
    private void ResetUiRoot(){
		uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
        if (uiRoot)
        {
			transform.localScale = uiRoot.transform.localScale;
			transform.localPosition = uiRoot.transform.localPosition;
			transform.localRotation =  uiRoot.transform.localRotation;
        }
    }

    /// <summary>
    /// The list is loaded before the tutorial-over check, and then a start step is chosen from the
    /// save flags and the current scene.
    /// </summary>
    public void Init()
    {
        ResetUiRoot();
        InitGuideList();
        if (GameData.Instance.settingData.isTutorialOver)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        // After the in-game part, SelectingScene starts at step 9 with scene 3; before it,
        // MainMenuScene starts at step 0 with scene 2; in any other case the index stays 0 and
        // currSceneId is not changed.
        if (GameData.Instance.settingData.isInGameTutorialOver &&
            Application.loadedLevelName == "SelectingScene")
        {
            nextGuideIdx = 9;
            currSceneId = 3;
        }
        else if (!GameData.Instance.settingData.isInGameTutorialOver && 
            Application.loadedLevelName == "MainMenuScene")
        {
            nextGuideIdx = 0;
            currSceneId = 2;
        }
        if (guideList != null && guideList.Count > 0)
        {
            // Shows the step at once, without the scene and needTrigger checks that
            // PrepareGuideIfFound applies.
            guideList[nextGuideIdx].Show();
        }
        else
        {
            Debug.LogError("guideList is null or empty!");
        }

        // Runs after Show, so it replaces any layer copied from a source widget with the UI layer.
        SetAllGuideObjLayers();
    }

    private void SetAllGuideObjLayers()
    {
        NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("UI"));
    }

    /// <summary>
    /// Turns each step's sceneName into an index in sceneNames, which OnLevelWasLoaded compares
    /// with the level index it receives.
    /// </summary>
    private void InitGuideList()
    {
        TextAsset ta = Resources.Load("Config/Guide", typeof(TextAsset)) as TextAsset;
        string json = ta.text;
        json.Trim();
        guideList = JsonMapper.ToObject<List<Guide>>(json);

        foreach (Guide g in guideList)
        {
            int sceneId = SceneName2Id(g.sceneName);
            if (sceneId < 0)
            {
                Debug.LogError("InitGuideList: scene not found:" + g.sceneName);
                // Only this step keeps sceneId 0; the later steps still get theirs.
                continue;
            }
            g.sceneId = sceneId;
        }
    }

    /// <summary>
    /// Called from the GuideButton callbacks: hides the current step, records the next step's id as
    /// tutorialProgress and shows that step only if it matches the current scene; the save runs in
    /// both branches.
    /// </summary>
    private void MoveNext()
    {
        guideList[nextGuideIdx].Hide();
        nextGuideIdx++;
        if (nextGuideIdx < guideList.Count)
        {
            GameData.Instance.settingData.tutorialProgress = guideList[nextGuideIdx].id;

            PrepareGuideIfFound(currSceneId);
        }
        else
        {
            SetGuideOver();
        }
        GameData.Instance.settingData.Save(SettingData.prefsKey);
    }

    /// <summary>
    /// Shows the current step without checking scene or needTrigger; needTrigger steps appear this
    /// way.
    /// </summary>
    public void TriggerGuide()
    {
        if (nextGuideIdx < guideList.Count)
        {
            guideList[nextGuideIdx].Show();
        }
    }
    
    
    void OnLevelWasLoaded(int level)
    {
        if (GameData.Instance.settingData.isTutorialOver)
        {
            Destroy(this.gameObject);
        }
        // currSceneId takes the level index, which is compared with each step's sceneId.
        currSceneId = level;
        ResetUiRoot();
        PrepareGuideIfFound(level);
    }

    /// <summary>
    /// Linear lookup; returns -1 for a name that is not in sceneNames.
    /// </summary>
    private int SceneName2Id(string sceneName)
    {
        for (int i = 0; i < sceneNames.Length; i++)
        {
            if (sceneName == sceneNames[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// An index out of range means no step is left; a matching step waits for the end of the frame
    /// before Show resolves its paths in the new scene.
    /// </summary>
    private void PrepareGuideIfFound(int sceneId)
    {
        if (nextGuideIdx < 0 || nextGuideIdx >= guideList.Count)
        {
            return;
        }
        Guide g = guideList[nextGuideIdx];
        if (g.sceneId == sceneId && !g.needTrigger)
        {
            StartCoroutine(DelayShowGuideWhenLevelLoaded(g));            
        }
    }

    private IEnumerator DelayShowGuideWhenLevelLoaded(Guide g)
    {
        yield return new WaitForEndOfFrame();
        g.Show();
    }

    private int currSceneId = -1;
    /// <summary>
    /// A name's position in this array is the scene id used throughout, and steps name their scene
    /// with these strings.
    /// </summary>
    private string[] sceneNames = 
    {
        "PreLoadingScene_Fake", // 0
        "PreLoadingScene",      // 1
        "MainMenuScene",        // 2
        "SelectingScene",       // 3
        "GameScene_USA",    // 4
    };

    /// <summary>
    /// Paths are relative to uiRoot: "UIRoot/Panel/Button" becomes "Panel/Button" before
    /// Transform.Find; if nothing matches, it logs and returns null.
    /// </summary>
    private GameObject FindUIByPath(string path)
    {
        if (path.StartsWith("UIRoot/"))
        {
            path = path.Remove(0, "UIRoot/".Length);
        }
        Transform find = uiRoot.transform.Find(path);
        if (!find)
        {
            Debug.LogError("UI not found!" + path);
            return null;
        }

        return find.gameObject;
    }

    /// <summary>
    /// A null base transform logs both errors; a path that does not match logs only the second.
    /// </summary>
    private GameObject FindUIByRelativePath(Transform t, string relativePath)
    {
        if (t)
        {
            Transform find = t.Find(relativePath);
            if (find)
            {
                return find.gameObject;
            }
        }
        else
        {
            Debug.LogError("relative srcUI not found!");
        }
        Debug.LogError("relative UI not found!");
        return null;
    }

    void Update()
    {
        // The index equals the count once every step is done, and then nothing is updated.
        if (nextGuideIdx < guideList.Count)
        {
            guideList[nextGuideIdx].UpdateGuideUIStatus();
        }
    }

    /// <summary>
    /// Hides the current step if one remains, then saves the tutorial-over flag that makes Init and
    /// later scene loads destroy the manager.
    /// </summary>
    public void SetGuideOver()
    {
        Debug.LogWarning("Guide All Over!");
        if (nextGuideIdx < guideList.Count)
        {
            guideList[nextGuideIdx].Hide();
        }
        GameData.Instance.settingData.isTutorialOver = true;
        GameData.Instance.settingData.Save(SettingData.prefsKey);

        Platform.FlurryLog_FinishGuide();
    }

    /// <summary>
    /// Takes a list index, not a step id, and stores it in nextGuideIdx before the range check.
    /// </summary>
    public void ShowGuide(int id)
    {
        nextGuideIdx = id;
        if (nextGuideIdx >= 0 && nextGuideIdx < guideList.Count)
        {
            guideList[nextGuideIdx].Show();
        }
    }
}
