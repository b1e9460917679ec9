/*
 * Asset listing pairs that each link one sentai GameObject to one vehicle GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX {
	[System.Serializable]
	public class Pair {
		public GameObject sentai;
		public GameObject vehicle;
	}

	public class DataSentaiToVehicle : ScriptableObject {
		public List<Pair> pairs = new List<Pair>();
	}
}
