/*
 * Removes components from this object and every object beneath it, in three passes. First it
 * removes each Animation whose clip is missing or named "default". Then it removes every
 * Rigidbody, and then every MeshCollider. It prints a labelled number after each pass. The
 * ContextMenu attribute lets Clean be run from the component's menu in the Unity inspector.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class Cleeaner : MonoBehaviour {
	public Cleeaner() {
	}
	[ContextMenu("Clean")]
	public virtual void Clean() {
		// GetComponentsInChildren also returns components on this object itself, not only on its
		// descendants.
		object animations = ((System.Collections.IEnumerable)(transform.GetComponentsInChildren( typeof(Animation) )));
		int destr = 0;
		System.Collections.IEnumerator animationEnumerator = UnityRuntimeServices.GetEnumerator(animations);
		while (animationEnumerator.MoveNext()) {
			object animation = (object)animationEnumerator.Current;
			// A missing clip converts to false. An Animation is removed when it has no clip or
			// when its clip's name equals "default". Any other Animation is kept and not counted.
			if ((!RuntimeServices.ToBool(RuntimeServices.GetProperty(animation, "clip")) || RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(animation, "clip"), "name"), "default"))) {
				Object.Destroy((Object)RuntimeServices.Coerce(animation, typeof(Object)));
				UnityRuntimeServices.Update(animationEnumerator, (object)animation);
				destr++;
			}
		}
		// The label and the count are joined as strings, so three removed Animations print as
		// anims3.
		print(RuntimeServices.op_Addition("anims", destr));
		object rigidbodys = ((System.Collections.IEnumerable)(transform.GetComponentsInChildren( typeof(Rigidbody) )));
		destr = 0;
		System.Collections.IEnumerator rigidbodyEnumerator = UnityRuntimeServices.GetEnumerator(rigidbodys);
		while (rigidbodyEnumerator.MoveNext()) {
			object rigidbody = (object)rigidbodyEnumerator.Current;
			// Nothing is filtered in this pass: each Rigidbody found is destroyed.
			Object.Destroy((Object)RuntimeServices.Coerce(rigidbody, typeof(Object)));
			UnityRuntimeServices.Update(rigidbodyEnumerator, (object)rigidbody);
		}
		// The printed number comes from the array's length property and not from destr.
		print(RuntimeServices.InvokeBinaryOperator("op_Addition", (object)"rsbs", (object)RuntimeServices.GetProperty(rigidbodys, "length")));
		object meshColliders = ((System.Collections.IEnumerable)(transform.GetComponentsInChildren( typeof(MeshCollider) )));
		destr = 0;
		System.Collections.IEnumerator colliderEnumerator = UnityRuntimeServices.GetEnumerator(meshColliders);
		while (colliderEnumerator.MoveNext()) {
			object collider = (object)colliderEnumerator.Current;
			Object.Destroy((Object)RuntimeServices.Coerce(collider, typeof(Object)));
			UnityRuntimeServices.Update(colliderEnumerator, (object)collider);
		}
		print(RuntimeServices.InvokeBinaryOperator("op_Addition", (object)"mesh", (object)RuntimeServices.GetProperty(meshColliders, "length")));
	}
	public virtual void Main() {
	}
}
