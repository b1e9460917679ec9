/*
 * Asset that records objects to be loaded from Resources: Add files each SaveToResources component
 * under the list for its type, storing a path built from the type name, a slash and the object
 * name, along with its local position, scale, rotation and parent name. Run sections are entered
 * twice, once as a ResObject and once as a ResSection that keeps the DataSection's theme list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX {
	[System.Serializable]
	public class ResourcesData : ScriptableObject {
		[System.Serializable]
		public class ResObject {
			public string path;
			public string parentName;
			public Vector3 localPosition;
			public Vector3 localScale;
			public Quaternion localRotation;
		}

		[System.Serializable]
		public class ResSection {
			public string path;
			public string themes;
		}

		public List<ResObject> runDataL = new List<ResObject>();
		public List<ResObject> runSectionL = new List<ResObject>();
		public List<ResObject> runCharL = new List<ResObject>();
		public List<ResObject> runThemeL = new List<ResObject>();

		public List<ResObject> robotDataL = new List<ResObject>();
		public List<ResObject> robotCharL = new List<ResObject>();
		public List<ResObject> robotThemeL = new List<ResObject>();

		public List<ResSection> runSectionDataL = new List<ResSection>();

		public void OnDestroy() {
			Util.Log("Scriptable object is destroyed");
		}

		public void Add(SaveToResources comp) {
			if (comp == null) {
				return;
			}

			List<ResObject> currList = null;
			// Types with no case here leave currList null, so nothing goes into the ResObject
			// lists.
			switch (comp.type) {
			case ResourcesType.RunData:
				currList = runDataL;
				break;
			case ResourcesType.RunSection:
				currList = runSectionL;
				break;
			case ResourcesType.RunTheme:
				currList = runThemeL;
				break;
			case ResourcesType.RunChar:
				currList = runCharL;
				break;

			case ResourcesType.RobotData:
				currList = robotDataL;
				break;
			case ResourcesType.RobotTheme:
				currList = robotThemeL;
				break;
			case ResourcesType.RobotChar:
				currList = robotCharL;
				break;

			}

			// For example, a RunSection component on an object named Bridge gives the path
			// "RunSection/Bridge".
			string path = comp.type.ToString() + "/" + comp.name ;

			if (currList != null) {
				// There is no duplicate check, so adding the same component twice stores two
				// entries.
				currList.Add(new ResObject());
				ResObject last = currList.Last();

				if (last != null) {
					last.path = path;

					Transform tLocal = comp.transform;
					last.localPosition = tLocal.localPosition;
					last.localScale = tLocal.localScale;
					last.localRotation = tLocal.localRotation;

					// Root objects leave parentName unset.
					if (comp.transform != null && comp.transform.parent != null) {
						last.parentName = comp.transform.parent.name;
					}
				}
			}

			if (comp.type == ResourcesType.RunSection) {
				runSectionDataL.Add(new ResSection());

				ResSection last = runSectionDataL.Last();
				if (last != null) {
					last.path = path;
					var section = comp.GetComponent<DataSection>();
					if (section != null) {
						// Themes stay unset when the object has no DataSection;
						// DataSection.ValidWithTheme treats an empty list as valid for every
						// theme.
						last.themes = section.themes;
					}
				}
			}
		}
	}
}
