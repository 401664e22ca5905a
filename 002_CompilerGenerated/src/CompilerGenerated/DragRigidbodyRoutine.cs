/*
 * Each enumeration calls dragRigidbody.DragObject with the distance fixed at construction. It
 * yields that call's items one by one without conversion, so every pass drags at the same
 * distance.
 */
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class DragRigidbodyRoutine : GenericGenerator<object> {
		internal System.Single distance;
		internal DragRigidbody dragRigidbody;
		public DragRigidbodyRoutine( System.Single distance, DragRigidbody dragRigidbody ) {
			this.distance = distance;
			this.dragRigidbody = dragRigidbody;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			IEnumerator e = dragRigidbody.DragObject(distance);
			while (e.MoveNext()) yield return e.Current;
		}
	}
}
