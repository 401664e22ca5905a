/*
 * Every 0.03 seconds, tests each cached kickable and debris object against the kicker's radius. If
 * an object is in reach and the kicker is moving faster than minVelocity, the kicker strikes it
 * from a point offset from its own transform. The mode is chosen on the first call. If the kicker
 * has a boss and onlyIfClawstrike is set, the routine loops in state 1 and strikes only while the
 * boss status is "clawstrike". Otherwise it loops in state 2 and strikes on every tick. Neither
 * loop ends on its own, and both read the arrays that KickerFindRoutine refreshes.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class KickerStrikeRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal Kickable kickable;
        /// <summary>
        /// Typed as object and filled by late-bound calls, so its magnitude is read through
        /// RuntimeServices.GetProperty. All four loops reuse it.
        /// </summary>
        internal object offset;
        internal Vector3 hitPoint;
        /// <summary>
        /// Each mode has its own pair of enumerator and item fields, and both pairs are walked the
        /// same way.
        /// </summary>
        internal IEnumerator kickableEnumerator;
        internal Debris nearbyDebris;
        internal IEnumerator debrisEnumerator;
        internal Kickable nearbyKickable;
        internal IEnumerator kickableIterator;
        internal Debris debrisItem;
        internal IEnumerator debrisIterator;
        internal Kicker kicker;

        public KickerStrikeRoutine(Kicker self_)
        {
            kicker = self_;
        }

        public override bool MoveNext()
        {
            bool clawstrikeMode;
            switch (_state)
            {
                case 0:
                    // This is decided only once. Later calls jump straight to case 1 or 2, so
                    // changing boss or onlyIfClawstrike after the start does not switch modes.
                    clawstrikeMode = kicker.boss && kicker.onlyIfClawstrike;
                    break;
                case 1:
                    clawstrikeMode = true;
                    break;
                case 2:
                    clawstrikeMode = false;
                    break;
                // Any other state ends the routine.
                default:
                    return false;
            }

            if (clawstrikeMode)
            {
                // While the boss has any other status, a tick only waits for the next one.
                if (kicker.boss.status == "clawstrike")
                {
                    kickableEnumerator = UnityRuntimeServices.GetEnumerator(kicker.kickables);
                    while (kickableEnumerator.MoveNext())
                    {
                        kickable = (Kickable) RuntimeServices.Coerce(kickableEnumerator.Current, typeof (Kickable));
                        // Destroyed entries left in the cached array test false and are skipped.
                        if (!kickable)
                        {
                            continue;
                        }
                        // Kickables are measured to the nearest point on their collider bounds. A
                        // large object whose surface is 1 unit away is in reach of radius 1.5 even
                        // when its centre is 3 units away.
                        offset = RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.Invoke(kickable.collider, "ClosestPointOnBounds", new object[] { kicker.transform.position }), kicker.transform.position);
                        UnityRuntimeServices.Update(kickableEnumerator, kickable);
                        // Reach alone is not enough: a kicker at or below minVelocity strikes
                        // nothing.
                        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetProperty(offset, "magnitude"), kicker.radius)) && kicker.GetMyVelocity().magnitude > kicker.minVelocity)
                        {
                            hitPoint = kicker.transform.TransformPoint(kicker.positionOffset);
                            // The target runs its own Kicked coroutine with the hit point, the
                            // kicker's velocity and its damage, so the kick's effect does not hold
                            // up this loop.
                            kickable.StartCoroutine_Auto(kickable.Kicked(hitPoint, kicker.GetMyVelocity(), kicker.damage));
                            UnityRuntimeServices.Update(kickableEnumerator, kickable);
                        }
                    }
                    debrisEnumerator = UnityRuntimeServices.GetEnumerator(kicker.debris);
                    while (debrisEnumerator.MoveNext())
                    {
                        nearbyDebris = (Debris) RuntimeServices.Coerce(debrisEnumerator.Current, typeof (Debris));
                        if (!nearbyDebris)
                        {
                            continue;
                        }
                        // Debris is measured centre to centre, unlike kickables.
                        offset = nearbyDebris.transform.position - kicker.transform.position;
                        UnityRuntimeServices.Update(debrisEnumerator, nearbyDebris);
                        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetProperty(offset, "magnitude"), kicker.radius)) && kicker.GetMyVelocity().magnitude > kicker.minVelocity)
                        {
                            hitPoint = kicker.transform.TransformPoint(kicker.positionOffset);
                            nearbyDebris.Hit(hitPoint, kicker.GetMyVelocity());
                            UnityRuntimeServices.Update(debrisEnumerator, nearbyDebris);
                        }
                    }
                }
                // A 0.03-second interval gives about 33 checks per second.
                return Yield(1, new WaitForSeconds(0.03f));
            }

            // The same sweep as the clawstrike branch, without the boss status check.
            kickableIterator = UnityRuntimeServices.GetEnumerator(kicker.kickables);
            while (kickableIterator.MoveNext())
            {
                nearbyKickable = (Kickable) RuntimeServices.Coerce(kickableIterator.Current, typeof (Kickable));
                if (!nearbyKickable)
                {
                    continue;
                }
                offset = RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.Invoke(nearbyKickable.collider, "ClosestPointOnBounds", new object[] { kicker.transform.position }), kicker.transform.position);
                UnityRuntimeServices.Update(kickableIterator, nearbyKickable);
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetProperty(offset, "magnitude"), kicker.radius)) && kicker.GetMyVelocity().magnitude > kicker.minVelocity)
                {
                    hitPoint = kicker.transform.TransformPoint(kicker.positionOffset);
                    nearbyKickable.StartCoroutine_Auto(nearbyKickable.Kicked(hitPoint, kicker.GetMyVelocity(), kicker.damage));
                    UnityRuntimeServices.Update(kickableIterator, nearbyKickable);
                }
            }
            debrisIterator = UnityRuntimeServices.GetEnumerator(kicker.debris);
            while (debrisIterator.MoveNext())
            {
                debrisItem = (Debris) RuntimeServices.Coerce(debrisIterator.Current, typeof (Debris));
                if (!debrisItem)
                {
                    continue;
                }
                offset = debrisItem.transform.position - kicker.transform.position;
                UnityRuntimeServices.Update(debrisIterator, debrisItem);
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetProperty(offset, "magnitude"), kicker.radius)) && kicker.GetMyVelocity().magnitude > kicker.minVelocity)
                {
                    hitPoint = kicker.transform.TransformPoint(kicker.positionOffset);
                    debrisItem.Hit(hitPoint, kicker.GetMyVelocity());
                    UnityRuntimeServices.Update(debrisIterator, debrisItem);
                }
            }
            // Stays in state 2, so later calls always return here.
            return Yield(2, new WaitForSeconds(0.03f));
        }
    }
}
