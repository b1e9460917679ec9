/*
 * Decides once per instance whether the player is owed a daily reward, using a start date and a
 * claimed-day count kept in the game's user data store. Exists computes and caches the answer,
 * Show opens the reward UI, and Given records the claim so the next check on the same day finds
 * nothing.
 */
using System;
using UnityEngine;
using System.Collections;

namespace LORVINEX {
public class DailyReward {
	private bool initDone;
	private bool rewardExists;
	
	public DailyReward() {
	}
	
	public bool Exists() {
		if (initDone) {
			return rewardExists;
		}
		initDone = true;
		rewardExists = false;
	
		// check for new day
		if (!GameMgr.GetUDM().HasKey("DailyRewardStartY") || 
		    !GameMgr.GetUDM().HasKey("DailyRewardStartM") || 
		    !GameMgr.GetUDM().HasKey("DailyRewardStartD") || 
		    !GameMgr.GetUDM().HasKey("DailyRewardCount")) {
			Util.Log("Daily reward record is invalid, reset");
			ResetToYesterday();
			rewardExists = true;
			return rewardExists;
		}
		
        int cY = GameMgr.GetUDM().GetInt("DailyRewardStartY", 0);
        int cM = GameMgr.GetUDM().GetInt("DailyRewardStartM", 0);
        int cD = GameMgr.GetUDM().GetInt("DailyRewardStartD", 0);
        int cDay = GameMgr.GetUDM().GetInt("DailyRewardCount", 0);

        DateTime dtNow = DateTime.Now.Date;
        DateTime dtPrev = new DateTime(cY, cM, cD);
        // The next reward is due count days after the start: start on the 10th with count 2 gives
        // the 12th; checked on the 13th the gap is 1, so day 3 is offered.
        DateTime dtPrevExpected = dtPrev + new TimeSpan(1 * cDay, 0, 0, 0);
		TimeSpan diff = dtNow - dtPrevExpected;
		int diffDays = diff.Days;
		Util.Log("Date today " + dtNow);
		Util.Log("Date previous " + dtPrevExpected);
		Util.Log("Diff days " + diffDays);
		// Zero means today's reward is already claimed; a negative gap resets the start to today
		// with count 0 and offers nothing.
		if (diffDays == 0) {
			// same day
			Util.Log("Same date as before, do nothing");
			return rewardExists;
		} else if (diffDays < 0) {
			// play back to the past
			Reset();
			Util.Log("Previous date was bigger than today. CHEATER!");
			return rewardExists;
		}
		
		rewardExists = true;
		
		if (diff.Days == 1) {
			Util.Log("Player has a daily reward. Day " + (cDay + 1));
		} else {
			// A gap of two or more days breaks the streak: the start moves to yesterday with count
			// 0, so the reward is day 1.
			Util.Log("Player has a daily reward. Day 1");
			ResetToYesterday();
		}				
		return rewardExists;
	}
	
	private void Reset() {
		DateTime dt = DateTime.Now;
		SetStartDay(dt);
	}
	
	private void ResetToYesterday() {
        DateTime dt = DateTime.Now.AddDays(-1);
        SetStartDay(dt);
	}
	
	private void SetStartDay(DateTime dt) {
        Util.Log("SetStartDay " + dt);
        GameMgr.GetUDM().SetInt("DailyRewardStartY", dt.Year);
        GameMgr.GetUDM().SetInt("DailyRewardStartM", dt.Month);
        GameMgr.GetUDM().SetInt("DailyRewardStartD", dt.Day);
        GameMgr.GetUDM().SetInt("DailyRewardCount", 0);
	}
	
	public void Show() {
		if ( !Exists() ) {
			return;
		}
		rewardExists = false;
		
        int cDay = GameMgr.GetUDM().GetInt("DailyRewardCount", 0);
		
        Hashtable ht = new Hashtable();
        // Passes the claimed count, one less than the day number logged by Exists.
        ht.Add("days", cDay);
		if ( GameMgr.Instance != null ) {
			UIMgr uiMgr = GameMgr.Instance.GetUIMgr();
			if (uiMgr != null) {
				uiMgr.ShowUI("UIDailyReward", ht);
			}
		}
	}
	
	public void Given() {
		rewardExists = false;
		
        int cDay = GameMgr.GetUDM().GetInt("DailyRewardCount", 0) + 1;
        GameMgr.GetUDM().SetInt("DailyRewardCount", cDay);
	}
    	
	/// <summary>
	/// Seconds until local midnight; at 23:00:00 it returns 3600.
	/// </summary>
	public int GetSecondsToNextDay() {
		DateTime dtNow = DateTime.Now;		
		DateTime dtTmp = dtNow.Date; // gets the date part only with midnight as the time
		DateTime dtTomorrow = dtTmp.AddDays(1);		
		TimeSpan diff = dtTomorrow - dtNow;
		
		return (int)diff.TotalSeconds;
	}
}

}
