/*
 * Controls one enemy during a run. At Start it finds the enemy data row that matches its prefab
 * name, which sets the prize and whether jumping over the enemy kills it. It destroys itself if
 * the player level, the distance check or the theme rule it. While enabled it listens for
 * jump-over, run-start, player-dying, laser-hit and pit notifications, plus destroy-invulnerable
 * for invulnerable enemies. It also polls the camera so the entry sound and animation play once.
 * Touching the player posts kill-player notifications. Most death paths go through OnDeath, which
 * can award the prize through HandleData, disables colliders and schedules destruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace LORVINEX
{
	public class Enemy : ALTBehaviour
	{
		public bool isInvulnerable;

		public string spawnEventName = string.Empty;

		public AudioClip clipAppear;

		public AudioClip clipDeath;

		public AudioClip clipRunLoop;

		public InfoClip[] clipAppearSet;

		public InfoClip[] clipDeathSet;

		public GameObject goExplosion;

		[SerializeField]
		private float vehicleDamage = 2f;

		[SerializeField]
		private GameObject goJumpTrigger;

		[SerializeField]
		private GameObject goSprite;

		/// <summary>
		/// Start overwrites this with the data row's canJumpOver, and it decides whether the
		/// JumpTrigger child is active.
		/// </summary>
		private bool killIfJumpedOver = true;

		/// <summary>
		/// An empty prize stays in place when no data row matches or the matching row has no prize.
		/// </summary>
		private PrizeData prize = new PrizeData();

		private bool killNotified;

		private bool collidedWithPit;

		private bool killedPlayer;

		private bool isDead;

		private bool isInCamera;

		private bool jumpTriggered;

		private EnemyMovement movement;

		/// <summary>
		/// Centred on the origin in object space. ComputeBounds gives it size 10, so it spans -5 to
		/// 5 on each axis, and CheckIsInMainCamera shifts it by the object's position before the
		/// camera test.
		/// </summary>
		private Bounds localBounds = new Bounds(Vector3.zero, Vector3.zero);

		/// <summary>
		/// Holds the colliders that were turned into triggers after killing the player, so that
		/// Update can make them solid again and then clear the list.
		/// </summary>
		private List<Collider2D> modifiedColliders = new List<Collider2D>();

		public bool IsDead()
		{
			return isDead;
		}

		public void SetKillIfJumpedOver(bool b)
		{
			killIfJumpedOver = b;
		}

		private bool IsDeadAnimationPlaying()
		{
			return Util.IsAnimationPlaying(goSprite, "Dead");
		}

		private void Init()
		{
			killNotified = false;
			collidedWithPit = false;
			killedPlayer = false;
			isDead = false;
			isInCamera = false;
			if (movement != null)
			{
				movement.enabled = true;
			}
		}

		private void Start()
		{
			collidedWithPit = false;
			killNotified = false;
			if (goSprite == null)
			{
				goSprite = Util.Find(base.gameObject, "Sprite");
			}
			DataEnemy dataEnemy = GameMgr.Instance.GetDataEnemy();
			if (dataEnemy == null)
			{
				return;
			}
			// Instantiated copies carry "(Clone)" in their name. Removing it lets the name match
			// the prefab names in the data, and the stripped name is also what the prize and
			// analytics calls use.
			base.name = base.name.Replace("(Clone)", string.Empty);
			int playerLevel = GameMgr.GetUDM().GetInt("PlayerLevel");
			foreach (InfoEnemy info in dataEnemy.infos)
			{
				if (info.obj == null)
				{
					continue;
				}
				// Only the first matching row is used. Destroy is deferred to the end of the
				// frame, so the rest of Start still runs after a rejection.
				if (Util.StringCompare(info.obj.name, base.name) == 0)
				{
					if (info.prize != null)
					{
						prize = new PrizeData(info.prize);
						prize = GetSwrveGoldPerKill(base.name, prize);
					}
					SetKillIfJumpedOver(info.canJumpOver);
					if (info.playerLevel > playerLevel)
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
					else if (!IsMinDistanceReached(info.minDistance))
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
					else if (!DataSection.ValidWithTheme(GetThemeName(), info.themes))
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
					break;
				}
			}
			if (goJumpTrigger == null)
			{
				goJumpTrigger = Util.Find(base.gameObject, "JumpTrigger");
			}
			if (goJumpTrigger != null)
			{
				goJumpTrigger.SetActive(killIfJumpedOver);
			}
			ComputeBounds();
		}

		/// <summary>
		/// Reads the GoldPerKill remote resource. If that resource has an attribute named after the
		/// prefab, the value is split on spaces, commas or newlines and parsed as type, then
		/// amount; "1 25" gives (PrizeType)1 with amount 25. Any exception, such as an
		/// uninitialised SDK or a malformed value, is logged and the prize passed in is returned.
		/// </summary>
		private PrizeData GetSwrveGoldPerKill(string prefabName, PrizeData defaultValue)
		{
			PrizeData result = defaultValue;
			string resourceName = "GoldPerKill";
			try
			{
				Swrve.ResourceManager.SwrveResourceManager resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
				Swrve.ResourceManager.SwrveResource resource = resourceManager.GetResource(resourceName);
				char[] separator = new char[3] { ' ', ',', '\n' };
				if (resource.Attributes.ContainsKey(prefabName))
				{
					string prizeValue = resource.Attributes[prefabName];
					string[] prizeParts = prizeValue.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					return new PrizeData
					{
						type = (PrizeType)int.Parse(prizeParts[0]),
						amount = int.Parse(prizeParts[1])
					};
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Something went wrong trying to get enemy prize values from Swrve :" + ex.ToString());
			}
			return result;
		}

		private void ComputeBounds()
		{
			localBounds.size = Vector3.one * 10f;
		}

		private void GetBoundsRecursive(Transform t)
		{
			if (t == null)
			{
				return;
			}
			if (t.renderer != null)
			{
				Bounds bounds = t.renderer.bounds;
				Vector3 min = localBounds.min;
				Vector3 max = localBounds.max;
				if (bounds.min.x < min.x)
				{
					min.x = bounds.min.x;
				}
				if (bounds.min.y < min.y)
				{
					min.y = bounds.min.y;
				}
				if (bounds.max.x > max.x)
				{
					max.x = bounds.max.x;
				}
				if (bounds.max.y > max.y)
				{
					max.y = bounds.max.y;
				}
				localBounds.min = min;
				localBounds.max = max;
			}
			foreach (Transform child in t)
			{
				GetBoundsRecursive(child);
			}
		}

		/// <summary>
		/// Returns true when there is no player or no RunnerController, so a missing player never
		/// blocks a spawn. Otherwise it returns false only when minDistance is larger than the
		/// computed distance.
		/// </summary>
		private bool IsMinDistanceReached(int minDistance)
		{
			GameObject playerGO = GameMgr.Instance.GetPlayerGO();
			if (playerGO == null)
			{
				return true;
			}
			RunnerController runner = playerGO.GetComponent<RunnerController>();
			if (runner != null)
			{
				int distance = runner.GetTotalTravelDistance();
				int positionX = (int)base.transform.position.x;
				distance += positionX - distance;
				if (minDistance > distance)
				{
					return false;
				}
			}
			return true;
		}

		private void Update()
		{
			if (IsDeadAnimationPlaying())
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			if (movement != null && movement.IsMoving() && movement.enabled && movement.playRunAnimation && !Util.IsAnimationPlaying(goSprite, "Run"))
			{
				Util.SetAnimation(goSprite, "Run");
			}
			// After a pit hit, the enemy falls under physics until y reaches -5 and is then
			// destroyed.
			if (collidedWithPit && base.transform.position.y <= -5f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			// The colliders that CollideWithPlayer turned into triggers are made solid again on
			// the next Update after the kill.
			if (killedPlayer && modifiedColliders.Count > 0)
			{
				foreach (Collider2D modifiedCollider in modifiedColliders)
				{
					modifiedCollider.isTrigger = false;
				}
				modifiedColliders.Clear();
			}
		}

		/// <summary>
		/// While the enemy is dead, each physics step zeroes the velocity and puts the body to
		/// sleep, so the corpse stays in place.
		/// </summary>
		private void FixedUpdate()
		{
			if (isDead && base.rigidbody2D != null)
			{
				base.rigidbody2D.velocity = default(Vector3);
				base.rigidbody2D.Sleep();
			}
		}

		/// <summary>
		/// Polls every 0.05 seconds and exits at once if there is no game state. isInCamera is
		/// updated even when the game is not playing. An enemy that came into view during that time
		/// therefore triggers nothing when play resumes, unless it leaves the view and enters
		/// again. The coroutine ends after the first entry during play.
		/// </summary>
		private IEnumerator CheckIsInMainCamera()
		{
			GameStateMgr gsMgr = GetGameStateMgr();
			if (gsMgr == null)
			{
				yield break;
			}
			GameState gs = gsMgr.GetCurrentState();
			if (gs == null)
			{
				yield break;
			}
			while (true)
			{
				yield return new WaitForSeconds(0.05f);
				bool prev = isInCamera;
				Bounds bounds = localBounds;
				bounds.min += base.transform.position;
				bounds.max += base.transform.position;
				isInCamera = Util.IsInMainCamera(bounds);
				if (!gs.IsPlaying())
				{
					continue;
				}
				if (prev != isInCamera && isInCamera)
				{
					PlayAppearSFX();
					Util.SetAnimation(goSprite, "Enter");
					if (spawnEventName.Length > 0)
					{
						Analytics.EventDataBegin();
						if (GameMgr.GetUDM() != null)
						{
							Analytics.EventSetName("run." + GameMgr.GetUDM().GetCurrCharAndLevel() + ".spawn." + spawnEventName);
						}
						Analytics.EventDataEnd();
					}
					break;
				}
			}
		}

		private void PlayAppearSFX()
		{
			PlayRandomSFX(clipAppearSet, clipAppear);
		}

		private void PlayDeathSFX()
		{
			PlayRandomSFX(clipDeathSet, clipDeath);
		}

		/// <summary>
		/// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
		/// Length-1. The single clip is used only when the set is null or empty.
		/// </summary>
		private void PlayRandomSFX(InfoClip[] clipSet, AudioClip single)
		{
			AudioMgr audioMgr = GetAudioMgr();
			if (audioMgr == null)
			{
				return;
			}
			if (clipSet != null && clipSet.Length > 0)
			{
				int clipIndex = UnityEngine.Random.Range(0, clipSet.Length);
				audioMgr.PlaySFX(clipSet[clipIndex]);
			}
			else if (single != null)
			{
				audioMgr.PlaySFX(single);
			}
		}

		/// <summary>
		/// OnDisable removes the destroy-invulnerable listener based on the same isInvulnerable
		/// flag, so the flag must not change while the component is enabled.
		/// </summary>
		private void OnEnable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.AddListener(NotifyType.RunPlayerJumpOverEnemy,
				                      OnJumpedOver);
				notifyMgr.AddListener(NotifyType.RunPlayerStartRun,
				                      OnStartRunning);
				notifyMgr.AddListener(NotifyType.RunPlayerDying,
				                      OnPlayerDying);
				notifyMgr.AddListener(NotifyType.VehicleLaserHitEnemy,
				                      OnLaserHit);
				notifyMgr.AddListener(NotifyType.RunPitKillEnemy,
				                      OnPitCollision);
				if (isInvulnerable)
				{
					notifyMgr.AddListener(NotifyType.DestroyInvulnerable,
					                      OnDestroyInvulnerable);
				}
			}
			// The coroutine is started by name so that OnDisable can stop it by name. The looping
			// run sound starts only if sound effects are on at the moment the component is
			// enabled.
			movement = (EnemyMovement)base.gameObject.GetComponent(typeof(EnemyMovement));
			StartCoroutine("CheckIsInMainCamera");
			if (GetAudioMgr() != null && GetAudioMgr().IsSfxEnabled() && base.audio != null && clipRunLoop != null)
			{
				base.audio.clip = clipRunLoop;
				base.audio.loop = true;
				base.audio.Play();
			}
		}

		private void OnDisable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.RemoveListener(NotifyType.RunPlayerJumpOverEnemy,
				                         OnJumpedOver);
				notifyMgr.RemoveListener(NotifyType.RunPlayerStartRun,
				                         OnStartRunning);
				notifyMgr.RemoveListener(NotifyType.RunPlayerDying,
				                         OnPlayerDying);
				notifyMgr.RemoveListener(NotifyType.VehicleLaserHitEnemy,
				                         OnLaserHit);
				notifyMgr.RemoveListener(NotifyType.RunPitKillEnemy,
				                         OnPitCollision);
				if (isInvulnerable)
				{
					notifyMgr.RemoveListener(NotifyType.DestroyInvulnerable,
					                         OnDestroyInvulnerable);
				}
			}
			StopCoroutine("CheckIsInMainCamera");
		}

		public void OnDeath()
		{
			OnDeath(false);
		}

		/// <summary>
		/// Runs only once: after isDead is set, later calls do nothing. An invulnerable enemy dies
		/// only when overrideInvulnerability is true. doHandleData decides whether the prize is
		/// awarded here. Colliders are disabled at once, and the object is destroyed after 10
		/// seconds unless Update destroys it sooner.
		/// </summary>
		public void OnDeath(bool doHandleData, bool overrideInvulnerability = false)
		{
			if (!isDead && (!isInvulnerable || overrideInvulnerability))
			{
				isDead = true;
				if (doHandleData)
				{
					HandleData();
				}
				Collider2D[] childColliders = base.gameObject.GetComponentsInChildren<Collider2D>();
				foreach (Collider2D childCollider in childColliders)
				{
					childCollider.enabled = false;
				}
				PlayDeathSFX();
				Util.SetAnimation(goSprite, "Death");
				ActivateExplosion();
				float destroyDelay = 10f;
				UnityEngine.Object.Destroy(base.gameObject, destroyDelay);
				if (movement != null)
				{
					movement.enabled = false;
				}
			}
		}

		public void ActivateExplosion()
		{
			if (goExplosion != null)
			{
				goExplosion.SetActive(true);
			}
		}

		/// <summary>
		/// Called on both collision enter and stay. killNotified limits the notifications to one
		/// post, though it is set only when a notify manager exists. Enemies that are dead or were
		/// jumped over never kill the player. When movement is active, solid colliders become
		/// triggers so the enemy passes through the player.
		/// </summary>
		private void CollideWithPlayer(Collision2D col)
		{
			if (isDead || killNotified || jumpTriggered || GameMgr.Instance == null)
			{
				return;
			}
			GameObject playerGO = GameMgr.Instance.GetPlayerGO();
			if (col == null || col.gameObject == null)
			{
				return;
			}
			if (col.gameObject == playerGO)
			{
				NotifyMgr notifyMgr = base.GetNotifyMgr();
				if (notifyMgr != null)
				{
					Hashtable hashtable = new Hashtable();
					hashtable.Add("name", base.gameObject.name);
					hashtable.Add("gameobject", base.gameObject);
					hashtable.Add("vehicledamage", vehicleDamage);
					if (isInvulnerable)
					{
						hashtable.Add("invulnerable", isInvulnerable);
					}
					notifyMgr.PostNotify(NotifyType.RunEnemyKillPlayer, this, hashtable);
					notifyMgr.PostNotify(NotifyType.VehicleEnemyKillPlayer, this, hashtable);
					killNotified = true;
				}
				killedPlayer = true;
				if (movement != null && movement.enabled)
				{
					Collider2D[] childColliders = GetComponentsInChildren<Collider2D>();
					foreach (Collider2D childCollider in childColliders)
					{
						if (!childCollider.isTrigger)
						{
							childCollider.isTrigger = true;
							modifiedColliders.Add(childCollider);
						}
					}
				}
			}
		}

		private void OnCollisionEnter2D(Collision2D col)
		{
			CollideWithPlayer(col);
		}

		private void OnCollisionStay2D(Collision2D col)
		{
			CollideWithPlayer(col);
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			KillWithHeadstart(col);
		}

		private void OnTriggerStay2D(Collider2D col)
		{
			KillWithHeadstart(col);
		}

		/// <summary>
		/// Any trigger contact with an object tagged HeadstartCollider kills the enemy and awards
		/// its prize.
		/// </summary>
		private void KillWithHeadstart(Collider2D col)
		{
			if (col && col.gameObject && col.gameObject.tag == "HeadstartCollider")
			{
				OnDeath(true);
			}
		}

		public void OnKilledByPowerUp(Notify n)
		{
			HandleData();
		}

		/// <summary>
		/// Every enemy receives this notification, but only the enemy whose own JumpTrigger is in
		/// the data reacts. It awards the prize through HandleData and then calls OnDeath without
		/// data handling, so the prize is not added twice. jumpTriggered then stops later contact
		/// from killing the player.
		/// </summary>
		public void OnJumpedOver(Notify n)
		{
			if (n == null)
			{
				return;
			}
			if (n.data == null)
			{
				return;
			}
			if (!n.data.ContainsKey("gameobject"))
			{
				return;
			}
			if (!(goJumpTrigger == null))
			{
				Util.Log(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name);
				GameObject jumpedTrigger = (GameObject)n.data["gameobject"];
				if (jumpedTrigger == goJumpTrigger)
				{
					jumpTriggered = true;
					HandleData();
					OnDeath();
					TrackDeath(base.gameObject.name, "Jump");
				}
			}
		}

		/// <summary>
		/// Doubling applies only to the copy used for the HUD text; for example, 10 coins with a
		/// doubler shows "+20". The user-data step below passes the stored prize.
		/// </summary>
		private void HandleData()
		{
			if (GetNotifyMgr() != null)
			{
				Hashtable hashtable = new Hashtable();
				PrizeData prizeData = new PrizeData(this.prize);
				if (prizeData.type == PrizeType.Coins && GameMgr.Instance.GetInventoryMgr().HaveCoinDoubler())
				{
					prizeData.amount *= 2;
				}
				hashtable.Add("message", "+" + prizeData.ToString());
				GetNotifyMgr().PostNotify(NotifyType.HUDTextMsg, this, hashtable);
				GetNotifyMgr().PostNotify(NotifyType.RunEnemyDied, this);
			}
			UserDataMgr userDataMgr = GetUserDataMgr();
			if (userDataMgr != null)
			{
				if (prize.type == PrizeType.Coins)
				{
					userDataMgr.AddCoins(prize.amount);
				}
				else
				{
					userDataMgr.EarnedPrize(prize, base.name, "enemy");
				}
				UserDataMgr.AddToPrefsInt("CurrentEnemyKill");
			}
		}

		public void OnStartRunning(Notify n)
		{
			if (movement != null)
			{
				movement.enabled = true;
			}
		}

		/// <summary>
		/// An enemy that killed the player keeps moving. Other enemies stop and go idle, and they
		/// are destroyed when the notification's runnerplane equals the Sky plane name.
		/// </summary>
		public void OnPlayerDying(Notify n)
		{
			if (!(movement == null) && !killedPlayer)
			{
				movement.enabled = false;
				Util.SetAnimation(goSprite, "Idle");
				if ((string)n.data["runnerplane"] == RunnerPlane.Sky.ToString())
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}

		/// <summary>
		/// Disables colliders and movement, then wakes the body so it falls under physics until
		/// Update destroys it below y -5. This path awards no prize.
		/// </summary>
		private void OnPitCollision(Notify n)
		{
			if (n == null || n.data == null)
			{
				return;
			}
			if (!n.data.ContainsKey("gameobject"))
			{
				return;
			}
			GameObject pitVictim = (GameObject)n.data["gameobject"];
			if (pitVictim == base.gameObject)
			{
				Collider2D[] childColliders = base.gameObject.GetComponentsInChildren<Collider2D>();
				foreach (Collider2D childCollider in childColliders)
				{
					childCollider.enabled = false;
				}
				collidedWithPit = true;
				if (movement != null)
				{
					movement.enabled = false;
				}
				if (base.rigidbody2D != null)
				{
					base.rigidbody2D.velocity = default(Vector3);
					base.rigidbody2D.WakeUp();
				}
			}
		}

		/// <summary>
		/// Kills the enemy regardless of invulnerability and awards nothing.
		/// </summary>
		public void OnDestroyInvulnerable(Notify n)
		{
			OnDeath(false, true);
		}

		public void OnLaserHit(Notify n)
		{
			if (n == null || n.data == null)
			{
				return;
			}
			if (!n.data.ContainsKey("gameobject"))
			{
				return;
			}
			GameObject hitObject = (GameObject)n.data["gameobject"];
			if (hitObject == base.gameObject)
			{
				OnDeath(true);
			}
		}

		/// <summary>
		/// Vehicle and Runner are removed from the killer name. For example, killer "RunnerHero2",
		/// name "Spiky" and src "Jump" produce the event "run.Hero2.death.Spiky.Jump".
		/// </summary>
		public static void TrackDeath(string name, string killerName, string src)
		{
			Analytics.EventDataBegin();
			killerName = killerName.Replace("Vehicle", string.Empty);
			killerName = killerName.Replace("Runner", string.Empty);
			Analytics.EventSetName("run." + killerName + ".death." + name + "." + src);
			Analytics.EventDataEnd();
		}

		public static void TrackDeath(string name, string src)
		{
			string currCharAndLevel = GameMgr.GetUDM().GetCurrCharAndLevel();
			TrackDeath(name, currCharAndLevel, src);
		}

		/// <summary>
		/// Returns an empty string when there is no game state manager or no current state.
		/// </summary>
		private string GetThemeName()
		{
			if (GetGameStateMgr() == null)
			{
				return string.Empty;
			}
			GameStateMgr gameStateMgr = GetGameStateMgr();
			GSRun runState = (GSRun)gameStateMgr.GetCurrentState();
			if (runState == null)
			{
				return string.Empty;
			}
			return runState.GetThemeName();
		}
	}
}
