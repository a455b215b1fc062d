// The player's settings and one-time flags, saved under SettingData.prefsKey.
using System;

/// <summary>
/// GameData passes this key to Load and Save; RWData.Save drops the static field from the JSON it
/// writes.
/// </summary>
public class SettingData : RWData
{
	public static readonly string prefsKey = "SettingData";

	/// <summary>
	/// These initializers give the settings a new player starts with when GameData finds nothing
	/// saved.
	/// </summary>
	public bool isFirstOpenGame = true;
	public bool isInGameTutorialOver;
	public bool isTutorialOver;
	public bool soundOn = true;
	public bool musicOn = true;
	public bool isStick = true;
	public bool notification = true;
	public bool isRatingShown;
	public bool isMoreGamesShown;
	public bool boughtLimitedTimeOffer;
	public bool isLowPerformLevelConfigured;
	public int tutorialProgress;
	public DateTime limitedTimeOfferEndTime;
}
