/*
 * Runs once when an ammo pickup is respawned or placed. It either shows the pickup or destroys it,
 * based on its spawn chance. It then records the pickup's current parent. If the pickup has a
 * DamageCollider, that collider is turned off for one second and then turned back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
    [Serializable]
    internal class AmmoPickupRespawnEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal object DamageCollider;
        internal AmmoPickup Pickup;
        public AmmoPickupRespawnEnumerator(AmmoPickup self_) {
            Pickup = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // A chance above 99 always shows the pickup. Otherwise Random.Range(0, 100)
                // returns an integer from 0 to 99, so a chance of 30 passes for 30 of the 100
                // values. A chance of 0 or below never passes.
                if (Pickup.chance > 99 || UnityEngine.Random.Range(0, 100) < Pickup.chance) {
                    RuntimeServices.SetProperty(Pickup.transform.GetComponentInChildren(typeof(UnityEngine.Renderer)), "enabled", true);
                }
                else {
                    UnityEngine.Object.Destroy(Pickup.gameObject);
                }
                // This still runs after a Destroy call, because Unity only removes the object at
                // the end of the frame.
                Pickup.SetOriginalParent(Pickup.transform.parent);
                DamageCollider = Pickup.gameObject.GetComponent(typeof(DamageCollider));
                if (RuntimeServices.ToBool(DamageCollider)) {
                    RuntimeServices.SetProperty(DamageCollider, "enabled", false);
                    // The collider stays disabled during the one-second wait. State 1 re-enables
                    // it on the next MoveNext.
                    return Yield(1, new UnityEngine.WaitForSeconds(1f));
                }
                // State 2 is terminal: any later MoveNext falls into the default branch and
                // returns false.
                Yield(2, null);
                return false;
            case 1:
                RuntimeServices.SetProperty(DamageCollider, "enabled", true);
                Yield(2, null);
                return false;
            default:
                return false;
            }
        }
    }
}
