/*
 * Runs the first rating prompt. The love button opens the second prompt, and the feedback button
 * opens the feedback address, records the feedback and logs an analytics event before cancelling.
 * Every hide posts a dismiss notification.
 */
using UnityEngine;
using RRCore;

namespace LORVINEX {
public class UIRatingPrompt1 : UIBase
{
	public string feedbackURLAndroid = "http://feedback.example/rate";

	public void OnLoveBtn()
	{
		UIMgr uiMgr = GetUIMgr();
		if (uiMgr == null) return;
		uiMgr.ShowUI ("UIRatingPrompt2");
		Hide();
	}
	
	public void OnFeedbackBtn()
	{
		Application.OpenURL (feedbackURLAndroid);
		UserDataMgr.RateFeedback();
		
		Analytics.EventDataBegin();
		Analytics.EventSetName("complete.feedback.rate");
		Analytics.EventDataEnd();
		
		OnCancel();
	}

	public override void OnFinishedHide()
	{
		base.OnFinishedHide();

		if (GetUIMgr() == null || GetNotifyMgr() == null) return;

		GetNotifyMgr ().PostNotify (NotifyType.DismissRatingPrompt, this);
	}
} }
