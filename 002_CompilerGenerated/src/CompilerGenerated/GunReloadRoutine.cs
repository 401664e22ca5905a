/*
 * Drives an enemy's reload. It marks the enemy busy, sets reloadInput on the current gun and
 * releases that gun's trigger. After three empty frames it checks whether the gun has started
 * reloading. If so, it sets the reload animation flag, freezes the enemy and waits 4.3 seconds
 * divided by reloadSpeed. Either way, busy is cleared before the routine ends.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class GunReloadRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal EnemyAI enemy;

        public GunReloadRoutine(EnemyAI self_)
        {
            enemy = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    enemy.busy = true;
                    enemy.guns[RuntimeServices.NormalizeArrayIndex(enemy.guns, enemy.GetCurGun())].reloadInput = true;
                    enemy.guns[RuntimeServices.NormalizeArrayIndex(enemy.guns, enemy.GetCurGun())].triggerIsDown = false;
                    // States 1 to 3 each yield one empty frame, which gives the gun time to act on
                    // reloadInput before its reloading flag is read.
                    return Yield(1, null);
                case 1:
                    return Yield(2, null);
                case 2:
                    return Yield(3, null);
                case 3:
                    if (enemy.guns[RuntimeServices.NormalizeArrayIndex(enemy.guns, enemy.GetCurGun())].reloading)
                    {
                        enemy.animReload = true;
                        // With reloadSpeed 2, the freeze and the wait each last 4.3 / 2 = 2.15
                        // seconds.
                        enemy.SetFreeze(4.3f / enemy.reloadSpeed);
                        return Yield(4, new WaitForSeconds(4.3f / enemy.reloadSpeed));
                    }
                    // If the gun did not start reloading, busy is cleared at once and no animation
                    // flag is set.
                    enemy.busy = false;
                    Yield(5, null);
                    return false;
                case 4:
                    enemy.busy = false;
                    Yield(5, null);
                    return false;
            }
            return false;
        }
    }
}
