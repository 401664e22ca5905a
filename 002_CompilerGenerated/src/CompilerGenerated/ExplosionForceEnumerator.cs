/*
 * Repeating explosion scan that runs every 0.3 seconds for as long as the explosion's force is
 * positive. While the explosion timer is below its lifetime, each pass clears the closest target
 * and the body list. It then rescans every Rigidbody in the scene and collects those closer than
 * the radius. When parentToClosest is set, it also picks a closest body with random jitter and
 * latches onto it once. There is no switch on state: every call repeats the same pass until force
 * drops to zero or below, which moves to the terminal state 2.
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
    internal class ExplosionForceEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal object Rigidbodies;
        internal object Rigidbody;
        internal float Distance;
        internal System.Collections.IEnumerator RigidbodyEnumerator;
        internal Explosion Owner;
        public ExplosionForceEnumerator(Explosion self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            if (_state == 2) {
                return false;
            }
            if (Owner.force > 0) {
                if (Owner.GetTimer() < Owner.explosionLifeTime) {
                    Owner.SetClosest(null);
                    // The search starts at 3.5 times the radius. Any body inside the radius is
                    // therefore below the starting value. With a radius of 10, the starting
                    // distance is 35.
                    Owner.SetClosestDistance(Owner.radius * 3.5f);
                    Owner.GetBodyList().Clear();
                    Rigidbodies = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.Rigidbody));
                    RigidbodyEnumerator = UnityRuntimeServices.GetEnumerator(Rigidbodies);
                    while (RigidbodyEnumerator.MoveNext()) {
                        Rigidbody = RigidbodyEnumerator.Current;
                        Distance = UnityEngine.Vector3.Distance((UnityEngine.Vector3)RuntimeServices.GetProperty(RuntimeServices.GetProperty(Rigidbody, "transform"), "position"), Owner.transform.position);
                        UnityRuntimeServices.Update(RigidbodyEnumerator, Rigidbody);
                        // Bodies at or beyond the radius are skipped: they are neither listed nor
                        // considered for closest.
                        if (!(Distance < Owner.radius)) {
                            continue;
                        }
                        Owner.GetBodyList().Add(Rigidbody);
                        UnityRuntimeServices.Update(RigidbodyEnumerator, Rigidbody);
                        if (Owner.parentToClosest) {
                            // The distance is jittered by up to ±5 before the comparison. For
                            // example, a body at distance 8 against a stored 6 is chosen if the
                            // random offset is below -2.
                            if (Distance + UnityEngine.Random.Range(5f * -1, 5f) < Owner.GetClosestDistance()) {
                                Owner.SetClosest((UnityEngine.Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(Rigidbody, "transform"), typeof(UnityEngine.Transform)));
                                UnityRuntimeServices.Update(RigidbodyEnumerator, Rigidbody);
                            }
                            // The stored distance is updated for every body in range, whether or
                            // not that body became the closest. Each comparison therefore uses the
                            // previous in-range body's distance.
                            Owner.SetClosestDistance(Distance);
                        }
                    }
                    // Latching happens only if nothing is latched yet, so the first chosen target
                    // is kept.
                    if (Owner.parentToClosest && Owner.GetClosest() != null && Owner.GetLatchedOnTo() == null) {
                        Owner.SetLatchedOnTo(Owner.GetClosest());
                    }
                }
                // After the lifetime has passed, the scan stops, but the loop keeps waiting in
                // 0.3-second steps as long as force stays positive.
                return Yield(1, new UnityEngine.WaitForSeconds(0.3f));
            }
            Yield(2, null);
            return false;
        }
    }
}
