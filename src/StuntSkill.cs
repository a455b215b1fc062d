/*
 * A Skill variant whose Play skips the grab-right cancel and whose IsPlaying holds the stunt's
 * final pose once.
 */
using UnityEngine;

public class StuntSkill : Skill
{
    public StuntSkill(string name, string animName, Animation animation, int layer, WrapMode wrapMode, CharacterContainer charContainer, float playSpeed = 1)
        : base(name, animName, animation, layer, wrapMode, charContainer, playSpeed)
    {

    }

    public override void Play()
    {
        isAnimRetained = false;
        animation.CrossFade(animName, 0.3f, PlayMode.StopAll);

        anim.speed = 1;
    }

    //提交当前帧，以便区分该帧是否有技能触发
    internal override bool IsPlaying()
    {
        // Within 0.1 s of the end and not yet held, it freezes the pose for 0.5 s and reports
        // true; after that it stays true until time lies within toMoveforwardLerpRatio of twice
        // the length.
        if (animation.IsPlaying(animName) && Mathf.Abs(anim.time - anim.length) < 0.1f && !isAnimRetained)
        {
            charContainer.charAnimCtrl.RetainAnim(anim, 0.5f);
            isAnimRetained = true;
            return true;
        }
        else if (animation.IsPlaying(animName) && Mathf.Abs(anim.time - anim.length * 2) > charContainer.charAnimCtrl.toMoveforwardLerpRatio)
        {
            return true;
        }

        return false;
    }
}
