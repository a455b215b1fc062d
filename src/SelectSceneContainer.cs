/*
 * Coordinates the selection scene: a scene-wide instance holds the character and race panels,
 * wires the back and warehouse buttons while enabled, and starts a game with the chosen character,
 * board and level. It also decides whether the warehouse button's first child, a bubble, is shown,
 * based on which unowned character or board CoinManager's coins can buy. Back requests go first to
 * the popup manager, then to the character panel, before leaving the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectSceneContainer : MonoBehaviour {

	public UIRoot uiRoot;
	public UIPanel charPanel;
	public UIPanel racePanel;
    public PopupManager popupManager;
    public UIButton backButton;
	public UILabel spLabel;
	public UILabel coinLabel;
    public UIButton warehouseButton;

    public Camera mainCam;
    
	public SelectCharacter selectChar;
	public SelectRacetrack selectRace;
	
    private static SelectSceneContainer _instance;
	
    /// <summary>
    /// 0 means nothing affordable, 1 a character and -1 a board; MostExpensiveCharIdx and
    /// MostExpensiveBoardIdx hold the matching indexes, or -1.
    /// </summary>
    private int shouldShowCharOrBoardOrNot = 0;
	
	private bool isShowingChar = true;
	
	private int mostExpensiveCharIdx = -1;
	private int mostExpensiveBoardIdx = -1;
	
	public static SelectSceneContainer Instance
	{
		get
		{
			if(!_instance)
			{
				_instance = FindObjectOfType(typeof(SelectSceneContainer)) as SelectSceneContainer;
				if(!_instance)
				{
					GameObject obj = new GameObject("SelectSceneContainer");
					_instance = obj.AddComponent<SelectSceneContainer>();
				}
			}
			return _instance;
		}
	}
	
    void Awake()
    {
		// A second copy destroys its own GameObject so Instance keeps pointing at the first.
		if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
		_instance = this;
		spLabel.text = GameData.Instance.playerData.sp.ToString();
    }

    void OnEnable()
    {
        // Added here and removed in OnDisable, so repeated enabling does not register the handlers
        // twice.
        EventDelegate.Add(backButton.onClick, GoBack);
        EventDelegate.Add(warehouseButton.onClick, ShowWarehouse);
    }

    void OnDisable()
    {
        EventDelegate.Remove(backButton.onClick, GoBack);
        EventDelegate.Remove(warehouseButton.onClick, ShowWarehouse);

        Platform.HideFeatureView();
    }

    private void ShowWarehouse()
    {
        // Opening the warehouse hides the bubble and resets the state to 0, so the next
        // InitWarehouseWarningAfterBuyCoin treats any affordable item as new.
        warehouseButton.transform.GetChild(0).gameObject.active = false;
        popupManager.PopupWarehouse();
        shouldShowCharOrBoardOrNot = 0;
    }

    public int ShouldShowCharOrBoardOrNot
    {
        get{ return shouldShowCharOrBoardOrNot; }
    }

    /// <summary>
    /// only for update Warehouse bubble, 
    /// so need check if has any char & board can buy first
    /// </summary>
    public int MostExpensiveCharIdx
    {
        get { return mostExpensiveCharIdx; }
    }
    public int MostExpensiveBoardIdx
    {
        get { return mostExpensiveBoardIdx; }
    }

    private void CalcCharOrBoardCanBuy()
    {
        long coin = CoinManager.Instance.Coin;
        List<Character> chars = selectChar.chars;
        List<Board> boards = selectChar.boards;

        shouldShowCharOrBoardOrNot = 0;
		mostExpensiveCharIdx = -1;
		mostExpensiveBoardIdx = -1;
        // Scanning in ascending order, the last unowned item the coins cover wins, so the highest
        // affordable index is kept.
        for (int i = 0; i < chars.Count; i++)
        {
            if (!chars[i].OwnedByPlayer && coin >= chars[i].Price)
            {
                if (i > mostExpensiveCharIdx)
                {
                    mostExpensiveCharIdx = i;
                }
            }
        }  //find the most expensive char

        for (int i = 0; i < boards.Count; i++)
        {
            if (!boards[i].OwnedByPlayer && coin >= boards[i].Price)
            {
                if (i > mostExpensiveBoardIdx)
                {
                    mostExpensiveBoardIdx = i;
                }
            }
        }  //find the most expensive board

        if (mostExpensiveCharIdx == -1 && mostExpensiveBoardIdx == -1)
        {
            shouldShowCharOrBoardOrNot = 0;
        }
        else if (mostExpensiveCharIdx != -1 && mostExpensiveBoardIdx == -1)
        {
            shouldShowCharOrBoardOrNot = 1;
        }
        else if (mostExpensiveCharIdx == -1 && mostExpensiveBoardIdx != -1)
        {
            shouldShowCharOrBoardOrNot = -1;
        }
        else //both > -1
        {
            // With both found, the character wins ties; e.g. a 500 character against an 800 board
            // gives -1.
            if (chars[mostExpensiveCharIdx].Price >= boards[mostExpensiveBoardIdx].Price)
            {
                shouldShowCharOrBoardOrNot = 1;
            }
            else
            {
                shouldShowCharOrBoardOrNot = -1;
            }
        }
    }
	
	private void InitWarehouseWarning()
	{
		CalcCharOrBoardCanBuy();
		
		//isn't show warehouse bubble if shouldShowCharOrBoardOrNot == 0
        warehouseButton.transform.GetChild(0).gameObject.active = shouldShowCharOrBoardOrNot == 0 ? false : true;
	}
	
	/// <summary>
	/// Shows the bubble when the state was 0 or has changed, or when the same kind stays but its
	/// index moved; otherwise the bubble stays hidden after a coin purchase.
	/// </summary>
	public void InitWarehouseWarningAfterBuyCoin()
	{
		// Saves the state and the index it pointed at before recalculating, so the new result can
		// be compared.
		int oldShouldShowCharOrBoardOrNot = shouldShowCharOrBoardOrNot;
		int oldMostExpensiveIdx = -1;
		if(oldShouldShowCharOrBoardOrNot > 0) 
		{
			oldMostExpensiveIdx = mostExpensiveCharIdx;
		}
		else if(oldShouldShowCharOrBoardOrNot < 0)
		{
			oldMostExpensiveIdx = mostExpensiveBoardIdx;
		}
		
		CalcCharOrBoardCanBuy();
		
		warehouseButton.transform.GetChild(0).gameObject.active = false;
		if(oldShouldShowCharOrBoardOrNot == 0 || oldShouldShowCharOrBoardOrNot != shouldShowCharOrBoardOrNot)
		{
	        warehouseButton.transform.GetChild(0).gameObject.active = shouldShowCharOrBoardOrNot == 0 ? false : true;
		}
		else if(oldShouldShowCharOrBoardOrNot == 1 && oldMostExpensiveIdx != mostExpensiveCharIdx)
		{
			warehouseButton.transform.GetChild(0).gameObject.active = true;
		}
		else if(oldShouldShowCharOrBoardOrNot == -1 && oldMostExpensiveIdx != mostExpensiveBoardIdx)
		{
			warehouseButton.transform.GetChild(0).gameObject.active = true;
		}
	}
	
	void Start()
	{
		// During the tutorial a GuideManager is loaded from Resources unless one exists; if one
		// exists, Start returns before the warehouse bubble and feature view are set up.
		if( !(GameData.Instance.settingData.isTutorialOver) )
		{
	        if (FindObjectOfType(typeof(GuideManager)))
	        {
	            return;
	        }
	        GameObject o = Instantiate(Resources.Load("Guide/GuideManager")) as GameObject;
	        if (o)
	        {
	            o.name = "GuideManager";
	        }
		}
		InitWarehouseWarning();
        // The shop opens at once only if the flag is set and the tutorial is over; the feature
        // view starts only when the flag is clear, and OnDisable hides it.
        if (SceneManager.ShowShopImmedietlyInSelecting && GameData.Instance.settingData.isTutorialOver)
        {
            popupManager.PopupWarehouse();
        }

        if (!SceneManager.ShowShopImmedietlyInSelecting)
        {
            StartCoroutine(ShowFeatureView());
        }
	}

    IEnumerator ShowFeatureView()
    {
        yield return new WaitForEndOfFrame();
        Platform.ShowFeatureView();
    }
	
	public void OnShowCharPanel()
	{
		selectChar.Show();
		selectRace.Hide();
        // The main camera is active only while the character panel is shown.
        mainCam.gameObject.active = true;
		isShowingChar = true;
	}

	public void OnShowCharPanel(bool isShowChar, int idx)
	{
		selectChar.Show(isShowChar, idx);
		selectRace.Hide();
        mainCam.gameObject.active = true;
		isShowingChar = true;
	}
	
	public void OnHideCharPanel()
	{
		selectChar.Hide();
		selectRace.Show();
        mainCam.gameObject.active = false;
		isShowingChar = false;
	}
	
	public void GoPlay()
	{
        AudioManager.Instance.PlayBtnSound();
        
        // On the lowest performance tier the first character and board are used and nothing is
        // saved; otherwise the panel selections are saved before being handed to the game scene.
        if (PerformManager.IsSuperWorstPerform())
        {
            CommonContainer.Scene.SelectedCharacter = GameData.Instance.playerData.characters[0];
            CommonContainer.Scene.SelectedBoard = GameData.Instance.playerData.boards[0];
        }
        else
        {
    		selectChar.SaveSelected();
    		selectRace.SaveSelected();
    		GameData.Instance.playerData.Save(PlayerData.prefsKey);
            CommonContainer.Scene.SelectedCharacter = selectChar.GetSelectingChar();
            CommonContainer.Scene.SelectedBoard = selectChar.GetSelectingBoard();
        }
		CommonContainer.Scene.SelectedLevel = selectRace.SelectingLevel;
		SceneManager.SwitchToGame();
	}

	//Guide manager call this method directly,
    //to let players to play game
	public void GoPlay(ConfigManager.LevelConfig.LevelInfo levelInfo)
	{
        // Unlike GoPlay(), this plays no sound, saves nothing and takes the level from the caller.
        if (PerformManager.IsSuperWorstPerform())
        {
            CommonContainer.Scene.SelectedCharacter = GameData.Instance.playerData.characters[0];
            CommonContainer.Scene.SelectedBoard = GameData.Instance.playerData.boards[0];
        }
        else
        {
            CommonContainer.Scene.SelectedCharacter = selectChar.GetSelectingChar();
            CommonContainer.Scene.SelectedBoard = selectChar.GetSelectingBoard();
        }
        CommonContainer.Scene.SelectedLevel = levelInfo;
        
		SceneManager.SwitchToGame();
	}
	
	private void GoBackIfCan()
	{
		// An open popup is closed first and consumes the back request.
		if(popupManager.CloseTopPopup())
		{
	        return;
		}

		Debug.LogWarning("GoBackIfCan");
        //Don't play sound if can't go back
        if(PerformManager.IsSuperWorstPerform())
		{
			SceneManager.Back();
			return;
		}
		
        // Leaves the scene only when the character panel allows hiding, saving its selection
        // first.
        if (selectChar.CanHide())
        {
	        selectChar.SaveSelected();
            SceneManager.Back();
        }
	}

    //for back button & back key
    public void GoBack()
    {
		Debug.LogWarning("GoBack");

        AudioManager.Instance.PlayBtnSound();
		
        GoBackIfCan();
    }

    void Update()
    {
		// The Escape key goes back without the button sound, and only once the tutorial is over.
		if(Input.GetKeyDown(KeyCode.Escape) && GameData.Instance.settingData.isTutorialOver)
		{
			GoBackIfCan();
    	}
	}

    /// <summary>
    /// 两个panel需要在GameScene用一样的UIRoot，故放在GamePlay上
    /// 不知道为什么放在warehouse里面会报错，于是就将warehouse的gameObject删掉了
    /// </summary>
    public void DestroyCharPanelAndButton()
    {
        // Removes the children named CharPanel and BottomPanel under uiRoot, skipping any that are
        // absent.
        if (uiRoot)
        {
            Transform panel = uiRoot.transform.Find("CharPanel");
            if (panel)
            {
                Destroy(panel.gameObject);
            }
            Transform bottomPanel = uiRoot.transform.Find("BottomPanel");
            if (bottomPanel)
            {
                Destroy(bottomPanel.gameObject);
            }
        }
    }
}
