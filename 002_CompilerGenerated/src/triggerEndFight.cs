/*
 * Runs a locked arena fight. Entering the trigger once switches the music, shows a tip, brings the
 * enemy spawners into place and drops the spike fences. A repeating count then sums the spawners'
 * remaining amountOfObjects every second. When that sum reaches zero, the normal music returns, a
 * second tip shows, the spawners are moved away again and the fences are torn down. The music and
 * the tips are reached at runtime through the _MUSIC object and this object's infohelp component.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public class triggerEndFight : MonoBehaviour
{
    public GameObject[] spawnObjects;

    public GameObject[] fenceObjects;

    /// <summary>
    /// Recomputed from the spawners on every count, so any value set in the inspector is
    /// overwritten.
    /// </summary>
    public int enemiesToDefeat = 0;

    public string audioFileName = string.Empty;

    public string audioFileNameBackNormal = string.Empty;

    /// <summary>
    /// Keeps the fight from starting twice.
    /// </summary>
    private bool hasTriggered = false;

    public virtual void Start()
    {
        // Moves every spawner 1500 units up, out of play. setFenceState(false) does nothing.
        setSpawnStates(false);
        StartCoroutine_Auto(setFenceState(false));
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        object musicScript;
        if (other.CompareTag("Player") && !hasTriggered)
        {
            object infoHelpScript;
            musicScript = GameObject.Find("_MUSIC").GetComponent(typeof(loadMusicAndPlayAtSource));
            UnityRuntimeServices.Invoke(musicScript, "StartCoroutine", new object[] { "feed", audioFileName }, typeof(MonoBehaviour));
            infoHelpScript = GetComponent(typeof(infohelp));
            RuntimeServices.SetProperty(infoHelpScript, "theText", "Run Forrest! Run!");
            infoHelpScript = GetComponent(typeof(infohelp));
            UnityRuntimeServices.Invoke(infoHelpScript, "showTip", new object[0], typeof(MonoBehaviour));
            setSpawnStates(true);
            StartCoroutine_Auto(setFenceState(true));
            hasTriggered = true;
            // The first count runs 4 seconds after the trigger, then once a second until
            // countEnemies cancels itself.
            InvokeRepeating("countEnemies", 4, 1);
        }
    }

    /// <summary>
    /// Moving down and up by the same 1500 units makes calls pair up: a spawner at y 10 goes to
    /// 1510 at Start, back to 10 when the fight begins, and to 1510 again when it ends.
    /// </summary>
    public virtual void setSpawnStates(object state)
    {
        Vector3 position;
        foreach (GameObject spawnObject in spawnObjects)
        {
            if (RuntimeServices.ToBool(state))
            {
                position = spawnObject.transform.position;
                position.y = spawnObject.transform.position.y - 1500;
                spawnObject.transform.position = position;
            }
            else if (!RuntimeServices.ToBool(state))
            {
                position = spawnObject.transform.position;
                position.y = spawnObject.transform.position.y + 1500;
                spawnObject.transform.position = position;
            }
        }
    }

    public virtual IEnumerator setFenceState(object state)
    {
        // Only true does anything: each fence's spikes component runs comeDown, then the coroutine
        // waits 2 seconds, which the callers here start without waiting on.
        if (RuntimeServices.ToBool(state))
        {
            object fenceScript;
            foreach (GameObject fence in fenceObjects)
            {
                fenceScript = fence.GetComponent("spikes");
                UnityRuntimeServices.Invoke(fenceScript, "comeDown", new object[0], typeof(MonoBehaviour));
            }

            yield return new WaitForSeconds(2);
        }
    }

    public virtual void setFenceStateDestroy()
    {
        foreach (GameObject fence in fenceObjects)
        {
            UnityRuntimeServices.Invoke(fence.GetComponent("spikes"), "comeDownAndDestroy", new object[0], typeof(MonoBehaviour));
        }
    }

    public virtual void countEnemies()
    {
        object musicScript;
        enemiesToDefeat = 0;
        foreach (GameObject spawnObject in spawnObjects)
        {
            object spawnAmount = RuntimeServices.GetProperty(spawnObject.GetComponent(typeof(spawn_enemy_zulu)), "amountOfObjects");
            // The addition goes through the runtime, so amountOfObjects is added whatever its
            // numeric type; spawners reporting 3 and 2 give 5.
            enemiesToDefeat = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", enemiesToDefeat, spawnAmount));
        }

        // A total of zero or less ends the fight.
        if (!(enemiesToDefeat > 0))
        {
            musicScript = GameObject.Find("_MUSIC").GetComponent(typeof(loadMusicAndPlayAtSource));
            UnityRuntimeServices.Invoke(musicScript, "StartCoroutine", new object[] { "feed", audioFileNameBackNormal }, typeof(MonoBehaviour));
            RuntimeServices.SetProperty(GetComponent(typeof(infohelp)), "showOnlyOnce", false);
            RuntimeServices.SetProperty(GetComponent(typeof(infohelp)), "theText", "The fence has been lowered! Onward!");
            UnityRuntimeServices.Invoke(GetComponent(typeof(infohelp)), "showTip", new object[0], typeof(MonoBehaviour));
            setSpawnStates(false);
            setFenceStateDestroy();
            // Stops the repeating count so the ending runs only once.
            CancelInvoke("countEnemies");
        }
    }

    public virtual void Main()
    {
    }
}
