/*
 * Plays a full-strength recoil on the "hit" clip at normal speed. It turns the constraint off,
 * blends the clip to weight 1 over 0.2 seconds, holds for 0.8 seconds, blends it out over 0.2
 * seconds and then turns the constraint back on.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class HitRecoilRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal EnemyAnimation enemyAnimation;

        public HitRecoilRoutine(EnemyAnimation self_)
        {
            enemyAnimation = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    enemyAnimation.SetConstrain(false);
                    enemyAnimation.animation["hit"].speed = 1f;
                    enemyAnimation.animation.Blend("hit", 1f, 0.2f);
                    return Yield(1, new WaitForSeconds(0.8f));
                case 1:
                    enemyAnimation.animation.Blend("hit", 0f, 0.2f);
                    // This wait equals the 0.2-second fade, so the constraint returns only after
                    // the clip has faded out.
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
