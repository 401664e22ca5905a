/*
 * Spawner coroutines that share state through a SpawnEnemies instance. SpawnEnemiesEnumerator runs
 * one spawn wave. It exits early if the spawner is stopped or activates a boss. Otherwise it can
 * start a gunship path and set the doors, then counts down a per-frame timer. After that it spawns
 * one enemy per spawn point for each of the set iterations, with an optional warp effect before
 * each. PauseSpawningEnumerator sets stopped for one second. SpawnCompletionWatcher checks once
 * per second: it sets done when every spawned enemy is gone, and it starts this spawner's wave
 * once a linked spawner finishes. Spawn-wave states: 1 is the countdown, 2 follows a warp effect,
 * 3 follows a spawn, and 4 ends the wave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;

namespace CompilerGenerated {
    [Serializable]
    internal class SpawnEnemiesEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal Gunship FoundGunship;
        internal UnityEngine.Transform SpawnTransform;
        internal object SpawnedEnemy;
        internal int SpawnIndex;
        internal UnityEngine.Transform[] SpawnPoints;
        internal int SpawnPointCount;
        internal SpawnEnemies Owner;
        public SpawnEnemiesEnumerator(SpawnEnemies self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // A stopped spawner ends without setting spawned, so the completion watcher may
                // start it again later.
                if (Owner.stopped) {
                    return false;
                }
                Owner.spawned = true;
                if (Owner.activateBoss) {
                    Owner.activateBoss.Activate();
                    // Boss activation replaces the whole wave: no doors change and no enemies
                    // spawn.
                    return false;
                }
                // A sequence number of 0 means no gunship path is started.
                if (Owner.activateGunshipSequence != 0) {
                    FoundGunship = (Gunship)UnityEngine.Object.FindObjectOfType(typeof(Gunship));
                    if (FoundGunship) {
                        FoundGunship.StartWaypointPath(Owner.activateGunshipSequence, Owner.forceGunship);
                    }
                    else {
                        UnityEngine.MonoBehaviour.print("no gunship!");
                    }
                }
                if (Owner.door1) {
                    Owner.door1.open = Owner.doorOpen;
                }
                if (Owner.door2) {
                    Owner.door2.open = Owner.doorOpen;
                }
                Owner.SetWaitTimer(Owner.waitTimeBeforeSpawn);
                return WaitBeforeSpawn();
            case 1:
                return WaitBeforeSpawn();
            case 2:
                return SpawnEnemy();
            case 3:
                // Moves to the next spawn point after the wait that follows each spawned enemy.
                SpawnIndex = checked(SpawnIndex + 1);
                return SpawnAtNextPoint();
            default:
                return false;
            }
        }

        private bool WaitBeforeSpawn() {
            if (Owner.GetWaitTimer() > 0) {
                // Counts down by frame time and checks again each frame. A 1-second timer at 60
                // frames per second takes about 60 frames.
                Owner.SetWaitTimer(Owner.GetWaitTimer() - UnityEngine.Time.deltaTime);
                return Yield(1, null);
            }
            return StartIterations();
        }

        private bool StartIterations() {
            // The spawn index is reset for each iteration. An empty spawnPoints array uses up all
            // iterations at once without spawning anything.
            while (Owner.iterations > 0) {
                SpawnIndex = 0;
                SpawnPoints = Owner.spawnPoints;
                SpawnPointCount = SpawnPoints.Length;
                if (SpawnIndex < SpawnPointCount) {
                    return SpawnAtPoint();
                }
                Owner.iterations = checked(Owner.iterations - 1);
            }
            // doneSpawning lets the completion watcher begin checking the enemy list.
            Owner.doneSpawning = true;
            Yield(4, null);
            return false;
        }

        private bool SpawnAtNextPoint() {
            if (SpawnIndex < SpawnPointCount) {
                return SpawnAtPoint();
            }
            // After the last spawn point, one iteration is used up and the next begins at index 0.
            // With 2 iterations and 3 points, 6 enemies are spawned.
            Owner.iterations = checked(Owner.iterations - 1);
            return StartIterations();
        }

        private bool SpawnAtPoint() {
            if (Owner.warpEffect) {
                UnityEngine.Object.Instantiate(Owner.warpEffect, SpawnPoints[SpawnIndex].position, SpawnPoints[SpawnIndex].rotation);
                // The enemy appears 1.7 seconds after the warp effect, at the same spawn point.
                return Yield(2, new UnityEngine.WaitForSeconds(1.7f));
            }
            return SpawnEnemy();
        }

        private bool SpawnEnemy() {
            SpawnedEnemy = UnityEngine.Object.Instantiate(Owner.enemyPrefab, SpawnPoints[SpawnIndex].position, SpawnPoints[SpawnIndex].rotation);
            // Every spawned enemy is recorded, so the completion watcher can check whether it
            // still exists.
            Owner.enemies.Add(SpawnedEnemy);
            // With spawnWaitTime 2 and randomTime 1, the next spawn comes 1.5 to 2.5 seconds
            // later.
            return Yield(3, new UnityEngine.WaitForSeconds(Owner.spawnWaitTime + UnityEngine.Random.Range(Owner.randomTime * -1 / 2, Owner.randomTime / 2)));
        }
    }

    [Serializable]
    internal class PauseSpawningEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal SpawnEnemies Owner;
        public PauseSpawningEnumerator(SpawnEnemies self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                Owner.stopped = true;
                // While stopped is true, the completion watcher skips its checks.
                return Yield(1, new UnityEngine.WaitForSeconds(1f));
            case 1:
                Owner.stopped = false;
                Yield(2, null);
                return false;
            default:
                return false;
            }
        }
    }

    [Serializable]
    internal class SpawnCompletionWatcher : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal bool AnyEnemyAlive;
        internal object Enemy;
        internal bool AnyEnemyChecked;
        internal System.Collections.IEnumerator EnemyEnumerator;
        internal Gunship Gunship;
        internal SpawnEnemies Owner;
        public SpawnCompletionWatcher(SpawnEnemies self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // The first call skips the checks and only sets up the one-second wait.
                break;
            case 1:
                if (!Owner.stopped) {
                    if (Owner.doneSpawning && !Owner.done) {
                        AnyEnemyAlive = false;
                        EnemyEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(Owner.enemies);
                        while (EnemyEnumerator.MoveNext()) {
                            Enemy = EnemyEnumerator.Current;
                            AnyEnemyChecked = true;
                            // An entry counts as alive if it does not compare equal to null.
                            if (!RuntimeServices.EqualityOperator(Enemy, null)) {
                                AnyEnemyAlive = true;
                            }
                        }
                        // An empty enemy list never sets done, because no entry was checked.
                        if (AnyEnemyChecked && !AnyEnemyAlive) {
                            Owner.done = true;
                            if (Owner.doneActivateGunshipSequence != 0) {
                                Gunship = (Gunship)UnityEngine.Object.FindObjectOfType(typeof(Gunship));
                                if (Gunship) {
                                    Gunship.StartWaypointPath(Owner.doneActivateGunshipSequence, true);
                                }
                                else {
                                    UnityEngine.MonoBehaviour.print("no gunship!");
                                }
                            }
                        }
                    }
                    // This chains spawners: the wave starts once the linked spawner is done, if
                    // onOtherDone is set and this spawner has not spawned yet.
                    if (!Owner.spawned && Owner.other && Owner.onOtherDone && Owner.other.done) {
                        Owner.StartCoroutine_Auto(
                            Owner.Spawn()
                        );
                    }
                }
                break;
            default:
                return false;
            }
            // The watcher never ends by itself. It checks once per second from both state 0 and
            // state 1.
            return Yield(1, new UnityEngine.WaitForSeconds(1f));
        }
    }
}
