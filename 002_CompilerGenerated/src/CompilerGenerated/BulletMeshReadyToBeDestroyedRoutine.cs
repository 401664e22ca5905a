using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Lets a fresh shot leave its gun before plain surfaces can end it.
	/// </summary>
	[System.Serializable]
	internal sealed class BulletMeshReadyToBeDestroyedRoutine : GenericGenerator<object> {
		internal bulletMesh self_;
		public BulletMeshReadyToBeDestroyedRoutine(bulletMesh self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			yield return new WaitForSeconds(0.2f);
			self_.readyToBeDestroyed = true;
		}
	}
}
