using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Shows each of the helper's texts in turn through the info system, each for its duration.
	/// </summary>
	[System.Serializable]
	internal sealed class InfohelpMultipleShowTipRoutine : GenericGenerator<object> {
		internal infohelp self_;
		public InfohelpMultipleShowTipRoutine(infohelp self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			if (self_.showOnlyOnce && self_.hasShown) {
				yield break;
			}
			self_.hasShown = true;
			if (self_.playsoundsource) {
				self_.playsoundsource.Play();
			}
			foreach (string text in self_.multipleText) {
				// The info system queues a message until the one before it has faded out.
				yield return self_.infoSystemScript.StartCoroutine_Auto(self_.infoSystemScript.showMessage(text, (float)self_.duration));
			}
		}
	}
}
