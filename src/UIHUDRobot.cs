/*
 * Runs the HUD for the robot fight. On Show it hides attack widgets, boost icons and cooldown
 * slots, then reveals the player's attack slots one by one, fills in fighter names and shows the
 * boost icons passed in the parameters. While enabled, it listens for attack start and done,
 * floating-text and charge notifications. It highlights the attacking side and pushes damage or
 * message text to that side's floating-text component. Attack buttons post RobotAttackSelected
 * with an index, and pause is blocked while time is stopped or a tutorial is active.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

namespace LORVINEX {
public class UIHUDRobot : UIBase 
{
	public GameObject goMoveKaiju;
	public GameObject goMovePlayer;

	public GameObject goNameKaiju;
	public GameObject goNamePlayer;

	/// <summary>
	/// Seconds before the first cooldown slot appears and between each later one.
	/// </summary>
	public float showAttackInterval = .2f;

	public HUDText hudPlayer;
	public HUDText hudKaiju;

	
	public UIButton btnPause;
	public UISprite[] boostSprites;
	
	private GameState currGameState;
	/// <summary>
	/// Cooldown slots under this HUD, looked up on the first ResetCooldowns and iterated by
	/// ShowAttacks.
	/// </summary>
	private CooldownProgress[] cooldowns;
	private TutorialMgr tutorialMgr;

	/// <summary>
	/// Looks up the floating-text components by child name and replaces the assigned ones only when
	/// a child is found. Caches the tutorial manager used by Update and OnApplicationPause.
	/// </summary>
	public override void Start()
	{
		base.Start();

		GameObject goPlayerHud = Util.Find(gameObject, "FloatingTextPlayer");
		GameObject goKaijuHud = Util.Find(gameObject, "FloatingTextKaiju");

		if (goPlayerHud != null)
			hudPlayer = goPlayerHud.GetComponent<HUDText>();

		if (goKaijuHud != null)
			hudKaiju = goKaijuHud.GetComponent<HUDText>();

		tutorialMgr = GetTutorialMgr();
	}
	
	/// <summary>
	/// Pause is allowed only while time advances (a zero time scale gives deltaTime 0) and no
	/// tutorial is active; the button is written only when its state changes.
	/// </summary>
	private void Update() {
		bool pauseBtnActive = true;

		if (Time.deltaTime <= 0.0f)
			pauseBtnActive = false;

		if (pauseBtnActive && tutorialMgr != null && tutorialMgr.IsActive())
			pauseBtnActive = false;

		if (btnPause != null && btnPause.isEnabled != pauseBtnActive)
			btnPause.isEnabled = pauseBtnActive;
	}

    /// <summary>
    /// Does nothing during a tutorial; otherwise, on resume, calls OnPause by name after 0.1 s,
    /// where IsPausable still decides.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) 
    {
		if (tutorialMgr != null && tutorialMgr.IsActive()) {
			return;
		}

		if (!pauseStatus) {
			Invoke("OnPause", 0.1f);
		}
    }

	private void OnEnable() {
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			notifyMgr.AddListener(NotifyType.RobotAttackStart, OnRobotAttackStart);
			notifyMgr.AddListener(NotifyType.RobotAttackDone, OnRobotAttackDone);

			notifyMgr.AddListener(NotifyType.RobotHUDTextMsg, OnRobotHUDText);			
			notifyMgr.AddListener(NotifyType.ChargeAttack, OnRobotHUDChargeAttack);
		}
	}

	private void OnDisable() {
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			notifyMgr.RemoveListener(NotifyType.RobotAttackStart, OnRobotAttackStart);
			notifyMgr.RemoveListener(NotifyType.RobotAttackDone, OnRobotAttackDone);

			notifyMgr.RemoveListener(NotifyType.RobotHUDTextMsg, OnRobotHUDText);
			notifyMgr.RemoveListener(NotifyType.ChargeAttack, OnRobotHUDChargeAttack);
		}
	}

	/// <summary>
	/// Hides both attack-name labels and stops both sides' name tweens; runs before each attack
	/// start and on attack done so only the current attacker is highlighted.
	/// </summary>
	private void ResetAttackWidgets() {
		NGUITools.SetActive(goMoveKaiju, false);
		NGUITools.SetActive(goMovePlayer, false);

		if (goNameKaiju != null) {
			UITweener[] tweens = goNameKaiju.GetComponents<UITweener>();
			foreach (UITweener tw in tweens) {
				tw.enabled = false;
			}
		}

		if (goNamePlayer != null) {
			UITweener[] tweens = goNamePlayer.GetComponents<UITweener>();
			foreach (UITweener tw in tweens) {
				tw.enabled = false;
			}
		}
	}

	/// <summary>
	/// Hides every cooldown slot; ShowAttacks re-enables them in order.
	/// </summary>
	private void ResetCooldowns() {
		if (cooldowns == null)
			cooldowns = GetComponentsInChildren<CooldownProgress>();

		if (cooldowns == null)
			return;

		foreach (CooldownProgress cp in cooldowns) {
			if (cp == null)
				continue;

			NGUITools.SetActive(cp.gameObject, false);
		}
	}

	/// <summary>
	/// Resets widgets and fills the cooldown array before ShowAttacks starts, since the coroutine
	/// iterates it. Boost icons appear only when param holds a non-null playerboosts list.
	/// </summary>
	public override void Show(Hashtable param) {
		base.Show(param);

		ResetAttackWidgets();

		DisableBoostIcons();
		ResetCooldowns();

		StartCoroutine(ShowAttacks());

		InitNames();

		if (!param.ContainsKey("playerboosts"))
			return;

		if (param["playerboosts"] == null)
			return;

		ShowBoostIcons((List<DataRobotBoosts.Info>)param["playerboosts"]);
	}
	
	/// <summary>
	/// Hides every boost slot; ShowBoostIcons enables only the ones it fills.
	/// </summary>
	private void DisableBoostIcons()
	{
		if (boostSprites == null || boostSprites.Count() == 0)
			return;
		
		foreach (UISprite uiSprite in boostSprites)
		{
			uiSprite.enabled = false;
		}
	}

	/// <summary>
	/// The player label gets the localized robot name from the constants, and the kaiju label gets
	/// the name from the current state, read as GSRobot.
	/// </summary>
	private void InitNames() {
		DataConstants constants = GameMgr.Instance.GetDataConstants();
		if (constants != null && goNamePlayer != null) {
			UILabel uiName = goNamePlayer.GetComponent<UILabel>();
			if (uiName != null) {
				uiName.text = Util.GetLoc(constants.nameRobot);
			}
		}

		GameStateMgr gsMgr = GetGameStateMgr();
		if (gsMgr != null && goNameKaiju != null) {
			GSRobot gsRobot = (GSRobot)gsMgr.GetCurrentState();
			if (gsRobot != null) {
				UILabel uiName = goNameKaiju.GetComponent<UILabel>();
				if (uiName != null) {
					uiName.text = gsRobot.GetKaijuName();
				}
			}
		}
	}

	/// <summary>
	/// After one interval, reveals cooldown slots sorted by object name, one per interval, up to
	/// the fighter's attack count, then posts RobotAttacksShown. With 5 slots and an attack count
	/// of 3, slots appear at 0.2, 0.4 and 0.6 s, and the loop breaks without a further wait. With
	/// no player or no RobotFighter, it ends without posting.
	/// </summary>
	private IEnumerator ShowAttacks() {
		yield return new WaitForSeconds(showAttackInterval);

        GameObject player = GameMgr.Instance.GetPlayerGO();
		if (player == null)
			yield break;
		
		RobotFighter compFighter = player.GetComponent<RobotFighter>();
		if (compFighter == null)
			yield break;
		
		int attackCount = compFighter.GetAttackCount();
		
		int i = 0;
		foreach (CooldownProgress c in from t in cooldowns
			orderby t.name
				select t) {

			NGUITools.SetActive(c.gameObject, true);

			i++;
			if (i >= attackCount)
				break;

			yield return new WaitForSeconds(showAttackInterval);
		}

		if (GetNotifyMgr() != null)
			GetNotifyMgr().PostNotify(NotifyType.RobotAttacksShown, this);
	}

	/// <summary>
	/// Requires the current state, cached on the first call, to report itself pausable. It then
	/// opens UIPause only if it isn't already active and posts PauseGame.
	/// </summary>
	public void OnPause() {
		// check the items we need for it to allow the user
		// to pause at this point ...
		if (GetGameStateMgr() == null)
			return;

		if (currGameState == null) {
			currGameState = GetGameStateMgr().GetCurrentState();
		}

		if (!currGameState.IsPausable())
			return;

		UIMgr uiMgr = GetUIMgr();
		if (uiMgr == null)
			return;
		
		if (uiMgr.IsUIActive("UIPause"))
			return;
		
		uiMgr.ShowUI("UIPause");

		NotifyMgr notifyMgr = GetNotifyMgr();
		
		if (notifyMgr != null) {
			notifyMgr.PostNotify(NotifyType.PauseGame, this);
		}
	}

	/// <summary>
	/// Posts the chosen attack under the name Player with the given index; the buttons below pass 1
	/// through 5.
	/// </summary>
	private void OnPlayerAttack(int index) {
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			Hashtable hashtable = new Hashtable();
			hashtable.Add("name", "Player");
			hashtable.Add("index", index);
			notifyMgr.PostNotify(NotifyType.RobotAttackSelected, this, hashtable);
		}
	}

	public void OnPlayer1Attack() {
		OnPlayerAttack(1);
	}
	
	public void OnPlayer2Attack() {
		OnPlayerAttack(2);
	}
	
	public void OnPlayer3Attack() {
		OnPlayerAttack(3);
	}

	public void OnPlayer4Attack() {
		OnPlayerAttack(4);
	}

	public void OnPlayer5Attack() {
		OnPlayerAttack(5);
	}

	/// <summary>
	/// Shows the ChargeBar child only when the notifying object carries a RobotKaiju component.
	/// </summary>
	public void OnRobotHUDChargeAttack(Notify n) {
		if (n == null || n.data == null)
			return;

		if (!n.data.ContainsKey("gameobject"))
			return;

		GameObject go = (GameObject)n.data["gameobject"];
		if(go.GetComponent<RobotKaiju>() == null )
			return;
			
		GameObject goChargeBar = Util.Find(this.gameObject, "ChargeBar");
		if(goChargeBar != null)
		{
			goChargeBar.SetActive(true);
		}
	}

	/// <summary>
	/// Fills boost slots in list order and enables them; boosts beyond the slot count are ignored,
	/// and unused slots keep the state DisableBoostIcons left.
	/// </summary>
	public void ShowBoostIcons(List<DataRobotBoosts.Info> infoSet) 
	{
		if (boostSprites == null || boostSprites.Count() == 0)
			return;
		
		int index = 0;
		foreach (DataRobotBoosts.Info info in infoSet) {
			if (index == boostSprites.Count())
				return;
			
			boostSprites [index].spriteName = info.iconHUD;
			boostSprites [index].enabled = true;
			
			index++;
		}
	}

	/// <summary>
	/// Needs both the gameobject and the info entries. The side is picked by a case-insensitive
	/// substring of the object's name: Kaiju highlights the kaiju label and tweens, Player the
	/// player's. A name containing both enables both sides, and the player label receives the text
	/// because that branch runs last.
	/// </summary>
	public void OnRobotAttackStart(Notify n) {
		if (n == null || n.data == null)
			return;

		if (!n.data.ContainsKey("gameobject"))
			return;

		if (!n.data.ContainsKey("info"))
			return;

		InfoRobotAttack info = (InfoRobotAttack)n.data["info"];

		string name = info.name;
		string nameLocalized = Util.GetLoc(info.nameLocalized);

		GameObject go = (GameObject)n.data["gameobject"];

		Util.Log("Attack Start: " + name + " " + go.name);

		UILabel uiText = null;

		ResetAttackWidgets();

		if (go.name.IndexOf("Kaiju", StringComparison.OrdinalIgnoreCase) != -1) {
			if (goMoveKaiju != null) {
				NGUITools.SetActive(goMoveKaiju, true);

				uiText = goMoveKaiju.GetComponent<UILabel>();
			}

			if (goNameKaiju != null) {
				UITweener[] tweens = goNameKaiju.GetComponents<UITweener>();
				foreach (UITweener tw in tweens) {
					tw.enabled = true;
				}
			}
		}

		if (go.name.IndexOf("Player", StringComparison.OrdinalIgnoreCase) != -1) {
			if (goMovePlayer != null) {
				NGUITools.SetActive(goMovePlayer, true);
				uiText = goMovePlayer.GetComponent<UILabel>();
			}

			if (goNamePlayer != null) {
				UITweener[] tweens = goNamePlayer.GetComponents<UITweener>();
				foreach (UITweener tw in tweens) {
					tw.enabled = true;
				}
			}
		}

		if (uiText != null)
			uiText.text = nameLocalized;
	}

	public void OnRobotAttackDone(Notify n) {
		ResetAttackWidgets();
	}

	/// <summary>
	/// Routes text by name: Player in any case goes to the player HUD, any other name to the kaiju
	/// HUD. A damage entry takes precedence over a message: 15 shows +15 in green, -8 shows -8 in
	/// red and 0 shows 0 in white. With neither entry, an empty white string is added.
	/// </summary>
	public void OnRobotHUDText(Notify n) {
		if (hudPlayer == null && hudKaiju == null)
			return;
		
		if (n == null || n.data == null)
			return;
		
		if (!n.data.ContainsKey("name"))
			return;
		
		string name = (string)n.data["name"];

		string message = string.Empty;
		Color color = Color.white;

		if (n.data.ContainsKey("damage")) {
			int damage = (int)n.data["damage"];

			if (damage > 0) {
				message = "+" + damage.ToString();
			}
			else {
				message = damage.ToString();
			}

			if (damage > 0) {
				color = Color.green;
			}
			else if (damage < 0) {
				color = Color.red;
			}
			else {
				color = Color.white;
			}
		}
		else if (n.data.ContainsKey("message")) {
			message = (string)n.data["message"];
			color = Color.white;
		}
		
		if (string.Compare(name, "Player", StringComparison.OrdinalIgnoreCase) == 0) {
			if (hudPlayer != null) {
				hudPlayer.Add(message, color, 1);
			}
		}
		else {
			if (hudKaiju != null) {
				hudKaiju.Add(message, color, 1);
			}
		}
	}

}
}
