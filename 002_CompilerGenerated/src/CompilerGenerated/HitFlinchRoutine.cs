/*
 * Plays a short, light flinch on the "hit" clip. It turns the animation constraint off, runs the
 * clip at double speed, blends it in, holds for 0.4 seconds, blends it out over 0.1 seconds and
 * turns the constraint back on. WhackRoutine waits while the constraint is off, so a whack cannot
 * begin during the flinch.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class HitFlinchRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal EnemyAnimation enemyAnimation;

        public HitFlinchRoutine(EnemyAnimation self_)
        {
            enemyAnimation = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    enemyAnimation.SetConstrain(false);
                    enemyAnimation.animation["hit"].speed = 2f;
                    // The weight is set to 0.4, and then Blend moves it toward 0.5 over 0.1
                    // seconds.
                    enemyAnimation.animation["hit"].weight = 0.4f;
                    enemyAnimation.animation.Blend("hit", 0.5f, 0.1f);
                    return Yield(1, new WaitForSeconds(0.4f));
                case 1:
                    enemyAnimation.animation.Blend("hit", 0f, 0.1f);
                    // This wait equals the fade time, so the constraint comes back only after the
                    // clip has blended out.
                    return Yield(2, new WaitForSeconds(0.1f));
                case 2:
                    enemyAnimation.SetConstrain(true);
                    Yield(3, null);
                    return false;
            }
            return false;
        }
    }
}
