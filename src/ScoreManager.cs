/*
 * Tracks a run's level score, stunt score, energy and glide energy, and pushes each change to
 * UIController. Stunt time is first held as temporary score and energy, then committed to the
 * totals by UpdateLevelScore and UpdateEnergy, which clear the temporary values. The glide methods
 * scale by Time.fixedDeltaTime, so they are meant to run once per fixed step.
 */
using UnityEngine;

public class ScoreManager
{
    private float levelScore;
	private float tempScore;
    private float energy;
    private float tempEnergy;
    private float glideEnergy;
    private float tempGlideScore;
    private float scorePerSec = 100f;  //稳定时的分值是100/s
    private float glideScorePerSec = 33f;  //滑翔的分值
    private float energyPerSec = 10f;   //能量
    private float energyLimit = 100f;
    /// <summary>
    /// Glide energy runs from 0 to 1, so at 0.2 per second a full bar lasts about 5 seconds if
    /// UsingGlideEnergy runs once per fixed step.
    /// </summary>
    private float glideEnergyUseSpeed = 0.2f;  //检查时可以调整滑翔持续时间

    public ScoreManager()
    {
        Init();
    }

	public float LevelScore
	{
		get{ return levelScore; }
	}
	public float GlideEnergy
	{
        get { return glideEnergy; }
	}
	public float TempScore
	{
		get{ return tempScore; }
	}

    public void Init()
    {
        ResetLevelScore();
        ResetTempScore();
        ResetEnergy();
        ResetTempEnergy();
        ResetGlideEnergy();
    }

    public void SetTempScore(float stuntDuration, float rollDuration)
	{
        // Returns only when both durations are negative; a single negative value still counts
        // toward the sum.
        if (rollDuration < 0 && stuntDuration < 0)
		{
			return;
		}

        float stuntScore = (rollDuration + stuntDuration) * scorePerSec;
		// The UI changes only when the score moves by more than 0.01. Example: a 1.5 s stunt plus
		// a 1 s roll gives 250 and the big-air sprite; 500 to 999 shows juggler, 1000 and up ski
		// master, below 200 nothing.
		if(Mathf.Abs(stuntScore - tempScore) > 0.01f)
		{
			UIController.Instance.UpdateTempScore(System.Convert.ToUInt32(stuntScore));
			tempScore = stuntScore;
            
	        if (stuntScore < 200)
	        {
	            return;
	        }

	        if (stuntScore >= 200 && stuntScore < 500)
	        {
	            UIController.Instance.ShowBigAirSprite((int)stuntScore);
	        }
	        else if (stuntScore >= 500 && stuntScore < 1000)
	        {
	            UIController.Instance.ShowJugglerSprite((int)stuntScore);
	        }
	        else if (stuntScore >= 1000)
	        {
	            UIController.Instance.ShowSkiMasterSprite((int)stuntScore);
	        }
		}
	}
	
	public void ResetTempScore()
	{
		tempScore = 0;
        UIController.Instance.UpdateTempScore(System.Convert.ToUInt32(tempScore));
	}
	
	public void ResetLevelScore()
	{
		levelScore = 0;
        UIController.Instance.UpdateLevelScore(System.Convert.ToUInt32(levelScore));
	}
	/// <summary>
	/// Adds the pending stunt score to the total, then clears it so it cannot be added twice.
	/// </summary>
	public void UpdateLevelScore()
	{
		levelScore += tempScore;
        UIController.Instance.UpdateLevelScore(System.Convert.ToUInt32(levelScore));
        
		ResetTempScore();
	}
	
    public void SetTempEnergy(float stuntDuration, float rollDuration)
    {
        if (rollDuration < 0 && stuntDuration < 0)
        {
            return;
        }

        float stuntEnergy = (rollDuration + stuntDuration) * energyPerSec;
        if (Mathf.Abs(stuntEnergy - tempEnergy) > 0.01f)
		{
			// Shows committed plus pending energy, e.g. 30 stored plus 2 s of stunts (20) displays
			// 50 of 100.
			UIController.Instance.UpdateEnergy(stuntEnergy + energy, energyLimit);
			tempEnergy = stuntEnergy;
		}
    }

    public void ResetTempEnergy()
    {
        tempEnergy = 0;
        UIController.Instance.UpdateEnergy(energy, energyLimit);
    }
	
    public void ResetEnergy()
    {
        energy = 0;
        UIController.Instance.UpdateEnergy(energy, energyLimit);
        UIController.Instance.CanEnableAwesomeBtn = false;
    }
    public void UpdateEnergy()
    {
        energy += tempEnergy;

        // Energy is clamped at the limit, and only reaching it enables the awesome button;
        // ResetEnergy disables it again.
        if (energy >= energyLimit)
        {
            energy = energyLimit;
            UIController.Instance.CanEnableAwesomeBtn = true;
        }

        UIController.Instance.UpdateEnergy(energy, energyLimit);
        ResetTempEnergy();
    }

    public void KeepAddingGlideScore()
    {
        tempGlideScore += glideScorePerSec * Time.fixedDeltaTime;
        levelScore += glideScorePerSec * Time.fixedDeltaTime;
        UIController.Instance.UpdateLevelScore((uint)levelScore);
        // At 33 per second the glide sprite appears after about 3 seconds (100) and switches to
        // glide master after about 30 seconds (1000).
        if (tempGlideScore < 100)
        {
            return;
        }

        if (tempGlideScore >= 1000)
        {
            UIController.Instance.ShowGlideMasterSprite((int)tempGlideScore);
        }
        else
        {
            UIController.Instance.ShowGlideTalentSprite((int)tempGlideScore);
        }
    }

    public void ResetTempGlideScore()
    {
        tempGlideScore = 0;
        UIController.Instance.HideGlideSprite();
    }

    public void AddLevelScore(int score)
    {
        levelScore += score;
        
        UIController.Instance.UpdateLevelScore(System.Convert.ToUInt32(levelScore));
    }

    public void AddFlagEnergy()
    {
        // Adds a quarter of the limit (25) and commits through UpdateEnergy, which also folds in
        // any pending stunt energy.
        energy += energyLimit * 0.25f;

        UpdateEnergy();
    }

	public bool EnergyEnough()
	{
		return energy > 0.01f;
	}

    public float CalcSuperSpeedUpTime()
    {
        // Maps stored energy onto 0 to 5 seconds, e.g. 50 of 100 gives 2.5.
        return (energy / energyLimit) * 5;
    }

    public void SetFullEnergy()
    {
        energy = energyLimit;
        UpdateEnergy();
    }

    public void SetHalfEnergy()
    {
        energy = energyLimit / 2;
        UpdateEnergy();
    }

    public void UsingGlideEnergy()
    {
        glideEnergy -= glideEnergyUseSpeed * Time.fixedDeltaTime;
        UIController.Instance.UpdateGlideEnergy(glideEnergy);
        if (!HasGlideEnergy())
        {
            UIController.Instance.HideGlideBtn();
        }
    }
    
    public void SetFullGlideEnergy()
    {
        glideEnergy = 1;
        UIController.Instance.UpdateGlideEnergy(glideEnergy);
    }
	
    public void ResetGlideEnergy()
    {
        glideEnergy = 0;
        UIController.Instance.UpdateGlideEnergy(glideEnergy);
    }
	
	public bool HasGlideEnergy()
	{
		return glideEnergy > 0.01f;
	}

	/// <summary>
	/// Lets callers test a plain ScoreManager reference with !instance, as with Unity objects; it
	/// is true only for null.
	/// </summary>
	public static bool operator !(ScoreManager instance)
	{
		return instance == null;
	}
}
