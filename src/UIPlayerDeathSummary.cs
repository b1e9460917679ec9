/*
 * Posts a retry notification with no parameters and hides the death summary.
 */
using UnityEngine;
using RRCore;

namespace LORVINEX {
public class UIPlayerDeathSummary : UIBase
{
	public void OnRetry()
	{
		GetNotifyMgr().PostNotify( NotifyType.UIPauseRetry, this );
		Hide();
	}
} }
