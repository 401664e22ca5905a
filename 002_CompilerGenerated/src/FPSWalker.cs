/*
 * Loops while the walk sound source exists, playing a random walk clip per step when the
 * controller is grounded, moving and not stopped.
 */
#pragma warning disable 1591
#pragma warning disable 0067
#pragma warning disable 1717
#pragma warning disable 0108
#pragma warning disable 0162
#pragma warning disable 0219
using System.Collections;
using UnityEngine;

public partial class FPSWalker : MonoBehaviour {

	public virtual IEnumerator TriggerWalkSounds() {
		if (!this.GetController()) {
			yield break;
		}
		while (this.walkSoundSource) {
			if (this.GetController().isGrounded && this.GetController().velocity.magnitude > 0.3f && !this.stop) {
				// Volume is 0.1 at standing height and scales with current height; at half height
				// it is 0.05.
				this.walkSoundSource.volume = this.GetController().height / this.GetStandingHeight() * 0.1f;
				this.walkSoundSource.clip = this.walkSounds[Random.Range(0, this.walkSounds.Length)];
				this.walkSoundSource.Play();
				yield return new WaitForSeconds(this.walkSoundLength);
			} else {
				yield return null;
			}
		}
	}

}
