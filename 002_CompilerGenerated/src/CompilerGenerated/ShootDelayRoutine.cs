/*
 * After an initial delay, fires the shooter's projectiles one at a time, shotDelay apart. Each
 * projectile spawns at the shooter's position and rotation. The count is taken from shooter.shots
 * itself, so the shots are used up, and the routine ends when none are left.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class ShootDelayRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal ShootWithDelay shooter;

        public ShootDelayRoutine(ShootWithDelay self_)
        {
            shooter = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    return Yield(1, new WaitForSeconds(shooter.delay));
                case 1:
                case 2:
                    // With shots 3, projectiles spawn at delay, delay + shotDelay and delay + 2 ×
                    // shotDelay. One more shotDelay wait passes before the check finds 0 and the
                    // routine ends.
                    if (shooter.shots > 0)
                    {
                        shooter.shots--;
                        Object.Instantiate(shooter.projectile, shooter.transform.position, shooter.transform.rotation);
                        return Yield(2, new WaitForSeconds(shooter.shotDelay));
                    }
                    Yield(3, null);
                    return false;
            }
            return false;
        }
    }
}
