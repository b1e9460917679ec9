/*
 * Shows the end-of-game result: it reads a win flag from the parameters, activates either the win
 * or the lose group, and plays the matching clip as background music. It then passes the
 * parameters to the base Show, but only when a game state manager exists.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	public class UIWinLose : UIBase
	{
		public AudioClip clipWin;
		public AudioClip clipLose;

		protected bool isWin;
		protected bool hasLevelledUp;

		public UIWinLose()
			: base()
		{
		}

		public override void Show(Hashtable param)
		{			
			// Without an "iswin" entry nothing changes and base Show is never reached. The
			// unboxing cast below throws if the value is not a bool.
			if (param == null || !param.ContainsKey("iswin"))
			{
				return;
			}

			this.isWin = (bool)param["iswin"];

			GameObject win = Util.Find(this.gameObject, "WinGroup");
			GameObject lose = Util.Find(this.gameObject, "LoseGroup");
			if (win != null && lose != null)
			{
				NGUITools.SetActive(win, this.isWin);
				NGUITools.SetActive(lose, !this.isWin);
			}
			
			AudioMgr mgr = this.GetAudioMgr();
			if (mgr != null)
			{
				mgr.SetBGMusic(this.isWin ? this.clipWin : this.clipLose, false);
			}
			
			// The groups and music are already set by this point, so a null manager skips only
			// base Show.
			GameStateMgr gameStateMgr = GameMgr.Instance.GetGameStateMgr();
			if (gameStateMgr == null)
			{
				return;
			}

			base.Show(param);
		}
	}
}
