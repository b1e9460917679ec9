using LORVINEX;
using UnityEngine;

namespace LORVINEX.Tests {
	// The in-process tests' side of Unity: the GameMgr object as _Main holds it, and frames at 60 per second.
	public static class InProcess {
		public const float DT = 1 / 60f;

		public static GameObject BootGameMgr() {
			GameObject go = new GameObject("GameMgr");
			go.AddComponent<SwrveComponent>();
			go.AddComponent<GameMgr>();
			Engine.Step(DT);
			return go;
		}

		// The host's own _Main, booted in this process to the main menu, as in a new process: GameMgr.Start's
		// Transactions.Init adds the device extras once only.
		public static void BootMain() {
			Engine.Reset();
			Transactions.extras.Clear();
			Host.Scenes.Register();
			Application.LoadLevel("_Main");
			Seconds(4);
		}

		public static void Frames(int n) {
			for (int i = 0; i < n; i++)
				Engine.Step(DT);
		}

		public static void Seconds(float seconds) {
			for (float t = 0; t < seconds; t += DT)
				Engine.Step(DT);
		}
	}
}
