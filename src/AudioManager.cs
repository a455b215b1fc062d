/*
 * Plays background music and sound effects for the whole game from one object that keeps three
 * AudioSource components on its own GameObject: one for music, one for looping effects and one for
 * one-shot effects. Instance and Awake keep a single copy alive across scene loads, and Instance
 * loads a prefab from Resources if no copy is found. Clips come from inspector fields, or from
 * Resources at Start on higher performance tiers and whenever music is switched on. Scene loads
 * pick the track from SceneManager.CurrScene. Play calls check the music or sound flag in
 * GameData's setting data, and UpdateMusicStatus and UpdateSoundStatus change and save those
 * flags.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
    public AudioClip mainMenuMusic;
    public AudioClip bgm_Russia;
    public AudioClip bgm_USA;
    public AudioClip bgm_Japan;
    public AudioClip bgm_Switzerland;
    public AudioClip bgm_Britain;
    public AudioClip gameFinishedMusic;
    public AudioClip buttonSound;
    public AudioClip countdown;
    public AudioClip countdown_go;
    public AudioClip falldown;
    public AudioClip ski_landing;
    public AudioClip ski_moveforward;
    public AudioClip ski_slowdown;
    public AudioClip ski_speedup;
    public AudioClip skill_finish;
    public AudioClip catch_coin;
    public AudioClip catch_glider;

    /// <summary>
    /// Each source is created only when first needed, so it can still be null; the stop paths check
    /// it before calling Stop.
    /// </summary>
    AudioSource musicSource;
    AudioSource loopSoundSource;
    AudioSource noLoopSoundSource;
    /// <summary>
    /// Backing field of Instance; Awake sets it to the first copy that wakes.
    /// </summary>
    private static AudioManager _instance;

    /// <summary>
    /// Searches the loaded scenes first, then instantiates the Audio/AudioManager prefab; the new
    /// copy's Awake registers it and keeps it across scene loads.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            // Unity's null check also treats a destroyed instance as missing, so the lookup runs
            // again after the object is destroyed.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (!_instance)
                {
                    GameObject obj = Instantiate(Resources.Load("Audio/AudioManager")) as GameObject;
                    _instance = obj.GetComponent<AudioManager>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A later copy, such as one placed in a scene loaded afterwards, destroys its whole
        // GameObject at once, so only the first copy's sources and clips stay in use.
        if ((_instance != null) && (_instance != this))
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void Start()
    {

        // Lower tiers skip preloading here; their clips stay as assigned in the inspector until
        // UpdateMusicStatus(true) calls LoadAllClip.
        if (PerformManager.IsHighPerform() || PerformManager.IsMiddlePerform())
        {
            this.LoadAllClip();
        }
    }

    /// <summary>
    /// Fills only fields that are still empty, so clips assigned in the inspector are kept and a
    /// repeat call loads nothing twice; a path that yields no AudioClip leaves the field null
    /// because of the as cast.
    /// </summary>
    void LoadAllClip()
    {
        if (!this.mainMenuMusic)
            this.mainMenuMusic = Resources.Load("Audio/Music/main_menu") as AudioClip;

        if (!this.gameFinishedMusic)
            this.gameFinishedMusic = Resources.Load("Audio/Music/game_success") as AudioClip;

        if (!this.bgm_Russia)
            this.bgm_Russia = Resources.Load("Audio/Music/BGM_Russia") as AudioClip;

        if (!this.bgm_USA)
            this.bgm_USA = Resources.Load("Audio/Music/BGM_USA") as AudioClip;

        if (!this.bgm_Japan)
            this.bgm_Japan = Resources.Load("Audio/Music/BGM_Japan") as AudioClip;

        if (!this.bgm_Switzerland)
            this.bgm_Switzerland = Resources.Load("Audio/Music/BGM_Switzerland") as AudioClip;

        if (!this.bgm_Britain)
            this.bgm_Britain = Resources.Load("Audio/Music/BGM_Britain") as AudioClip;

        if (!this.buttonSound)
            this.buttonSound = Resources.Load("Audio/Sound/button") as AudioClip;

        if (!this.countdown)
            this.countdown = Resources.Load("Audio/Sound/countdown") as AudioClip;

        if (!this.countdown_go)
            this.countdown_go = Resources.Load("Audio/Sound/countdown_go") as AudioClip;

        if (!this.falldown)
            this.falldown = Resources.Load("Audio/Sound/falldown") as AudioClip;

        if (!this.ski_landing)
            this.ski_landing = Resources.Load("Audio/Sound/ski_landing") as AudioClip;

        if (!this.ski_moveforward)
            this.ski_moveforward = Resources.Load("Audio/Sound/ski_moveforward") as AudioClip;

        if (!this.ski_slowdown)
            this.ski_slowdown = Resources.Load("Audio/Sound/ski_slowdown") as AudioClip;

        if (!this.ski_speedup)
            this.ski_speedup = Resources.Load("Audio/Sound/ski_speedup") as AudioClip;

        if (!this.skill_finish)
            this.skill_finish = Resources.Load("Audio/Sound/skill_finish") as AudioClip;

        if (!this.catch_coin)
            this.catch_coin = Resources.Load("Audio/Sound/catch_coin") as AudioClip;

        if (!this.catch_glider)
            this.catch_glider = Resources.Load("Audio/Sound/catch_glider") as AudioClip;
    }

    /// <summary>
    /// Unity passes the build index of the loaded scene. Index 1 silences every source; any other
    /// index starts or keeps the track chosen from SceneManager.CurrScene.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 1){
            this.StopAllMusic();
        }
        else{
            PlayOrContinueMusic();
        }
    }

    /// <summary>
    /// Stops the sources but keeps their clips, so a later call with the same clip restarts it
    /// through the isPlaying branch rather than the clip-change branch.
    /// </summary>
    void StopAllMusic()
    {
        if (this.musicSource)
            this.musicSource.Stop();

        if (this.loopSoundSource)
            this.loopSoundSource.Stop();

        if (this.noLoopSoundSource)
            this.noLoopSoundSource.Stop();
    }

    void MainMenuLevelLoaded()
    {
        PlayOrContinueMusic();
    }

    void PlayOrContinueMusic()
    {
        // NONE, MAIN_MENU and SELECTING share the menu track, so moving between them keeps it
        // playing without a restart; any other value leaves the music as it is.
        switch (SceneManager.CurrScene) 
        { 
	        case SceneManager.SceneEnum.NONE:
                PlayOrContinueMusic(this.mainMenuMusic);
                break; 
	        case SceneManager.SceneEnum.MAIN_MENU: 
                PlayOrContinueMusic(this.mainMenuMusic);
                break; 
	        case SceneManager.SceneEnum.SELECTING:
                PlayOrContinueMusic(this.mainMenuMusic);
                break;
	        case SceneManager.SceneEnum.GAME_SWITZERLAND:
                PlayOrContinueMusic(this.bgm_Switzerland);
                break;
	        case SceneManager.SceneEnum.GAME_RUSSIA:
                PlayOrContinueMusic(this.bgm_Russia);
                break;
	        case SceneManager.SceneEnum.GAME_USA:
                PlayOrContinueMusic(this.bgm_USA);
                break;
	        case SceneManager.SceneEnum.GAME_JAPAN:
                PlayOrContinueMusic(this.bgm_Japan);
                break;
	        case SceneManager.SceneEnum.GAME_BRITAIN:
                PlayOrContinueMusic(this.bgm_Britain);
                break; 
	        default: 
                break;
        }
    }

    /// <summary>
    /// On the first call the music source is added at volume 0.5. With music on, a different clip
    /// replaces the current one and plays from the start, while the same clip only resumes if it
    /// has stopped, so reloading a scene with the same track does not restart it. With music off,
    /// loop is still set but the clip is not swapped.
    /// </summary>
    void PlayOrContinueMusic(AudioClip clip, bool loopFlag = true)
    {
        if (!this.musicSource)
        {
            this.musicSource = this.gameObject.AddComponent<AudioSource>();
            this.musicSource.playOnAwake = false;
            this.musicSource.volume = 0.5f;
        }
        this.musicSource.loop = loopFlag;
        if (GameData.Instance.settingData.musicOn)
        {
            if (this.musicSource.clip != clip)
            {
                this.musicSource.clip = clip;
                this.musicSource.Play();
            }
            else if(!this.musicSource.isPlaying)
            {
                this.musicSource.Play();
            }
        }
    }

    /// <summary>
    /// Saves the flag under SettingData.prefsKey before acting on it. Turning music on loads every
    /// clip, with a toast first on low tiers because their loading happens here. It then plays the
    /// current scene's track. Turning it off only stops the source and keeps its clip.
    /// </summary>
    public void UpdateMusicStatus(bool musicOn)
    {
        GameData.Instance.settingData.musicOn = musicOn;
        GameData.Instance.settingData.Save(SettingData.prefsKey);
        if (musicOn)
        {
            if (PerformManager.IsWorstPerform() || PerformManager.IsLowPerform())
            {
                Platform.ToastLong("Loading music...");
            }
            this.LoadAllClip();
            if (!this.musicSource)
            {
                this.musicSource = this.AddAudioSource(this.gameObject, 0, true, false, 0.5f);
            }
            PlayOrContinueMusic();
        }
        else if (this.musicSource)
        {
            this.musicSource.Stop();
        }
    }

    /// <summary>
    /// Adds a new component on every call, so callers store the result in a field and add it only
    /// when that field is empty. On Unity's priority scale 0 is the most important.
    /// </summary>
    AudioSource AddAudioSource(GameObject go, int priority = 0, bool loopFlag = false, bool playOnAwake = false, float volume = 0.5f)
    {
        AudioSource audio = go.AddComponent<AudioSource>();
        audio.playOnAwake = playOnAwake;
        audio.volume = volume;
        audio.loop = loopFlag;
        audio.priority = priority;
        return audio;
    }

    /// <summary>
    /// Saves the flag. When sound is on, it makes sure the button clip and both effect sources
    /// exist, at volume 0.5; when off, it stops both sources but keeps them and their clips.
    /// </summary>
    public void UpdateSoundStatus(bool soundOn)
    {
        GameData.Instance.settingData.soundOn = soundOn;
        GameData.Instance.settingData.Save(SettingData.prefsKey);

        if (soundOn)
        {
            if (!buttonSound)
                this.buttonSound = Resources.Load("Audio/button") as AudioClip;

            if (!this.loopSoundSource)
            {
                this.loopSoundSource = this.AddAudioSource(this.gameObject, 0, true, false, 0.5f);
            }

            if (!this.noLoopSoundSource)
            {
                this.noLoopSoundSource = this.AddAudioSource(this.gameObject, 0, false, false, 0.5f);
            }
        }
        else
        {
            if (this.loopSoundSource)
            {
                this.loopSoundSource.Stop();
            }
            if (this.noLoopSoundSource)
            {
                this.noLoopSoundSource.Stop();
            }
        }
    }

    /// <summary>
    /// Looping clips go to the loop source and all others to the one-shot source. Whichever method
    /// creates a source first fixes its settings: created here, the loop source gets volume 0.2 and
    /// the one-shot source gets priority 10.
    /// </summary>
    void PlaySound(AudioClip sound, bool loopFlag, bool replay = true)
    {
        if (GameData.Instance.settingData.soundOn)
        {
            if (loopFlag)
            {
                if (!this.loopSoundSource)
                {
                    this.loopSoundSource = this.AddAudioSource(this.gameObject, 0, true, false, 0.2f);
                }
                // A repeat call with the clip already playing leaves it alone, so the loop runs on
                // without a restart.
                if (this.loopSoundSource.clip != sound)
                {
                    this.loopSoundSource.clip = sound;
                    this.loopSoundSource.Play();
                }
                else
                {
                    if (!this.loopSoundSource.isPlaying)
                    {
                        this.loopSoundSource.Play();
                    }
                }
            }
            else
            {
                if (!this.noLoopSoundSource)
                {
                    this.noLoopSoundSource = this.AddAudioSource(this.gameObject, 10, false, false, 0.5f);
                }

                // For a new clip, Play runs here and again just below when replay is true; Play on
                // a playing source restarts it. Every caller shown keeps replay true, so each call
                // plays the effect from its start.
                if (this.noLoopSoundSource.clip != sound)
                {
                    this.noLoopSoundSource.clip = sound;
                    this.noLoopSoundSource.Play();
                }
                if (replay)
                {
                    this.noLoopSoundSource.Play();
                }
            }
        }
    }

    public void PlayBtnSound()
    {
        this.PlaySound(this.buttonSound, false);
    }

    public void PlayCountdown()
    {
        this.PlaySound(this.countdown, false);
    }

    public void PlayCountdownGo()
    {
        this.PlaySound(this.countdown_go, false);
    }

    public void PlayFalldown()
    {
        this.PlaySound(this.falldown, false);
    }

    public void PlayLanding()
    {
        this.PlaySound(this.ski_landing, false);
    }

    public void PlayMoveforward()
    {
        this.PlaySound(this.ski_moveforward, true);
    }

    /// <summary>
    /// Stopping the earlier coroutine by name first makes each new call restart the timer, so an
    /// earlier boost cannot cut the sound short.
    /// </summary>
    public void PlaySuperSpeedUp(float time)
    {
        this.PlaySound(this.ski_speedup, false);
        if (GameData.Instance.settingData.soundOn)
        {
            StopCoroutine("DelayCloseSuperSpeedUp");
            StartCoroutine("DelayCloseSuperSpeedUp", time);
        }
    }

    IEnumerator DelayCloseSuperSpeedUp(float time)
    {
        yield return new WaitForSeconds(time);
        // Stops only if the one-shot source still holds the speed-up clip, so an effect that
        // replaced it in the meantime keeps playing.
        if (this.noLoopSoundSource.clip == this.ski_speedup)
        {
            this.noLoopSoundSource.Stop();
        }
    }

    public void PlayBoost()
    {
        this.PlaySuperSpeedUp(Booster.boostDuration);
    }

    public void StopOnGround()
    {
        if (this.loopSoundSource)
        {
            this.loopSoundSource.Stop();
        }
    }

    public void PlaySlowdown()
    {
        // Stops the ski_moveforward loop first so it does not play under the slowdown effect.
        if (this.loopSoundSource)
        {
            this.loopSoundSource.Stop();
        }
        this.PlaySound(this.ski_slowdown, false);
    }

    public void PlaySkillFinish()
    {
        this.PlaySound(this.skill_finish, false);
    }

    public void PlayGameFinishedMusic()
    {
        // Every source is silenced first; the finish music then plays once on the music source
        // with looping off.
        this.StopAllMusic();
        this.PlayOrContinueMusic(this.gameFinishedMusic, false);
    }

    public void PlayCatchCoin()
    {
        this.PlaySound(this.catch_coin, false);
    }

    public void PlayCatchGlider()
    {
        this.PlaySound(this.catch_glider, false);
    }
}
