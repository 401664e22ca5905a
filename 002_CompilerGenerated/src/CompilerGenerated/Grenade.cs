/*
 * Two grenade coroutines. GrenadeDetonationWatcher waits one frame and then checks every frame
 * until the grenade reports it is gone. Whenever the grenade has no parent transform, it calls Go.
 * GrenadeFuseEnumerator marks the fuse lit and waits timerAfterHit seconds. It then spawns the
 * explosion at the grenade's position, frees the Trail child and the other children, and destroys
 * the grenade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CompilerGenerated {
    [Serializable]
    internal class GrenadeDetonationWatcher : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
        internal Grenade Owner;
        public GrenadeDetonationWatcher(Grenade self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // Skips the first frame before any check.
                return Yield(1, null);
            case 1:
            case 2:
                // States 1 and 2 share this loop, so the check repeats every frame until IsGone
                // returns true. The watcher then enters the terminal state 3.
                if (!Owner.IsGone()) {
                    // Go is called on every frame in which the grenade has no parent, not only the
                    // first.
                    if (!Owner.transform.parent) {
                        Owner.Go();
                    }
                    return Yield(2, null);
                }
                Yield(3, null);
                return false;
            default:
                return false;
            }
        }
    }

    [Serializable]
    internal class GrenadeFuseEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal UnityEngine.Transform TrailTransform;
        internal Grenade Owner;
        public GrenadeFuseEnumerator(Grenade self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                Owner.SetFuse(true);
                return Yield(1, new UnityEngine.WaitForSeconds(Owner.timerAfterHit));
            case 1:
                UnityEngine.Object.Instantiate(Owner.explosion, Owner.transform.position, UnityEngine.Quaternion.identity);
                // The trail is unparented by name before the grenade is destroyed, so it stays in
                // the scene instead of being removed with it.
                TrailTransform = Owner.transform.FindChild("Trail");
                if (TrailTransform) {
                    TrailTransform.parent = null;
                }
                Owner.DetachChildren();
                UnityEngine.Object.Destroy(Owner.gameObject);
                Yield(2, null);
                return false;
            default:
                return false;
            }
        }
    }
}
