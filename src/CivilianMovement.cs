using UnityEngine;

namespace LORVINEX
{
public class CivilianMovement : ALTBehaviour
{
	[SerializeField] private float speed = 2f;
	[SerializeField] private Vector2 direction = new Vector2(1,1);
	[SerializeField] private float speedCoeff = 25f;

	private float prevPosX;
	private float speedNormalised;

	// Use this for initialization
	void OnEnable ()
	{
        // Set only on enable, so speed changes apply at the next enable.
        speedNormalised = speed / speedCoeff;
	}

	// Update is called once per frame
	void Update ()
	{
		// move it
		if( speed > 0 )
		{
			// The move is per frame, not per second. 2 / 25 moves 0.08 units each frame, scaled by
			// timeScale.
			transform.position = new Vector3( transform.position.x - (speedNormalised * Time.timeScale), transform.position.y, transform.position.z);
        }
	}
}
}
