/*
 * Plays the grenade throw. It turns the constraint off, starts "throwgrenade" and blends it to
 * full weight over 0.2 seconds. After 2 seconds it blends the clip out over 0.2 seconds, and once
 * that fade is done it turns the constraint back on.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class ThrowGrenadeRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal EnemyAnimation enemyAnimation;

        public ThrowGrenadeRoutine(EnemyAnimation self_)
        {
            enemyAnimation = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    enemyAnimation.SetConstrain(false);
                    // Play restarts the clip from its beginning, and the Blend call then ramps it
                    // to full weight.
                    enemyAnimation.animation.Play("throwgrenade");
                    enemyAnimation.animation.Blend("throwgrenade", 1f, 0.2f);
                    return Yield(1, new WaitForSeconds(2f));
                case 1:
                    enemyAnimation.animation.Blend("throwgrenade", 0f, 0.2f);
                    // This wait equals the fade, so the constraint returns only after the clip has
                    // blended out.
                    return Yield(2, new WaitForSeconds(0.2f));
                case 2:
                    enemyAnimation.SetConstrain(true);
                    Yield(3, null);
                    return false;
            }
            return false;
        }
    }
}
