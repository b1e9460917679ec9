using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX {
	public class DataSection : MonoBehaviour {
		[Tooltip("What plane is this for")]
		public RunnerPlane plane;
		[Tooltip("Starting difficulty")]
		public float diffBase = 1;
		[Tooltip("Set with a number starting from 1. The bigger the number, the more chance it will be used. If the number is less, it will be used less frequently")]
		public int frequency = 5; // default 5, starting from 1
		[Tooltip("Minimum distance between copies of this section")]
		public float minDistance = 50f;
		[Tooltip("Leave blank if used for all themes, otherwise specify a comma separated list of themes where this section will appear (e.g. ThemeCity, ThemeDesert)")]
		public string themes = string.Empty; // Leave empty if used for all themes, otherwise, comma separated: ThemeCity, ThemeDesert
		[Tooltip("Minimum player level before this section can be used")]
		public int playerLevel = 1;
		[Tooltip("If this player pref is true, do not use this section")]
		public string prefNameDisable = string.Empty;
		public string prefNameEnable = string.Empty;
		[Tooltip("This section can only be used if player reached startDistance or higher")]
		public float startDistance;
		[Tooltip("If set to true, will be used regardless of difficulty setting")]
		public bool alwaysUsed;
		public bool restrictDistance;
		public bool restrictCampaignMode;
		public bool terminalSection;
		[Tooltip("DO NOT MODIFY, auto generated")]
		public float diffMin; // DO NOT MODIFY, auto generated
		[Tooltip("DO NOT MODIFY, auto generated")]
		public float diffMax; // DO NOT MODIFY, auto generated

		private float diffCurr;
		public float lastUsedDistance;
		private DataConstants dc;
		private UserDataMgr udm;
		private string[] themeSet;
		private List<GroupData> groups = new List<GroupData>();
		private List<ObstacleData> obstacles = new List<ObstacleData>();

		private static readonly string[] seps = { " ", ",", "\n" };
		private static Dictionary<string, string[]> themeDict = new Dictionary<string, string[]>();

		private void Start() {
			ComputeMinMax();
		}

		public float GetDiffMin() {
			return diffMin;
		}

		public float GetDiffMax() {
			return diffMax;
		}

		// Delete all children that are already inactive before instantiation, making computation more efficient
		private void DeleteDisabledObjects(GameObject parent) {
			if (parent == null) {
				return;
			} else if (!parent.activeSelf) {
				GameObject.Destroy(parent);
				return;
			}

			foreach (Transform child in parent.transform) {
				DeleteDisabledObjects(child.gameObject);
			}
		}

		// Determine how difficult this DataSection is
		public void ComputeMinMax() {
			if (diffMin != 0 && diffMax != 0) {
				return;
			}

			diffMin = diffBase;
			diffMax = diffBase;

			float d = 0;

			// Process coin groups first as only one can be used
			CoinGroup[] csets = gameObject.GetComponentsInChildren<CoinGroup>(true);
			foreach (CoinGroup c in csets) {
				if (c == null) {
					continue;
				}

				GameObject parent = c.gameObject;
				parent.SetActive(false);

				float diff = GetMax(parent);
				if (d < diff) {
					d = diff;
				}
			}

			diffMax += d;

			// Process children that are not coin groups
			foreach (Transform child in transform) {
				CoinGroup cg = child.GetComponent<CoinGroup>();
				if (cg != null) {
					continue;
				}

				diffMax += GetMax(child.gameObject);
			}
		}

		private void FillGroupsData() {
			groups.Clear();

			CoinGroup[] csets = gameObject.GetComponentsInChildren<CoinGroup>(true);
			foreach (CoinGroup c in csets) {
				if (c == null) {
					continue;
				}

				GameObject parent = c.gameObject;
				parent.SetActive(false);

				float diff = GetMax(parent);
				groups.Add(new GroupData(c, diff));
			}

			// Process children that are not coin groups
			foreach (Transform child in transform) {
				CoinGroup cg = child.GetComponent<CoinGroup>();
				if (cg != null) {
					continue;
				}

				AddChildrenToObstacles(child.gameObject);
			}
		}

		private float GetMax(GameObject go) {
			if (go == null) {
				return 0;
			}

			float total = 0;

			Enemy[] enemies = go.GetComponentsInChildren<Enemy>(true);
			GenerateEnemy[] genEnemy = go.GetComponentsInChildren<GenerateEnemy>(true);
			HazardBlock[] hazards = go.GetComponentsInChildren<HazardBlock>(true);
			RoadPit[] pits = go.GetComponentsInChildren<RoadPit>(true);
			if (enemies != null && enemies.Length > 0) {
				total += GetDiff(ObjType.Enemy) * enemies.Length;
			}
			if (genEnemy != null && genEnemy.Length > 0) {
				total += GetDiff(ObjType.Enemy) * genEnemy.Length;
			}
			if (hazards != null && hazards.Length > 0) {
				total += GetDiff(ObjType.Hazard) * hazards.Length;
			}
			if (pits != null && pits.Length > 0) {
				total += GetDiff(ObjType.Pit) * pits.Length;
			}

			return total;
		}

		private void AddChildrenToObstacles(GameObject go) {
			if (go == null) {
				return;
			}

			Enemy[] enemies = go.GetComponentsInChildren<Enemy>(true);
			GenerateEnemy[] genEnemy = go.GetComponentsInChildren<GenerateEnemy>(true);
			HazardBlock[] hazards = go.GetComponentsInChildren<HazardBlock>(true);
			RoadPit[] pits = go.GetComponentsInChildren<RoadPit>(true);
			if (enemies != null) {
				foreach (Enemy e in enemies) {
					obstacles.Add(new ObstacleData(e.gameObject, GetDiff(ObjType.Enemy), ObjType.Enemy));
				}
			}
			if (genEnemy != null) {
				foreach (GenerateEnemy e in genEnemy) {
					obstacles.Add(new ObstacleData(e.gameObject, GetDiff(ObjType.Enemy), ObjType.Enemy));
				}
			}
			if (hazards != null) {
				foreach (HazardBlock h in hazards) {
					obstacles.Add(new ObstacleData(h.gameObject, GetDiff(ObjType.Hazard), ObjType.Hazard));
				}
			}
			if (pits != null) {
				foreach (RoadPit p in pits) {
					obstacles.Add(new ObstacleData(p.gameObject, GetDiff(ObjType.Pit), ObjType.Pit));
				}
			}
		}

		public enum ObjType {
			None,
			Enemy,
			Pit,
			Hazard = 4
		}

		private float GetDiff(ObjType type) {
			if (dc == null) {
				dc = Resources.Load<DataConstants>("Constants");
			}
			if (dc == null) {
				return 0;
			}

			switch (type) {
			case ObjType.Enemy:
				return dc.diffRunEnemy;
			case ObjType.Pit:
				return dc.diffRunPit;
			case ObjType.Hazard:
				return dc.diffRunHazard;
			default:
				return 0;
			}
		}

		public IEnumerator ActivateCoroutine(float min, float max, bool useMaxDiff) {
			FillGroupsData();
			int enabledCount = 0;

			diffCurr = this.diffBase;
			float diffTarget = Random.Range((int)this.diffBase, (int)max + 1);

			// Disable all enemies
			foreach (Transform child in transform) {
				if (child == null || child.gameObject == null) {
					continue;
				}

				Enemy[] enemies = child.GetComponentsInChildren<Enemy>(true);
				if (enemies != null && enemies.Length > 0) {
					child.gameObject.SetActive(false);
					continue;
				}

				HazardBlock[] hazards = child.GetComponentsInChildren<HazardBlock>(true);
				if (hazards != null && hazards.Length > 0) {
					bool allow = true;
					foreach (HazardBlock h in hazards) {
						if (!h.allowGeneratorHide) {
							allow = false;
							break;
						}
					}

					if (allow) {
						child.gameObject.SetActive(false);
					}
				}
			}

			yield return new WaitForEndOfFrame();

			GroupData gdDefault = null;

			// Enable one group of coins randomly (maximum one allowed)
			if (groups.Count > 0) {
				bool foundGroup = false;
				if (useMaxDiff) {
					int maxIndex = -1;
					float maxValue = -1;

					for (int i = 0; i < groups.Count; ++i) {
						GroupData gd = groups[i];
						if (gd == null) {
							continue;
						}

						if (maxValue < gd.diff) {
							maxValue = gd.diff;
							maxIndex = i;
						}
					}

					if (maxIndex >= 0 && maxIndex < groups.Count) {
						GroupData gd = groups[maxIndex];

						if (gd != null && gd.cg != null && gd.cg.gameObject != null) {
							gd.cg.gameObject.SetActive(true);
							this.diffCurr += gd.diff;
							++enabledCount;
							foundGroup = true;

#if UNITY_EDITOR
							Debug.Log("(>>>) [" + gameObject.name + "] Activate max group - " + gd.cg.gameObject.name + " with diff = " + gd.diff + ", diffCurr = " + diffCurr);
#endif
						}
					}
				}

				if (!foundGroup) {
					int index = Random.Range(0, groups.Count);

					for (int i = 0; i < groups.Count; ++i) {
						GroupData gd = groups[(index + i) % groups.Count];

						if (gd == null || gd.cg == null) {
							continue;
						}

						if (gd.cg.gameObject == null) {
							continue;
						}

						if (gdDefault == null && HaveCoinsInGroup(gd.cg.gameObject.transform)) {
							gdDefault = gd;
						}

						float diffNew = gd.diff + this.diffCurr;
						if (min <= diffNew && diffNew <= max) {
							gd.cg.gameObject.SetActive(true);
							this.diffCurr += gd.diff;
							++enabledCount;

#if UNITY_EDITOR
							Debug.Log("(>>>) [" + gameObject.name + "] Activate group - " + gd.cg.gameObject.name + " with diff = " + gd.diff + ", diffCurr = " + diffCurr);
#endif

							break;
						}
					}
				}
			}

			if (enabledCount == 0) {
#if UNITY_EDITOR
				Debug.Log(gameObject.name + ": enabledCount = 0");
#endif
			}

			// No group found, activate coin group with coin object
			if (enabledCount == 0 && gdDefault != null && gdDefault.cg != null && gdDefault.cg.gameObject != null) {
				GameObject go = gdDefault.cg.gameObject;

				Enemy[] enemies = go.GetComponentsInChildren<Enemy>(true);
				GenerateEnemy[] genEnemy = go.GetComponentsInChildren<GenerateEnemy>(true);
				HazardBlock[] hazards = go.GetComponentsInChildren<HazardBlock>(true);
				RoadPit[] pits = go.GetComponentsInChildren<RoadPit>(true);
				foreach (Enemy e in enemies) {
					GameObject.Destroy(e.gameObject);
				}
				foreach (GenerateEnemy e in genEnemy) {
					GameObject.Destroy(e.gameObject);
				}
				foreach (HazardBlock h in hazards) {
					GameObject.Destroy(h.gameObject);
				}
				foreach (RoadPit p in pits) {
					GameObject.Destroy(p.gameObject);
				}
				go.SetActive(true);
				++enabledCount;

#if UNITY_EDITOR
				Debug.Log("(>>>) [" + gameObject.name + "] Activate default group - " + go.name);
#endif
			}

			yield return new WaitForEndOfFrame();

			float diffLeft = diffTarget - diffCurr;

			// Random enemies and hazards
			if (diffLeft < 1 && enabledCount > 0) {
				yield break;
			}

			int activated = 0;
			while (activated < obstacles.Count && (diffLeft > 0 || enabledCount <= 0)) {
				bool found = false;
				int index = Random.Range(0, obstacles.Count);

				for (int i = 0; i < obstacles.Count; ++i) {
					ObstacleData od = obstacles[(index + i) % obstacles.Count];

					if (od == null || od.go == null) {
						continue;
					}

					if (od.go.activeSelf) {
						continue;
					}

					if (od.diff > diffLeft && enabledCount > 0) {
						continue;
					}

					od.go.SetActive(true);
					found = true;
					++activated;
					++enabledCount;
					diffLeft -= od.diff;

					break;
				}

				if (!found) {
					break;
				}

				yield return new WaitForEndOfFrame();
			}
		}

		// Checks the whole subtree for an object named like a coin
		private bool HaveCoinsInGroup(Transform tParent) {
			if (tParent == null) {
				return false;
			}

			foreach (Transform child in tParent) {
				if (child.name.IndexOf("Coin", System.StringComparison.OrdinalIgnoreCase) != -1) {
					return true;
				}

				if (HaveCoinsInGroup(child)) {
					return true;
				}
			}

			return false;
		}

		public void InitUsed() {
			this.lastUsedDistance = 0;
		}

		public void AddLastUsedDistance(float delta) {
			if (this.lastUsedDistance > 0) {
				this.lastUsedDistance += delta;
			}
		}

		public void SetUsed(float currDistance) {
			this.lastUsedDistance = currDistance;
		}

		// Check using distance and availability w.r.t. chosen level (not player choice level)
		public bool CanUse(float currDistance) {
			if (startDistance >= currDistance) {
				return false;
			}

			if (!string.IsNullOrEmpty(prefNameDisable) && GameMgr.GetUDM().GetBool(prefNameDisable, false)) {
				return false;
			}

			if (!string.IsNullOrEmpty(prefNameEnable) && !GameMgr.GetUDM().GetBool(prefNameEnable, false)) {
				return false;
			}

			bool isEndless = GameMgr.GetUDM().GetBool("RunIsEndlessMode", false);
			if (!isEndless && restrictDistance) {
				int targetDist = GameMgr.GetUDM().GetInt("RunLevelTargetDistance", 0);
				if (currDistance >= targetDist - 175) {
					return false;
				}
			}

			if (terminalSection) {
				return false;
			}

			if (!isEndless && restrictCampaignMode) {
				return false;
			}

			if (this.lastUsedDistance <= 0) {
				return true;
			} else if (currDistance - this.lastUsedDistance > minDistance) {
				return true;
			}
			return false;
		}

		public float GetRoomDifficulty() {
			return this.diffCurr;
		}

		public bool ValidWithTheme(string themeName) {
			if (string.IsNullOrEmpty(themes)) {
				return true;
			}
			if (string.IsNullOrEmpty(themeName)) {
				return true;
			}

			if (themeSet == null) {
				themeSet = themes.Split(seps, System.StringSplitOptions.RemoveEmptyEntries);
			}

			foreach (string t in themeSet) {
				if (Util.StringCompare(t, themeName, false) == 0) {
					return true;
				}
			}

			return false;
		}

		// Slightly efficient version if you don't have a DataSection object
		public static bool ValidWithTheme(string themeName, string themesList) {
			if (string.IsNullOrEmpty(themesList)) {
				return true;
			}
			if (string.IsNullOrEmpty(themeName)) {
				return true;
			}

			if (!themeDict.ContainsKey(themesList)) {
				themeDict[themesList] = themesList.Split(seps, System.StringSplitOptions.RemoveEmptyEntries);
			}

			foreach (string t in themeDict[themesList]) {
				if (Util.StringCompare(t, themeName, false) == 0) {
					return true;
				}
			}

			return false;
		}

		private class GroupData {
			public CoinGroup cg;
			public float diff;

			public GroupData(CoinGroup _cg, float _diff) {
				this.cg = _cg;
				this.diff = _diff;
			}
		}

		private class ObstacleData {
			public GameObject go;
			public float diff;
			public ObjType type;

			public ObstacleData(GameObject _go, float _diff, ObjType type) {
				this.go = _go;
				this.diff = _diff;
				this.type = type;
			}
		}
	}
}
