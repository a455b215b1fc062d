/*
 * Drives a character-and-board selection screen: it builds one preview object per listed character
 * and board, shows one at a time, and lets the player step through them, buy them and raise
 * character attributes with coins. Awake loads both lists and wires the buttons. From then on,
 * isShowingChar decides whether the navigation, slider, label and buy handlers act on the
 * character list or the board list. Attribute values are shown as 0..1 slider fractions through
 * fixed min/max ranges. An upgrade session collects slider deltas in the changed* fields, and
 * OnUpgradeAttrOver turns them back into raw attribute units, adds them and saves the player data.
 */
using UnityEngine;

using Extension;
using PerformanceConst;

public class SelectCharacter : MonoBehaviour
{
	/// <summary>
	/// Preview objects packed in load order by LoadCharacters; each navigation and show method
	/// indexes them with currCharIdx, the same index used for chars.
	/// </summary>
	GameObject[] charObjs;
	GameObject[] boardObjs;

	/// <summary>
	/// Characters offered on this screen, which can be fewer than playerData.characters because of
	/// the offer filter in LoadCharacters, so indices here differ from indices in the saved list.
	/// </summary>
	public System.Collections.Generic.List<Character> chars;
	public System.Collections.Generic.List<Board> boards;

	int currCharIdx = 0;
	int currBoardIdx = 0;
	
	public UIPanel charPanel;
	public UIButton charLeftButton;
	public UIButton charRightButton;
	public UIButton boardLeftButton;
	public UIButton boardRightButton;	
	public UIButton buyCharButton;		
	public UILabel charPriceLabel;		
	public UIButton lockButton;
	public UIButton selectCharButton;
	public UIButton selectBoardButton;

	//show container, extra component will be attached to
	public UIWidget showAttrContainer;	
	
	public UILabel boardNameLabel;
	public UILabel charNameLabel;
	public UILabel charMottoLabel;

	private Camera mainCamera;

	public UISlider inAirGravAccSlider;
	public UISlider moveforwardSpeedSlider;
	public UISlider skillSpeedSlider;
	
	[SerializeField]
	UILabel inAirGravAccValueLabel;
	[SerializeField]
	UILabel moveforwardSpeedValueLabel;
	[SerializeField]
	UILabel skillSpeedValueLabel;
	
	public UISlider inAirGravAccLimitSlider;
	public UISlider moveforwardSpeedLimitSlider;
	public UISlider skillSpeedLimitSlider;
	
	/// <summary>
	/// Each min/max pair maps a raw attribute to a slider fraction: fraction = (value - min) / (max
	/// - min), so the full range is 8 for air gravity, 50 for forward speed and 540 for skill
	/// speed.
	/// </summary>
	private float inAirGravAccMinLimit = -10.0f;
	private float inAirGravAccMaxLimit = -2.0f;
	private float moveforwardSpeedMinLimit = 10.0f;
	private float moveforwardSpeedMaxLimit = 60.0f;
	private float skillingSpeedMinLimit = 180.0f;
	private float skillingSpeedMaxLimit = 720.0f;

	/// <summary>
	/// Coins charged per 0.01 slider step in UpgradeAttr; OnCancelUpgrade refunds at the same rate.
	/// </summary>
	int pricePerAttr = 500;
	/// <summary>
	/// Pending slider-fraction deltas of the current upgrade session, not raw attribute units; they
	/// are zeroed whenever the session is committed or cancelled.
	/// </summary>
	float changedInAirGravAcc;
	float changedMoveforwardSpeed;
	float changedSkillingSpeed;
	
	public UIButton moveforwardSpeedUpgrader;
	public UIButton inAirGravAccUpgrader;
	public UIButton skillSpeedUpgrader;
	
	public UIButton upgradeButton;

	public GameObject playerObj;

	public bool isUpgradingAttr = false;
		
	/// <summary>
	/// True while the character list is shown, false for boards; it picks which list the shared
	/// sliders, labels and buy button work on.
	/// </summary>
	bool isShowingChar = true;
	
	/// <summary>
	/// Camera rotations for the idle, character and board views; the character and board views
	/// share charCamPositon.
	/// </summary>
	Quaternion nothingCamRotaion = Quaternion.Euler(12.85f, 180, 0.14f);
	Quaternion charCamRotaion = Quaternion.Euler(12.85f, 0.01f, 0.14f);
	Quaternion boardCamRotaion = Quaternion.Euler(2.74f, 87.8f, 0.8f);
	
	Vector3 charCamPositon = new Vector3(1, 1.7f, -2.35f);

	public static string exceptionInfo = string.Empty;
	
	void Awake()
	{
		// Camera setup happens before the performance check, so the camera is placed even when
		// this component then removes itself.
		mainCamera = Camera.mainCamera;
		lockButton.gameObject.SetActiveRecursively (false);
		
		if (mainCamera)
		{
			mainCamera.transform.localRotation = nothingCamRotaion;
			mainCamera.transform.localPosition = charCamPositon;
		}
		
		// On the lowest performance tier the panel and this component are destroyed and Awake
		// returns before loading, so no preview objects are built and no handlers are registered.
		if (PerformManager.IsSuperWorstPerform())
		{
			SelectSceneContainer.Instance.DestroyCharPanelAndButton();
			Destroy(gameObject);
			return;
		}
		
		// Both lists are loaded before the handlers are registered, so a click never finds chars
		// or boards unset.
		LoadCharacters();
     	LoadBoards();
	
		EventDelegate.Add(charLeftButton.onClick, BackwardChangeCharacter);
		EventDelegate.Add(charRightButton.onClick, ForwardChangeCharacter);
		
		EventDelegate.Add(boardLeftButton.onClick, BackwardChangeBoard);
		EventDelegate.Add(boardRightButton.onClick, ForwardChangeBoard);
		
		EventDelegate.Add(upgradeButton.onClick, OnUpgradeAttr);
		
		EventDelegate.Add(moveforwardSpeedUpgrader.onClick, MoveforwardSpeedUpgrade);
		EventDelegate.Add(skillSpeedUpgrader.onClick, SkillSpeedUpgrade);
		EventDelegate.Add(inAirGravAccUpgrader.onClick, InAirGravAccUpgrade);
		
		
		// These buttons are checked before wiring because they may be left unassigned in the
		// scene.
		if (selectCharButton)
		{
			EventDelegate.Add(selectCharButton.onClick, SwitchToChar);
		}
		
		if (selectBoardButton)
		{
			EventDelegate.Add(selectBoardButton.onClick, SwitchToBoard);
		}		

		
		if (buyCharButton)
		{
			EventDelegate.Add(buyCharButton.onClick, BuyCharConfirm);			
		}

	}
	
	void OnCancelUpgrade()
	{
		AudioManager.Instance.PlayBtnSound();
		// Refunds each pending delta at pricePerAttr per 0.01 step: a delta of 0.03 gives
		// RoundToInt(3) * 500 = 1500 coins, matching three UpgradeAttr charges.
		CoinManager.Instance.AddCoin(Mathf.RoundToInt(changedMoveforwardSpeed * 100) * pricePerAttr, false);
		CoinManager.Instance.AddCoin(Mathf.RoundToInt(changedSkillingSpeed * 100) * pricePerAttr, false);
		CoinManager.Instance.AddCoin(Mathf.RoundToInt(changedInAirGravAcc * 100) * pricePerAttr, false);
		
		// Taking the pending delta off each slider restores the value it had before the session
		// began.
		moveforwardSpeedSlider.value -= changedMoveforwardSpeed;
		changedMoveforwardSpeed = 0;
		
		skillSpeedSlider.value -= changedSkillingSpeed;
		changedSkillingSpeed = 0;
		
		inAirGravAccSlider.value -= changedInAirGravAcc;
		changedInAirGravAcc = 0;
		
		RefreshAttrLabels();
		
		isUpgradingAttr = false;
		charLeftButton.gameObject.SetActiveRecursively(true);
		charRightButton.gameObject.SetActiveRecursively(true);
		upgradeButton.gameObject.SetActiveRecursively(true);

		charNameLabel.gameObject.SetActiveRecursively(true);
				
		moveforwardSpeedUpgrader.gameObject.SetActiveRecursively(false);
		inAirGravAccUpgrader.gameObject.SetActiveRecursively(false);
		skillSpeedUpgrader.gameObject.SetActiveRecursively(false);
		
	}
	
	/// <summary>
	/// Raises one attribute by a single 0.01 step. It only acts while the limit slider is above the
	/// current slider by more than 0.00001, which allows for float rounding at the cap. If coins
	/// are short, it opens the shop and changes nothing. Otherwise it moves the slider, records the
	/// step in changedAttr, deducts the price and refreshes the labels.
	/// </summary>
	void UpgradeAttr(UISlider attrSlider, UISlider attrLimitSlider, ref float changedAttr, int pricePerAttr)
	{
		if(attrLimitSlider.value - attrSlider.value > 0.00001f)
		{
			if (CoinManager.Instance.Coin < pricePerAttr)
            {
                SelectSceneContainer.Instance.popupManager.PopupShop();
                return;
            }
 
			attrSlider.value += 0.01f;
			changedAttr += 0.01f;
			CoinManager.Instance.AddCoin(-pricePerAttr, false);
			RefreshAttrLabels();
		}
	}
	
	/// <summary>
	/// These three handlers pair each stat's slider with its limit slider and pending-delta field
	/// before calling UpgradeAttr.
	/// </summary>
	void MoveforwardSpeedUpgrade()
	{
		AudioManager.Instance.PlayBtnSound();
		UpgradeAttr(moveforwardSpeedSlider, moveforwardSpeedLimitSlider, ref changedMoveforwardSpeed, pricePerAttr);
	}
	
	void SkillSpeedUpgrade()
	{
		AudioManager.Instance.PlayBtnSound();
		UpgradeAttr(skillSpeedSlider, skillSpeedLimitSlider, ref changedSkillingSpeed, pricePerAttr);
	}
	
	void InAirGravAccUpgrade()
	{
		AudioManager.Instance.PlayBtnSound();
		UpgradeAttr(inAirGravAccSlider, inAirGravAccLimitSlider, ref changedInAirGravAcc, pricePerAttr);
	}
	
	/// <summary>
	/// Commits the session by scaling each fraction delta by its range: a forward-speed delta of
	/// 0.02 adds 0.02 * 50 = 1.0 to maxForwardSpeed, and an air-gravity delta of 0.01 adds 0.08,
	/// moving inAirGravAcc toward -2. The player data is then saved and the upgrade controls are
	/// hidden.
	/// </summary>
	void OnUpgradeAttrOver()
	{		
		// The change is written to chars[currCharIdx], the same object held by
		// playerData.characters, which is the data that Save persists.
		chars[currCharIdx].AjustedAttr.maxForwardSpeed += changedMoveforwardSpeed * (moveforwardSpeedMaxLimit - moveforwardSpeedMinLimit);
		chars[currCharIdx].AjustedAttr.inAirGravAcc += changedInAirGravAcc * (inAirGravAccMaxLimit - inAirGravAccMinLimit);
		chars[currCharIdx].AjustedAttr.skillingSpeed += changedSkillingSpeed * (skillingSpeedMaxLimit - skillingSpeedMinLimit);
		GameData.Instance.playerData.Save(PlayerData.prefsKey);
		
		changedMoveforwardSpeed = 0;
		changedSkillingSpeed = 0;
		changedInAirGravAcc = 0;
		isUpgradingAttr = false;
		charLeftButton.gameObject.SetActiveRecursively(true);
		charRightButton.gameObject.SetActiveRecursively(true);
		upgradeButton.transform.Find("Label").GetComponent<UILabel>().text = "Upgrade";
		
		charNameLabel.gameObject.SetActiveRecursively(true);

		moveforwardSpeedUpgrader.gameObject.SetActiveRecursively(false);
		inAirGravAccUpgrader.gameObject.SetActiveRecursively(false);
		skillSpeedUpgrader.gameObject.SetActiveRecursively(false);
		
		Platform.FlurryLog_UpgradePlayer(currCharIdx);
	}
	
	/// <summary>
	/// The upgrade button toggles the session: the first press hides character navigation and shows
	/// the per-stat upgraders, and the second press commits through OnUpgradeAttrOver.
	/// </summary>
	void OnUpgradeAttr()
	{
		AudioManager.Instance.PlayBtnSound();
		if(isUpgradingAttr)
		{
			OnUpgradeAttrOver();
		}
		else //开始升级
		{			
			isUpgradingAttr = true;
			// Navigation is hidden during a session so the pending deltas cannot be applied to a
			// different character.
			charLeftButton.gameObject.SetActiveRecursively(false);
			charRightButton.gameObject.SetActiveRecursively(false);
			upgradeButton.transform.Find("Label").GetComponent<UILabel>().text = "Finish";
						
			charNameLabel.gameObject.SetActiveRecursively(false);
			
			moveforwardSpeedUpgrader.gameObject.SetActiveRecursively(true);
			inAirGravAccUpgrader.gameObject.SetActiveRecursively(true);
			skillSpeedUpgrader.gameObject.SetActiveRecursively(true);
			
		}
		
	}
	
	
	/// <summary>
	/// Builds chars from the saved characters, then creates a hidden preview object for each one.
	/// The character selected in the save becomes currCharIdx.
	/// </summary>
	void LoadCharacters()
	{
        this.chars = new System.Collections.Generic.List<Character>();
        for (int i = 0; i < GameData.Instance.playerData.characters.Count; i++)
		{
			// An unowned character with this exact name is left out while limitedTimeOfferEndTime
			// is still in the future; once that time has passed, it is listed like the others.
			if (!GameData.Instance.playerData.characters[i].OwnedByPlayer 
				&& GameData.Instance.playerData.characters[i].Name == "Yuki")
			{
				if ((GameData.Instance.settingData.limitedTimeOfferEndTime - System.DateTime.Now).TotalSeconds > 0)
				{
					Debug.LogWarning(GameData.Instance.playerData.characters[i].Name);
					continue;
				}
			}
			
			chars.Add(GameData.Instance.playerData.characters[i]);
		}
		
		charObjs = new GameObject[chars.Count];
        int usePos = 0;
        for (int i = 0; i < chars.Count; ++i)
		{
			GameObject go = chars[i].ConstructGameObject();
			if (go)
			{
                go.transform.parent = playerObj.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.Euler(0, 180.0f, 0);
				
                go.animation.wrapMode = WrapMode.Once;
				// The default clip is set by name from the clip table, so each character model is
				// expected to contain that animation.
				go.animation.clip = go.animation["xuanren-zhangwang"].clip;
				
                // usePos moves forward only when an object was actually built, so the array is
                // filled in order.
                charObjs[usePos] = go;
                go.SetActiveRecursively(false);
                
				usePos++;
				
				// The match is by Name, because the saved index points into the full character
				// list while i points into the filtered chars list.
				if (GameData.Instance.playerData.characters[GameData.Instance.playerData.selectedCharIdx].Name == this.chars[i].Name)
				{
					currCharIdx = i;
				}				
			}
		}
		
		if (mainCamera)
		{
			mainCamera.transform.localRotation = nothingCamRotaion;
		}
		
	}
	

	/// <summary>
	/// Builds the board list the same way as LoadCharacters, with its own name-based offer filter.
	/// Board previews sit at a fixed offset beside the character and loop their animation.
	/// </summary>
	void LoadBoards()
	{	
		boards = new System.Collections.Generic.List<Board>();
        for (int i = 0; i < GameData.Instance.playerData.boards.Count; i++)
		{
			if (!GameData.Instance.playerData.boards[i].OwnedByPlayer 
				&& GameData.Instance.playerData.boards[i].Name == "Rainbow")
			{
				if ((GameData.Instance.settingData.limitedTimeOfferEndTime - System.DateTime.Now).TotalSeconds > 0)
				{
					Debug.LogWarning(GameData.Instance.playerData.boards[i].Name);
					continue;
				}
			}
			
			boards.Add(GameData.Instance.playerData.boards[i]);
		}
		
		boardObjs = new GameObject[boards.Count];
        int usePos = 0;
        for (int i = 0; i < boards.Count; ++i)
		{
			GameObject go = boards[i].ConstructGameObject();
			if (go)
			{
                go.transform.parent = playerObj.transform;
                go.transform.localPosition = new Vector3(3.7f, 1.4f, -1.0f);
                go.transform.localRotation = Quaternion.Euler(0, 180.0f, 0);
				
                go.animation.wrapMode = WrapMode.Loop;
				
                boardObjs[usePos] = go;
                go.SetActiveRecursively(false);
                
				usePos++;
				
				// The match is by Name for the same reason as in LoadCharacters: the saved index
				// refers to the unfiltered board list.
				if (GameData.Instance.playerData.boards[GameData.Instance.playerData.selectedBoardIdx].Name == this.boards[i].Name)
				{
					currBoardIdx = i;
				}					
			}
		}
	}
	
	
	/// <summary>
	/// Reads the saved selection from player data, not what is currently previewed;
	/// GetSelectingCharObj returns the preview instead.
	/// </summary>
	public Character GetSelectingChar()
	{
		return GameData.Instance.playerData.characters[GameData.Instance.playerData.selectedCharIdx];
	}
	
	public GameObject GetSelectingCharObj()
	{
		return charObjs[currCharIdx];
	}
	
	public Board GetSelectingBoard()
	{
		return GameData.Instance.playerData.boards[GameData.Instance.playerData.selectedBoardIdx];
	}
	
	/// <summary>
	/// Shows each arrow only when there is an item in that direction: with 3 characters at index 2,
	/// only the left arrow is active.
	/// </summary>
	void RefreshLeftOrRightBtn()
	{
		if (isShowingChar)
		{
			charLeftButton.gameObject.active = currCharIdx > 0;
			charRightButton.gameObject.active = currCharIdx < chars.Count - 1;	
		}
		else
		{
			boardLeftButton.gameObject.active = currBoardIdx > 0;
			boardRightButton.gameObject.active = currBoardIdx < boards.Count - 1;					
		}
	}
	
	/// <summary>
	/// Ignores an index outside chars. Otherwise it hides every preview, then shows the chosen one
	/// with its attached board child hidden and its pose reset. It also starts an animation and
	/// switches between the buy/lock controls and the upgrade button, depending on ownership.
	/// </summary>
	void ShowChar(int idx)
	{
		if (idx >= 0 && idx < chars.Count)
		{
			for (int i = 0; i < charObjs.Length; i++)
			{
				charObjs[i].SetActiveRecursively(false);
			}
			charObjs[idx].SetActiveRecursively(true);
			charObjs[idx].transform.Find(CommonContainer.Constants.BoardPath).gameObject.active = false;
			charObjs[idx].transform.localPosition = Vector3.zero;
			charObjs[idx].transform.localRotation = Quaternion.Euler(0, 180.0f, 0);
			PlayAnim();
						
			if (chars[idx].OwnedByPlayer) //已经被用户佣有状态
			{
				lockButton.gameObject.SetActiveRecursively(false);
				buyCharButton.gameObject.SetActiveRecursively(false);
				upgradeButton.gameObject.SetActiveRecursively(true);
			}
			else //没有被用户拥有的状态，显示购买
			{
				lockButton.gameObject.SetActiveRecursively(true);
				buyCharButton.gameObject.SetActiveRecursively(true);
				charPriceLabel.text = chars[idx].Price.ToString();
				upgradeButton.gameObject.SetActiveRecursively(false);
			}
			
			RefreshAttrSliders();
			RefreshLeftOrRightBtn();
			
			
		}
	}
	
	/// <summary>
	/// Only acts in character mode, because the board arrows and character arrows share the same
	/// handlers pattern but each pair must drive only its own list.
	/// </summary>
	void BackwardChangeCharacter()
	{
		if(!isShowingChar)
		{
			return;
		}
		AudioManager.Instance.PlayBtnSound();
		if (currCharIdx > 0)
		{
			charObjs[currCharIdx].SetActiveRecursively(false);
			currCharIdx--;
			ShowChar(currCharIdx);
		}
	}
	
	void ForwardChangeCharacter()
	{
		if(!isShowingChar)
		{
			return;
		}
		AudioManager.Instance.PlayBtnSound();
		// charObjs has the same length as chars, so this is the same upper bound that
		// RefreshLeftOrRightBtn uses.
		if (currCharIdx < charObjs.Length - 1)
		{
			charObjs[currCharIdx].SetActiveRecursively(false);
			currCharIdx++;
			ShowChar(currCharIdx);
		}		
	}
	
	/// <summary>
	/// Board version of ShowChar. The upgrade button is always hidden here because only characters
	/// can be upgraded.
	/// </summary>
	void ShowBoard(int idx)
	{
		if (idx >= 0 && idx < boards.Count)
		{
			for (int i = 0; i < boardObjs.Length; i++)
			{
				boardObjs[i].SetActiveRecursively(false);
			}
			boardObjs[idx].SetActiveRecursively(true);
			boardObjs[idx].animation.Play("board-show");
			
			if (boards[idx].OwnedByPlayer)
			{
				lockButton.gameObject.SetActiveRecursively(false);
				buyCharButton.gameObject.SetActiveRecursively(false);
			}
			else
			{
				lockButton.gameObject.SetActiveRecursively(true);
				buyCharButton.gameObject.SetActiveRecursively(true);
				charPriceLabel.text = boards[idx].Price.ToString();
			}
			
			upgradeButton.gameObject.SetActiveRecursively(false);
			
			RefreshAttrSliders();
			RefreshLeftOrRightBtn();	
			
		}		
	}
	
	void BackwardChangeBoard()
	{
		if (isShowingChar)
		{
			return;
		}
		AudioManager.Instance.PlayBtnSound();
		if (currBoardIdx > 0)
		{
			boardObjs[currBoardIdx].SetActiveRecursively(false);
			currBoardIdx--;
			ShowBoard(currBoardIdx);
		}		
	}
	
	void ForwardChangeBoard()
	{
		if (isShowingChar)
		{
			return;
		}
		AudioManager.Instance.PlayBtnSound();
		if (currBoardIdx < boardObjs.Length - 1)
		{
			boardObjs[currBoardIdx].SetActiveRecursively(false);
			currBoardIdx++;
			ShowBoard(currBoardIdx);
		}		
	}
	
	/// <summary>
	/// Normalises a raw value into its range, for example a maxForwardSpeed of 35 gives (35 - 10) /
	/// 50 = 0.5, and an inAirGravAcc of -6 gives (-6 + 10) / 8 = 0.5.
	/// </summary>
	float CalcSliderValue(float attrValue, float attrMinLimit, float attrMaxLimit)
	{
		return (attrValue - attrMinLimit)/(attrMaxLimit - attrMinLimit);
	}
	
	/// <summary>
	/// In character mode it fills both the current sliders and the cap sliders. In board mode,
	/// board attributes are bonuses measured from zero, so a skillingSpeed of 54 maps to 54 / 540 =
	/// 0.1, and the cap sliders are left untouched.
	/// </summary>
	void RefreshAttrSliders()
	{
		if (isShowingChar)
		{
			Character currChar = chars[currCharIdx];
			inAirGravAccSlider.value = CalcSliderValue((float)currChar.AjustedAttr.inAirGravAcc, inAirGravAccMinLimit, inAirGravAccMaxLimit);
			moveforwardSpeedSlider.value = CalcSliderValue((float)currChar.AjustedAttr.maxForwardSpeed, moveforwardSpeedMinLimit, moveforwardSpeedMaxLimit);
			skillSpeedSlider.value = CalcSliderValue((float)currChar.AjustedAttr.skillingSpeed, skillingSpeedMinLimit, skillingSpeedMaxLimit);
			
			inAirGravAccLimitSlider.value = CalcSliderValue((float)currChar.UpperLimitAttr.inAirGravAcc, inAirGravAccMinLimit, inAirGravAccMaxLimit);
			moveforwardSpeedLimitSlider.value = CalcSliderValue((float)currChar.UpperLimitAttr.maxForwardSpeed, moveforwardSpeedMinLimit, moveforwardSpeedMaxLimit);
			skillSpeedLimitSlider.value = CalcSliderValue((float)currChar.UpperLimitAttr.skillingSpeed, skillingSpeedMinLimit, skillingSpeedMaxLimit);
			
		}
		else
		{
			Board currBoard = boards[currBoardIdx];
			inAirGravAccSlider.value = CalcSliderValue((float)currBoard.attrs.inAirGravAcc, 0.0f, inAirGravAccMaxLimit - inAirGravAccMinLimit);
			moveforwardSpeedSlider.value = CalcSliderValue((float)currBoard.attrs.maxForwardSpeed, 0.0f, moveforwardSpeedMaxLimit - moveforwardSpeedMinLimit);
			skillSpeedSlider.value = CalcSliderValue((float)currBoard.attrs.skillingSpeed, 0.0f, skillingSpeedMaxLimit - skillingSpeedMinLimit);
		}
		
		RefreshAttrLabels();
		
	}
	
	/// <summary>
	/// Each stat label shows its slider fraction times 100, rounded, so 0.5 displays as 50. Name
	/// and motto are only rewritten outside an upgrade session, because the session hides the name
	/// label and this would show it again.
	/// </summary>
	void RefreshAttrLabels()
	{
		if (isShowingChar)
		{
			moveforwardSpeedValueLabel.text = Mathf.RoundToInt(moveforwardSpeedSlider.value * 100).ToString();
			skillSpeedValueLabel.text = Mathf.RoundToInt(skillSpeedSlider.value * 100).ToString();
			inAirGravAccValueLabel.text = Mathf.RoundToInt(inAirGravAccSlider.value * 100).ToString();
			
			if(!isUpgradingAttr)
			{
				charNameLabel.text = chars[currCharIdx].Name;
				charNameLabel.gameObject.SetActiveRecursively(true);
				boardNameLabel.gameObject.SetActiveRecursively(false);
	
				// The motto comes from the config table using the character's Id, not its position
				// in chars.
				charMottoLabel.text = ConfigManager.charactersConfig.mottos[chars[currCharIdx].Id];
				charMottoLabel.enabled = true;
			}

		}
		else
		{
			moveforwardSpeedValueLabel.text = Mathf.RoundToInt(moveforwardSpeedSlider.value * 100).ToString();
			skillSpeedValueLabel.text = Mathf.RoundToInt(skillSpeedSlider.value * 100).ToString();
			inAirGravAccValueLabel.text = Mathf.RoundToInt(inAirGravAccSlider.value * 100).ToString();
			
			if(!isUpgradingAttr)
			{
				boardNameLabel.text = boards[currBoardIdx].Name;
				charNameLabel.gameObject.SetActiveRecursively(false);
				boardNameLabel.gameObject.SetActiveRecursively(true);
				
				charMottoLabel.enabled = false;
			}

		}
	}

	/// <summary>
	/// Replaces the entry at the current index in chars only, then redraws the sliders from it.
	/// </summary>
	public void UpdateCurrChar(Character newChar)
	{
		chars[currCharIdx] = newChar;		
		RefreshAttrSliders();
	}
	
	void ConfirmUpgradesWarning()
	{
        SelectSceneContainer.Instance.popupManager.PopupMsgBox(new UINotificaionArgs()
        {
            NMessageType = NMessageType.AskForOk,
            Title = "Warning",
            Information = "Confirm or cancel your upgrades before continuing."
		});
	}
	
	/// <summary>
	/// Commits any pending upgrade before leaving character mode, because the board view shares the
	/// sliders and has no upgraders. The cap sliders are hidden since boards have no upper limits.
	/// </summary>
	void SwitchToBoard()
	{
		AudioManager.Instance.PlayBtnSound();
		if (isShowingChar)
		{
			// This runs even with no pending changes, in which case it adds zero deltas but still
			// saves and reports.
			OnUpgradeAttrOver();
			
			isShowingChar = false;

			if (mainCamera)
			{
				mainCamera.transform.localRotation = boardCamRotaion;
			}
			
			selectBoardButton.GetComponent<ChangeBtnState>().OnBtnSelected();
			selectCharButton.GetComponent<ChangeBtnState>().OnBtnUnselected();
			
			upgradeButton.gameObject.SetActiveRecursively(false);
			
			if (boards[currBoardIdx].OwnedByPlayer)
			{
				lockButton.gameObject.SetActiveRecursively(false);
			}
			else
			{
				lockButton.gameObject.SetActiveRecursively(true);
			}
			
			
			ShowBoard(currBoardIdx);
			
			inAirGravAccLimitSlider.gameObject.SetActiveRecursively(false);
			moveforwardSpeedLimitSlider.gameObject.SetActiveRecursively(false);
			skillSpeedLimitSlider.gameObject.SetActiveRecursively(false);

			RefreshAttrSliders();	
			RefreshLeftOrRightBtn();
		}
		
	}
	
	/// <summary>
	/// Reverses SwitchToBoard: it restores the character camera, the upgrade button and the cap
	/// sliders, then redraws for the current character.
	/// </summary>
	void SwitchToChar()
	{
		AudioManager.Instance.PlayBtnSound();
		if (!isShowingChar)
		{
			isShowingChar = true;
			
			if (mainCamera)
			{
				mainCamera.transform.localRotation = charCamRotaion;
			}
			
			selectCharButton.GetComponent<ChangeBtnState>().OnBtnSelected();
			selectBoardButton.GetComponent<ChangeBtnState>().OnBtnUnselected();
			
			upgradeButton.gameObject.SetActiveRecursively(true);
			
			if (chars[currCharIdx].OwnedByPlayer)
			{
				lockButton.gameObject.SetActiveRecursively(false);
			}
			else
			{
				lockButton.gameObject.SetActiveRecursively(true);
			}
			
			
			ShowChar(currCharIdx);
			
			inAirGravAccLimitSlider.gameObject.SetActiveRecursively(true);
			moveforwardSpeedLimitSlider.gameObject.SetActiveRecursively(true);
			skillSpeedLimitSlider.gameObject.SetActiveRecursively(true);

			RefreshAttrSliders();	
			RefreshLeftOrRightBtn();
		}
		
		
	}
	
	/// <summary>
	/// One buy button serves both modes, so isShowingChar decides what is bought.
	/// </summary>
	void BuyCharConfirm()
	{
		AudioManager.Instance.PlayBtnSound();
		if (isShowingChar)
		{
			DoBuyChar();
		}
		else
		{
			DoBuyBoard();
		}
	}
	
	/// <summary>
	/// Checks the price against the coin balance and opens the shop if it is short. Otherwise it
	/// deducts the price, marks the character owned and saves. ShowChar then redraws, which hides
	/// the lock and buy controls and shows the upgrade button.
	/// </summary>
	void DoBuyChar()
	{
		if (CoinManager.Instance.Coin < chars[currCharIdx].Price)
        {
            SelectSceneContainer.Instance.popupManager.PopupShop();
            return;
        }

		CoinManager.Instance.AddCoin(-chars[currCharIdx].Price, true);
		chars[currCharIdx].OwnedByPlayer = true;
		GameData.Instance.playerData.Save(PlayerData.prefsKey);
		ShowChar(currCharIdx);
		Platform.FlurryLog_BuyPlayer(chars[currCharIdx].Id);
	}
	
	/// <summary>
	/// Board counterpart of DoBuyChar, with the same coin check, deduction, save and redraw.
	/// </summary>
	void DoBuyBoard()
	{
		if (CoinManager.Instance.Coin < boards[currBoardIdx].Price)
        {
            SelectSceneContainer.Instance.popupManager.PopupShop();
            return;
        }

		CoinManager.Instance.AddCoin(-boards[currBoardIdx].Price, true);
		boards[currBoardIdx].OwnedByPlayer = true;
		GameData.Instance.playerData.Save(PlayerData.prefsKey);
		ShowBoard(currBoardIdx);
		Platform.FlurryLog_BuyBoard(boards[currBoardIdx].Id);
	}
	
	string[] animNames = new string[]{"xuanren-zhangwang",
		"xuanren-tiaoxing",
		"xuanren-daiji",
		"xuanren-dazhaohu",
		"xuanren-shenlanyao"};
	
	/// <summary>
	/// Starts at -1 so the first pick can be any animation.
	/// </summary>
	int prevAnimIdx = -1;
	
	/// <summary>
	/// Picks a random animation different from the previous one by drawing again on a repeat. With
	/// five names the loop ends quickly, though it would never end if the table held a single name.
	/// The chosen state is set to loop after the cross-fade starts.
	/// </summary>
	void PlayAnim()
	{
		int randIdx = Random.Range(0, animNames.Length);
		while (randIdx == prevAnimIdx)
		{
			randIdx = Random.Range(0, animNames.Length);
		}
		
		charObjs[currCharIdx].animation.CrossFade(animNames[randIdx]);
		charObjs[currCharIdx].animation[animNames[randIdx]].wrapMode = WrapMode.Loop;
		prevAnimIdx = randIdx;
		
	}

	/// <summary>
	/// Stores the Id of the previewed character and board only when each is owned, so browsing an
	/// unowned item keeps the earlier selection. Any open upgrade session is committed at the same
	/// time.
	/// </summary>
	internal void SaveSelected()
	{
		if(chars[currCharIdx].OwnedByPlayer)
		{
			GameData.Instance.playerData.selectedCharIdx = chars[currCharIdx].Id;
		}
		
		if(boards[currBoardIdx].OwnedByPlayer)
		{
			GameData.Instance.playerData.selectedBoardIdx = boards[currBoardIdx].Id;
		}
		
		if(isUpgradingAttr)
		{
			OnUpgradeAttrOver();	
		}
	}
	
	/// <summary>
	/// Resets the screen to character mode on the current character with the upgraders hidden; any
	/// previous mode is ignored.
	/// </summary>
	internal void Show()
	{
		isShowingChar = true;
		selectCharButton.GetComponent<ChangeBtnState>().OnBtnSelected();
		selectBoardButton.GetComponent<ChangeBtnState>().OnBtnUnselected();
		
		ShowChar(currCharIdx);
		
		if (mainCamera)
		{
			mainCamera.transform.localRotation = charCamRotaion;
		}
		
		moveforwardSpeedUpgrader.gameObject.SetActiveRecursively(false);
		inAirGravAccUpgrader.gameObject.SetActiveRecursively(false);
		skillSpeedUpgrader.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Jumps straight to a given item. idx is stored as the current index before the show call, and
	/// ShowChar and ShowBoard ignore an index outside their list.
	/// </summary>
	internal void Show(bool isShowChar, int idx)
	{
		if (isShowChar)
		{
			isShowingChar = true;
			selectCharButton.GetComponent<ChangeBtnState>().OnBtnSelected();
			selectBoardButton.GetComponent<ChangeBtnState>().OnBtnUnselected();
			
			currCharIdx = idx;
			ShowChar(idx);
			
			if (mainCamera)
			{
				mainCamera.transform.localRotation = charCamRotaion;
			}
			
			moveforwardSpeedUpgrader.gameObject.SetActiveRecursively(false);
			inAirGravAccUpgrader.gameObject.SetActiveRecursively(false);
			skillSpeedUpgrader.gameObject.SetActiveRecursively(false);		
			
		}
		else
		{
			isShowingChar = false;
			selectCharButton.GetComponent<ChangeBtnState>().OnBtnUnselected();
			selectBoardButton.GetComponent<ChangeBtnState>().OnBtnSelected();
			
			currBoardIdx = idx;
			ShowBoard(idx);
			
			if (mainCamera)
			{
				mainCamera.transform.localRotation = boardCamRotaion;
			}
			
			moveforwardSpeedUpgrader.gameObject.SetActiveRecursively(false);
			inAirGravAccUpgrader.gameObject.SetActiveRecursively(false);
			skillSpeedUpgrader.gameObject.SetActiveRecursively(false);	
		}
	}
	
	/// <summary>
	/// Always true, so this screen never blocks being hidden.
	/// </summary>
	internal bool CanHide()
	{
		return true;
	}
		
	/// <summary>
	/// Hiding commits any open upgrade session, so pending coin spending is not left half-applied,
	/// and turns the camera back to the idle view.
	/// </summary>
	internal void Hide()
	{
		buyCharButton.gameObject.SetActiveRecursively(false);		
		if(isUpgradingAttr)
		{
			OnUpgradeAttrOver();			
		}
		
		if (mainCamera)
		{
			mainCamera.transform.localRotation = nothingCamRotaion;
		}
	}
		

}
