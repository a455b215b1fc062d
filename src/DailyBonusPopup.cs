/*
 * Seven-day login bonus. Days are counted from server time in 86400-second steps. RefreshBtns
 * compares the current day with the last claim and sets playerData.dailyBonusProgress: the
 * progress is kept on the same day, wraps on the next day and is reset after any other gap. It
 * then marks the buttons received or claimable. Each day button asks GetBonus first, which re-runs
 * RefreshBtns and accepts only the next day in sequence once a day has passed. It then stores the
 * claim time, saves and refreshes the main menu's bonus button.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusPopup : PopupBase {

	[SerializeField]
	private  UIButton day1Button;
	[SerializeField]
	private  UIButton day2Button;
	[SerializeField]
	private  UIButton day3Button;
	[SerializeField]
	private  UIButton day4Button;
	[SerializeField]
	private  UIButton day5Button;
	[SerializeField]
	private  UIButton day6Button;
	[SerializeField]
	private  UIButton day7Button;

	/// <summary>
	/// Day buttons in order, so index i is day i+1. The list is rebuilt on each Show.
	/// </summary>
	private List<UIButton> btns;

	void OnEnable()
	{
		EventDelegate.Add(day1Button.onClick, Day1);
		EventDelegate.Add(day2Button.onClick, Day2);
		EventDelegate.Add(day3Button.onClick, Day3);
		EventDelegate.Add(day4Button.onClick, Day4);
		EventDelegate.Add(day5Button.onClick, Day5);
		EventDelegate.Add(day6Button.onClick, Day6);
		EventDelegate.Add(day7Button.onClick, Day7);
	}

	void OnDisable()
	{
		EventDelegate.Remove(day1Button.onClick, Day1);
		EventDelegate.Remove(day2Button.onClick, Day2);
		EventDelegate.Remove(day3Button.onClick, Day3);
		EventDelegate.Remove(day4Button.onClick, Day4);
		EventDelegate.Remove(day5Button.onClick, Day5);
		EventDelegate.Remove(day6Button.onClick, Day6);
		EventDelegate.Remove(day7Button.onClick, Day7);
	}

	public override void Show()
	{
		base.Show();
		InitBtn();
	}

	private void InitBtn()
	{
		btns = new List<UIButton>();
		btns.Add(day1Button);
		btns.Add(day2Button);
		btns.Add(day3Button);
		btns.Add(day4Button);
		btns.Add(day5Button);
		btns.Add(day6Button);
		btns.Add(day7Button);

		RefreshBtns();
	}

	private void RefreshBtns()
	{
		int i = 0;
		// 这个字段用于得到已领取到了第几天的奖励，下一次可以领取第几天奖励
		int getDay = 0;

		long dayDiff = DayDiff();
		switch (dayDiff)
		{
			// DayDiff returns -1 when server time is not available, and nothing is claimable then.
			case -1:
				getDay = 0;
				Platform.ToastServerNonAvailable();
				break;
			case 0:
				getDay = GameData.Instance.playerData.dailyBonusProgress;
				break;
			case 1:
				// On the next day, the progress is kept modulo 7, so after all 7 days are claimed
				// the cycle restarts at day 1.
				getDay = GameData.Instance.playerData.dailyBonusProgress = GameData.Instance.playerData.dailyBonusProgress % 7;
				GameData.Instance.playerData.Save(PlayerData.prefsKey);
				break;
			default:
				// Any other gap, such as two days, resets the streak to 0 without saving here.
				GameData.Instance.playerData.dailyBonusProgress = 0;
				getDay = 0;
				break;
		}

		for(i = 0; i < btns.Count; i++)
		{
			// Buttons below getDay show as received. With getDay 3, days 1–3 show received and
			// days 4–7 show claimable.
			btns[i].transform.Find("Sprite/Received").gameObject.active = (i <= getDay - 1);
			btns[i].transform.Find("Sprite/Claim").gameObject.active = (i > getDay - 1);
			btns[i].transform.Find("sptFlow").gameObject.active = false;
		}
		// The next claimable day is highlighted only after at least a day has passed; getDay is at
		// most 6 there, so the index is in range.
		if (dayDiff > 0)
			btns[getDay].transform.Find("sptFlow").gameObject.active = true;
	}

	private void PressBtn(UIButton btn, int coin)
	{
		CoinManager.Instance.AddCoin(coin, true);
		btn.transform.Find("Sprite/Received").gameObject.active = true;
		btn.transform.Find("Sprite/Claim").gameObject.active = false;
		btn.transform.Find("sptFlow").gameObject.active = false;
	}
	
	/// <summary>
	/// Each day's reward is granted only after GetBonus approves the click.
	/// </summary>
	void Day1()
	{
		if (GetBonus(1))
		{
			PressBtn(day1Button, 800);
		}
	}

	void Day2()
	{
		if (GetBonus(2))
		{
			PressBtn(day2Button, 1000);
		}
	}

	void Day3()
	{
		if (GetBonus(3))
		{
			PressBtn(day3Button, 1200);
		}
	}

	void Day4()
	{
		if (GetBonus(4))
		{
			PressBtn(day4Button, 1400);
		}
	}

	void Day5()
	{
		if (GetBonus(5))
		{
			PressBtn(day5Button, 1600);
		}
	}

	void Day6()
	{
		if (GetBonus(6))
		{
			PressBtn(day6Button, 2000);
		}
	}

	void Day7()
	{
		if (GetBonus(7))
		{
			// The day-7 reward is the "EMIRATE" board, or 2500 coins if the player already owns
			// it.
			List<Board> boards = GameData.Instance.playerData.boards;
			for (int i = 0; i < boards.Count; i++)
			{
				if (boards[i].Name == "EMIRATE")
				{
					if (boards[i].OwnedByPlayer)
					{
						CoinManager.Instance.AddCoin(2500, true);
					}
					else
					{
						boards[i].OwnedByPlayer = true;
						GameData.Instance.playerData.Save(PlayerData.prefsKey);
					}
				}
			}
			day7Button.transform.Find("Sprite/Received").gameObject.active = true;
			day7Button.transform.Find("Sprite/Claim").gameObject.active = false;
			day7Button.transform.Find("sptFlow").gameObject.active = false;
		}
	}

	private bool GetBonus(int day)
	{
		AudioManager.Instance.PlayBtnSound();
		if (Platform.IsOnline())
		{
			// Refreshing first normalizes the progress for the current day gap before the click is
			// checked.
			RefreshBtns();
			long dayDiff = DayDiff();
			Debug.LogWarning("dayDiff:" + dayDiff);
			Debug.LogWarning("dailyProgress:" + GameData.Instance.playerData.dailyBonusProgress);
			Debug.LogWarning("clicked:" + day);
			if (dayDiff < 0)
			{
				Platform.ToastServerNonAvailable();
				return false;
			}
			// The click must be exactly the next unclaimed day, and at least one day must have
			// passed since the last claim; any other click returns false silently.
			if (day - 1 == GameData.Instance.playerData.dailyBonusProgress 
			    && dayDiff > 0)
			{
				++GameData.Instance.playerData.dailyBonusProgress;
				// Storing the server time makes the next DayDiff count from this claim.
				GameData.Instance.playerData.lastDailyBonusTime = TimeManager.Instance.GetServerTime();
				GameData.Instance.playerData.Save(PlayerData.prefsKey);
				MainMenuSceneMgr.Instance.beginningUiCtrl.RefreshDailyBonusBtn();
				return true;
			}
		}
		else
		{
			Platform.ToastNetworkNeeded();
		}
		return false;
	}

	private long DayDiff()
	{
		long currTime = TimeManager.Instance.GetServerTime();
		if (currTime < 0)
		{
			return -1;
		}
		long lastTime = GameData.Instance.playerData.lastDailyBonusTime;
		Debug.LogWarning("currTime:" + currTime);
		Debug.LogWarning("lastTime:" + lastTime);
		// The result is whole-day boundaries crossed, not elapsed time: lastTime 86399 and
		// currTime 86401 give 1.
		return currTime / 86400 - lastTime / 86400;
	}
}
