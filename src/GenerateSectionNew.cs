using UnityEngine;
using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// Lays copies of its plane's sections end to end ahead of the main camera, following the
	/// parts of the level's DataProcSections. The section templates are the (inactive)
	/// DataSection objects under this object; each is as wide as its BoxCollider2D and starts at
	/// its position, as in DeleteSection.
	/// </summary>
	public class GenerateSectionNew : ALTBehaviour {
		public RunnerPlane plane;
		[Tooltip("How far past the right edge of the camera sections are laid")]
		public float lookAhead = 20f;

		DataProcSections data;
		List<DataSection> sectionSet = new List<DataSection>();
		List<GameObject> placedSet = new List<GameObject>();
		float nextX;
		float partStart;
		int partIndex;
		int nameIndex;
		bool isGenerating;
		bool hasNotified;

		void Awake() {
			foreach (DataSection ds in GetComponentsInChildren<DataSection>(true)) {
				if (ds.plane != plane || ds.GetComponent<BoxCollider2D>() == null)
					continue;
				ds.ComputeMinMax();
				sectionSet.Add(ds);
			}
			Init();
		}

		void Update() {
			if (isGenerating)
				Generate();
		}

		/// <summary>
		/// Clear gameobjects: removes every placed section and starts the course over.
		/// </summary>
		public void Init() {
			foreach (GameObject go in placedSet) {
				if (go != null)
					Destroy(go);
			}
			placedSet.Clear();
			foreach (DataSection ds in sectionSet)
				ds.InitUsed();

			nextX = transform.position.x;
			partStart = nextX;
			partIndex = 0;
			nameIndex = 0;
			isGenerating = false;
			hasNotified = false;
		}

		/// <summary>
		/// Uses the first data set of this plane that its prefs flag does not switch off.
		/// </summary>
		public void SetDataObject(GameObject runData) {
			data = null;
			DataProcHolder holder = runData.GetComponent<DataProcHolder>();
			for (int i = 0; i < holder.dataSet.Length; ++i) {
				DataProcSections d = holder.GetData(i);
				if (d == null || d.plane != plane)
					continue;
				if (d.prefsIgnoreFlag != string.Empty && GameMgr.GetUDM().GetBool(d.prefsIgnoreFlag, false))
					continue;
				data = d;
				break;
			}
		}

		/// <summary>
		/// A course left behind the camera (after the other plane or a head start) goes on from the
		/// camera's right edge.
		/// </summary>
		public void StartGenerate() {
			if (data == null)
				return;
			float camX = Camera.main.transform.position.x;
			float halfWidth = Camera.main.orthographicSize * Screen.width / Screen.height;
			if (nextX < camX - halfWidth)
				nextX = camX + halfWidth;

			isGenerating = true;
			Generate();
			if (!hasNotified && placedSet.Count > 0) {
				hasNotified = true;
				GetNotifyMgr().PostNotify(NotifyType.RunGenerateFinished, this);
			}
		}

		void Generate() {
			float camRight = Camera.main.transform.position.x + Camera.main.orthographicSize * Screen.width / Screen.height;
			while (isGenerating && nextX < camRight + lookAhead) {
				if (!PlaceNext())
					isGenerating = false;
			}
		}

		bool PlaceNext() {
			InfoProcPart part = data.GetPart(partIndex);
			// A part of length 0, or the last one, goes on for ever.
			while (part != null && part.length > 0 && nextX - partStart >= part.length && data.GetPart(partIndex + 1) != null) {
				partStart += part.length;
				part = data.GetPart(++partIndex);
			}

			float diffMin = 0, diffMax = 0;
			if (part != null) {
				int inc = part.diffIncDist > 0 ? (int)((nextX - partStart) / part.diffIncDist) : 0;
				diffMin = part.diffMinMax.min + inc;
				diffMax = part.diffMinMax.max + inc;
			}

			GSRun gs = GetGameStateMgr().GetCurrentState() as GSRun;
			string theme = gs != null ? gs.GetThemeName() : string.Empty;
			// Once the target distance is reached, the level's end section comes next.
			DataSection section = gs != null && gs.DistanceReached() ? Choose(GetTerminalSet(theme)) : null;
			bool isEnd = section != null;
			if (section == null)
				section = Choose(GetUsableSet(part, theme, diffMin, diffMax));
			if (section == null)
				section = Choose(GetUsableSet(null, theme, float.MinValue, float.MaxValue, false));
			if (section == null)
				return false;

			section.SetUsed(nextX);
			GameObject go = (GameObject)Instantiate(section.gameObject);
			go.transform.parent = transform;
			go.transform.position = new Vector3(nextX, transform.position.y, transform.position.z);
			go.SetActive(true);
			placedSet.RemoveAll(g => g == null);
			placedSet.Add(go);

			DataSection placed = go.GetComponent<DataSection>();
			placed.StartCoroutine(placed.ActivateCoroutine(diffMin, diffMax, false));
			nextX += section.GetComponent<BoxCollider2D>().size.x;
			// Nothing is laid after the end of the level.
			return !isEnd;
		}

		/// <summary>
		/// Hand-set parts take the sections named in obstacleNames, in order unless random; auto
		/// parts take those whose difficulty range meets diffMin..diffMax.
		/// </summary>
		List<DataSection> GetUsableSet(InfoProcPart part, string theme, float diffMin, float diffMax, bool checkUse = true) {
			List<DataSection> set = new List<DataSection>();
			string[] names = part != null && !part.auto && !string.IsNullOrEmpty(part.obstacleNames) ? part.obstacleNames.Split(new char[] { ' ', ',', '\n' }, System.StringSplitOptions.RemoveEmptyEntries) : null;
			foreach (DataSection ds in sectionSet) {
				if (ds.terminalSection || !ds.ValidWithTheme(theme) || (checkUse && !ds.CanUse(nextX)))
					continue;
				if (names != null) {
					if (System.Array.IndexOf(names, ds.name) < 0)
						continue;
				}
				else if (!ds.alwaysUsed && (ds.GetDiffMax() < diffMin || ds.GetDiffMin() > diffMax))
					continue;
				set.Add(ds);
			}

			if (names != null && !part.random && set.Count > 0) {
				string next = names[nameIndex++ % names.Length];
				DataSection inOrder = set.Find(ds => ds.name == next);
				if (inOrder != null)
					return new List<DataSection> { inOrder };
			}
			return set;
		}

		List<DataSection> GetTerminalSet(string theme) {
			return sectionSet.FindAll(ds => ds.terminalSection && ds.ValidWithTheme(theme));
		}

		/// <summary>
		/// Picks at random, weighted by frequency.
		/// </summary>
		DataSection Choose(List<DataSection> set) {
			int total = 0;
			foreach (DataSection ds in set)
				total += ds.frequency;
			int pick = Random.Range(0, total);
			foreach (DataSection ds in set) {
				pick -= ds.frequency;
				if (pick < 0)
					return ds;
			}
			return null;
		}
	}
}
