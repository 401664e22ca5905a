/*
 * Endless coroutine that gives a projectile a new random push vector inside a sphere of radius
 * randomForce. It repeats at random intervals of randomFreq plus or minus half of randomFreq.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CompilerGenerated {
    [Serializable]
    internal class ProjectileJitterEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal Projectile Owner;
        public ProjectileJitterEnumerator(Projectile self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            if (_state == 2) {
                return false;
            }
            Owner.SetRandomPush(UnityEngine.Random.insideUnitSphere * Owner.randomForce);
            // With randomFreq 0.2, each wait lasts between 0.1 and 0.3 seconds.
            return Yield(1, new UnityEngine.WaitForSeconds(Owner.randomFreq + UnityEngine.Random.Range(Owner.randomFreq * -1 / 2, Owner.randomFreq / 2)));
        }
    }
}
