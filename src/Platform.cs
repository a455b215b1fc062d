/*
 * Bridges the Unity game to a native Android activity through AndroidJavaObject calls for billing,
 * ads, analytics, notifications, toasts, sharing and device queries. Every bridged call first
 * checks the static currentActivity and does nothing or returns a default when it is null, which
 * Init arranges in debug builds. A purchase arrives as a SKU string in OnPurchaseSuccess, which
 * resolves it to an index into coinSkus. That index goes either to a registered listener or to
 * PurchaseCoin or PurchaseLimitedTimeOffer, which credit rewards through CoinManager and GameData.
 * Notifications are scheduled when the app pauses and cancelled when it regains focus.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class Platform: MonoBehaviour
{
	/// <summary>
	/// Holds a single purchase listener, so each registration replaces the previous one. While it
	/// is set, it takes over completely from the built-in crediting in PurchaseCoin and
	/// PurchaseLimitedTimeOffer.
	/// </summary>
	private OnPurcasePackageSuccess onPurcasePackageSuccess;
	/// <summary>
	/// A multicast delegate, so several listeners can be added and removed independently.
	/// </summary>
	private OnFullSCreenExitClosedListener onFullScreenExitClosed;

	/// <summary>
	/// Message i is scheduled under notification id i+1 by SetAllNotifications, and the length of
	/// this array also sets how many ids CancleAllNotification clears.
	/// </summary>
	public static string[] notification = { "Daily Bonus is ready for you!",
		                                     "Let's continue our ski career together!" };

	/// <summary>
	/// Indexes line up with coinCount, so each SKU below coinCount.Length is a coin package. The
	/// seventh entry has no coin count and is handled as the limited-time offer.
	/// </summary>
	public static string[] coinSkus = {	"coin_199", "coin_499",	"coin_999", "coin_1999", "coin_4999", "coin_9999",	"limitedtimeoffer"};

	/// <summary>
	/// Coins credited per package, for example "coin_999" at index 2 gives 30000.
	/// </summary>
	public static int[] coinCount = { 5000, 13000, 30000, 65000, 170000, 350000 };

	/// <summary>
	/// A per-package flag kept parallel to coinCount, with index 0 set to false.
	/// </summary>
	public static bool[] adsFree = {false, true, true, true, true, true};

	public void RegisterOnPurchaseListener(OnPurcasePackageSuccess listener){
		this.onPurcasePackageSuccess = listener;
	}
		

	public void RegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action){
		this.onFullScreenExitClosed += action;
	}

	public void UnRegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action){
		this.onFullScreenExitClosed -= action;
	}

    /// <summary>
    /// Null or empty SKUs are ignored, and a SKU that matches no entry in coinSkus falls through
    /// the loop with no effect. The loop stops at the first match.
    /// </summary>
    public void OnPurchaseSuccess(string skuId)
	{
		Debug.Log("on purchase success: " + skuId);
		if (string.IsNullOrEmpty(skuId))
		{
			return;
		}

		for (int i = 0; i < coinSkus.Length; ++i)
		{
			// Indexes at or past coinCount.Length are the non-coin packages. With the current
			// arrays that is only index 6, the limited-time offer.
			if (i >= coinCount.Length)
            {
                if (skuId.Equals(coinSkus[i]))
                {
                    if (this.onPurcasePackageSuccess != null)
                    {
                        // The listener receives the raw index, which can be 6 for the limited-time
                        // offer, so it must handle non-coin indexes itself.
                        this.onPurcasePackageSuccess(i);
                    }
                    else
                    {
                        PurchaseLimitedTimeOffer();
                    }

                    break;
                }
            }
			else if (skuId.Equals(coinSkus[i]))
			{
				if (this.onPurcasePackageSuccess != null)
				{
					this.onPurcasePackageSuccess(i);
				}
				else
				{
					PurchaseCoin(i);
				}

				break;
			}
		}
	}

	/// <summary>
	/// An index with no coinCount entry only logs a warning. A valid index adds the coins, logs the
	/// analytics event and, when the selecting scene is active, refreshes its warehouse warning.
	/// </summary>
	public static void PurchaseCoin(int coinIdx)
	{
		if (coinIdx < coinCount.Length)
		{
            CoinManager.Instance.AddCoin(coinCount[coinIdx], true);
            FlurryLog_BuyCoin(coinIdx);

            if (SceneManager.CurrScene == SceneManager.SceneEnum.SELECTING)
            {
                SelectSceneContainer.Instance.InitWarehouseWarningAfterBuyCoin();
            }
		}
		else
		{
			Debug.LogWarning("idx is not coin");
			return;
		}
	}

	/// <summary>
	/// Looks up the board and the character by exact name and marks the first match of each as
	/// owned; when a name is absent that item is skipped, but the coins are still added. Saving at
	/// the end persists both the ownership changes and the bought flag.
	/// </summary>
	public static void PurchaseLimitedTimeOffer()
    {
		foreach (Board _board in GameData.Instance.playerData.boards)
        {
            if (_board.Name == "Rainbow")
            {
                _board.OwnedByPlayer = true;
                break;
            }
        }

		foreach (Character _chara in GameData.Instance.playerData.characters)
        {
            if (_chara.Name == "Yuki")
            {
                _chara.OwnedByPlayer = true;
                break;
            }
        }

		// coinSkus.Length - 1 is 6, so the analytics event records the offer as "coin_index_6".
		FlurryLog_BuyCoin(coinSkus.Length - 1);
        CoinManager.Instance.AddCoin(30000, true);
        GameData.Instance.settingData.boughtLimitedTimeOffer = true;
        GameData.Instance.Save();
    }

	/// <summary>
	/// Invokes every listener added through RegisterFullScreenExitClosedListener and does nothing
	/// when none are registered.
	/// </summary>
	public void HideFullScreenSmallFromAndroid()
	{
		Debug.Log("hide fullScreen small");
		if (null != onFullScreenExitClosed)
		{
			onFullScreenExitClosed();
		}
	}

    public static bool isFullScreenSmallShowed = false;

    #region Singleton
    private static Platform _instance;
	/// <summary>
	/// Reuses a Platform already in the scene when there is one. Otherwise it creates a persistent
	/// GameObject named "Platform" so callers always get an instance back.
	/// </summary>
	public static Platform Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(Platform)) as Platform;
				if (_instance == null)
				{
					_instance = new GameObject("Platform").AddComponent<Platform>();
					_instance.Awake();
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The first instance claims the singleton and survives scene loads. Any later duplicate
	/// destroys itself and returns before Init, so native setup only runs for the kept instance.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else if (_instance != this)
		{
			Debug.LogWarning("There is already an instance created (" + _instance.name + "). Destroying new one.");
			Destroy(gameObject);
			return;
		}
		Debug.Log("Platform Awake========");
		// Init must run before CreateBilling because it is what assigns currentActivity, and
		// billing is skipped while that is still null.
		Init();
		CreateBilling();
    }


	//--- null mean not in android platform
	public static AndroidJavaClass jc=null;
	/// <summary>
	/// Checked by every bridge wrapper below, so native calls are only made once Init has fetched
	/// the activity.
	/// </summary>
	public static AndroidJavaObject currentActivity=null;

	private void Init()
	{
		Debug.Log("**************Platform Unity Init:"+Debug.isDebugBuild);
		// Debug builds force the bridge off, so every native call becomes a no-op and queries
		// return their fallback values.
		if(Debug.isDebugBuild)
		{
			currentActivity =null;
			return;
		}
		else if(null == currentActivity)
		{
			jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity= jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		Debug.Log("**************Platform Unity InitX:"+currentActivity);
	}
	#endregion
	private void CreateBilling()
	{
		Debug.Log ("Platform creteBilling");
		if (null != currentActivity) {
			currentActivity.Call ("internalCreateBilling");
		}
    }

	#region Billing
	public static void Billing(int id)
	{
        Debug.Log("Platform Billing >_< id:[" + id + "]");
		if (null != currentActivity) {
			currentActivity.Call ("internalBilling", id);
		}
	}
	#endregion

	#region FeatureView
	public static void ShowFeatureView() 
	{
        Debug.Log("Platform ShowFeatureView >_<");
		if (null != currentActivity) {
			currentActivity.Call ("internalShowFeatureViewBottomCenter");
		}
	}

    public static void HideFeatureView()
    {
		if (null != currentActivity) {
			currentActivity.Call ("internalHideFeatureView");
		}
    }

    public static void ShowFeatureViewInGame()
    {
		if (null != currentActivity) {
			currentActivity.Call ("internalShowFeatureViewBottomCenter");
		}
    }

    public static void HideFeatureViewInGame()
    {
        HideFeatureView();
    }
	#endregion 

	#region FullScreenSmall
	/// <summary>
	/// Returns false without the bridge, so callers treat the ad as not ready.
	/// </summary>
	public static bool IsFullScreenSmallReady()
	{
        Debug.Log("Platform IsFullScreenSmallReady >_<");
		if (null != currentActivity) {
			return currentActivity.Call<bool> ("internalIsFulScreenSmallReady");
		}
		return false;
	}

	public static bool IsFullScreenSmallShowing()
    {
        Debug.Log("Platform IsFullScreenSmallShowing >_<");
        if (null != currentActivity)
        {
            return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
        }
        return false;
    }

	public static void ShowFullScreenExitSmall()
	{
        Debug.Log("Platform ShowFullScreenExitSmall >_<");
		if (null != currentActivity) {
			currentActivity.Call ("internalShowFullScreenExitSmall");
		}
	}

	public static void ShowFullScreenSmall()
	{
        Debug.Log("Platform ShowFullScreenSmall >_<");
		if (null != currentActivity) {
			currentActivity.Call ("internalShowFullScreenSmall");
		}
	}
	public static void HideFullScreenSmall(){
		if (null != currentActivity) {
			currentActivity.Call ("internalHideFullScreenSmall");
		}
	}
	#endregion

	#region AdsFree
	public static bool IsAdsFree()
	{
        Debug.Log("Platform IsAdsFree >_<" + currentActivity);
		if (null != currentActivity) {
			return currentActivity.Call<bool> ("internalIsAdsFree");
		}
		return false;
	}


	public static void SetAdsFree()
	{
        Debug.Log("Platform SetAdsFree >_<" + currentActivity);
		if (null != currentActivity) {
			currentActivity.Call ("setAdsFree", true);
		}
	}
	#endregion 

	#region LimitedTime
	public static long GetTimeLeft()
	{
		if (null != currentActivity) {
			return currentActivity.Call<long> ("internalGetTimeLeft");
		}
		// -1 is the fallback returned when no native activity is available.
		return -1;
	}
	#endregion

	#region FakeLoading
	public static void HideFakeLoading()
	{
        Debug.Log("Platform HideFaceLoading >_<" + currentActivity);
		if (null != currentActivity) {
			currentActivity.Call ("internalHideFakeLoading");
		}
	}
	#endregion

	#region Network
	public static bool IsOnline()
	{
		// Only NotReachable counts as offline, so any carrier or local network reachability
		// reports online even without working internet access.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	#endregion

	#region Time
	public static long GetServerTime()
	{
		if (null != currentActivity) {
			return currentActivity.Call<long> ("internalGetServerTime");
		}
		return -1;
	}
	#endregion
	public static void ShowMoreGames() 
	{
		if (null != currentActivity) {
			currentActivity.Call ("internalMoreGames");
		}
	}

	public static void Rating()
	{
        Debug.Log("Platform Rating >_<");
		if (null != currentActivity){
			currentActivity.Call ("internalRating");
		}
	}

	#region Flurry
	private static void FlurryLogEvent(string eventName)
	{
		if (null != currentActivity) {
			currentActivity.Call ("flurryLogEvent", eventName);
		}
	}
	private static void FlurryLogEventMap(string title,string name,string value)
	{
		if (null != currentActivity) {
			currentActivity.Call ("flurryLogEventMap", title,name,value);
		}
	}

	public static void FlurryLog_BuyCoin(int idx)
	{
		// For example, idx 2 sends the title "store", the name "coin_buy" and the value
		// "coin_index_2".
		FlurryLogEventMap("store","coin_buy","coin_index_"+idx);
	}

	public static void FlurryLog_BuyPlayer(int idx)
	{
		FlurryLogEventMap("player","player_buy","player_index_"+idx);
	}

	public static void FlurryLog_UpgradePlayer(int idx)
	{
		FlurryLogEventMap("player","player_upgrade","player_index_"+idx);
	}

	public static void FlurryLog_BuyBoard(int idx)
	{
		FlurryLogEventMap("board","board_buy","board_index_"+idx);
	}

	public static void FlurryLog_SlotStart()
	{
		FlurryLogEventMap("slot","start","spin_times");
	}

	public static void FlurryLog_SlotWin(int idx)
	{
		FlurryLogEventMap("slot","win","win_index_"+idx);
	}

	public static void FlurryLog_EnterLevel(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_enter","level_id_"+id);
	}
	public static void FlurryLog_FirstEnterLevel(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"first_level_enter","level_id_"+id);
	}

	public static void FlurryLog_WinLevel(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_win","level_id_"+id);
	}
	public static void FlurryLog_LevelFirstOneStar(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_FirstFinish_1star","level_id_"+id);
	}

	public static void FlurryLog_LevelFirstTwoStar(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_FirstFinish_2star","level_id_"+id);
	}

	public static void FlurryLog_LevelFirstThreeStar(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_FirstFinish_3star","level_id_"+id);
	}

	public static void FlurryLog_LevelOneStar(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_1star","level_id_"+id);
	}

	public static void FlurryLog_LevelTwoStar(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_2star","level_id_"+id);
	}

	public static void FlurryLog_LevelThreeStar(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_3star","level_id_"+id);
	}

	public static void FlurryLog_LevelLess1Min(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_less_1min","level_id_"+id);
	}

	public static void FlurryLog_Level1Min_2Min(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_1min_2min","level_id_"+id);
	}

	public static void FlurryLog_Level2MinMore(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_more_2min","level_id_"+id);
	}

	public static void FlurryLog_LevelUseGlider(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_glide","level_id_"+id);
	}

	public static void FlurryLog_LevelDoSkill(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_do_skill","level_id_"+id);
	}

	public static void FlurryLog_LevelMiddleRetry(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_middle_retry","level_id_"+id);
	}

	public static void FlurryLog_LevelEndRetry(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_end_retry","level_id_"+id);
	}

	public static void FlurryLog_LevelMiddleMainMenu(int id)
	{
		FlurryLogEventMap(GetMainMissionStr(),"level_middle_mainmenu","level_id_"+id);
	}

	public static void FlurryLog_FirstEnterGame()
	{
		FlurryLogEventMap("guide","enter_game","first_enter_game_num_new");
	}

	public static void FlurryLog_FinishGuide()
	{
		FlurryLogEventMap("guide","finish_guide","finish_guide_num");
	}

	public static void FlurryLog_EnterGuideProgress(int id)
	{
		FlurryLogEventMap("guide","enter_guide_progress","guide_"+id);
	}

	/// <summary>
	/// Picks the event title used by every level event. More than 30 level configs gives
	/// "mission_high_perform", and exactly 30 or fewer gives "mission_low_perform". The count is
	/// logged as a warning on every call.
	/// </summary>
	private static string GetMainMissionStr()
	{
		Debug.LogWarning(ConfigManager.levelConfig.levelConfigs.Count);
		if (ConfigManager.levelConfig.levelConfigs.Count > 30)
		{
			return "mission_high_perform";
		}
		return "mission_low_perform";
	}
	#endregion

	#region Device
	public static string GetPhoneModel() {

        if (null != currentActivity) {
            return currentActivity.Call<string>("getModel");
        }

        // An empty string stands for an unknown model when the bridge is absent.
        return string.Empty;
    }

	#endregion

	public static void ShareImage(string imagePath, string text, int extraData)
    {
		if (null != currentActivity) {
			currentActivity.Call ("shareImage", imagePath, text, extraData);
		}
	}

	public static void ToastLong(string toastString)
    {
		if (null != currentActivity) {
			currentActivity.Call ("showToastLong", toastString);
		}
	}

	public static void ToastShort(string toastString)
    {
		if (null != currentActivity) {
			currentActivity.Call ("showToastShort", toastString);
		}
	}

	public static void ToastNetworkNeeded()
    {
		ToastLong("Internet not available!");
    }
	
    public static void ToastServerNonAvailable()
    {
		ToastLong("Can not access to server!");
    }

    // Take screenshot on demand.
    public IEnumerator TakeScreenshot(System.Action onStart, System.Action<string> onFinish) {

        if (onStart != null) {
            onStart();
        }
        
        // Waiting for the end of the frame lets ReadPixels capture the fully rendered frame,
        // including anything changed by onStart.
        yield return new WaitForEndOfFrame();

        ToastLong("Wait a moment, we are taking a photo..");

        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        // Encode texture into PNG
        byte[] screenshot = tex.EncodeToPNG();
        // The texture is destroyed once it has been encoded, because only the PNG bytes are needed
        // from here on.
        Destroy(tex);

        // The file name comes from the current file-time ticks, so each capture writes a new file
        // in persistentDataPath and onFinish receives its full path.
        string imagePath = Application.persistentDataPath + "/" + System.DateTime.Now.ToFileTime().ToString() + ".png";

        // Save as file to the persistant path
        File.WriteAllBytes(imagePath, screenshot);
        if (onFinish != null)
        {
            onFinish(imagePath);
        }
    }

    public void OnApplicationQuit()
    {
        // Clearing _instance keeps the Instance getter from handing out a destroyed object
        // afterwards.
        Destroy(this.gameObject);
        _instance = null;
    }

    private static bool IsAdReadyToDisplay()
    {
        if (null != currentActivity) {
            return currentActivity.Call<bool>("isAdReadyToDisplay");
        }
        return false;
    }

	//not support on PC
	public static int GetSDKVersion()
	{
		if (null != currentActivity) {
			return currentActivity.Call<int> ("GetSDKVersion");
		}			
		// Without the bridge this returns 1, so CanShowVideoBtn reports false in the editor and in
		// debug builds.
		return 1;
	}

	//Video Part
    public static void PlayVideoAd()
    {
		// The ad only plays after VideoReceiveSuccess has set the flag. Otherwise the user gets a
		// toast, which is itself a no-op without the bridge.
		if (canPlayVideoAd)
        {
			if (null != currentActivity) {
				currentActivity.Call<int> ("playRewarded");
			}
		}
		else
        {
			Platform.ToastLong("Video ad is not ready, please wait a moment.");
		}
    }

    /// <summary>
    /// Starts false and is toggled only by VideoReceiveSuccess and VideoReceiveFailed.
    /// </summary>
    private static bool canPlayVideoAd = false;
	public static bool CanShowVideoBtn()
	{
		// The video button is shown only for a native SDK version of 9 or above.
		return GetSDKVersion() >= 9;
	}

    public void VideoReceiveSuccess(){
		canPlayVideoAd = true;
	}

	public void VideoReceiveFailed(){
		canPlayVideoAd = false;
	}

	public void VideoClosed(){
		
	}
		

	public static void SetNotification(Notification nt, bool hasGetReward, long delay, string title, string message) 
	{
		if (null != currentActivity) {
			// The enum is sent as its int id and the reward flag as 1 or 0, with the delay passed
			// through unchanged.
			currentActivity.Call ("internalSetNotification", (int)nt, hasGetReward?1:0, delay, "Ski Master", message);
		}
	}

	public static void CancleNotification(int id) 
	{
		if (null != currentActivity) {
			currentActivity.Call ("internalCancelNotification", id);
		}
	}

	public static void CancleAllNotification() 
	{
        if (null != currentActivity) {

			// The loop runs from 0 to notification.Length inclusive. With two messages it cancels
			// ids 0, 1 and 2, which covers the ids 1 and 2 used by SetAllNotifications.
			for (int i = 0; i < notification.Length + 1; ++i) {
				CancleNotification(i);
			}
        }
	}

	private void OnApplicationPause()
	{
		// Schedules every reminder each time the app is paused.
		SetAllNotifications();
	}

	private void OnApplicationFocus(bool isFocus)
	{
		Debug.LogWarning("OnAppPause");
		// Regaining focus clears any pending reminders, while losing focus saves the game data.
		if (isFocus)
		{
			CancleAllNotification();
		}
		else
		{
			GameData.Instance.Save();
		}
	}

	public static void SetAllNotifications()
	{
		
		// Returns early when the player has turned notifications off, so nothing is scheduled.
		if (!GameData.Instance.settingData.notification)
		{
			Debug.LogWarning("Notification off, cannot set.");
			return;
		}
		Debug.LogWarning("Notification on, setting notification...");
		long serverTime = TimeManager.Instance.GetServerTime();
        for (int i = 0; i < notification.Length; ++i)
        {
			bool hasGetReward = false;
            string message = notification[i];

			// Message i maps to enum value i+1, and only the daily-bonus entry can carry the
			// reward flag.
			if (i + 1 == (int)Notification.NOTIFICATION_DAILY_BONUS)
			{
				bool isOut = false;

				// A server time of zero or less leaves hasGetReward false. Otherwise the flag is
				// set when the day difference between server time and the last daily bonus time is
				// zero or negative.
				if (serverTime > 0) {
					if (TimeManager.Instance.DiffDayOfTime(serverTime, GameData.Instance.playerData.lastDailyBonusTime) <= 0)
					{
						isOut = true;
					}

					if (isOut)
					{
						hasGetReward = true;
					}
				}
			}
			// Each entry is sent with a delay of 0 and an empty title, and the enum id matches the
			// one later cleared by CancleAllNotification.
			SetNotification((Notification)(i+1), hasGetReward, 0, string.Empty, message);
       } 
	}
}
