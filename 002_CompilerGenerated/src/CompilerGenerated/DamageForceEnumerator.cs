/*
 * Holds a force vector and hands it to the owner's characterDamage one frame after starting. It
 * does this only if a characterDamage is assigned at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CompilerGenerated {
    [Serializable]
    internal class DamageForceEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
        internal UnityEngine.Vector3 Force;
        internal DamageCollider Owner;
        public DamageForceEnumerator(UnityEngine.Vector3 p, DamageCollider self_) {
            Force = p;
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // Waits a single frame before applying the force.
                return Yield(1, null);
            case 1:
                // The check runs after the wait, so a characterDamage assigned or removed during
                // that frame is what counts.
                if (Owner.characterDamage) {
                    Owner.characterDamage.ApplyDamageForce(Force);
                }
                Yield(2, null);
                return false;
            default:
                return false;
            }
        }
    }
}
