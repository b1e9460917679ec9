using UnityEngine;

// Global Initialization
// When game start

public class GameInit : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
