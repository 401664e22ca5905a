/*
 * Waits two frames, then instantiates the restart prefab and stores the new instance on the level
 * cleaner, which ends the routine.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class RespawnSpawnRoutine : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
    {
        internal RespawnLevelCleaner levelCleaner;

        public RespawnSpawnRoutine(RespawnLevelCleaner self_)
        {
            levelCleaner = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    // The two empty yields delay the spawn by two frames. If this routine and
                    // RespawnLevelCleanRoutine start together, the new instance appears after the
                    // cleaner's sweep.
                    return Yield(1, null);
                case 1:
                    return Yield(2, null);
                case 2:
                    // The cast needs the prefab to be a GameObject; any other type throws
                    // InvalidCastException.
                    levelCleaner.SetRestartInstance((GameObject) Object.Instantiate(levelCleaner.GetRestartPrefab()));
                    Yield(3, null);
                    return false;
            }
            return false;
        }
    }
}
