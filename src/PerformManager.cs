/*
 * Picks a device performance tier from screen size, the current game quality and the platform SDK
 * version, then applies matching Unity quality levels. Init runs the detection once and dispatches
 * on the tier. At the worst tier it also reduces the level configuration and, once per install,
 * resets the player's level results and saves the setting. The enemy and food counts and the
 * Is*Perform queries let other code read the chosen tier.
 */
using UnityEngine;

public class PerformManager {
	public enum Performance {
		WORST = 0,
		LOW,
		UNDER_MIDDLE,
		MIDDLE,
		HIGH
	}//performance

	public static int LOAD_ENEMY_TYPE_NUM = 1;
	public static int LOAD_ENEMY_SHELL_TYPE_NUM = 1;
	public static int LOAD_FOOD_TYPE_NUM = 2;

	/// <summary>
	/// Starts at HIGH. GetPerformConfig keeps this value if the current quality matches none of its
	/// cases.
	/// </summary>
	public static Performance performance = Performance.HIGH;

	public static bool IsSuperWorstPerform(){
		return false;
	}

	public static bool IsWorstPerform(){
		return performance == Performance.WORST;
	}

	public static bool IsLowPerform(){
		return performance == Performance.LOW;
	}

	public static bool IsMiddlePerform(){
		return performance == Performance.MIDDLE;
	}

	public static bool IsUnderMiddlePerform(){
		return performance == Performance.UNDER_MIDDLE;
	}

	public static bool IsHighPerform(){
			return performance == Performance.HIGH;
	}

	public static bool isInited = false;
	/// <summary>
	/// Guarded by isInited, so later calls do nothing.
	/// </summary>
	public static void Init(){
		if(isInited) return;
		Debug.Log(" ****** performance performance init *****");
		isInited = true;

		GetPerformConfig();

		switch(performance){
			case Performance.WORST:
			SetWorstConfigureParam();
			Debug.Log(" ****** worst performance *****");
			break;
			case Performance.LOW:
			SetLowConfigureParam();
			Debug.Log(" ****** low performance *****");
			break;
			case Performance.UNDER_MIDDLE:
			SetUnderMiddleConfigureParam();
			Debug.Log(" ****** under middle performance *****");
			break;
			case Performance.MIDDLE:
			SetMiddleConfigureParam();
			Debug.Log(" ****** middle performance *****");
			break;
			case Performance.HIGH:
			SetHighConfigureParam();
			Debug.Log(" ****** high performance *****");
			break;
		}//switch

		Debug.LogWarning(performance.ToString());
		
	}

	//resolution or performance judge
	private static void GetPerformConfig(){
		// Takes the longer screen edge as the width and the shorter as the height, whatever the
		// orientation.
		int screenWidth = Screen.width > Screen.height ? Screen.width : Screen.height;
		int screenHeight = Screen.width > Screen.height ? Screen.height : Screen.width;

		int sizeQuality = 0;
		// Buckets by the longer edge: 320x480 gives 1 because 480 is not under 480, 480x800 gives
		// 2, and only a longer edge under 480 gives 0.
		if (screenWidth < 480) {
			//320 X 480
			sizeQuality = 0;
		} else if (screenWidth < 800) {
			// 480 X 800
			sizeQuality = 1;
		} else {
			// 720 X 1280
			sizeQuality = 2;
		}

		// The smallest screens go straight to WORST, whatever the quality setting.
		if (0 == sizeQuality) {
			performance = Performance.WORST;
			return;
		}

		Debug.Log(" sizeQuality=" + sizeQuality + ", screen width=" + screenWidth);

		Quality qType = QualityManager.CurrentQuality;
		switch(qType){
		case Quality.Worst:
			performance = Performance.WORST;
			break;
		case Quality.Low:
			performance = Performance.LOW;
			break;
		// On 1-class screens, Medium and High quality are both capped at LOW.
		case Quality.Medium:
			if (sizeQuality == 1) {
				performance = Performance.LOW;
			} else if (sizeQuality == 2) {
				performance = Performance.MIDDLE;
			}
			break;
		case Quality.High:
			if (sizeQuality == 1) {
				performance = Performance.LOW;
			} else if (sizeQuality == 2) {
				performance = Performance.HIGH;
			}
			break;
		}

		Debug.LogWarning("Api Level: " + Platform.GetSDKVersion());

		// Drops MIDDLE to UNDER_MIDDLE on screens whose longer edge is over 1000 when the API
		// level is 10 or lower, or on 1024x600 screens when the API level is 16.
		if((performance == Performance.MIDDLE && screenWidth > 1000 && Platform.GetSDKVersion() <= 10)
		   || (performance == Performance.MIDDLE && screenWidth == 1024 && screenHeight == 600 && Platform.GetSDKVersion() == 16)){
			performance = Performance.UNDER_MIDDLE;
		}
	}//GetPerformConfig

	private static void SetWorstConfigureParam(){
		ConfigManager.levelConfig.ConfigLevelForLowPerformDevice();

		// The saved flag means the player's level results are rebuilt and saved only the first
		// time the worst tier is applied.
		if(!GameData.Instance.settingData.isLowPerformLevelConfigured){
			GameData.Instance.playerData.ConfigLevelPerformForLowPerformDevice();

			GameData.Instance.settingData.isLowPerformLevelConfigured = true;
			GameData.Instance.settingData.Save(SettingData.prefsKey);
		}

		// Worst also applies the low-tier quality level.
		SetLowConfigureParam();
	}//SetWorstConfigureParam()

	private static void SetLowConfigureParam(){
		// Passing true also applies costly changes such as anti-aliasing. Low and under-middle use
		// level 0, and middle and high use level 2.
		QualitySettings.SetQualityLevel(0, true);
	}

	private static void SetUnderMiddleConfigureParam(){
		QualitySettings.SetQualityLevel(0, true);
	}

	private static void SetMiddleConfigureParam(){
		QualitySettings.SetQualityLevel(2, true);
	}

	private static void SetHighConfigureParam(){
		QualitySettings.SetQualityLevel(2, true);
	}

}//PerformManager
