/*
 * Shows the end-of-run summary. When shown, it hides the kaiju reminder, opens UILevelUp if the
 * level is complete, flags a pending daily reward and updates the high score. Retry and map post
 * their notifications and hide the screen. Regaining focus shows the reminder for the first fight
 * whose playerLevel equals the saved PlayerLevel, but only while NewKaijuAvailable is non-zero.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class UIRunSummary : UIWinLose
{
	public GameObject kaijuReminder;
	public UISprite kaijuSprite;
	
	private bool showDailyReward = false;

	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			GetUIMgr().ShowUI("UILevelUp");
		}

		// The reward waits until this screen has focus, e.g. after UILevelUp closes. The flag is
		// then cleared, so the reward is shown once.
		if (showDailyReward && haveFocus)
		{
			DailyReward dailyReward = GameMgr.Instance.GetDailyReward();
			if (dailyReward != null)
			{
				dailyReward.Show();
			}
			showDailyReward = false;
		}
	}

	public override void OnFinishedShow()
	{
		base.OnFinishedShow ();

		AchievementMgr am = GetAchievementMgr();
		if (null == am)
		{
			return;
		}

		UIMgr uim = GetUIMgr();
		if (null == uim)
		{
			return;
		}

		NGUITools.SetActive(kaijuReminder, false);

		if (am.IsLevelComplete(-1))
		{
			uim.ShowUI("UILevelUp");
		}

		if (GameMgr.Instance != null)
		{
			DailyReward dailyReward = GameMgr.Instance.GetDailyReward();
			if (dailyReward != null && dailyReward.Exists())
			{
				showDailyReward = true;
			}
		}

		if (GetUserDataMgr() != null)
		{
			GetUserDataMgr().UpdateHighScore();
		}
	}

	public void OnRetry()
	{
		if (!CanClickButtons())
		{
			return;
		}

		// standard chain of events (i.e. coming from UIPause) for retry button
		// notify that we are retrying a run, and also telling it that revive has expired
		// to force a refresh of the run
		Hashtable ht = new Hashtable();
		ht.Add("reviveexpired", true);

		NotifyMgr nm = GetNotifyMgr();
		if (null != nm)
		{
			nm.PostNotify(NotifyType.UIPauseRetry, this, ht);
		}

		Hide();

	}

	public void OnMap()
	{
		if (!CanClickButtons())
		{
			return;
		}

		NotifyMgr nm = GetNotifyMgr();
		if (null != nm)
		{
			nm.PostNotify(NotifyType.UISummaryContinue, this);
		}

		Hide();
	}

override protected void OnGainFocus()
{
	base.OnGainFocus();

	int newKaijuAvailable = GameMgr.GetUDM().GetInt("NewKaijuAvailable", 0);
	if(newKaijuAvailable == 0)
	{
		return;
	}

	DataRobotFight[] robotData = GSRobot.GetFights();
	
	if(robotData == null || robotData.Length <= 0)
	{
		return;
	}

	int playerLevel = GameMgr.GetUDM().GetInt("PlayerLevel", 0);
	
	// Only the first matching fight is used. StartTutorial is called on each focus gain that finds
	// a match.
	foreach(DataRobotFight drf in robotData)
	{
		if(drf == null)
		{
			continue;
		}

		if(drf.playerLevel != playerLevel)
		{
			continue;
		}
		
		NGUITools.SetActive(this.kaijuReminder,true);
		
		if(this.kaijuSprite != null)
		{
			this.kaijuSprite.spriteName = drf.spriteChibi;
		}			
		
		if(this.GetTutorialMgr() != null)
		{
			this.GetTutorialMgr().StartTutorial("_DataRunUnlockedKaijuTutorial");
		}
		
		break;
	}
}
}
}
