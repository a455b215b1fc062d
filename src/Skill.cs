/*
 * Wraps one clip of a character's Animation component as a skill. The constructor sets the state's
 * speed, layer and wrap mode, and Play cross-fades to the clip after cancelling any reversed
 * grab-right playback. Stop hands control back to CharacterAnimController, and IsPlaying reports
 * whether the clip is still active.
 */
using UnityEngine;

public delegate void OnFinish();

public delegate void OnStart();

public class Skill
{
    /// <summary>
    /// 技能名称
    /// </summary>
    protected string name;

    protected string animName;

    /// <summary>
    /// 技能动画
    /// </summary>
    public AnimationState anim;

    protected Animation animation;

    protected bool isAnimRetained = false;

    protected CharacterContainer charContainer;

    public Skill(string name, string animName, Animation animation, int layer, WrapMode wrapMode, CharacterContainer charContainer, float playSpeed = 1)
    {
        this.animName = animName;
        this.animation = animation;
        anim = animation[animName];
        anim.speed = playSpeed;
        anim.layer = layer;
        anim.wrapMode = wrapMode;
        isAnimRetained = false;
        this.charContainer = charContainer;
    }

    public virtual void Play()
    {
        anim.speed = 1;
        charContainer.charAnimCtrl.CancelBackPlayGrabRight();
        animation.CrossFade(animName, 0.3f, PlayMode.StopAll);
    }

	/// <summary>
	/// Grab-right is unwound by playing it backward; any other skill returns to the idle-in-air
	/// pose.
	/// </summary>
	public virtual void Stop()
	{
		if (anim.name == CharacterAnimEnum.GRAB_RIGHT)
		{
			charContainer.charAnimCtrl.BackPlayGrabRight();
		}
		else
		{
			charContainer.charAnimCtrl.IdleInAir();
		}
	}

    /// <summary>
    /// 提交当前帧，以便区分该帧是否有技能触发
    /// </summary>
    internal virtual bool IsPlaying()
    {
        if (animation.IsPlaying(animName))
        {
            return true;
        }

        return false;
    }
}
