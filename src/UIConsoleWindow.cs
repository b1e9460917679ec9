/*
 * Mirrors messages to the Unity console with an "[A]: " prefix and appends each to a label on a
 * new line; warnings get NGUI red colour tags.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIConsoleWindow : UIBase {

		public UILabel consoleBodyText;

		public override void Start ()
		{
			Debug.Log("[A]: Console Initialized");

			consoleBodyText.text = "Console Initialized";
		}

		public void Log(string message)
		{
			Debug.Log ("[A]: " + message);
			consoleBodyText.text += "\n" + message;
		}

		public void LogWarning(string message)
		{
			Debug.LogWarning ("[A]: " + message);
			consoleBodyText.text += "\n" + "[ff0000]" + message + "[-]";
		}
	}
}
