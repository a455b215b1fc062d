/*
 * Runs coin collection: a pool of coin objects, groups of coins along the level, and animations
 * that fly caught coins into the UI counter. Awake builds the pool when isCoinPoolMode is on.
 * Start finds the UI camera, precomputes a circle of screen points, and builds the groups. In pool
 * mode they come from a per-scene JSON resource; otherwise they come from child objects. Group 0
 * is shown either way. OnCatchCoin and the snowflake coroutine move coins to uiCoinTweener, free
 * them to the pool and raise coinNum. ShowGroup and HidePrevGroups let triggers bring groups in
 * and out.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LitJson;

/// <summary>
/// The manager for catching coin animation: when player catches the coin, coin will shrink and fly to the coin tweener and
/// then the coin number plus one.
/// The mpm for catching coin animation when player catches snowflake: fly several coins to the circle and center, and then
/// fly to the coin tweener one by one, at last, the coinNum will plus several.
/// Also, the coin poll manager.
/// </summary>
public class GameCoinManager : MonoBehaviour {
	/// <summary>
	/// Finds a manager in the scene, or creates one on a new object named CatchCoin when none
	/// exists.
	/// </summary>
	public static GameCoinManager Instance {
		get {
			if (!_instance) {
                    _instance = FindObjectOfType(typeof(GameCoinManager)) as GameCoinManager;
                    if (!_instance) {
                        GameObject container = new GameObject("CatchCoin");
                        _instance = container.AddComponent<GameCoinManager>();
                    }
            }
			return _instance;
		}
	}
    private static GameCoinManager _instance;

    [HideInInspector]
	public Camera uiCamera;
	int uiLayer;
	[HideInInspector]
	public UICoinTweener uiCoinTweener;
    [HideInInspector]
    public int coinNum;
    [HideInInspector]
    public ObjectPool<CoinTriggerer> coinPool;
	public GameObject coinPrefab;
	public CoinGroup[] coinGroups;
    public CoinGroupInfo[] coinGroupInfos;

	Vector3[] coinScreenPositions;	//[coinNumPerSnowflake]	Visual position in screen, circle(radius: 0.35f).
	Vector3 scale = new Vector3(0.5f, 0.5f, 0.5f);
	public float coinFlyDuration = 0.3f;
	public float tweenEndScale = 0.3f;
	public float uiCoinShakeDuration = 0.1f;
    public int coinPoolInitSize = 10;
    public int coinPoolAddSize = 10;
    private string coinPrefabPath = "Coin/Coin";
    public bool isCoinPoolMode = true;     // true: use coin pool mode to instantiate coins. false: use group mode which has been used before and occupy a large disk space
	int coinNumPerSnowflake = 10;

	void Awake() {
        // A second manager destroys itself at once, so Instance keeps the first; the return skips
        // pool setup.
        if (_instance != null && _instance != this) {
            DestroyImmediate(gameObject);
            return;
        }
        _instance = this;
        if (isCoinPoolMode)
        {
            if (!coinPrefab)
            {
                coinPrefab = Resources.Load(coinPrefabPath) as GameObject;
            }
            // Starts with coinPoolInitSize coins and grows by coinPoolAddSize; InstanciateCoinObj
            // builds each one from coinPrefab.
            coinPool = new ObjectPool<CoinTriggerer>(coinPoolInitSize, coinPoolAddSize);
            coinPool.newObjectDele = new ObjectPool<CoinTriggerer>.NewObjDelegate(InstanciateCoinObj);
            coinPool.Init();
        }
    }

    void InitCoinGroups()
    {
        if (isCoinPoolMode)
        {
            // Scene Level01 loads Coin/Level01_CoinPositions.
            TextAsset ta = Resources.Load("Coin/" + Application.loadedLevelName + "_CoinPositions") as TextAsset;
            if (!ta)
            {
                Debug.LogError("Can not load " + Application.loadedLevelName + "_CoinPositions");
                return;
            }
 
            string jsonStr = ta.text.Trim();
            // Each entry carries an id and the x_s, y_s, z_s arrays of its coins.
            coinGroupInfos = JsonMapper.ToObject<CoinGroupInfo[]>(jsonStr);
            coinGroups = new CoinGroup[coinGroupInfos.Length];
            for (int i = 0; i < coinGroupInfos.Length; i++)
            {
                int groupId = coinGroupInfos[i].id;
                GameObject go = new GameObject("CoinGroup" + groupId.ToString("D3"));
                go.transform.parent = transform;
                // Groups are stored at their id, so ids must run 0 to count-1 without gaps.
                coinGroups[groupId] = go.AddComponent<CoinGroup>();
                coinGroups[groupId].Id = groupId;
                coinGroups[groupId].SetCoinPositions(coinGroupInfos[i].x_s, coinGroupInfos[i].y_s, coinGroupInfos[i].z_s);
            }

            // Show first group of coins
            if (coinGroups != null && coinGroups.Length > 0)
            {
                // Only group 0 is out at start; later groups appear through ShowGroup.
                coinGroups[0].Show();                
            }
        }
        else
        {
            if (coinGroups == null || coinGroups.Length == 0)
            {
                coinGroups = new CoinGroup[transform.childCount];
                for (int i = 0; i < transform.childCount; i++)
                {
                    CoinGroup cg = transform.GetChild(i).GetComponent<CoinGroup>();
                    if (cg)
                    {
                        // "CoinGroup005" gives Id 5, which must be below the child count to fit
                        // the array.
                        cg.Id = System.Convert.ToInt32(cg.name.Substring("CoinGroup".Length));
                        coinGroups[cg.Id] = cg;
                    }
                }
            }
            if (coinGroups != null && coinGroups.Length > 0)
            {
                coinGroups[0].Show();
            }
        }
    }

    CoinTriggerer InstanciateCoinObj()
    {
        // A coin comes back from the prefab's CoinTriggerer, or gains a new one, so the pool
        // always holds that component.
        GameObject go = Instantiate(coinPrefab) as GameObject;
        go.transform.position = Vector3.zero;
        if (go)
        {
            CoinTriggerer c = go.GetComponent<CoinTriggerer>();
            if (!c)
            {
                c = go.AddComponent<CoinTriggerer>();
            }
            return c;
        }
        return null;
    }

	void Start() {
		// get UICamera
		if (UIRoot.list.Count > 0) {
			// Takes the child named Camera under the first UIRoot.
			uiCamera = UIRoot.list[0].transform.Find("Camera").GetComponent<Camera>();
		}
        if (!uiCamera)
        {
            Debug.LogError("No UICamera found in scene");
        }
		uiLayer = LayerMask.NameToLayer("UI");
        coinNum = 0;
        // uiCoinTweener is used with no check, so it must already be assigned.
        uiCoinTweener.SetCoinNum(coinNum);

		// Needs the uiCamera found above, as the circle is centred on it.
		InitScreenPosOfCoins();
		InitCoinGroups();
    }

	public void OnCatchCoin(GameObject coin, bool resetPos = false) {
        AudioManager.Instance.PlayCatchCoin();

        // adjust scale and position
        Vector3 viewPos = Camera.main.WorldToViewportPoint(coin.transform.position);
        if (resetPos)
        {
            coin.transform.position = uiCamera.transform.position;
        }
        else
        {
            coin.transform.position = uiCamera.ViewportToWorldPoint(viewPos);
        }
		// Moved to the UI layer so the UI camera draws it.
		coin.gameObject.layer = uiLayer;
		coin.transform.localScale = scale;
		coin.SetActiveRecursively(true);

        // Scale and move share coinFlyDuration, so the shrink ends when the coin arrives.
        coin.transform.DOScale(tweenEndScale, coinFlyDuration);
        coin.transform.DOMove(uiCoinTweener.transform.position, coinFlyDuration).SetEase(Ease.Linear).
            OnComplete(() =>
        {
            // coinNum rises only on arrival, so the counter lags each catch by coinFlyDuration.
            if (isCoinPoolMode)
            {
                coinPool.Free(coin.GetComponent<CoinTriggerer>());
            }
            coin.SetActiveRecursively(false);
            uiCoinTweener.Play();
            coinNum++;
            uiCoinTweener.SetCoinNum(coinNum);
        }
            );
	}

	void InitScreenPosOfCoins() {
		Vector3 screenCenter = uiCamera.transform.position;
		coinScreenPositions = GetDividedPositionsOfCircle(screenCenter, 0.35f, coinNumPerSnowflake);		
	}

	Vector3[] GetDividedPositionsOfCircle(Vector3 center, float radius, int divideNum) {
		Vector3[] poss = new Vector3[divideNum];
		for (int i=0; i<divideNum; i++) {
			// With 10 points, each step is 36 degrees; i = 3 is 108 degrees, giving offsets about
			// (-0.108, 0.333) at radius 0.35.
			float angle = 360f / divideNum * i;
			float dx = radius * Mathf.Cos(angle*Mathf.Deg2Rad) + center.x;
			float dy = radius * Mathf.Sin(angle*Mathf.Deg2Rad) + center.y;
            // Takes the absolute value of the final y, centre included, so points below zero fold
            // up to their mirror image.
            if (dy < 0) {
                dy = -dy;
            }
			poss[i] = new Vector3(dx, dy, center.z);
		}
		return poss;
	}

	/// <summary>
	/// When player catches snowflake ("Wave_arrow" performance), coins will fly to several positions in screen space and then fly to the tweener one by one
	/// </summary>
	public void OnCatchSnowflake() {
        StartCoroutine(DelayOnCatchSnowflake());
	}

    IEnumerator DelayOnCatchSnowflake()
    {
        // Ten coins leave 0.1 s apart; both counts use coinNumPerSnowflake, so each coin has its
        // own circle point.
        for (int i = 0; i < coinNumPerSnowflake; i++)
        {
            AudioManager.Instance.PlayCatchCoin();
            // Needs pool mode, since coinPool is created only then.
            GameObject coin = coinPool.Obtain().gameObject;
            coin.name = "coin" + i;
            coin.transform.position = uiCamera.transform.position;
            CoinFlyAnim(coin, coinScreenPositions[i]);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void CoinFlyAnim(GameObject coin, Vector3 circlePos)
    {
		coin.gameObject.layer = uiLayer;
		coin.transform.localScale = new Vector3(tweenEndScale, tweenEndScale, tweenEndScale);
        coin.SetActiveRecursively(true);
        Sequence seq = DOTween.Sequence();
        // 0.2 s easing into its circle point, then coinFlyDuration straight to the counter;
        // completion frees the coin and counts it.
        seq.Append(coin.transform.DOMove(circlePos, 0.2f).
            SetEase(Ease.InCubic)).
            Append(coin.transform.DOMove(uiCoinTweener.transform.position, coinFlyDuration).SetEase(Ease.Linear)).
        OnComplete(() =>
            {
                coinPool.Free(coin.GetComponent<CoinTriggerer>());
                coin.SetActiveRecursively(false);
                uiCoinTweener.Play();
                coinNum++;
                uiCoinTweener.SetCoinNum(coinNum);
            }
            );
    }

	public void ShowGroup(int groupId) {
        if (!isCoinPoolMode)
        {
            return;
        }
		// groupId must index coinGroups.
		coinGroups[groupId].Show();
	}

	public void HidePrevGroups(int currGroupId) {
        if (!isCoinPoolMode)
        {
            return;
        }
		// currGroupId 3 hides groups 0, 1 and 2.
		for (int i=0; i<currGroupId; i++) {
			coinGroups[i].Hide();
		}
	}
}
