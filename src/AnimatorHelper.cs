using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Plays named states on the Animator of its object and remembers the last one asked for. A
	/// power-up is shown through the Animator bool parameter of the same name.
	/// </summary>
	public class AnimatorHelper : ALTBehaviour {
		private string currentAnim;

		/// <summary>
		/// False when there is no Animator or no name.
		/// </summary>
		public bool SetAnimation(string anim, string powerup) {
			Animator animator = GetComponent<Animator>();
			if (animator == null || string.IsNullOrEmpty(anim))
				return false;
			currentAnim = anim;
			animator.Play(anim);
			return true;
		}

		public bool IsPlaying(string anim) {
			Animator animator = GetComponent<Animator>();
			return animator != null && !string.IsNullOrEmpty(anim) && animator.GetCurrentAnimatorStateInfo(0).IsName(anim);
		}

		public string GetCurrentAnimation() {
			return currentAnim;
		}

		public void PowerUpAdded(string name) {
			SetPowerUp(name, true);
		}

		public void PowerUpRemoved(string name) {
			SetPowerUp(name, false);
		}

		private void SetPowerUp(string name, bool on) {
			Animator animator = GetComponent<Animator>();
			if (animator != null)
				animator.SetBool(name, on);
		}
	}
}
