namespace LORVINEX
{
using UnityEngine;
using System.Collections.Generic;

public class RobotKaiju : RobotFighter {

	[Tooltip("Seconds to wait before attacking again")]
	public float attackInterval = 2.0f;
	/// <summary>
	/// The limit set here is replaced by attackInterval in InitCustom, so the inspector value wins.
	/// </summary>
	private Counter delay = new Counter(1.0f);

	//--------------------------------------------------
	protected virtual void InitCustom() {

		//Set your delay!
		delay.SetLimit(attackInterval);

		//Clear stuff
		attackList.Clear();

		//Set who to attack
		goTarget = GameMgr.Instance.GetPlayerGO();

		//Don't forget this
		base.InitCustom();
	}

	//--------------------------------------------------
	private int getKaijuBaseHP(string prefabName, int defaultValue) {
		// Returned only when the lookup fails or throws; a found attribute returns from inside the
		// try.
		int retVal = defaultValue;
		string swrveRobotResource = "KaijuBaseHP";
		string swrveAttributeBase = "BaseHP";
		try {
			Swrve.ResourceManager.SwrveResourceManager swrveResourceManager = SwrveComponent.Instance.SDK.ResourceManager;
			Swrve.ResourceManager.SwrveResource swrveRobotData = swrveResourceManager.GetResource(swrveRobotResource);
			//check for "BaseHP"+level   		eg - "BaseHP10"
			string[] splitString = { "_DataFight" };
			// A name such as "10_DataFight" splits to "10", giving the attribute "BaseHP10". A
			// name without a leading number makes Int32.Parse throw, which falls back to the
			// default.
			string[] list = prefabName.Split(splitString, System.StringSplitOptions.RemoveEmptyEntries);
			string attributeName = swrveAttributeBase + System.Int32.Parse(list[0]).ToString();
			Debug.LogError("Looking for " + prefabName + ", " + attributeName);
			// A missing attribute is not an error here; it falls through to the default below.
			if (swrveRobotData.Attributes.ContainsKey(attributeName)) {
				string swrveAttribute = swrveRobotData.Attributes[attributeName];
				return System.Int32.Parse(swrveAttribute);
			}
		} catch (System.Exception e) {
			Debug.LogError("Something went wrong trying to get kaiju HP values from Swrve :" + e.ToString());
		}
		Debug.LogError("returning default hp, unable to get swrve variable");
		return retVal;
	}

	//--------------------------------------------------
	public override void InitWithDataRobotFight(DataRobotFight data) {
		//Check requred paramaters first
		if(data == null) return;
		if(data.info == null) return;
		if(data.gameObject == null) return;

		//Init stuff in the correct order
		InitCustom();
		//remote var name is etc BaseHP0, BaseHP1, BaseHP2    where the number is the level. Level should be in prefab name
		InitHP(getKaijuBaseHP(data.gameObject.name, data.info.baseHP));
		InitAttacks(data.gameObject);
		base.Init();	//up-stream last
	}

	//--------------------------------------------------
	private void InitAttacks(GameObject goAttackParent) {
		//Check params
		if(goAttackParent == null) return;
		DataRobotMode dataRobotMode = GameMgr.Instance.GetDataRobotMode();
		if(dataRobotMode == null) return;

		//Get all that we need
		int index = 0;
		var attacks = goAttackParent.GetComponentsInChildren<DataKaijuAttack>();
		foreach(var attack in attacks)
		{
			//Create the RobotAttack as we go
			if(index >= 5) break;
			if(attack==null) continue;
			if(attack.info==null) continue;

			var robotAttack = dataRobotMode.GetAttack(attack.info.attackName);
			if(robotAttack==null) continue;

			Util.Log("Kaiju Attack "+robotAttack.name);
			attackList.Add (new RobotAttack(robotAttack, attack.info.mult));

			// Self-targeting attacks aim at this robot; all others aim at the player found in
			// InitCustom, so InitCustom must run first.
			var goTarg = robotAttack.targetSelf ? this.gameObject : goTarget;
			attackList[attackList.Count-1].Setup(this.isPlayer, this.gameObject, goTarg, attack.info.clipAttackOverride);
			index++;
		}
	}

	//--------------------------------------------------
	protected override void UpdateAI()
	{
		//Still attacking
		if(fsm.GetCurrentState() == "Attack") return;

		//Ready to attack again
		delay.Update(Time.deltaTime);
		if(!delay.IsReady()) return;
		// The timer resets even when the attack is then skipped, so a skip costs one full
		// interval.
		delay.Reset();

		//Skip a few cycles
		if(Random.Range(0.0f, 1.0f) > 0.85f) return;

		//Randomly choose an attack
		List<RobotAttack> avail = new List<RobotAttack>();
		foreach(var atk in attackList) {
			if(atk.IsReady()) {
				avail.Add(atk);
			}
		}

		//None available yet
		if(avail.Count == 0) return;
		// Int overload of Random.Range excludes the max, so the index is always valid.
		int index = Random.Range(0, avail.Count);

		//Go on to attack
		avail[index].PreAttack();
		avail[index].DoAttack();

		fsm.SetState("Attack", false);
	}
}
} //namespace
