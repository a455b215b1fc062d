/*
 * Plays races with the same boot and typed commands as the menu tests, stepping the game in 0.02 s
 * frames. It checks the rider through its CharacterContainer states, rigidbody speed and heading,
 * and through the HUD sprites and labels for score, energy, rating, clock and countdown. Enter
 * sets the chosen character, board and level on CommonContainer.Scene before SwitchToGame.
 * UntilRace waits for MainSceneContainer and returns the player's container, and Race adds the
 * countdown, so most tests start with the rider already moving. Near supplies the approximate
 * comparisons for times, positions and fill amounts.
 */
using System;
using System.Collections.Generic;
using ConfigManager;
using UnityEngine;
using Xunit;

// The race scene (issue 6): level setup, countdown, riding, steering, jumps and stunts, falls, energy,
// glider and pause, on the placeholder track (Scenes.OnTrack: ramp at 150 m before a 100 m drop, glider at 100 m).
public class RaceTests
{
    /// <summary>
    /// Path prefixes for the skill buttons and the pause popup.
    /// </summary>
    public const string Btn = "UI Root/InputUIContainer/SkillBtnContainer/", Pause = "UI Root/PopupPanel/PausePopup/";

    /// <summary>A returning player (Jack on Classic; or the given save) enters a level as the selecting scene's Go does.</summary>
    public static CharacterContainer Enter(int level = 4, string folder = null)
    {
        // Given a folder, it boots again on that save, so what an earlier entry saved, such as the
        // level's first entry, is read back.
        if (folder == null) Play.ReturningPlayer(); else Play.ToMainMenu(folder);
        CommonContainer.Scene.SelectedCharacter = Play.Player.characters[0];
        CommonContainer.Scene.SelectedBoard = Play.Player.boards[0];
        CommonContainer.Scene.SelectedLevel = levelConfig.GetLevelInfo(level);
        SceneManager.SwitchToGame();
        return UntilRace();
    }

    /// <summary>Steps until a game scene is loaded; its player.</summary>
    public static CharacterContainer UntilRace()
    {
        Play.Do("wait 0.02");
        // Up to 100 more frames of 0.02 s, 2 s in all, for the scene load to finish.
        for (int i = 0; i < 100 && Shell.Find("MainSceneContainer") == null; i++)
            Play.Do("wait 0.02");
        return MainSceneContainer.Instance.GetCharContainer("Player");
    }

    /// <summary>Enters a level and waits out the 6.1 s countdown: the race is on.</summary>
    public static CharacterContainer Race(int level = 4)
    {
        CharacterContainer p = Enter(level);
        // The countdown's 6.1 s plus 0.1 s more.
        Play.Do("wait 6.2");
        return p;
    }

    /// <summary>
    /// The full velocity magnitude, falling included.
    /// </summary>
    public static float Speed(CharacterContainer p) { return p.charCtrl.rigidbody.velocity.magnitude; }
    /// <summary>
    /// A signed angle about world up, from +z (the downhill direction along the track) to the
    /// rider's facing; the tests read negative values as a left turn.
    /// </summary>
    static float Heading(CharacterContainer p) { return Math3d.AngleAroundAxis(Vector3.forward, p.transform.forward, Vector3.up); }
    static UISprite Sprite(string path) { return Play.Get<UISprite>(path); }
    static float Energy { get { return Sprite("UI Root/TopPanel/sptEnergy").fillAmount; } }
    static string Score { get { return Play.Text("UI Root/TopPanel/lblScore"); } }
    static string Rating { get { return Sprite("UI Root/SkillLevelManager/sptSkillLevel").spriteName; } }
    /// <summary>
    /// Empty while the sprite is hidden, so a landing with neither rating gives "".
    /// </summary>
    static string PerfectOrPity { get { UISprite s = Sprite("UI Root/SkillLevelManager/sptPerfectOrPity"); return s.enabled ? s.spriteName : ""; } }

    /// <summary>Steps frame by frame while the rider is (or is not) in the air, at most the given seconds.</summary>
    static void While(CharacterContainer p, bool inAir, float seconds = 10)
    {
        // Up to seconds × 50 frames, so the default 10 s is 500 steps; it stops as soon as the air
        // state changes.
        for (int i = 0; i < seconds * 50 && (p.CurrMainState == CharacterContainer.MainState.InAir) == inAir; i++)
            Play.Do("wait 0.02");
    }

    /// <summary>Jumps with the jump button and waits until the rider is in the air.</summary>
    static void Jump(CharacterContainer p)
    {
        // Press, hold for 0.1 s and release, then step up to 1 s (50 frames) for liftoff.
        Play.Do("press " + Btn + "BtnJump", "wait 0.1", "release " + Btn + "BtnJump");
        While(p, false, 1);
        Assert.Equal(CharacterContainer.MainState.InAir, p.CurrMainState);
    }

    [Fact]
    public void LevelIsSetUpFromTheChosenLevelOrTheSceneNameAndTheFirstEntryIsSaved()
    {
        string folder = Play.ReturningPlayer();
        CharacterContainer p = Enter(4, folder);
        Assert.Equal("GameScene_Britain", Application.loadedLevelName);
        Assert.Equal(4, MainSceneContainer.Instance.levelInfo.level_id);
        // This is the first entry in a fresh save.
        Assert.True(MainSceneContainer.Instance.isFirstEnterLevel);
        // No AI riders appear in a Time level.
        Assert.Null(Shell.Find("AiPlayer0"));   // a Time level races alone
        // The rider spawns 10 m along the track, within 1 m.
        Assert.Equal(OnTrack(10), p.transform.position, new Near(1));
        Play.Do("wait 1");
        Assert.Equal(0, p.playerNavi.currTargetPointIdx);   // the first race point, at 50 m, is still ahead
        // Entering again on the same folder reads the saved first-entry mark.
        Enter(4, folder);
        Assert.False(MainSceneContainer.Instance.isFirstEnterLevel);   // the entry was saved
        Assert.True(Play.Player.IsLevelEntered(4) && !Play.Player.IsLevelEntered(2));

        // With no chosen level, the level comes from the scene name: Switzerland gives level 2.
        CommonContainer.Scene.SelectedLevel = null;
        Application.LoadLevel("GameScene_Switzerland");
        UntilRace();
        Assert.Equal(2, MainSceneContainer.Instance.levelInfo.level_id);
        for (int i = 0; i < 3; i++)   // a Rank level keeps its three AI riders, set up from the level's ais
            Assert.Equal(18 + i, Play.Get<CharacterContainer>("AiPlayer" + i).aiSpeed);
    }

    [Fact]
    public void GoOnALevelCardCountsDown321GoThenTheClockCountsSeconds()
    {
        Play.ReturningPlayer();
        // Go on the first level card, then on the objective popup, leads to the USA scene.
        Play.Do("click UI Root/MainPanel/singlePlayerButton", "wait 1", "click UI Root/RacePanel/ScrollView/LevelGrid/LevelItem1/BtnGo", "wait 1");
        Play.Do("click UI Root/PopupPanel/ObjectivePopup/BtnGo");
        CharacterContainer p = UntilRace();
        Assert.Equal("GameScene_USA", Application.loadedLevelName);
        Vector3 start = p.transform.position;
        var shown = new List<string>();
        var at = new List<float>();
        float t0 = Time.time;
        // 300 frames of 0.02 s cover 6 s; a time is kept only when the sprite name changes, so
        // each digit is listed once, with the time it first showed.
        for (int i = 0; i < 300; i++, Play.Do("wait 0.02"))
        {
            string s = Sprite("UI Root/sptCountdown").spriteName;
            if (s != null && (shown.Count == 0 || shown[shown.Count - 1] != s)) { shown.Add(s); at.Add(Time.time - t0); }
        }
        Assert.Equal(new[] { "3", "2", "1", "0" }, shown);
        // 3 shows at once, 2 at 1.6 s, 1 at 3.7 s and go (sprite "0") at 5.8 s, each within 0.05
        // s.
        Assert.Equal(new[] { 0, 1.6f, 3.7f, 5.8f }, at.ToArray(), new Near(0.05f));
        Assert.Equal(start, p.transform.position, new Near(0.5f));   // nobody moves before "go"
        Assert.False(Play.Active("UI Root/TopPanel") || Play.Active("UI Root/InputUIContainer/NguiJoystick"));
        Play.Do("wait 0.2");
        // The clock shows whole seconds since go: about 0.4 s after it, it reads 00:00, at 1.4 s
        // 00:01 and at 3.4 s 00:03.
        Assert.Equal("00:00", Play.Text("UI Root/TopPanel/lblTime"));
        Assert.True(Play.Active("UI Root/InputUIContainer/NguiJoystick") && Play.Active("UI Root/TopPanel/BtnPause"));
        Play.Do("wait 1");
        Assert.Equal("00:01", Play.Text("UI Root/TopPanel/lblTime"));
        Play.Do("wait 2");
        Assert.Equal("00:03", Play.Text("UI Root/TopPanel/lblTime"));
    }

    [Fact]
    public void WithNoInputTheRiderSkisDownSpeedingUpTowardsItsMaximumAndTheCameraFollows()
    {
        CharacterContainer p = Race();
        float max = p.charCtrl.maxForwardSpeed;
        Assert.Equal(22, max);   // Jack 20 + Classic 2
        Play.Do("wait 1");
        float early = Speed(p);
        Play.Do("wait 5");
        // After 1 s the rider is already faster than 2, yet slower than 5 s later.
        Assert.True(early > 2 && early < Speed(p));
        Assert.InRange(Speed(p), 0.95f * max, 1.1f * max);   // the slope adds a little
        // More than 80 m down the track and over 5 m below the start.
        Assert.True(p.transform.position.z > 80 && p.transform.position.y < -5);
        Transform cam = Camera.main.transform;
        // The camera follows 1 to 5 m away, behind and above the rider.
        Assert.InRange((cam.position - p.transform.position).magnitude, 1, 5);
        Assert.True(cam.position.z < p.transform.position.z && cam.position.y > p.transform.position.y);
        CommonContainer.Constants.CameraRotateAlongCharacter = false;   // a camera that does not turn with the rider
        Play.Do("wait 2");
        Assert.InRange(cam.position.y - p.transform.position.y, 0.5f, 2);   // its height is added once, not again each step
        MainSceneContainer.Instance.cameraCtrl.target = null;   // without a target the camera stays where it is put
        cam.position = new Vector3(0, 50, 0);
        Play.Do("wait 0.1");
        Assert.Equal(new Vector3(0, 50, 0), cam.position);
    }

    [Fact]
    public void StickTurnsAndBrakesAndHeadingAwayFromTheRacePointsSlowsTheRider()
    {
        CharacterContainer p = Race();
        // Three seconds in, 0.5 s of full left stick turns the heading more than 10 degrees left.
        Play.Do("wait 3", "stick -1 0", "wait 0.5");
        float left = Heading(p);
        Assert.True(left < -10, "left turn: " + left);
        // A second of full right swings it more than 20 degrees back from there.
        Play.Do("stick 1 0", "wait 1");
        Assert.True(Heading(p) > left + 20, "right turn: " + Heading(p));
        // Pulling the stick back brakes to under 0.1 within 2 s.
        Play.Do("stick 0 -1", "wait 2");
        Assert.True(Speed(p) < 0.1f, "braked: " + Speed(p));
        Play.Do("stick -1 0");
        // Turns left for at most 400 frames (8 s), until facing more than 170 degrees from
        // downhill.
        for (int i = 0; i < 400 && Mathf.Abs(Heading(p)) < 170; i++)
            Play.Do("wait 0.02");
        Play.Do("stick 0 0");
        Assert.True(Mathf.Abs(Heading(p)) > 170, "turned round: " + Heading(p));
        Play.Do("wait 2");
        // After 2 s facing uphill, the wrong-way sign shows and the speed debuff drops under 0.2,
        // keeping the rider under 1.
        Assert.True(Play.Active("UI Root/wrongway") && p.charCtrl.isWrongWay);
        Assert.True(p.charCtrl.speedDebuffCoefficient < 0.2f && Speed(p) < 1);
        Play.Do("stick 1 0");
        for (int i = 0; i < 400 && Mathf.Abs(Heading(p)) > 10; i++)   // back down the slope
            Play.Do("wait 0.02");
        Play.Do("stick 0 0", "wait 1");
        // Facing downhill again clears the sign and the flag, and the rider picks up speed.
        Assert.False(Play.Active("UI Root/wrongway") || p.charCtrl.isWrongWay);
        Assert.True(Speed(p) > 5, "skis on: " + Speed(p));
    }

    [Fact]
    public void WithTiltChosenTiltingTurnsTheRiderUntilTheWrongWaySignShows()
    {
        CharacterContainer p = Race();
        // Pause, switch from stick to tilt and resume; in tilt mode the stick's forward and back
        // still push and brake.
        Play.Do("click UI Root/TopPanel/BtnPause", "click " + Pause + "stickOrTiltButton", "click " + Pause + "resumeButton", "wait 1");
        Play.Do("stick 0 -1", "wait 1");
        float braked = Speed(p);
        Play.Do("stick 0 1", "wait 1", "stick 0 0");   // pushed on without letting go first: speeds up again
        Assert.True(Speed(p) > braked + 2, "braked " + braked + ", then " + Speed(p));
        // A tilt command with y at 1 turns the rider left.
        Play.Do("tilt 0 1 0", "wait 1");
        Assert.True(Heading(p) < -10, "left turn: " + Heading(p));
        for (int i = 0; i < 400 && !Play.Active("UI Root/wrongway"); i++)   // turning on, round and up the slope
            Play.Do("wait 0.02");
        // By the time the sign appears, the rider faces more than 90 degrees off downhill.
        Assert.True(Play.Active("UI Root/wrongway") && p.charCtrl.isWrongWay && Mathf.Abs(Heading(p)) > 90);
    }

    [Fact]
    public void InTheWrongWayZoneNoSignShowsAndPastItsSecondGateTheSwitchedRacePointsShowItAgain()
    {
        CharacterContainer p = Race(2);   // a Rank race
        Func<bool> wrong = () => Play.Active("UI Root/wrongway") || p.charCtrl.isWrongWay;
        // There are two stopping points: 50 m past RaceNoWrongWayFrom and 30 m past
        // RaceNoWrongWayTo. wrong() must be true only at a point beyond RaceNoWrongWayTo.
        foreach (float d in new[] { Scenes.RaceNoWrongWayFrom + 50, Scenes.RaceNoWrongWayTo + 30 })
        {
            TutorialTests.Until(() => p.transform.position.z > Scenes.OnTrack(0, d, 0).z);
            Play.Do("stick 0 -1", "wait 2", "stick -1 0");   // stops and turns round, up the slope
            TutorialTests.Until(() => Mathf.Abs(Heading(p)) > 170);
            Play.Do("stick 0 0", "wait 2");
            Assert.Equal(d > Scenes.RaceNoWrongWayTo, wrong());
            Play.Do("stick -1 0");   // and back down
            TutorialTests.Until(() => Mathf.Abs(Heading(p)) < 10);
            Play.Do("stick 0 0");
        }
        // Once the rider has ridden on, navigation must use the second group of race points and
        // have moved past the point it last targeted.
        int point = p.playerNavi.currTargetPointIdx;
        Play.Do("wait 5");
        Assert.Same(p.playerNavi.trackPointGroups[1], p.playerNavi.trackPoints);
        Assert.True(p.playerNavi.currTargetPointIdx > point && !wrong());
        Assert.Equal("4", Play.Text("UI Root/TopPanel/Rank/lblRank"));   // the AIs rode on meanwhile
    }

    [Fact]
    public void EachStuntThatReachesBigAirShowsTheWord()
    {
        CharacterContainer p = Race();
        for (int jump = 0; jump < 2; jump++)
        {
            Play.Do("wait 1");
            Jump(p);
            Play.Do("press " + Btn + "BtnGrabLeft", "stick 0 1", "wait 0.8", "stick 0 0");   // 270 points of grab and roll
            bool shown = false;
            // Up to 500 frames (10 s) while airborne; shown stays true once the Big Air rating has
            // been visible on any frame.
            for (int i = 0; i < 500 && p.CurrMainState == CharacterContainer.MainState.InAir; i++)
            {
                Play.Do("wait 0.02");
                shown |= Sprite("UI Root/SkillLevelManager/sptSkillLevel").enabled && Rating == "SkillLevel_BigAir";
            }
            // Released after landing, so the next jump starts with no button held.
            Play.Do("release " + Btn + "BtnGrabLeft");
            Assert.True(shown, "jump " + jump);
        }
    }

    [Fact]
    public void JumpButtonLiftsTheRiderAndAStuntScoresOnACleanLanding()
    {
        CharacterContainer p = Race();
        Play.Do("wait 2", "press " + Btn + "BtnGrabLeft");
        Assert.False(p.skillCtrl.IsStuntSkilling());   // skill buttons work only in the air
        Play.Do("release " + Btn + "BtnGrabLeft");
        Jump(p);
        Play.Do("wait 0.2", "press " + Btn + "BtnGrabLeft", "stick 0 1", "wait 0.5", "stick 0 0", "release " + Btn + "BtnGrabLeft");
        Assert.True(p.scoreCtrl.TempScore > 90 && p.scoreCtrl.TempScore < 200, "stunt " + p.scoreCtrl.TempScore);   // 100 a second of grab, and as much of roll
        // The stunt score stays pending, and the shown score is 0 until landing.
        Assert.Equal("0", Score);
        While(p, true);
        Assert.Equal(CharacterContainer.MainState.OnGround, p.CurrMainState);
        int score = int.Parse(Score);
        // On a clean landing the pending score moves into the level score, which the label shows
        // rounded, and the pending score returns to 0.
        Assert.True(score > 90 && score == Mathf.RoundToInt(p.scoreCtrl.LevelScore));
        Assert.Equal(score / 1000f, Energy, 2);   // 10 energy a second of stunt: energy is score / 10
        Assert.Equal(0, p.scoreCtrl.TempScore);
    }

    [Fact]
    public void TheRampLaunchesTheRiderAndALongDoubleStuntShowsBigAirJugglerAndSkiMaster()
    {
        CharacterContainer p = Race();
        SkillInputManager skills = Play.Get<SkillInputManager>("UI Root/InputUIContainer/SkillBtnContainer");
        skills.gameObject.SetActive(false);   // a dance button left unassigned is found by its name
        skills.danceSkillButton.skillType = 0;
        skills.danceSkillButton = null;
        skills.gameObject.SetActive(true);
        // Up to 12 s on the ground, until the ramp lifts the rider.
        While(p, false, 12);
        Assert.InRange(p.transform.position.z, Scenes.RaceRampAt, Scenes.RaceDropAt + 10);   // off the ramp's lip
        // A dance stunt with a forward roll held for the whole climb.
        Play.Do("press " + Btn + "BtnDance", "stick 0 1");
        var ratings = new List<string>();
        // Records each newly shown rating, in order, while the rider still rises or is more than
        // 30 m above ground.
        while (p.charCtrl.rigidbody.velocity.y > 0 || p.charCtrl.heightFromGround > 30)
        {
            Play.Do("wait 0.02");
            if (Sprite("UI Root/SkillLevelManager/sptSkillLevel").enabled && !ratings.Contains(Rating)) ratings.Add(Rating);
        }
        Play.Do("stick 0 0");   // unrolls upright before touching down
        While(p, true);
        // The rating showing at landing is added too, if it is not already listed.
        if (!ratings.Contains(Rating)) ratings.Add(Rating);
        Assert.Equal(new[] { "SkillLevel_BigAir", "SkillLevel_Juggler", "SkillLevel_SkiMaster" }, ratings);
        Assert.Equal(CharacterContainer.ChildState.Landing, p.CurrChildState);
        // The long double stunt is worth at least 1000 points and a Perfect.
        Assert.True(int.Parse(Score) >= 1000);
        Assert.Equal("SkillLevel_Perfect", PerfectOrPity);
        Assert.Equal(1, Energy);   // capped at 100
    }

    [Fact]
    public void LandingsTiltedUnder90DegreesStillCount()
    {
        CharacterContainer p = Race();
        Play.Do("wait 2");
        Jump(p);
        Play.Do("wait 0.8", "stick 0 1");   // a flip stopped at about 40 degrees
        While(p, true);
        Assert.Equal(CharacterContainer.ChildState.Landing, p.CurrChildState);
        // The angle between the body's up and the rider's up at landing; 20 to 70 degrees is a
        // tilted landing that still counts.
        float tilt = Vector3.Angle(p.charCtrl.innerObj.transform.up, p.transform.up);
        Assert.True(tilt > 20 && tilt < 70, "tilt " + tilt);
        Assert.True(int.Parse(Score) > 50);
        Assert.Equal("", PerfectOrPity);   // under 200: neither perfect nor pity
    }

    [Fact]
    public void ALandingTiltedPast90DegreesFallsOverUntilTheStickGetsTheRiderUp()
    {
        CharacterContainer p = Race();
        Play.Do("wait 2");
        Jump(p);
        Play.Do("wait 0.24", "stick 0 1");   // still flipping, near upside down, at touchdown
        While(p, true);
        // Past 90 degrees the rider falls over, Pity shows, and the stunt scores nothing.
        Assert.Equal(CharacterContainer.ChildState.FallOver, p.CurrChildState);
        Assert.Equal("SkillLevel_Pity", PerfectOrPity);
        Assert.Equal("0", Score);
        Play.Do("stick 0 0", "wait 1");
        // A second after the fall, the energy is 0.
        Assert.Equal(0, Energy);
        Play.Do("wait 1");
        // Without stick input the rider stays down and slides to under 1.
        Assert.Equal(CharacterContainer.ChildState.FallOver, p.CurrChildState);
        Assert.True(Speed(p) < 1, "slowed to a stop: " + Speed(p));
        // A short forward push of the stick gets the rider up and skiing.
        Play.Do("stick 0 1", "wait 0.1", "stick 0 0", "wait 1");
        Assert.Equal(CharacterContainer.ChildState.MoveForward, p.CurrChildState);
        Assert.True(Speed(p) > 3);
    }

    [Fact]
    public void PressingTheEnergyBarOnTheGroundGivesSuperSpeedForEnergyOver100Times5Seconds()
    {
        CharacterContainer p = Race();
        Play.Do("wait 2");
        Jump(p);
        // A 1 s grab with roll, at about 100 points a second each.
        Play.Do("wait 0.2", "press " + Btn + "BtnGrabLeft", "stick 0 1", "wait 1", "stick 0 0", "release " + Btn + "BtnGrabLeft");
        // Pressing the energy bar in the air does nothing.
        Play.Do("press UI Root/TopPanel/sptEnergy", "release UI Root/TopPanel/sptEnergy");
        Assert.False(p.charCtrl.shouldSuperSpeedUp);   // not in the air
        While(p, true);
        // For example, 200 points make 20 energy, a bar at 0.20, and 20 / 100 × 5 = 1 s of super
        // speed.
        float energy = int.Parse(Score) / 10f;   // 10 energy to 100 points of stunt
        Assert.Equal(energy / 100, Energy, 2);
        Play.Do("press UI Root/TopPanel/sptEnergy", "release UI Root/TopPanel/sptEnergy");
        Assert.True(p.charCtrl.shouldSuperSpeedUp);
        Assert.Equal(energy / 100 * 5, p.charCtrl.superSpeedUpDuration, 2);
        // Pressing spends all the energy, so there is not enough for another boost.
        Assert.False(p.scoreCtrl.EnergyEnough());
        // Waits until 0.1 s before the boost ends; the invariant culture keeps a dot as the
        // decimal sign in the typed command.
        Play.Do("wait " + (energy / 100 * 5 - 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.Equal(0, Energy);   // the bar empties in half a second
        // Near its end the boost still runs, above the maximum speed by more than 2.
        Assert.True(p.charCtrl.shouldSuperSpeedUp && Speed(p) > p.charCtrl.maxForwardSpeed + 2, "super speed: " + Speed(p));
        Play.Do("wait 0.2");
        // 0.2 s later the boost is over.
        Assert.False(p.charCtrl.shouldSuperSpeedUp);
        Play.Do("press UI Root/TopPanel/sptEnergy", "release UI Root/TopPanel/sptEnergy");
        Assert.False(p.charCtrl.shouldSuperSpeedUp);   // nothing left
    }

    [Fact]
    public void TheGliderPickupSwapsJumpForGlideWhichGlidesAndScoresUntilItsEnergyRunsOut()
    {
        CharacterContainer p = Race();
        Assert.False(Play.Active(Btn + "BtnGlide"));
        while (p.transform.position.z < Scenes.RaceGliderAt + 5) Play.Do("wait 0.1");
        // Picking it up swaps the jump button for glide and shows a full glide energy bar.
        Assert.True(Play.Active(Btn + "BtnGlide") && !Play.Active(Btn + "BtnJump") && Play.Active("UI Root/TopPanel/sptGlideEnergy"));
        Assert.Equal(1, Sprite("UI Root/TopPanel/sptGlideEnergy").fillAmount);
        Play.Do("press " + Btn + "BtnGlide", "wait 1");
        Assert.Equal(CharacterContainer.MainState.None, p.CurrMainState);   // gliding
        Assert.True(p.charCtrl.heightFromGround > 3 && Speed(p) > 40);
        // After 1 s of gliding the bar reads 0.8, so it drains 0.2 a second and lasts 5 s; this is
        // compared to one decimal place.
        Assert.Equal(0.8f, Sprite("UI Root/TopPanel/sptGlideEnergy").fillAmount, 1);
        Assert.InRange(int.Parse(Score), 31, 35);   // 33 a second
        // 4.1 s more takes the glide past its 5 s: it ends, the jump button returns, and the rider
        // falls as a skier.
        Play.Do("wait 4.1");
        Assert.True(!Play.Active(Btn + "BtnGlide") && Play.Active(Btn + "BtnJump") && !Play.Active("UI Root/TopPanel/sptGlideEnergy"));
        Assert.Equal(CharacterContainer.MainState.InAir, p.CurrMainState);   // skiing again, in the air
        // About 33 points a second over 5 s gives 165, within 160 to 170.
        Assert.InRange(int.Parse(Score), 160, 170);
        While(p, true);
        Assert.Equal(CharacterContainer.MainState.OnGround, p.CurrMainState);
    }

    [Fact]
    public void PauseButtonOrEscapeFreezesTheRaceAndThePopupsButtonsWork()
    {
        CharacterContainer p = Race();
        Play.Do("wait 1", "click UI Root/TopPanel/BtnPause");
        // Taken once paused, to show that nothing moves during the next 2 s.
        Vector3 at = p.transform.position;
        string clock = Play.Text("UI Root/TopPanel/lblTime");
        Play.Do("wait 2");
        // Pausing sets the time scale to 0.
        Assert.True(Time.timeScale == 0 && Play.Active(Pause + "resumeButton"));
        Assert.Equal(at, p.transform.position);
        Assert.Equal(clock, Play.Text("UI Root/TopPanel/lblTime"));
        Play.Do("click " + Pause + "objectiveButton", "wait 0.5");
        Assert.Equal("Get score > 2000", Play.Text("UI Root/PopupPanel/GameObjectivePopup/Item1/content"));
        Assert.Equal("Use Time < 110s", Play.Text("UI Root/PopupPanel/GameObjectivePopup/Item2/content"));
        Play.Do("key Escape", "wait 0.5");   // closes the objectives only
        Assert.True(!Play.Active("UI Root/PopupPanel/GameObjectivePopup") && Play.Active(Pause + "resumeButton"));
        // Each click turns one setting off; stick or tilt is clicked again below to restore stick.
        Play.Do("click " + Pause + "musicButton", "click " + Pause + "soundButton", "click " + Pause + "stickOrTiltButton");
        Assert.False(Play.Settings.musicOn || Play.Settings.soundOn || Play.Settings.isStick);
        Assert.True(Play.Active(Pause + "musicButton/unselectedWidget") && !Play.Active(Pause + "musicButton/selectedWidget"));
        Play.Do("click " + Pause + "stickOrTiltButton", "click " + Pause + "resumeButton", "wait 0.5");
        Assert.True(Play.Settings.isStick && Time.timeScale == 1 && !Play.Active(Pause + "resumeButton"));
        // Once resumed, the rider moves on.
        Assert.True(p.transform.position.z > at.z + 1);
        // Escape pauses, and Escape again resumes.
        Play.Do("key Escape", "wait 0.5");
        Assert.True(Time.timeScale == 0 && Play.Active(Pause + "resumeButton"));
        Play.Do("key Escape", "wait 0.5");
        Assert.True(Time.timeScale == 1 && !Play.Active(Pause + "resumeButton"));
    }

    [Fact]
    public void PauseRetryRestartsTheSameLevelAndBackLeavesForTheSelectingScene()
    {
        Race();
        // GameStart is a private static event on GameEventManager, and the length of its
        // invocation list counts its listeners.
        Func<int> listeners = () => ((Delegate)typeof(GameEventManager).GetField("GameStart", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).GetInvocationList().Length;
        int n = listeners();
        // Retry after 3 s of racing reloads the same level.
        Play.Do("wait 3", "click UI Root/TopPanel/BtnPause", "click " + Pause + "retryButton", "wait 0.1");
        CharacterContainer p = UntilRace();
        Assert.Equal("GameScene_Britain", Application.loadedLevelName);
        // Retry restores the time scale to 1, and the countdown starts over at 3.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("3", Sprite("UI Root/sptCountdown").spriteName);
        // 8.5 s is the 6.1 s countdown plus about 2.4 s of racing, so the clock reads 00:02.
        Play.Do("wait 8.5");
        Assert.Equal("00:02", Play.Text("UI Root/TopPanel/lblTime"));
        Assert.True(Speed(p) > 5);   // the new race runs
        Assert.Equal(n, listeners());   // the left race's riders let go of the game start
        // Main menu from the pause popup leads to the selecting scene and also unpauses.
        Play.Do("click UI Root/TopPanel/BtnPause", "click " + Pause + "mainMenuButton", "wait 1");
        Assert.Equal("SelectingScene", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>
    /// A point d metres along the placeholder track, passed to Scenes.OnTrack with 0 and 1 as its
    /// other arguments.
    /// </summary>
    public static Vector3 OnTrack(float d) { return Scenes.OnTrack(0, d, 1); }

    /// <summary>Compares floats and vectors to within a tolerance.</summary>
    class Near : IEqualityComparer<float>, IEqualityComparer<Vector3>
    {
        readonly float tolerance;
        public Near(float tolerance) { this.tolerance = tolerance; }
        /// <summary>
        /// Equal when within the tolerance, inclusive; vectors are compared by the length of their
        /// difference.
        /// </summary>
        public bool Equals(float a, float b) { return Mathf.Abs(a - b) <= tolerance; }
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= tolerance; }
        /// <summary>
        /// Every value hashes to 0, so no comparison is skipped before Equals; with a tolerance,
        /// nearly equal values cannot be given matching hashes any other way.
        /// </summary>
        public int GetHashCode(float f) { return 0; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
