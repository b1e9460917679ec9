namespace LORVINEX
{
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DataRobotPlayer {
	public int baseHP;
	public int hpModifier;
	public int bonusHP;
	public float damageMult;
	public int hpRevive;
}

//--------------------------------------------------------------------------------
public class RobotPlayer : RobotFighter {
	public DataRobotPlayer robotPlayerStats = new DataRobotPlayer();

	private Queue<int> attackQueue = new Queue<int>();
	private bool attackPreQueue = false;
	private int attackPreQueueIndex = -1;

	private RobotAttackColor[] colorOrder = new RobotAttackColor[]{
		RobotAttackColor.Red, RobotAttackColor.Pink,
		RobotAttackColor.Blue, RobotAttackColor.Green,
		RobotAttackColor.Yellow};

	//--------------------------------------------------
	public override void Update()
	{
		// Pre-queued attacks are promoted before the base update, so an Idle state this frame can
		// already consume them.
		DoPreQueue();
		base.Update();
	}

	//--------------------------------------------------
	protected override void InitCustom() {
		isPlayer = true;

		attackList.Clear();
		attackQueue.Clear();

		base.InitCustom();
	}

	//--------------------------------------------------
	public override float GetMultDamageAttack() {
		//Get upgrade bonus
		float MultPerm = GetPermaDamageMult();

		//Get boosts
		float MultBoost = 0.0f;
		foreach(var eot in eotList) {
			MultBoost += eot.multDamageAttack;
		}

		//Calc final mult
		return 1.0f + MultPerm + MultBoost;
	}

	//------------------------------------------------------------
	public float GetPermaDamageMult()
	{
		// The upgrade value is a percentage: 25 gives a damage mult of 0.25, so
		// GetMultDamageAttack returns 1.25 with no boosts.
		int damage_Value = GameMgr.GetUDM().GetInt("RobotPlayerDamage", 0);
		robotPlayerStats.damageMult = damage_Value / 100f;
		return robotPlayerStats.damageMult;
	}
	
	//--------------------------------------------------
	public void InitPlayerStats()
	{
		//Get upgrade bonus
		int hp_Value = GameMgr.GetUDM().GetInt("RobotPlayerHP", 0);
		// HP scale is the upgrade percent plus the health boost: 150 and 0.1 give 1.6, so baseHP
		// 100 becomes 160 HP. An upgrade of 0 with no boost gives 0 HP.
		float fHpScale = hp_Value / 100f;
		fHpScale += GetMultHealth();	//add boost

		float fTotalHp = robotPlayerStats.baseHP * fHpScale;
		// The cast truncates, so 160.9 becomes 160.
		InitHP((int)fTotalHp);
	}

	//--------------------------------------------------
	public override void Init() {
		InitCustom();
		InitPlayerStats();
		base.Init();
	}

	//--------------------------------------------------
	//Hard-Coded initialization
	public override void InitWithDataRobotFight(DataRobotFight data) {
		//Check requred paramaters first
		if(data == null) return;
		// Without fixed attack names nothing is initialised here and the loadout notification
		// supplies the attacks instead.
		if(data.fixedPlayerAttacksName == null) return;	//Use old way
		if(data.fixedPlayerAttacksName.Length <= 0) return;	//Use old way
		DataRobotMode dataRobotMode = GSRobot.GetDataRobotMode();
		if(dataRobotMode == null) return;

		//Init stuff in the correct order
		InitCustom();

		//Get all the attack datas we'll need using the GameObject name
		var attackList = new List<DataRobotAttack>();
		foreach(var name in data.fixedPlayerAttacksName) {
			if(string.IsNullOrEmpty(name)) continue;
			var goAtk = Util.Find(dataRobotMode.gameObject, name);
			if(goAtk == null) continue;

			var attack = goAtk.GetComponent<DataRobotAttack>();
			if(attack == null || attack.info == null) continue;

			attackList.Add(attack);
			attack.info.SetOwnedByPlayer(true);
		}

		//Create the RobotAttack as we go... in the correct ORDER
		foreach(var currColor in colorOrder) {
			foreach(var attack in attackList) {
				if(attack == null || attack.info == null) continue;
				if(attack.info.color != currColor) continue;

				AddAttack(attack.info);
				break;
			}
		}

		base.Init();	//up-stream last
	}

	//--------------------------------------------------
	public override void AddListeners() {
		base.AddListeners();

		var notifyMgr = GetNotifyMgr();
		if(notifyMgr != null) {
			notifyMgr.AddListener(NotifyType.RobotAttackSelected, OnAttackSelected);
			notifyMgr.AddListener(NotifyType.RobotLoadoutDone, OnLoadoutDone);
			notifyMgr.AddListener(NotifyType.PlayerRevive, OnPlayerRevive);
			notifyMgr.AddListener(NotifyType.RobotKaijuWin, OnKaijuWin);
		}
	}

	//--------------------------------------------------
	public override void RemoveListeners() {
		base.RemoveListeners();

		var notifyMgr = GetNotifyMgr();
		if(notifyMgr != null) {
			notifyMgr.RemoveListener(NotifyType.RobotAttackSelected, OnAttackSelected);
			notifyMgr.RemoveListener(NotifyType.RobotLoadoutDone, OnLoadoutDone);
			notifyMgr.RemoveListener(NotifyType.PlayerRevive, OnPlayerRevive);
			notifyMgr.RemoveListener(NotifyType.RobotKaijuWin, OnKaijuWin);
		}
	}

	//--------------------------------------------------
	private void AddAttack(InfoRobotAttack attack) {
		if(attack==null) return;

		attackList.Add(new RobotAttack(attack, null));

		var goTarg = attack.targetSelf ? this.gameObject : goTarget;
		attackList[attackList.Count-1].Setup(this.isPlayer, this.gameObject, goTarg, null);
	}

	//--------------------------------------------------
	protected override void IdleUpdate()
	{
		base.IdleUpdate();

		// Only one queued attack is taken per idle update; the Attack state then blocks the rest
		// until Idle returns.
		if(attackQueue.Count > 0) {
			var index = attackQueue.Dequeue();
			// Indices from the UI are checked here because a stale or out-of-range index can be
			// queued.
			if(0 <= index && index < attackList.Count) {
				attackList[index].DoAttack();
				fsm.SetState("Attack", false);
			}
		}
	}

	//--------------------------------------------------
	public void OnPlayerRevive(Notify n)
	{
		var hitpoints = GetComponent<Hitpoints>();
		if(robotPlayerStats == null || GetNotifyMgr() == null || hitpoints == null)
			return;

		hitpoints.TweenHP(robotPlayerStats.hpRevive);

		//It's hacky but it works...
		//Clears cool downs and restart FSM
		base.Init();

		//disable attack after revive
		UpdateCooldown(9999.0f);

		//Add buff to protect player
		AddEffect("EffectInvincibility1");
	}

	//--------------------------------------------------
	public void OnKaijuWin(Notify n)
	{
		var roboAttacks = gameObject.GetComponents<RobotAttackBehaviour>();
		foreach(var behaviour in roboAttacks) {
			behaviour.Interrupt();
		}
	}

	//--------------------------------------------------
	void DoPreQueue() {
		//Not using this method
		if(!attackPreQueue) return;

		//Queue attack only when in IDLE... for the right animation
		if(fsm.GetCurrentState() != "Idle") return;

		//Other stuff blocking.. Try again later
		if(attackPreQueueIndex >= attackList.Count) return;
		if(attackList[attackPreQueueIndex].IsActive()) return;

		//Queue the attack and give a "ready flash" effect over attack button
		attackList[attackPreQueueIndex].PreAttack();
		attackQueue.Enqueue(attackPreQueueIndex);
		UpdateCooldown(0.0f);

		attackPreQueue = false;
		attackPreQueueIndex = -1;
	}

	//--------------------------------------------------
	public void OnAttackSelected(Notify n)
	{
		if(n==null || n.data == null) return;
		if(!n.data.ContainsKey("index")) return;

		int index = (int)n.data["index"];
		// The UI sends 1-based button numbers; 1 maps to the first attack.
		index--;	//convert to 0-index

		//Can't do this right now. Line up the attack for later
		if(fsm.GetCurrentState() != "Idle") {
			attackPreQueue = true;
			// Only one pending selection is held; a later selection overwrites an earlier one.
			attackPreQueueIndex = index;
			return;
		}

		//Other stuff blocking.. Try again later
		if(index >= attackList.Count) return;
		if(attackList[index].IsActive()) return;

		//Queue the attack and give a "ready flash" effect over attack button
		attackList[index].PreAttack();
		attackQueue.Enqueue(index);
		UpdateCooldown(0.0f);
	}

	//--------------------------------------------------
	public void OnLoadoutDone(Notify n)
	{
		//Do some data validation first
		if(n==null || n.data == null) return;
		if(!n.data.ContainsKey("list")) return;

		var list = (List<string>) n.data["list"];
		if(list==null) return;

		DataRobotMode dataRobotMode = GameMgr.Instance.GetDataRobotMode();
		if(dataRobotMode == null) return;

		//Good to go, clean-up old attacks
		attackList.Clear();

		int playerLevel = GameMgr.GetUDM().GetInt("PlayerLevel", 0);

		// Attacks are only added when there is a target, so with no target the loadout stays
		// empty.
		if(goTarget != null) {
			Analytics.EventDataBegin();
			Analytics.EventSetName("robot."+goTarget.name+".loadout");
			string loadout = string.Empty;
			string boost_payload = string.Empty;
			InfoRobotAttack attack = null;
			foreach(var name in list) {
				attack = dataRobotMode.GetAttack(name);

				//Add the attack and record it for analytics
				AddAttack(attack);
				if(attack != null)
					loadout += attack.code;
			}
			foreach(var name in boostList) {
				// Boost names are joined with ";", for example "a;b;c".
				if(boost_payload.Length > 0)
					boost_payload += ";";
				boost_payload += name;
			}
			Analytics.EventAddData("boost_payload", boost_payload);
			Analytics.EventAddData("loadout", loadout);
			Analytics.EventAddData("playerlevel", playerLevel.ToString());
			Analytics.EventDataEnd();
		}

		//Try this... it should only be called in STATE_BIRTH and STATE_POSTKO
		base.InitCustom();
		InitPlayerStats();
	}

	//--------------------------------------------------
	public void OnShowChargeBar(Notify n) {
		//Do some data validation first
		if(n==null || n.data == null) return;
	}
}
} //namespace
