/*
 * Serializable data holders: a BundleData asset stores arrays of named object lists (parallel name
 * and parent string arrays) and named sections with float bounds.
 */
using System;
using UnityEngine;

namespace LORVINEX {
	[Serializable]
	public class BundleObjList {
		public string name;
		public string[] objName;
		public string[] objParent;
	}
	[Serializable]
	public class BundleSection {
		public string name;
		public float alwaysUsed = 0.0f;
		public float diffMin = 0.0f;
		public float diffMax;
	}
	[Serializable]
	public class BundleData : ScriptableObject {

		public BundleObjList[] objects;
		public BundleSection[] sections;
	}

}
