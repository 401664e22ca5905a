using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Slides the platform forward (mod true) or back (mod false) by totalAmount along its offset, stepAmount a frame.
	/// </summary>
	[System.Serializable]
	internal sealed class PlatformSchuifRaiseOrLowerRoutine : GenericGenerator<object> {
		internal object mod;
		internal platformSchuif self_;
		public PlatformSchuifRaiseOrLowerRoutine(object mod, platformSchuif self_) {
			this.mod = mod;
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			bool raise = RuntimeServices.ToBool(mod);
			if (raise ? self_.state >= self_.totalAmount : self_.state <= 0f) {
				yield break;
			}
			// The player is held still while the platform moves under it.
			self_.playerState(false);
			if (self_.playAudio && self_.audio) {
				self_.audio.Play();
			}
			while (raise ? self_.state < self_.totalAmount : self_.state > 0f) {
				float step = Mathf.Min(self_.stepAmount, raise ? self_.totalAmount - self_.state : self_.state);
				if (!raise) {
					step = -step;
				}
				self_.state += step;
				self_.transform.position = self_.transform.position + self_.pos.normalized * step;
				yield return null;
			}
			self_.playerState(true);
		}
	}
}
