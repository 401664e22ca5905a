using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// The fade length, wait length and killTexture flag are fixed at construction and reused for
	/// every new RespawnFadeEnumerator this creates.
	/// </summary>
	[System.Serializable]
	internal sealed class RespawnFadeRoutine : GenericGenerator<WaitForSeconds> {
		internal System.Single fadeLength;
		internal System.Single waitLength;
		internal System.Boolean killTexture;
		internal RespawnFade respawnFade;
		public RespawnFadeRoutine( System.Single fadeLength, System.Single waitLength, System.Boolean killTexture, RespawnFade respawnFade ) {
			this.fadeLength = fadeLength;
			this.waitLength = waitLength;
			this.killTexture = killTexture;
			this.respawnFade = respawnFade;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new RespawnFadeEnumerator(fadeLength, waitLength, killTexture, respawnFade);
		}
	}
}
