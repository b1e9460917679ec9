using System.Collections;
using UnityEngine;

namespace LORVINEX {
/// <summary>
/// End-of-fight summary; the state machine moves Init to Summary, then to Reward when a reward card
/// exists.
/// </summary>
public class UIRobotSummary : UIWinLose {

	public UICardDisplay cardDisplay = new UICardDisplay();
	public UIWidget rewardGroup;
	public UISprite sprKaijuChibi;
	public UISprite sprKaijuBig;
	public UILabel lblWinKaijuName;
	public UILabel lblWinText;
	public UILabel lblLoseKaijuName;
	public UILabel lblLoseText;

	private FSM fsm = new FSM();
	private InfoRobotAttack reward;
	private string kaijuName = string.Empty;

	public override void Start()
	{
		base.Start();
		fsm.AddState("Init", new FSMStateEventDg(InitEnter), new FSMStateEventDg(InitUpdate), null, true);
		fsm.AddState("Summary", new FSMStateEventDg(SummaryEnter), new FSMStateEventDg(SummaryUpdate), null, false);
		fsm.AddState("Reward", new FSMStateEventDg(RewardEnter), new FSMStateEventDg(RewardUpdate), null, false);
	}

	public void Update()
	{
		fsm.Update();
	}

	public override void Show(Hashtable param)
	{
		// make sure it's hidden first, since this view will always start the show transition immediately
		if (rewardGroup != null) {
			NGUITools.SetActive(rewardGroup.gameObject, false);
		}
		fsm.SetState("Init", true);

		base.Show(param);

		// A reward card is only taken on a win; each showing drops the previous one.
		reward = null;
		if (isWin && param != null && param.ContainsKey("rewardcard")) {
			reward = (InfoRobotAttack)param["rewardcard"];
			if (cardDisplay != null) {
				cardDisplay.Fill(reward);
			}
		}

		if (param != null && param.ContainsKey("kaijuname")) {
			kaijuName = (string)param["kaijuname"];
		}

		FillFromDataFight();
	}

	public override void OnFinishedShow()
	{
		base.OnFinishedShow();

		if (GetAchievementMgr() == null) {
			return;
		}
		if (GetUIMgr() == null) {
			return;
		}

		// see if level up, need to show that first
		if (GetAchievementMgr().IsLevelComplete(-1)) {
			GetUIMgr().ShowUI("UILevelUp");
		} else {
			fsm.SetState("Summary", false);
		}
	}

	public override void OnFinishedHide()
	{
		base.OnFinishedHide();
		fsm.SetState("Init", false);
	}

	public void OnRetry()
	{
		// Elapsed time is read before the click guard, from the current game state.
		float timeElapsed = 0f;
		GameStateMgr gsm = GameMgr.Instance.GetGameStateMgr();
		GameState currState = gsm.GetCurrentState();
		if (currState != null) {
			timeElapsed = currState.GetTimeElapsed();
		}

		if (!CanClickButtons()) {
			return;
		}
		Hide();

		NotifyMgr mgr = GetNotifyMgr();
		if (mgr != null) {
			mgr.PostNotify(NotifyType.UIPauseRetry, this);
		}

		Analytics.EventDataBegin();
		Analytics.EventSetName("robot." + kaijuName + ".retry.loss");
		Analytics.EventAddData("retry.elapsedtime", timeElapsed.ToString());
		Analytics.EventDataEnd();	
	}

	public void OnContinue()
	{
		if (!CanClickButtons()) {
			return;
		}
		Hide();
		GameStateMgr gsm = GetGameStateMgr();
		if (gsm != null) {
			gsm.SetState("mainmenu");
		}
	}

	public override void OnCancel()
	{
		// Back is ignored outside Summary, so it cannot skip the reward display or run during
		// transitions.
		if (fsm.GetCurrentState() != "Summary") {
			return;
		}

		GameStateMgr gsm = GetGameStateMgr();
		if (gsm == null) {
			return;
		}

		// Analytics only, record time for map, if it's a loss
		float timeElapsed = 0f;
		GameState currState = gsm.GetCurrentState();
		if (currState != null) {
			timeElapsed = currState.GetTimeElapsed();
		}

		if (!isWin) {
			Analytics.EventDataBegin();
			Analytics.EventSetName("robot." + kaijuName + ".map.loss");
			Analytics.EventAddData("elapsedtime", timeElapsed.ToString());
			Analytics.EventDataEnd();	
		}

		gsm.SetState("mainmenu");
	}

	// Sometimes the endgame UI will be shown, but it's obscured by level up UI.. since it was
	// never hidden, nothing will happen this time.  But once level up goes away, then we need
	// to restart/reset the state machine and begin transitioining
	protected override void OnGainFocus()
	{
		base.OnGainFocus();
		// only force a reset if we were never shown before
		if (IsShowing()) {
			return;
		}

		fsm.SetState("Summary", false);
	}

	public void OnRewardX()
	{
		ToggleRewardGroup(false);
		fsm.SetState("Summary", false);
		// Clearing the reward stops SummaryUpdate from re-entering Reward on the next frame.
		reward = null;
	}

	private void ToggleRewardGroup(bool isActive)
	{
		if (rewardGroup == null) {
			return;
		}
		// The group stays active either way; tweens play forward or in reverse and buttons are
		// enabled only when shown.
		NGUITools.SetActive(rewardGroup.gameObject, true);

		// turn on animations
		UITweener[] tween = rewardGroup.GetComponentsInChildren<UITweener>();
		foreach (UITweener t in tween) {
			t.Play(isActive);
		}

		// turn on button clicks
		UIButton[] btn = rewardGroup.GetComponentsInChildren<UIButton>();
		foreach (UIButton b in btn) {
			b.isEnabled = isActive;
		}
	}

	private void FillFromDataFight()
	{
		GameStateMgr gsm = GetGameStateMgr();
		if (gsm == null) {
			return;
		}
		GSRobot gsRobot = (GSRobot)gsm.GetGameState("robot");
		if (gsRobot == null) {
			return;
		}

		DataRobotFight dataFight = gsRobot.GetDataFight();
		if (dataFight == null) {
			return;
		}

		// set things that are specified in the data
		if (sprKaijuChibi != null && !string.IsNullOrEmpty(dataFight.spriteChibi)) {
			sprKaijuChibi.spriteName = dataFight.spriteChibi;	
		}
		if (sprKaijuBig != null && !string.IsNullOrEmpty(dataFight.spriteBig)) {
			sprKaijuBig.spriteName = dataFight.spriteBig;	
		}
		if (dataFight.info != null) {
			if (lblWinKaijuName != null) {
				lblWinKaijuName.text = Util.GetLoc(dataFight.info.nameLocalized);	
			}
			if (lblLoseKaijuName != null) {
				lblLoseKaijuName.text = Util.GetLoc(dataFight.info.nameLocalized);	
			}
		}
		if (lblWinText != null && !string.IsNullOrEmpty(dataFight.textWin)) {
			lblWinText.text = Util.GetLoc(dataFight.textWin);	
		}
		if (lblLoseText != null && !string.IsNullOrEmpty(dataFight.textLose)) {
			lblLoseText.text = Util.GetLoc(dataFight.textLose);	
		}
	}

	// BEGIN-----------------------------------------
	private void InitEnter()
	{

	}

	private void InitUpdate()
	{

	}

	private void SummaryEnter()
	{
	}

	private void SummaryUpdate()
	{
		// Polled every frame, so the switch to Reward happens one frame after Summary is entered.
		if (reward != null) {
			fsm.SetState("Reward", false);
		}
	}

	private void RewardEnter()
	{
		ToggleRewardGroup(true);
	}

	private void RewardUpdate()
	{
	}
}

} // namespace LORVINEX
