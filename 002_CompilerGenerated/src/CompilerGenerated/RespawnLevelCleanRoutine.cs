/*
 * Clears the level for a respawn over two calls. First it destroys the current restart instance
 * and yields one frame. On the next call it destroys the game object of every EnemyAI, Debris,
 * AmmoPickup and RagdollCleanup found in the scene, plus one Gunship if there is one. Each search
 * sees only the objects present at that moment, so anything spawned later is left alone.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class RespawnLevelCleanRoutine : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
    {
        /// <summary>
        /// Each category keeps its found array, its current item and its enumerator as fields.
        /// </summary>
        internal object enemiesFound;
        internal EnemyAI enemy;
        internal IEnumerator enemyEnumerator;
        internal object debrisFound;
        internal Debris debris;
        internal IEnumerator debrisEnumerator;
        internal object pickupsFound;
        internal AmmoPickup ammoPickup;
        internal IEnumerator pickupEnumerator;
        internal object cleanupsFound;
        internal RagdollCleanup ragdollCleanup;
        internal IEnumerator cleanupEnumerator;
        internal Gunship gunship;
        internal RespawnLevelCleaner levelCleaner;

        public RespawnLevelCleanRoutine(RespawnLevelCleaner self_)
        {
            levelCleaner = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    // Destroy takes effect at the end of the frame. The one-frame yield lets the
                    // restart instance go before the searches below run.
                    Object.Destroy(levelCleaner.GetRestartInstance());
                    return Yield(1, null);
                case 1:
                    enemiesFound = Object.FindObjectsOfType(typeof (EnemyAI));
                    enemyEnumerator = UnityRuntimeServices.GetEnumerator(enemiesFound);
                    while (enemyEnumerator.MoveNext())
                    {
                        enemy = (EnemyAI) RuntimeServices.Coerce(enemyEnumerator.Current, typeof (EnemyAI));
                        // The whole game object is destroyed, not just the EnemyAI component on
                        // it.
                        Object.Destroy(enemy.gameObject);
                        UnityRuntimeServices.Update(enemyEnumerator, enemy);
                    }
                    debrisFound = Object.FindObjectsOfType(typeof (Debris));
                    debrisEnumerator = UnityRuntimeServices.GetEnumerator(debrisFound);
                    while (debrisEnumerator.MoveNext())
                    {
                        debris = (Debris) RuntimeServices.Coerce(debrisEnumerator.Current, typeof (Debris));
                        Object.Destroy(debris.gameObject);
                        UnityRuntimeServices.Update(debrisEnumerator, debris);
                    }
                    pickupsFound = Object.FindObjectsOfType(typeof (AmmoPickup));
                    pickupEnumerator = UnityRuntimeServices.GetEnumerator(pickupsFound);
                    while (pickupEnumerator.MoveNext())
                    {
                        ammoPickup = (AmmoPickup) RuntimeServices.Coerce(pickupEnumerator.Current, typeof (AmmoPickup));
                        Object.Destroy(ammoPickup.gameObject);
                        UnityRuntimeServices.Update(pickupEnumerator, ammoPickup);
                    }
                    cleanupsFound = Object.FindObjectsOfType(typeof (RagdollCleanup));
                    cleanupEnumerator = UnityRuntimeServices.GetEnumerator(cleanupsFound);
                    while (cleanupEnumerator.MoveNext())
                    {
                        ragdollCleanup = (RagdollCleanup) RuntimeServices.Coerce(cleanupEnumerator.Current, typeof (RagdollCleanup));
                        Object.Destroy(ragdollCleanup.gameObject);
                        UnityRuntimeServices.Update(cleanupEnumerator, ragdollCleanup);
                    }
                    // FindObjectOfType returns one match or null. At most one gunship is removed,
                    // and a missing one is skipped.
                    gunship = (Gunship) Object.FindObjectOfType(typeof (Gunship));
                    if (gunship)
                    {
                        Object.Destroy(gunship.gameObject);
                    }
                    // Moves to a state no case handles, so the routine ends after this sweep.
                    Yield(2, null);
                    return false;
            }
            return false;
        }
    }
}
