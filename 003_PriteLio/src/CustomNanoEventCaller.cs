/*
 * Supplies per-animation playback data and a one-shot visual effect for an object built on
 * CnBehaviour. Two read-only tables keyed by animation name give a Unity wrap mode and a
 * sound-name pattern. The key sets differ: dance1 to dance5 and nif-default have wrap modes but no
 * sound entry. SetInstanceID builds an identifier once from caller and nanoNumber. LoadAndPlayEff
 * is a coroutine that waits for an effect asset to load, spawns it just above the object, and
 * removes it after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomNanoEventCaller : CnBehaviour
{
    /// <summary>
    /// The empty string marks "not yet built"; SetInstanceID checks for it.
    /// </summary>
    string cachedInstanceID = "";
    int nanoNumber;
    string caller = "";
    /// <summary>
    /// Looping entries such as the dances and stand1 keep repeating; Once entries stop after one
    /// play.
    /// </summary>
    readonly Dictionary<string, WrapMode> NanoAnimWrap = new Dictionary<string, WrapMode> {
        {"agree", WrapMode.Once},
        {"yes", WrapMode.Once},
        {"angry", WrapMode.Once},
        {"attack", WrapMode.Once},
        {"call", WrapMode.Once},
        {"cheer", WrapMode.Once},
        {"dance", WrapMode.Loop},
        {"discharge", WrapMode.Once},
        {"goodbye", WrapMode.Once},
        {"happy", WrapMode.Once},
        {"kiss", WrapMode.Once},
        {"hello", WrapMode.Once},
        {"lose", WrapMode.Once},
        {"laugh", WrapMode.Once},
        {"no", WrapMode.Once},
        {"sad", WrapMode.Once},
        {"skill1", WrapMode.Once},
        {"skill2", WrapMode.Once},
        {"skill3", WrapMode.Once},
        {"shocked", WrapMode.Once},
        {"spellcasting", WrapMode.Loop},
        {"stand1", WrapMode.Loop},
        {"stand2", WrapMode.Once},
        {"stand3", WrapMode.Loop},
        {"dance1", WrapMode.Loop},
        {"dance2", WrapMode.Loop},
        {"dance3", WrapMode.Loop},
        {"dance4", WrapMode.Loop},
        {"dance5", WrapMode.Loop},
        {"tease", WrapMode.Once},
        {"thanks", WrapMode.Once},
        {"tie", WrapMode.Once},
        {"win", WrapMode.Once},
        {"withdraw", WrapMode.Loop},
        {"flex", WrapMode.Once},
        {"nif-default", WrapMode.Once},
    };
    /// <summary>
    /// An empty value means the animation has no sound.
    /// </summary>
    readonly Dictionary<string, string> NanoAnimSound = new Dictionary<string, string> {
        {"agree", "NanYes0(RAND:1-3)"},
        {"yes", "NanYes0(RAND:1-3)"},
        {"angry", "NanAngry0(RAND:1-3)"},
        {"attack", ""},
        {"call", "NanSummon0(RAND:1-3)"},
        {"cheer", "NanHappy0(RAND:1-3)"},
        {"dance", "NanDance0(RAND:1-3)"},
        {"discharge", "NanOOE0(RAND:1-3)"},
        {"goodbye", ""},
        {"happy", "NanHappy0(RAND:1-3)"},
        {"kiss", "NanLove0(RAND:1-3)"},
        {"hello", "NanHello0(RAND:1-3)"},
        {"lose", "NanCorrLose"},
        {"laugh", "NanLaugh0(RAND:1-3)"},
        {"no", "NanNo0(RAND:1-3)"},
        {"sad", "NanSad0(RAND:1-3)"},
        {"skill1", "NanPwr"},
        {"skill2", "NanPwr"},
        {"skill3", "NanPwr"},
        {"shocked", "NanShocked0(RAND:1-3)"},
        {"spellcasting", ""},
        {"stand1", ""},
        {"stand2", ""},
        {"stand3", ""},
        {"tease", "NanTease0(RAND:1-3)"},
        {"thanks", "NanThanks0(RAND:1-3)"},
        {"tie", "NanCorrTie"},
        {"win", "NanCorrWin"},
        {"withdraw", "NanDismiss0(RAND:1-3)"},
        {"flex", "NanFlex0(RAND:1-3)"},
    };

    public void SetInstanceID()
    {
        // nanoNumber always formats to at least one digit, so after the first call the ID is never
        // empty. Later calls return here even if caller or nanoNumber have since changed.
        if (cachedInstanceID != "") return;
        // For example, caller "abc" and nanoNumber 3 give "abc3".
        cachedInstanceID = string.Format("{0}{1}", caller, nanoNumber);
        Logger.LogWarning("cachedInstanceID: " + cachedInstanceID);
    }

    public IEnumerator LoadAndPlayEff(int effId)
    {
        AssetBundleRequest loadAsyncResult = EffectController.PreloadEffect(effId);
        // A null request skips the wait and instantiates at once.
        if (loadAsyncResult != null)
        {
            while (!loadAsyncResult.isDone)
            {
                // Polls once per frame until the bundle request finishes.
                yield return 0;
            }
        }
        // Spawns the effect 0.6 units above GameObject's position with the same rotation.
        GameObject eff = EffectController.InstantiateEffect(effId, GameObject.transform.position + new Vector3(0f, 0.6f, 0f), GameObject.transform.rotation);
        Logger.LogWarning("PLAYING NANO EFF:  ES[" + effId + "].prefab");
        // WaitForSeconds uses scaled game time, so the five-second lifetime stretches or shrinks
        // with Time.timeScale.
        yield return new WaitForSeconds(5);
        Object.Destroy(eff);
        yield return null;
    }
}
