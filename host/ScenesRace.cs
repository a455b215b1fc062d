using UnityEngine;

// The game scenes (GameScene_USA, _Japan, _Switzerland, _Britain, _Russia, BonusLevel): alike but for the name.
// The track is a blank placeholder: a long straight slope of boxes on layer Racetrack (5 degrees down
// along +Z) with a ramp tagged "Feitai" just before a drop of 100 m (air for long stunts), ground on
// layer Mountain below, a glider pickup, the race points and the finish trigger across the bottom;
// a wrong-way zone below the drop; past the tutorial's stretch: a booster, a row of flags, a snowflake
// and three groups of track coins.
public static partial class Scenes
{
    public const float RaceSlope = 5f, RaceLength = 3000f, RaceGliderAt = 100f, RaceRampAt = 150f, RaceDropAt = 165f, RaceDrop = 100f, RaceFinishAt = 2500f;
    public const float RaceBoosterAt = 1000f, RaceFlagsAt = 1100f, RaceFlagGap = 30f, RaceSnowflakeAt = 1450f, RaceCoinsAt = 1500f;
    public const float RaceNoWrongWayFrom = 400f, RaceNoWrongWayTo = 500f;
    public const int RaceFlagCount = 10;

    /// <summary>A point on the track: x across, d along the slope (downhill), h above its surface.</summary>
    public static Vector3 OnTrack(float x, float d, float h)
    {
        return Quaternion.Euler(RaceSlope, 0, 0) * new Vector3(x, h - (d >= RaceDropAt ? RaceDrop : 0), d);
    }

    static void Race()
    {
        // The container first: its Awake must run before the riders' Awake.
        MainSceneContainer msc = Build.Add<MainSceneContainer>("MainSceneContainer");
        UIController ui = RaceUI();
        msc.popupManager = RacePopups(ui.transform);
        msc.racetrackManager = RaceTrack();
        msc.cameraCtrl = RaceCamera();
        msc.chars = Riders(ui);
        msc.aiManager = Build.Add<AIManager>("AIManager");
        msc.aiManager.ais = new[] { msc.chars[1], msc.chars[2], msc.chars[3] };
        msc.aiManager.aiNavis = new AINavigation[3];
        for (int i = 0; i < 3; i++)
            msc.aiManager.aiNavis[i] = msc.chars[i + 1].GetComponent<AINavigation>();
        msc.clearingSystem = Build.Add<ClearingSystem>("ClearingSystem");
        RaceFlags();
        RaceRank(ui, msc.chars);
        CameraTarget(msc.cameraCtrl, msc.chars[0].GetComponent<CharacterContainer>());
        msc.gameCoinManager = RaceCoins(ui.transform);
        Build.Add<WeatherSystem>("WeatherSystem");
    }

    /// <summary>The HUD on the UI root (UIController, which the code finds by paths below it).</summary>
    static UIController RaceUI()
    {
        Transform root = Build.Obj("UI Root").transform;
        root.gameObject.layer = LayerMask.NameToLayer("UI");
        root.gameObject.AddComponent<UIRoot>();
        UIController ui = root.gameObject.AddComponent<UIController>();
        Build.Add<Camera>("Camera", root).gameObject.AddComponent<UICamera>();
        ui.countdownSprite = Build.Add<UISprite>("sptCountdown", root);
        Build.Add<UITexture>("texFade", root);
        Build.Add<UISprite>("wrongway", root).gameObject.SetActive(false);

        // Top panel: clock, score, energy bar (pressed for super speed), glide energy, pause.
        ui.topPanel = Build.Add<UIPanel>("TopPanel", root);
        ui.topPanel.depth = 12;
        Transform top = ui.topPanel.transform;
        ui.timingLable = Build.Label("lblTime", top);
        ui.levelScoreLabel = Build.Label("lblScore", top, "0");
        UISprite energy = Build.Add<UISprite>("sptEnergy", top);
        foreach (string part in new[] { "sptGlowOut", "sptGlowIn", "sptLightning" })
            Build.Add<UISprite>(part, energy.transform);
        ui.energySpriteManager = energy.gameObject.AddComponent<EnergySpriteManager>();
        ui.glideEnergySprite = Build.Add<UISprite>("sptGlideEnergy", top);
        ui.pauseButton = Build.Button("BtnPause", top);

        // Stick and buttons; the glide button takes the jump button's place after a glider pickup.
        Transform input = Build.Obj("InputUIContainer", root).transform;
        Build.Add<NGUIJoystick>("NguiJoystick", input);
        SkillInputManager skills = Build.Add<SkillInputManager>("SkillBtnContainer", input);
        skills.leftSkillButton = SkillButton("BtnGrabLeft", skills.transform);
        skills.rightSkillButton = SkillButton("BtnGrabRight", skills.transform);
        skills.danceSkillButton = SkillButton("BtnDance", skills.transform);
        skills.jumpButton = Build.Add<JumpBtn>("BtnJump", skills.transform);
        skills.jumpButton.pressingSprite = Build.Add<UISprite>("sptPressed", skills.jumpButton.transform);
        skills.glideButton = Build.Add<GlideBtn>("BtnGlide", skills.transform);
        skills.glideButton.gameObject.AddComponent<UIButton>();
        skills.glideButton.pressingSprite = Build.Add<UISprite>("sptPressed", skills.glideButton.transform);
        ui.skillInputManager = skills;
        ui.glideButton = skills.glideButton.gameObject;
        ui.jumpButton = skills.jumpButton.gameObject;
        ui.grabLeftButton = skills.leftSkillButton.GetComponent<UIButton>();
        ui.grabRightButton = skills.rightSkillButton.GetComponent<UIButton>();
        // Touch widgets carry colliders, as NGUI's touch needs them (the guide hooks its buttons through them).
        foreach (Component touch in new Component[] { energy, skills.jumpButton, skills.glideButton, skills.leftSkillButton })
            touch.gameObject.AddComponent<BoxCollider>();

        // Skill ratings (BigAir, Juggler, SkiMaster, glide, perfect/pity) with a score of four digit sprites.
        SkillLevelManager levels = ui.skillLevelManager = Build.Add<SkillLevelManager>("SkillLevelManager", root);
        UIAtlas atlas = Build.Add<UIAtlas>("Atlas", levels.transform);
        levels.skillLevelSprite = Build.Add<UISprite>("sptSkillLevel", levels.transform);
        levels.perfectOrPitySprite = Build.Add<UISprite>("sptPerfectOrPity", levels.transform);
        levels.thousandSprite = Build.Add<UISprite>("sptThousand", levels.transform);
        levels.hundredSprite = Build.Add<UISprite>("sptHundred", levels.transform);
        levels.decadeSprite = Build.Add<UISprite>("sptDecade", levels.transform);
        levels.unitSprite = Build.Add<UISprite>("sptUnit", levels.transform);
        foreach (UISprite s in levels.GetComponentsInChildren<UISprite>(true))
            s.atlas = atlas;
        Build.Fill(levels);
        Build.Fill(ui);
        return ui;
    }

    /// <summary>A grab/dance button: its pressed sprite dims it while disabled.</summary>
    static SkillBtn SkillButton(string name, Transform parent)
    {
        SkillBtn btn = Build.Button(name, parent).gameObject.AddComponent<SkillBtn>();
        btn.pressingSprite = Build.Add<UISprite>("sptPressed", btn.transform);
        btn.unpressingSprite = Build.Add<UISprite>("sptUnPressed", btn.transform);
        return btn;
    }

    /// <summary>The race's popups under the UI root: pause, objectives, results, tutorial results, rating.</summary>
    static PopupManager RacePopups(Transform root)
    {
        PopupManager pm = Build.Add<PopupManager>("PopupPanel", root);
        pm.gameObject.AddComponent<UIPanel>();
        pm.pausePopup = Build.Fill(Build.Popup<PausePopup>("PausePopup", pm.transform));
        foreach (string toggle in new[] { "musicButton", "soundButton", "stickOrTiltButton" })
            Build.Fill(pm.pausePopup.transform.Find(toggle).gameObject.AddComponent<ChangeBtnState>());
        pm.gameObjectivePopup = Build.Popup<GameObjectivePopup>("GameObjectivePopup", pm.transform);
        Build.Set(pm.gameObjectivePopup, "items", Items(pm.gameObjectivePopup.transform));
        Build.Fill(pm.gameObjectivePopup);
        pm.clearingPopup = ResultsPopup(pm.transform);
        pm.clearingTutorialPopup = Build.Fill(Build.Popup<ClearingTutorialPopup>("ClearingTutorialPopup", pm.transform));
        pm.ratingPopup = Build.Fill(Build.Popup<RatingPopup>("RatingPopup", pm.transform));
        return pm;
    }

    /// <summary>The results: three stars that scale in, the best score and best time or rank (each with a
    /// "new" badge; the latter's parent label says which), the coin count, objectives, Back/Retry/Next.</summary>
    static ClearingPopup ResultsPopup(Transform parent)
    {
        ClearingPopup cp = Build.Popup<ClearingPopup>("ClearingPopup", parent);
        cp.stars = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            cp.stars[i] = Build.Add<UISprite>("Star" + i, cp.transform);
            TweenScale pop = cp.stars[i].gameObject.AddComponent<TweenScale>();
            pop.from = Vector3.zero; pop.to = Vector3.one; pop.duration = 0.2f; pop.enabled = false;
        }
        cp.bestScoreLabel = Build.Label("lblBestScore", cp.transform);
        cp.bestTimeOrRankLabel = Build.Label("lblBest", Build.Label("lblBestTimeOrRank", cp.transform).transform);
        foreach (UILabel best in new[] { cp.bestScoreLabel, cp.bestTimeOrRankLabel })
            Build.Add<UISprite>("sptNew", best.transform).gameObject.AddComponent<TweenAlpha>().enabled = false;
        cp.coinLabel = Build.Label("lblCoin", cp.transform);
        Build.Set(cp, "items", Items(cp.transform));
        return Build.Fill(cp);
    }

    /// <summary>Three objective rows: a text and a tick.</summary>
    static ObjectiveItem[] Items(Transform parent)
    {
        ObjectiveItem[] items = new ObjectiveItem[3];
        for (int i = 0; i < 3; i++)
            items[i] = Build.Fill(Build.Add<ObjectiveItem>("Item" + i, parent));
        return items;
    }

    /// <summary>The track: start point, slope, ramp, ground, glider pickup, race points, finish.</summary>
    static RaceTrackManager RaceTrack()
    {
        RaceTrackManager track = Build.Add<RaceTrackManager>("Racetrack");
        track.highPerformPrefabNames = track.midPerformPrefabNames = track.underMidPerformPrefabNames = new string[0];
        track.lowPerformPrefabNames = track.worstPerformPrefabNames = track.superWorstPerformPrefabNames = new string[0];
        Transform scene = Build.Obj("scene", track.transform).transform;
        Quaternion slope = Quaternion.Euler(RaceSlope, 0, 0);
        track.startPoint = Build.Obj("StartPoint", track.transform).transform;
        track.startPoint.position = OnTrack(0, 10, 1);
        track.startPoint.rotation = slope;

        Box("Slope", scene, "Racetrack", OnTrack(0, RaceDropAt / 2, -1), slope, new Vector3(60, 2, RaceDropAt));
        Box("SlopeBelowDrop", scene, "Racetrack", OnTrack(0, (RaceDropAt + RaceLength) / 2, -1), slope, new Vector3(60, 2, RaceLength - RaceDropAt));
        Box("Mountain", scene, "Mountain", OnTrack(0, RaceLength / 2, -3), slope, new Vector3(1000, 2, RaceLength + 400));
        // The ramp rises 20 degrees from the slope, its lower end sunk in it.
        float rise = 20f, len = 14f;
        Box("Ramp", scene, "Racetrack", OnTrack(0, RaceRampAt + len / 2 * Mathf.Cos(rise * Mathf.Deg2Rad), len / 2 * Mathf.Sin(rise * Mathf.Deg2Rad) - 0.6f),
            Quaternion.Euler(RaceSlope - rise, 0, 0), new Vector3(12, 1, len)).tag = "Feitai";
        Prefabs.GliderPickup(scene, OnTrack(0, RaceGliderAt, 2));
        RacePickups(track.transform, scene);
        // The wrong-way zone: past its first gate the check is off; past the second the player follows the
        // second group of race points and the check is on again.
        for (int i = 0; i < 2; i++)
        {
            BoxCollider gate = Box("CheckWrongWay" + i, scene, "Default", OnTrack(0, i == 0 ? RaceNoWrongWayFrom : RaceNoWrongWayTo, 5), slope, new Vector3(200, 40, 2));
            gate.isTrigger = true;
            CheckWrongWayTriggerer zone = gate.gameObject.AddComponent<CheckWrongWayTriggerer>();
            zone.isCancelCheckWrongWay = i == 0;
            zone.shouldSwitchRacePoints = zone.shouldBeginCheckWrongWay = i == 1;
        }
        BoxCollider finish = Box("LevelFinish", scene, "Default", OnTrack(0, RaceFinishAt, 5), slope, new Vector3(200, 40, 2));
        finish.isTrigger = true;
        finish.gameObject.AddComponent<LevelFinishTrigger>();

        // Race points every 50 m down the middle, named with fixed width so that they sort in track order;
        // the player's second group, which the wrong-way zone switches to, runs on the same line.
        Transform xuedao = Build.Obj("xuedao", Build.Obj("Basic", scene).transform).transform;
        foreach (string group in new[] { "PlayerRacePoints", "PlayerRacePoints", "AiRacePoints" })
        {
            Transform parent = xuedao.Find(group) ?? Build.Obj(group, xuedao).transform;
            Transform points = Build.Obj("Group" + parent.childCount, parent).transform;
            for (int i = 1; i * 50 <= RaceFinishAt + 100; i++)
                Build.Obj("p" + i.ToString("D3"), points).transform.position = OnTrack(0, i * 50, 1);
        }
        return track;
    }

    /// <summary>A booster under "jiasu" (RaceTrackManager gathers and, on Flag levels, removes them), a
    /// snowflake, and the ends of the first two coin groups (Coin/&lt;scene&gt;_CoinPositions: groups of five
    /// coins, 10 m apart, each group 100 m on from the last), each showing the next group.</summary>
    static void RacePickups(Transform track, Transform scene)
    {
        Quaternion slope = Quaternion.Euler(RaceSlope, 0, 0);
        BoxCollider booster = Box("Booster", Build.Obj("jiasu", track).transform, "Default", OnTrack(0, RaceBoosterAt, 2), slope, new Vector3(12, 6, 2));
        booster.isTrigger = true;
        booster.gameObject.AddComponent<Booster>();
        BoxCollider snowflake = Box("Snowflake", scene, "Default", OnTrack(0, RaceSnowflakeAt, 1.5f), slope, new Vector3(4, 4, 4));
        snowflake.isTrigger = true;
        snowflake.gameObject.AddComponent<SnowflakeTriggerer>();
        Build.Obj("Wave_arrow", snowflake.transform);
        for (int g = 0; g < 2; g++)
        {
            BoxCollider end = Box("CoinGroupEnd" + g, scene, "Default", OnTrack(0, RaceCoinsAt + 100 * g + 60, 0), slope, new Vector3(200, 40, 2));
            end.isTrigger = true;
            end.gameObject.AddComponent<CoinGroupEndTriggerer>().showGroup = new[] { g + 1 };
        }
    }

    /// <summary>A row of flags down the middle from d metres, 30 m apart, on their own root with its
    /// FlagManager, named FlagN as FlagManager parses them (the race's row, and the tutorial's Guide/Flags).</summary>
    public static GameObject RaceFlags(float d = RaceFlagsAt, int count = RaceFlagCount)
    {
        Transform flags = Build.Add<FlagManager>("Flags").transform;
        for (int i = 1; i <= count; i++)
        {
            BoxCollider gate = Box("Flag" + i, flags, "Default", OnTrack(0, d + RaceFlagGap * (i - 1), 2), Quaternion.Euler(RaceSlope, 0, 0), new Vector3(8, 6, 1));
            gate.isTrigger = true;
            FlagTriggerer flag = gate.gameObject.AddComponent<FlagTriggerer>();
            flag.circle = Build.Obj("circle", gate.transform).transform;
            flag.circle.gameObject.AddComponent<MeshRenderer>();
        }
        return flags.gameObject;
    }

    /// <summary>The live rank on the top panel: the player's place among the AI riders (on levels that are
    /// not Rank races RankSystem shows 1 of 1 and removes itself).</summary>
    static void RaceRank(UIController ui, GameObject[] chars)
    {
        RankSystem rank = Build.Add<RankSystem>("Rank", ui.topPanel.transform);
        rank.rankLabel = Build.Label("lblRank", rank.transform);
        rank.rankBaseLabel = Build.Label("lblRankBase", rank.transform);
        rank.playerNavi = chars[0].GetComponent<PlayerNavi>();
        rank.aiNavi0 = chars[1].GetComponent<AINavigation>();
        rank.aiNavi1 = chars[2].GetComponent<AINavigation>();
        rank.aiNavi2 = chars[3].GetComponent<AINavigation>();
    }

    static BoxCollider Box(string name, Transform parent, string layer, Vector3 position, Quaternion rotation, Vector3 size)
    {
        BoxCollider box = Build.Add<BoxCollider>(name, parent);
        box.gameObject.layer = LayerMask.NameToLayer(layer);
        box.transform.position = position;
        box.transform.rotation = rotation;
        box.size = size;
        return box;
    }

    /// <summary>The player at the start point and the three AI riders beside and behind it (AIManager
    /// removes them on levels that are not Rank races).</summary>
    static GameObject[] Riders(UIController ui)
    {
        GameObject[] chars = new GameObject[4];
        chars[0] = Rider("Player", false, OnTrack(0, 10, 1), ui).gameObject;
        for (int i = 0; i < 3; i++)
            chars[i + 1] = Rider("AiPlayer" + i, true, OnTrack(4 * i - 4, 6, 1), ui).gameObject;
        return chars;
    }

    /// <summary>A rider as the scene holds it, before CharacterContainer.Awake hangs the model and board in:
    /// RollContainer (the model's parent, rolled in stunts), BoardContainer (the board's capsule), Glider,
    /// the camera's follow point, the ground probes, the board and hand markers.</summary>
    static CharacterContainer Rider(string name, bool ai, Vector3 position, UIController ui)
    {
        Transform t = Build.Obj(name).transform;
        t.position = position;
        t.rotation = Quaternion.Euler(RaceSlope, 0, 0);
        t.gameObject.AddComponent<Rigidbody>();
        // A trigger collider named after the rider, as the rider prefab has (the wrong-way zones match that name).
        t.gameObject.AddComponent<CapsuleCollider>().isTrigger = true;
        CharacterContainer cc = t.gameObject.AddComponent<CharacterContainer>();
        cc.isAi = ai;
        MCharacterController ctrl = cc.charCtrl = t.gameObject.AddComponent<MCharacterController>();
        ctrl.charContainer = cc;
        // The jump: two physics steps of 5 m/s each, as the inspector's jump settings give it.
        ctrl.jumpAcc = new Vector3(0, 5, 0);
        ctrl.jumpMode = ForceMode.VelocityChange;
        cc.inputCtrl = t.gameObject.AddComponent<InputController>();
        cc.glideCtrl = t.gameObject.AddComponent<GlideController>();
        // Gliding climbs at 8 m/s up to 15 m above the ground (the curve is read at height - 15).
        cc.glideCtrl.glideUpSpeedCurve = new AnimationCurve(new Keyframe(-15, 8), new Keyframe(-2, 8), new Keyframe(0, 0));
        Build.Obj("RollContainer", t);
        CapsuleCollider capsule = Build.Add<CapsuleCollider>("BoardContainer", t);
        capsule.direction = 2;
        capsule.radius = 0.3f;
        Build.Obj("Glider", t);
        ctrl.cameraTarget = Build.Obj("CameraTargetTarget", t).transform;
        ctrl.charHead = Marker("CharHead", t, 0.75f);
        ctrl.charMid = Marker("CharMid", t, 0);
        ctrl.charTail = Marker("CharTail", t, -0.75f);
        cc.boardHead = Build.Obj("BoardHead", t).transform;
        cc.boardMid = Build.Obj("BoardMid", t).transform;
        cc.boardTail = Build.Obj("BoardTail", t).transform;
        cc.leftHand = Build.Obj("LeftHand", t).transform;
        cc.rightHand = Build.Obj("RightHand", t).transform;
        if (ai)
        {
            AINavigation navi = cc.aiNavi = t.gameObject.AddComponent<AINavigation>();
            Build.Set(navi, "inputCtrl", cc.inputCtrl);
            Build.Set(navi, "charContainer", cc);
            return cc;
        }
        cc.SkillInputManager = ui.skillInputManager;
        cc.playerNavi = t.gameObject.AddComponent<PlayerNavi>();
        cc.playerNavi.charContainer = cc;
        Build.Set(cc.playerNavi, "wrongWaySprite", ui.transform.Find("wrongway").GetComponent<UISprite>());
        CharEffectsCtrl fx = cc.charEffectCtrl = t.gameObject.AddComponent<CharEffectsCtrl>();
        fx.boardHead = cc.boardHead.gameObject;
        fx.boardMid = cc.boardMid.gameObject;
        fx.boardTail = cc.boardTail.gameObject;
        fx.slowdownClip = new AnimationClip { name = "slow-down-left" };
        fx.charContainer = cc;
        fx.radialBlur = Camera.main.GetComponentInChildren<ImageEffect_RadialBlur>();
        Build.Fill(fx);
        return cc;
    }

    /// <summary>A ground probe under the rider, at board height (the model hangs 0.8 below the rider's origin).</summary>
    static Transform Marker(string name, Transform parent, float z)
    {
        Transform m = Build.Obj(name, parent).transform;
        m.localPosition = new Vector3(0, -0.7f, z);
        return m;
    }

    /// <summary>The main camera (its first child holds the radial blur the speed effects switch).</summary>
    static MainCameraController RaceCamera()
    {
        GameObject cam = Build.Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Build.Add<ImageEffect_RadialBlur>("RadialBlur", cam.transform);
        MainCameraController ctrl = cam.AddComponent<MainCameraController>();
        ctrl.heightDampingCurve = new AnimationCurve(new Keyframe(0, 2), new Keyframe(5, 5));
        cam.AddComponent<MCameraFade>();
        return ctrl;
    }

    /// <summary>The camera's target, which follows the player's camera point.</summary>
    static void CameraTarget(MainCameraController cam, CharacterContainer player)
    {
        CameraTargetCtrl target = Build.Add<CameraTargetCtrl>("CameraTarget");
        target.transform.position = player.transform.position;
        target.player = player.charCtrl.cameraTarget;
        target.charCtnr = player;
        target.inAirRotationDampCurve = new AnimationCurve(new Keyframe(0, 5), new Keyframe(2, 1));
        cam.target = target.transform;
        cam.charContainer = player;
    }

    /// <summary>The coin counter the caught coins fly to (track coins and snowflakes).</summary>
    static GameCoinManager RaceCoins(Transform uiRoot)
    {
        GameCoinManager coins = Build.Add<GameCoinManager>("CatchCoin");
        UICoinTweener counter = Build.Add<UICoinTweener>("Coin", uiRoot.Find("TopPanel"));
        counter.gameObject.AddComponent<UIPlayTween>();
        Build.Label("lblCoin", counter.transform, "0");
        coins.uiCoinTweener = counter;
        return coins;
    }
}
