/*
 * Decides whether a kick reaches a kickable object and, if it does, applies the kick after a delay
 * that shrinks as speed grows. A kick counts only when the direction from the hit point to the
 * object lies within 120 degrees of the velocity and the speed is above minVelocity. It then
 * damages any destroyable component in proportion to speed and starts Squish on an attached player
 * who is still alive.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class KickableImpactRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal Vector3 direction;
        internal Vector3 position;
        internal Vector3 velocity;
        internal float damage;
        internal Kickable kickable;

        public KickableImpactRoutine(Vector3 pos, Vector3 vel, float damage, Kickable self_)
        {
            position = pos;
            velocity = vel;
            this.damage = damage;
            kickable = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    // Points from the hit position to the object, so its angle to the velocity
                    // shows whether the object lies along the kick's path.
                    direction = kickable.transform.position - position;
                    if (Vector3.Angle(direction, velocity) < 120 && velocity.magnitude > kickable.minVelocity)
                    {
                        // With time 2 and speed 4, the wait is 0.5 seconds.
                        return Yield(1, new WaitForSeconds(kickable.time / velocity.magnitude));
                    }
                    Yield(2, null);
                    return false;
                case 1:
                    if (kickable.destroyable)
                    {
                        // Damage is scaled by speed over the threshold: damage 10, speed 6 and
                        // minVelocity 3 give 20.
                        kickable.destroyable.ApplyDamage(damage * velocity.magnitude / kickable.minVelocity);
                    }
                    // Both checks are needed: no player attached means no squish, and a dead
                    // player is not squished again.
                    if (kickable.player && !kickable.player.dead)
                    {
                        kickable.player.StartCoroutine_Auto(kickable.player.Squish());
                    }
                    Yield(2, null);
                    return false;
            }
            return false;
        }
    }
}
