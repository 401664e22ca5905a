/*
 * Death sequence for a character, run as a coroutine. The first step turns every collider under
 * the character into a trigger and plays the death sound at the character's position. If a dead
 * replacement is set, it spawns that replacement, registers it on the character, optionally adds a
 * WeightlessRagdoll, and copies the character's transform hierarchy onto it. The coroutine then
 * waits one frame and destroys the original object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

namespace CompilerGenerated {
    [Serializable]
    internal class CharacterDeathEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
        internal object Colliders;
        internal object Collider;
        internal System.Collections.IEnumerator ColliderEnumerator;
        internal UnityEngine.Transform DeadReplacementTransform;
        internal CharacterDamage Character;
        public CharacterDeathEnumerator(CharacterDamage self_) {
            Character = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // GetComponentsInChildren also includes colliders on the root object itself. Each
                // one becomes a trigger, so the body stops blocking other physics objects during
                // the frame before it is removed.
                Colliders = Character.gameObject.GetComponentsInChildren(typeof(UnityEngine.Collider));
                ColliderEnumerator = UnityRuntimeServices.GetEnumerator(Colliders);
                while (ColliderEnumerator.MoveNext()) {
                    Collider = ColliderEnumerator.Current;
                    RuntimeServices.SetProperty(Collider, "isTrigger", true);
                    UnityRuntimeServices.Update(ColliderEnumerator, Collider);
                }
                if (Character.dieSound) {
                    UnityEngine.AudioSource.PlayClipAtPoint(Character.dieSound, Character.transform.position);
                }
                if (Character.deadReplacement) {
                    // The replacement is created at the world origin with the character's
                    // rotation. Any further placement is left to CopyTransformsRecurse.
                    DeadReplacementTransform = (UnityEngine.Transform)UnityEngine.Object.Instantiate(Character.deadReplacement, UnityEngine.Vector3.zero, Character.transform.rotation);
                    Character.SetDeadReplacementInstance(DeadReplacementTransform);
                    if (Character.weightlessSec) {
                        DeadReplacementTransform.gameObject.AddComponent(typeof(WeightlessRagdoll));
                    }
                    CharacterDamage.CopyTransformsRecurse(Character.transform, DeadReplacementTransform);
                }
                // The one-frame wait keeps the original alive until the replacement has been set
                // up from its transforms.
                return Yield(1, null);
            case 1:
                UnityEngine.Object.Destroy(Character.gameObject);
                Yield(2, null);
                return false;
            default:
                return false;
            }
        }
    }
}
