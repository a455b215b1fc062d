using System.Reflection;
using UnityEngine;

// The prefabs the main menu loads, and the character and board models every scene shares.
public static partial class Prefabs
{
    /// <summary>Every clip name a script plays or looks up on a character model (CharacterAnimEnum,
    /// SkillController's skills, SelectCharacter's showcase clips).</summary>
    public static readonly string[] CharacterClips =
    {
        "prepare-jiquan", "prepare-baishou", "prejump", "jump", "jump-left", "jump-right", "move-forward",
        "zc-zqx", "zc-yqx", "speed-up", "super-speed-up", "slow-down-left", "slow-down-right", "stand-up-back",
        "dianbo", "cheer", "idle-air", "rolling-vert-air", "rolling-horiz-air", "dance", "grab-front", "landing",
        "prelanding", "grab-left", "grab-right", "glide-idle", "xuanren-zhangwang", "xuanren-tiaoxing",
        "xuanren-daiji", "xuanren-dazhaohu", "xuanren-shenlanyao",
    };

    /// <summary>Every clip name a script plays on a board model.</summary>
    public static readonly string[] BoardClips = { "board-show" };

    /// <summary>The bones scripts look up on a character model: the board bone
    /// (CommonContainer.Constants.BoardPath, under BoardParentPath) and the hand bones.</summary>
    public static readonly string[] CharacterBones =
    {
        "Bip001/Dummy001/huaban",
        "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand",
        "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand",
    };

    /// <summary>A model: a root with an Animation holding the clips, and the bone paths as blank children.</summary>
    public static GameObject Model(string name, string[] clips, string[] bones)
    {
        GameObject go = Build.Obj(name);
        Animation anim = go.AddComponent<Animation>();
        foreach (string clip in clips)
            anim.AddClip(new AnimationClip { name = clip }, clip);
        foreach (string path in bones)
        {
            Transform t = go.transform;
            foreach (string part in path.Split('/'))
                t = t.Find(part) ?? Build.Obj(part, t).transform;
        }
        return go;
    }

    static void RegisterMenu()
    {
        Engine.RegisterPrefab("Audio/AudioManager", () =>
        {
            // The clips assigned in the inspector (blank: no sound here).
            AudioManager audio = Build.Add<AudioManager>("AudioManager");
            foreach (FieldInfo f in typeof(AudioManager).GetFields())
                if (f.FieldType == typeof(AudioClip))
                    f.SetValue(audio, new AudioClip { name = f.Name });
            return audio.gameObject;
        });
        Engine.RegisterPrefab("Effects/SnowEffect", () => Build.Obj("SnowEffect").AddComponent<ParticleSystem>().gameObject);
        Engine.RegisterPrefab("Guide/GuideManager", () =>
        {
            GuideManager guide = Build.Add<GuideManager>("GuideManager");
            guide.gameObject.AddComponent<UIPanel>().depth = 500;
            guide.dimmer = Build.Add<UISprite>("Dimmer", guide.transform);
            guide.dimmer.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            guide.guideSprite = Build.Add<UISprite>("GuideSprite", guide.transform);
            guide.pointer = Build.Add<UISprite>("Pointer", guide.transform);
            guide.guideInfo = Build.Label("GuideInfo", guide.transform);
            guide.ripples = Build.Obj("Ripples", guide.transform).transform;
            return guide.gameObject;
        });
        Engine.RegisterPrefab("UI/CoinItem", () =>
        {
            GameObject item = Build.Button("CoinItem", null).gameObject;
            Build.Fill(item.AddComponent<CoinItem>());
            return item;
        });
        foreach (string model in ConfigManager.charactersConfig.modelNames)
        {
            string name = model;
            Engine.RegisterPrefab("Models/Player/Prefab/" + name, () => Model(name, CharacterClips, CharacterBones));
        }
        foreach (string model in ConfigManager.boardConfig.modelNames)
        {
            string name = model;
            Engine.RegisterPrefab("Models/Board/" + name, () => Model(name, BoardClips, new string[0]));
        }
    }
}
