using UnityEngine;
using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// Logging, hierarchy search, localisation and small helpers, plus the Shuffle and Last list
	/// extensions.
	/// </summary>
	public static class Util {

		public static void Log(string msg) {
			Debug.Log(msg);
		}

		public static void LogWarning(string msg) {
			Debug.LogWarning(msg);
		}

		public static void LogError(string msg) {
			Debug.LogError(msg);
		}

		public static void LogDebug(string msg) {
			Debug.Log(msg);
		}

		/// <summary>
		/// Searches the whole subtree under parent, inactive objects included, direct children
		/// first. Null when parent is null or nothing matches.
		/// </summary>
		public static GameObject Find(GameObject parent, string name) {
			return Find(parent, name, true);
		}

		/// <summary>
		/// With includeInactive false, inactive children and everything under them are skipped.
		/// </summary>
		public static GameObject Find(GameObject parent, string name, bool includeInactive) {
			if (parent == null)
				return null;
			foreach (Transform t in parent.transform) {
				if ((includeInactive || t.gameObject.activeSelf) && t.name == name)
					return t.gameObject;
			}
			foreach (Transform t in parent.transform) {
				if (!includeInactive && !t.gameObject.activeSelf)
					continue;
				GameObject found = Find(t.gameObject, name, includeInactive);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Every object under parent (any depth, inactive too) whose name contains sub.
		/// </summary>
		public static GameObject[] FindObjectsWithSubString(GameObject parent, string sub) {
			List<GameObject> found = new List<GameObject>();
			if (parent != null)
				AddWithSubString(parent.transform, sub, found);
			return found.ToArray();
		}

		private static void AddWithSubString(Transform parent, string sub, List<GameObject> found) {
			foreach (Transform t in parent) {
				if (t.name.Contains(sub))
					found.Add(t.gameObject);
				AddWithSubString(t, sub, found);
			}
		}

		/// <summary>
		/// The translation of term, or the term itself when it has no text.
		/// </summary>
		public static string GetLoc(string term) {
			return GetLoc(term, term);
		}

		public static string GetLoc(string term, string defaultText) {
			string s = I2.Loc.LocalizationManager.GetTermTranslation(term, true);
			return string.IsNullOrEmpty(s) ? defaultText : s;
		}

		/// <summary>
		/// Replaces the {0} token, so other braces in the text are left alone.
		/// </summary>
		public static string GetLocReplace(string term, string param0) {
			return GetLoc(term).Replace(StringConstants.LocParam0, param0);
		}

		public static int StringCompare(string a, string b) {
			return string.Compare(a, b);
		}

		public static int StringCompare(string a, string b, bool caseSensitive) {
			return string.Compare(a, b, !caseSensitive);
		}

		public static void SetAnimation(GameObject go, string anim) {
			AnimatorHelper helper = go != null ? go.GetComponent<AnimatorHelper>() : null;
			if (helper != null)
				helper.SetAnimation(anim, string.Empty);
		}

		public static bool IsAnimationPlaying(GameObject go, string anim) {
			AnimatorHelper helper = go != null ? go.GetComponent<AnimatorHelper>() : null;
			return helper != null && helper.IsPlaying(anim);
		}

		/// <summary>
		/// Destroys the direct children whose name contains sub ("" for all), at the end of the
		/// frame.
		/// </summary>
		public static void DeleteAllChildren(GameObject go, string sub = "") {
			foreach (Transform t in go.transform) {
				if (t.name.Contains(sub))
					Object.Destroy(t.gameObject);
			}
		}

		public static void DeleteAllChildrenClones(GameObject go) {
			DeleteAllChildren(go, "(Clone)");
		}

		/// <summary>
		/// The bounds of the active renderers on go and under it; an empty box at its position
		/// when it has none.
		/// </summary>
		public static Bounds GetBounds2D(GameObject go) {
			Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
				return new Bounds(go.transform.position, Vector3.zero);
			Bounds b = renderers[0].bounds;
			foreach (Renderer r in renderers)
				b.Encapsulate(r.bounds);
			return b;
		}

		/// <summary>
		/// True when b overlaps the view of the orthographic main camera.
		/// </summary>
		public static bool IsInMainCamera(Bounds b) {
			Camera cam = Camera.main;
			if (cam == null)
				return false;
			Vector3 c = cam.transform.position;
			float h = cam.orthographicSize;
			float w = h * Screen.width / Screen.height;
			return b.max.x >= c.x - w && b.min.x <= c.x + w && b.max.y >= c.y - h && b.min.y <= c.y + h;
		}

		public static void SetSpriteColor(GameObject go, Color c) {
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			if (sr != null)
				sr.color = c;
		}

		public static void Shuffle<T>(this IList<T> list) {
			for (int i = list.Count - 1; i > 0; i--) {
				int j = Random.Range(0, i + 1);
				T t = list[i];
				list[i] = list[j];
				list[j] = t;
			}
		}

		public static T Last<T>(this List<T> list) {
			return list[list.Count - 1];
		}
	}
}
