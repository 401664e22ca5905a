/*
 * Plays a melee whack once no other animation routine holds the constraint. It checks once per
 * frame until GetConstrain is true, then claims the constraint by turning it off and plays
 * "whack3". It blends the clip in and out and then restores the constraint. Every timing is
 * divided by the AI's whackSpeed.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class WhackRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal EnemyAnimation enemyAnimation;

        public WhackRoutine(EnemyAnimation self_)
        {
            enemyAnimation = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                case 1:
                    // The flinch, recoil, reload and grenade routines turn the constraint off
                    // while they run, so this check waits for them to finish. If the constraint
                    // never comes back, this loops forever.
                    if (!enemyAnimation.GetConstrain())
                    {
                        return Yield(1, null);
                    }
                    enemyAnimation.SetConstrain(false);
                    enemyAnimation.animation.Play("whack3");
                    enemyAnimation.animation.Blend("whack3", 1f, 0.2f / enemyAnimation.enemyAI.whackSpeed);
                    // With whackSpeed 2, the blend-in takes 0.1 seconds and the hold 2.13333 / 2 ≈
                    // 1.07 seconds.
                    return Yield(2, new WaitForSeconds(2.13333f / enemyAnimation.enemyAI.whackSpeed));
                case 2:
                    enemyAnimation.animation.Blend("whack3", 0f, 0.2f / enemyAnimation.enemyAI.whackSpeed);
                    // This wait equals the scaled fade, so the constraint returns only after
                    // "whack3" has blended out.
                    return Yield(3, new WaitForSeconds(0.2f / enemyAnimation.enemyAI.whackSpeed));
                case 3:
                    enemyAnimation.SetConstrain(true);
                    Yield(4, null);
                    return false;
            }
            return false;
        }
    }
}
