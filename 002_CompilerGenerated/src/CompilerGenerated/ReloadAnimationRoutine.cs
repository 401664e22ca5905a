/*
 * Scripts the enemy's visible reload. It turns the constraint off, flags reloading and plays
 * "reload" at the AI's reloadSpeed. At fixed points it drops an empty-clip prefab, hides the gun's
 * ammo, shows a fresh clip in the left hand, and then moves it back onto the gun. After that it
 * blends out and clears both flags. Every step is divided by reloadSpeed except the final
 * 0.5-second wait, so the props stay in step with the clip.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class ReloadAnimationRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal Transform emptyClip;
        internal EnemyAnimation enemyAnimation;

        public ReloadAnimationRoutine(EnemyAnimation self_)
        {
            enemyAnimation = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    enemyAnimation.SetConstrain(false);
                    enemyAnimation.SetReloading(true);
                    enemyAnimation.animation["reload"].speed = enemyAnimation.enemyAI.reloadSpeed;
                    enemyAnimation.animation.Blend("reload", 1f, 0.5f / enemyAnimation.enemyAI.reloadSpeed);
                    // At reloadSpeed 1, the clip drops at 0.28 s, the fresh clip appears at 1.44
                    // s, it is swapped onto the gun at 3.08 s and the blend-out starts at 3.76 s.
                    // These waits add up to 4.3, the same span GunReloadRoutine freezes the enemy
                    // for.
                    return Yield(1, new WaitForSeconds(0.28f / enemyAnimation.enemyAI.reloadSpeed));
                case 1:
                    emptyClip = enemyAnimation.transform.FindChild("emptyclip");
                    // The empty clip is spawned at the emptyclip child's position and rotation, so
                    // it appears where the model releases it.
                    Object.Instantiate(enemyAnimation.emptyClipPrefab, emptyClip.position, emptyClip.rotation);
                    enemyAnimation.gun.FindChild("ammo").renderer.enabled = false;
                    return Yield(2, new WaitForSeconds(1.16f / enemyAnimation.enemyAI.reloadSpeed));
                case 2:
                    // This child path leads to the fresh clip held in the left hand. It must match
                    // the model's hierarchy, or FindChild finds nothing.
                    enemyAnimation.transform.FindChild("mover/roothandle/spine1/spine2/spine3/shoulder_L/uparm_L/elbow_L/lowarm_L/hand_L/freshclip").renderer.enabled = true;
                    return Yield(3, new WaitForSeconds(1.64f / enemyAnimation.enemyAI.reloadSpeed));
                case 3:
                    enemyAnimation.transform.FindChild("mover/roothandle/spine1/spine2/spine3/shoulder_L/uparm_L/elbow_L/lowarm_L/hand_L/freshclip").renderer.enabled = false;
                    enemyAnimation.gun.FindChild("ammo").renderer.enabled = true;
                    return Yield(4, new WaitForSeconds(0.68f / enemyAnimation.enemyAI.reloadSpeed));
                case 4:
                    enemyAnimation.animation.Blend("reload", 0f, 0.5f / enemyAnimation.enemyAI.reloadSpeed);
                    // This wait is not scaled, so at reloadSpeed above 1 it lasts longer than the
                    // scaled blend-out.
                    return Yield(5, new WaitForSeconds(0.5f));
                case 5:
                    // Reloading is cleared before the constraint is restored.
                    enemyAnimation.SetReloading(false);
                    enemyAnimation.SetConstrain(true);
                    Yield(6, null);
                    return false;
            }
            return false;
        }
    }
}
