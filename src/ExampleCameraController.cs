using UnityEngine;

public class ExampleCameraController : MonoBehaviour 
{
	GameObject player;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Retries the tag lookup each frame until found, then follows only x, 5 units ahead.
		if (player == null) 
		{
			player = GameObject.FindGameObjectWithTag ("Player");
		}
		else 
		{
			transform.position = new Vector3(player.transform.position.x + 5, transform.position.y, transform.position.z);
		}
	}
}
