/*
 * Loads the Robot scene additively and asynchronously, then each frame checks whether it has
 * finished; once the RobotMode object exists, it deactivates it and moves it to the origin.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
	private AsyncOperation asyncLoad;
	private bool loaded = false;

	// Use this for initialization
	void Start () {
		asyncLoad = Application.LoadLevelAdditiveAsync("Robot");
		loaded = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (loaded == false) {
			if (asyncLoad.isDone) {
				GameObject g = GameObject.Find("RobotMode");
				if (g) {
					Debug.Log("Disable RobotMode");
					g.SetActive(false);
					g.transform.position = new Vector3(0,0,0);
					loaded = true;
				}
			}
		}
	}
}
