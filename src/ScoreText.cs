/*
 * Floating text that drifts by velocity and fades its TextMesh alpha over duration seconds; Spawn
 * reuses the object by moving it and restarting the timer.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour {

	public Vector3 velocity;
	public bool canFade = true;
	public float duration = 2.0f;
	private float life;
	private float alpha = 1f;
	private float startZ=1;

	void Start () {
		life = duration;
		startZ = transform.position.z;
	}
	
	void Update () {

		if(life <= 0){
			return;
		}
		life -= Time.deltaTime;

		if(canFade){
			// The fade is linear; for example, duration 2 and life 1.5 give alpha 0.75.
			alpha = life / duration;
		}else{
			alpha = 1f;
		}

	
		TextMesh tMesh = GetComponent<TextMesh>();
		if(tMesh){
			Color c = tMesh.color;
			c.a = alpha;
			tMesh.color = c;
		}
		
		
		Vector3 pos = transform.position;
		pos += velocity * Time.deltaTime;
		
		transform.position = pos;
	}
	
	public void Spawn(Vector3 pos, string text){
		
		// Keeps the depth read in Start, so callers choose only x and y.
		pos.z = startZ;
		transform.position = pos;

		TextMesh tMesh = GetComponent<TextMesh>();
		if(tMesh){
			tMesh.text = text;
		}

		life = duration;
	}

}
