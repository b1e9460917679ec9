/*
 * Moves an enemy up and down between its starting local y and that height plus height, using an
 * iTween value tween that reports each value to OnTweenUpdate.
 */
using System.Collections;
using UnityEngine;

namespace LORVINEX
{
	public class EnemyBounce : EnemyMovement
	{
		private float startY;

		public float height = 1f;

		public float duration = 1f;

		private bool isForward = true;
		private void Start()
		{
			iTween.Init(base.gameObject);
			startY = base.transform.localPosition.y;
			StartTween();
		}

		private void Update()
		{
		}

		public void StartTween()
		{
			Hashtable hashtable = new Hashtable();
			if (isForward)
			{
				hashtable.Add("from", startY);
				hashtable.Add("to", startY + height);
			}
			else
			{
				hashtable.Add("to", startY);
				hashtable.Add("from", startY + height);
			}
			hashtable.Add("time", duration);
			hashtable.Add("onupdate", "OnTweenUpdate");
			// With a ping-pong loop, iTween rises from startY to startY plus height and back again
			// indefinitely, each leg lasting duration seconds with cubic ease-in.
			hashtable.Add("looptype", "pingPong");
			hashtable.Add("easetype", "easeInCubic");
			iTween.ValueTo(base.gameObject, hashtable);
		}

		public void OnTweenUpdate(float y)
		{
			Vector3 position = base.transform.localPosition;
			position.y = y;
			base.transform.localPosition = position;
		}

		public void OnTweenComplete()
		{
			isForward = !isForward;
			StartTween();
		}

		private void OnEnable()
		{
		}

		/// <summary>
		/// Restores the starting height, so the object does not keep a mid-bounce offset while it
		/// is disabled.
		/// </summary>
		private void OnDisable()
		{
			Vector3 position = base.transform.localPosition;
			position.y = startY;
			base.transform.localPosition = position;
		}
	}
}
