/*
 * An EnemyRun that waits for its target to come close, plays a Transition animation, and starts
 * running only once that animation has finished.
 */
using UnityEngine;

namespace LORVINEX
{
	public class EnemyRoll : EnemyRun
	{
		private const string transitionName = "Transition";

		public GameObject goSprite;

		public CircleCollider2D circleCollider;

		private bool isTransitioning;

		public override void Update()
		{
			if (!Util.IsAnimationPlaying(goSprite, transitionName) && isTransitioning)
			{
				isRunning = true;
			}
			base.Update();
		}

		/// <summary>
		/// Within sqrDistance it only starts the transition, and Update sets isRunning later. The
		/// looping sound call here is reached only when there is no target, because that is the
		/// only branch that sets isRunning.
		/// </summary>
		public override void CheckTarget(Vector3 delta)
		{
			if (isRunning)
			{
				return;
			}
			if (target != null)
			{
				if (delta.sqrMagnitude <= base.sqrDistance && !isRunning)
				{
					if (transitionName.Length > 0)
					{
						Util.SetAnimation(goSprite, transitionName);
					}
					isTransitioning = true;
				}
			}
			else
			{
				isRunning = true;
			}
			if (isRunning)
			{
				PlayLoopingSfx();
			}
		}
	}
}
