/*
 * Throws a grenade at goTarget. Start sets isAttacking, and ThrowGrenade clones the
 * "GrenadeSource" child at the "GrenadeSpawn" point; the attack waits while that clone stays
 * active. Each GrenadeTweenDone notification with a position spawns a clone of the "Explosion"
 * child there. OnDone posts a fighter hit before the base damage and done steps.
 */
using System;
using UnityEngine;

namespace LORVINEX
{
	public class RobotAttackGrenade : RobotAttackBehaviour
	{
		private GameObject grenade;
		
		public override void Start()
		{
			base.Start();
			base.isAttacking = true;
		}
		
		public virtual void OnEnable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.AddListener(NotifyType.GrenadeTweenDone, new NotifyMgr.NotifyDelegate(OnGrenadeHit));
			}
		}
		
		public virtual void OnDisable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.RemoveListener(NotifyType.GrenadeTweenDone, new NotifyMgr.NotifyDelegate(OnGrenadeHit));
			}
		}
		
		public void ThrowGrenade()
		{
			GameObject spawnPoint = Util.Find(base.gameObject, "GrenadeSpawn");
			// Both GrenadeSpawn and goTarget must exist; the result is null without a
			// GrenadeSource child.
			grenade = SpawnGrenade(spawnPoint.transform.position, goTarget.transform);
		}
		
		public override bool IsWaiting()
		{
			return grenade != null && grenade.activeSelf;
		}
		
		public override void OnDone()
		{
			PostFighterHit();
			base.OnDone();
		}
		
		private GameObject SpawnGrenade(Vector3 from, Transform to)
		{
			GameObject source = Util.Find(base.gameObject, "GrenadeSource");
			if (source == null)
			{
				return null;
			}
			GameObject instance = (GameObject)UnityEngine.Object.Instantiate(source);
			from.z = -3f;
			instance.transform.position = from;
			Vector3 position = to.position;
			GrenadeTween tween = instance.GetComponent<GrenadeTween>();
			if (tween != null)
			{
				// This moves the target itself to z -3, matching the grenade's depth, before the
				// tween is aimed at it.
				position.z = -3f;
				to.position = position;
				tween.target = to;
			}
			instance.SetActive(true);
			return instance;
		}
		
		public void OnGrenadeHit(Notify n)
		{
			if (n == null)
			{
				return;
			}
			// n.data must not be null here, and "position" must be a boxed Vector3.
			if (!n.data.ContainsKey("position"))
			{
				return;
			}
			Vector3 pos = (Vector3)n.data["position"];
			CreateExplosion(pos);
		}
		
		public void CreateExplosion(Vector3 pos)
		{
			GameObject source = Util.Find(base.gameObject, "Explosion");
			if (source != null)
			{
				GameObject instance = (GameObject)UnityEngine.Object.Instantiate(source);
				instance.SetActive(true);
				pos.z = -3f;
				instance.transform.position = pos;
			}
		}
	}
}
