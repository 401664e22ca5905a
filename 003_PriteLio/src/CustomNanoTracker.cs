/*
 * Keeps a map from nano number to its loaded model and, when a nano is registered, attaches Unity
 * AnimationEvents to the clips of that model's Animation component. The events are an "end" marker
 * near the end of each clip, VFX events on skill clips, and sound events whose file names come
 * from the NanoAnimSound table and from the nano's data in NanoTable. Each event is also recorded
 * in Cached.CustomAniClipEvents under a key built from nano number, clip, function, data and time.
 * Before adding an event, the code looks up that key and skips the event if it is found, so
 * running setup again for the same nano does not duplicate checked events. RegisterNano must store
 * the model first, because SetupAnimationEvents only works on nanos already present in
 * LoadedNanos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomNanoTracker : CnBehaviour
{
    /// <summary>
    /// Model per nano number; filled by RegisterNano and emptied by ClearLoadedNanos, both of which
    /// go through Cached.customNanoTracker rather than this instance.
    /// </summary>
    public Dictionary<int, GameObject> LoadedNanos;

    /// <summary>
    /// Wrap mode per animation state name, either Once or Loop.
    /// </summary>
    private readonly Dictionary<string, WrapMode> NanoAnimWrap = new Dictionary<string, WrapMode>
    {
        { "agree", WrapMode.Once },
        { "yes", WrapMode.Once },
        { "angry", WrapMode.Once },
        { "attack", WrapMode.Once },
        { "call", WrapMode.Once },
        { "cheer", WrapMode.Once },
        { "dance", WrapMode.Loop },
        { "discharge", WrapMode.Once },
        { "goodbye", WrapMode.Once },
        { "happy", WrapMode.Once },
        { "kiss", WrapMode.Once },
        { "hello", WrapMode.Once },
        { "lose", WrapMode.Once },
        { "laugh", WrapMode.Once },
        { "no", WrapMode.Once },
        { "sad", WrapMode.Once },
        { "skill1", WrapMode.Once },
        { "skill2", WrapMode.Once },
        { "skill3", WrapMode.Once },
        { "shocked", WrapMode.Once },
        { "spellcasting", WrapMode.Loop },
        { "stand1", WrapMode.Loop },
        { "stand2", WrapMode.Once },
        { "stand3", WrapMode.Loop },
        { "dance1", WrapMode.Loop },
        { "dance2", WrapMode.Loop },
        { "dance3", WrapMode.Loop },
        { "dance4", WrapMode.Loop },
        { "dance5", WrapMode.Loop },
        { "tease", WrapMode.Once },
        { "thanks", WrapMode.Once },
        { "tie", WrapMode.Once },
        { "win", WrapMode.Once },
        { "withdraw", WrapMode.Loop },
        { "flex", WrapMode.Once },
        { "nif-default", WrapMode.Once }
    };

    /// <summary>
    /// Sound base name per animation state name. A state missing from this table gets no events at
    /// all. An empty entry skips the state too, unless its name starts with "stand". Entries
    /// containing "NanPwr" also get the skill's voice string appended when the sound event is
    /// built.
    /// </summary>
    private readonly Dictionary<string, string> NanoAnimSound = new Dictionary<string, string>
    {
        { "agree", "NanYes0(RAND:1-3)" },
        { "yes", "NanYes0(RAND:1-3)" },
        { "angry", "NanAngry0(RAND:1-3)" },
        { "attack", "" },
        { "call", "NanSummon0(RAND:1-3)" },
        { "cheer", "NanHappy0(RAND:1-3)" },
        { "dance", "NanDance0(RAND:1-3)" },
        { "discharge", "NanOOE0(RAND:1-3)" },
        { "goodbye", "" },
        { "happy", "NanHappy0(RAND:1-3)" },
        { "kiss", "NanLove0(RAND:1-3)" },
        { "hello", "NanHello0(RAND:1-3)" },
        { "lose", "NanCorrLose" },
        { "laugh", "NanLaugh0(RAND:1-3)" },
        { "no", "NanNo0(RAND:1-3)" },
        { "sad", "NanSad0(RAND:1-3)" },
        { "skill1", "NanPwr" },
        { "skill2", "NanPwr" },
        { "skill3", "NanPwr" },
        { "shocked", "NanShocked0(RAND:1-3)" },
        { "spellcasting", "" },
        { "stand1", "" },
        { "stand2", "" },
        { "stand3", "" },
        { "tease", "NanTease0(RAND:1-3)" },
        { "thanks", "NanThanks0(RAND:1-3)" },
        { "tie", "NanCorrTie" },
        { "win", "NanCorrWin" },
        { "withdraw", "NanDismiss0(RAND:1-3)" },
        { "flex", "NanFlex0(RAND:1-3)" },
        { "dance1", "NanDance0(RAND:1-3)" },
        { "dance2", "NanDance0(RAND:1-3)" },
        { "dance3", "NanDance0(RAND:1-3)" },
        { "dance4", "NanDance0(RAND:1-3)" },
        { "dance5", "NanDance0(RAND:1-3)" }
    };

    public CustomNanoTracker()
    {
        LoadedNanos = new Dictionary<int, GameObject>();
    }

    private void AddCustomAniClipEvent(string clipName, string functionName, float eventTime, string eventData,
        int nanoNumber)
    {
        // Both this method and GetCustomAniClipEvent build the key with the same format, so a
        // lookup matches only when all five values format identically. For example, nano 7, clip
        // "win", function "end", data "7|endAnm" and time 1.86 give "7winend7|endAnm1.86".
        var key = string.Format("{0}{1}{2}{3}{4}", nanoNumber, clipName, functionName, eventData, eventTime);
        CustomData.CustomAniClipEvent value = new CustomData.CustomAniClipEvent
        {
            ClipName = clipName,
            FunctionName = functionName,
            EventTime = eventTime,
            Data = eventData
        };
        // Dictionary.Add throws on an existing key, so callers look the key up first.
        Cached.CustomAniClipEvents.Add(key, value);
    }

    private CustomData.CustomAniClipEvent GetCustomAniClipEvent(string clipName, string functionName,
        float eventTime, string eventData, int nanoNumber)
    {
        var key = string.Format("{0}{1}{2}{3}{4}", nanoNumber, clipName, functionName, eventData, eventTime);
        // Logs every hit, so repeated setups produce one log line per skipped event.
        if (Cached.CustomAniClipEvents.ContainsKey(key))
        {
            Logger.Log("EXIST: " + key);
            return Cached.CustomAniClipEvents[key];
        }
        return null;
    }

    public void ClearLoadedNanos()
    {
        Cached.customNanoTracker.LoadedNanos.Clear();
    }

    public void RegisterNano(int _nanoNumber, GameObject _loadedModel)
    {
        // Add throws if this nano number is already registered, and in that case setup is not
        // reached.
        Cached.customNanoTracker.LoadedNanos.Add(_nanoNumber, _loadedModel);
        Cached.customNanoTracker.SetupAnimationEvents(_nanoNumber);
    }

    /// <summary>
    /// Returns early with an error log if the nano is not registered, its model has no Animation
    /// component, or NanoTable has no event data for it. Otherwise it walks every AnimationState
    /// and runs five event kinds against each one.
    /// </summary>
    public void SetupAnimationEvents(int nanoNumber)
    {
        Logger.LogWarning("SetupAnimationEvents for nano: " + nanoNumber);
        if (!LoadedNanos.ContainsKey(nanoNumber))
        {
            Logger.LogError("SetupAnimationEvents() nano not loaded nanoNumber: " + nanoNumber);
            return;
        }

        var animationComponent = LoadedNanos[nanoNumber].GetComponent(typeof(Animation)) as Animation;
        if (animationComponent == null)
        {
            Logger.LogError("InitAnimationEvents() - animationComponent == null");
            return;
        }

        var nanoData = CustomXDT.Tables.NanoTable.GetNanoEventData(nanoNumber);
        if (nanoData == null)
        {
            Logger.LogError("InitAnimationEvents() - nanoData == null nanoNumber:" + nanoNumber);
            return;
        }

        try
        {
            // Enumerating an Animation component yields its AnimationStates.
            foreach (AnimationState ani in animationComponent)
            {
                var animationState = ani;

                // Every state is switched to Loop before any filtering, including states the
                // tables do not list.
                ani.wrapMode = WrapMode.Loop;

                if (!NanoAnimSound.ContainsKey(animationState.name))
                    continue;
                // Stand clips with no sound are kept so they can still receive the "end" event;
                // the sound path skips them later.
                if (NanoAnimSound[animationState.name] == "" && !animationState.name.StartsWith("stand"))
                    continue; // skip if no sound
                // "sound" and "attacksound" break out of the switch into the sound-event code
                // below. "end", "particle" and "effect" are finished inside the switch and
                // continue.
                List<string> eventNames = new List<string>
                {
                    "sound",
                    "attacksound",
                    "end",
                    "particle",
                    "effect"
                };

                foreach (string eventName in eventNames)
                {
                    var eventFunctionName = eventName;
                    var eventData = "";
                    float eventTime = 0;
                    AnimationEvent animationEvent = null;

                    switch (eventName)
                    {
                        case "sound":
                            break;
                        case "attacksound":
                            break;
                        case "end":

                            // The end marker sits at 93% of the clip. For a 2.0 s clip that is
                            // 1.86 s, with data "7|endAnm" for nano 7.
                            eventTime = animationState.clip.length * 0.93f;
                            eventData = string.Format("{0}|endAnm", nanoNumber);

                            if (GetCustomAniClipEvent(animationState.name, eventFunctionName, eventTime,
                                    eventData, nanoNumber) != null)
                                continue;

                            animationEvent = new AnimationEvent
                            {
                                time = eventTime,
                                functionName = eventFunctionName,
                                data = eventData
                            };
                            animationState.clip.AddEvent(animationEvent);
                            AddCustomAniClipEvent(animationState.name, eventName, animationEvent.time, animationEvent.data,
                                nanoNumber);
                            Logger.LogWarning("Animation event added: " + animationState.name + " eventFunctionName: " +
                                              eventFunctionName + " eventData: " + eventData + " eventTime: " + eventTime);
                            continue;
                        case "particle":
                        case "effect":

                            // ------ VFX EVENTS --------

                            if (animationState.name.Contains("skill") == true)
                            {
                                // The skill index comes from the last character: '1' is 49, and 49
                                // - 48 - 1 = 0. So "skill1" maps to 0 and "skill3" maps to 2.
                                int nanoSkillIndex = animationState.name[animationState.name.Length - 1] - 48 - 1;

                                // Both "particle" and "effect" reach this point with the same time
                                // and data but different function names, so a skill clip with
                                // effect data gets two events.
                                if (nanoData.NanoSkillEffectData[nanoSkillIndex] != null &&
                                    nanoData.NanoSkillEffectData[nanoSkillIndex] != "" &&
                                    nanoData.NanoSkillEffectData[nanoSkillIndex].Length > 0
                                )
                                {
                                    // NANO SKILL VFX ON TIME

                                    float vfxAutoOnTime = animationState.clip.length * 0.25f;

                                    GameObject.GetComponent(typeof(NanoContainer));

                                    // The data is the nano number and the skill's effect data
                                    // joined by "|".
                                    var vfxAutoData = string.Format("{0}|{1}", nanoNumber,
                                        nanoData.NanoSkillEffectData[nanoSkillIndex]);

                                    if (GetCustomAniClipEvent(animationState.name, eventFunctionName, vfxAutoOnTime,
                                            vfxAutoData, nanoNumber) != null)
                                        continue;

                                    animationEvent = new AnimationEvent
                                    {
                                        time = vfxAutoOnTime,
                                        functionName = eventFunctionName,
                                        data = vfxAutoData
                                    };
                                    animationState.clip.AddEvent(animationEvent);
                                    AddCustomAniClipEvent(animationState.name, eventFunctionName,
                                        vfxAutoOnTime, vfxAutoData, nanoNumber);
                                }
                            }
                            continue;
                        default:
                            continue;
                    }

                    // Stand clips get only the end event, never a sound event.
                    if (animationState.name.StartsWith("stand"))
                        continue;

                    //standard nanocard animation: at 22.5% of the clip
                    eventTime = animationState.clip.length * 0.225f;

                    string nanoSound;
                    // Set extra random VO for nano skills
                    if (NanoAnimSound.TryGetValue(animationState.name, out nanoSound) &&
                        !string.IsNullOrEmpty(nanoSound) && nanoSound.Contains("NanPwr"))
                    {
                        int nanoSkillIndex = animationState.name[animationState.name.Length - 1] - 48 - 1;
                        // The voice string is appended only when the index fits NanoSkillVOStr. It
                        // is followed by the same "0(RAND:1-3)" suffix that the other table
                        // entries carry.
                        if (nanoSkillIndex >= 0 && nanoSkillIndex < nanoData.NanoSkillVOStr.Count)
                        {
                            nanoSound = nanoSound + nanoData.NanoSkillVOStr[nanoSkillIndex] + "0(RAND:1-3)";
                        }
                        // This extra event uses a fixed 0.18 s, whatever the clip length, with
                        // data made from the skill's base sound plus "_root_generic.wav".
                        var vfxSoundData = nanoData.NanoSkillBaseSoundData[nanoSkillIndex] + "_root_generic.wav";
                        var vfxSoundTrigger = 0.18f;
                        if (GetCustomAniClipEvent(animationState.name, eventFunctionName, vfxSoundTrigger,
                                vfxSoundData, nanoNumber) == null)
                        {
                            var VFXSoundAnimationEvent = new AnimationEvent
                            {
                                time = vfxSoundTrigger,
                                functionName = eventFunctionName,
                                data = vfxSoundData
                            };
                            animationState.clip.AddEvent(VFXSoundAnimationEvent);
                            AddCustomAniClipEvent(animationState.name, eventFunctionName,
                                vfxSoundTrigger, vfxSoundData, nanoNumber);
                        }
                    }

                    // The final file name is the nano's name, an underscore, the sound string and
                    // ".wav".
                    eventData = nanoData.m_pNanoStringData.m_strName +
                                "_" + nanoSound + ".wav";
                    if (GetCustomAniClipEvent(animationState.name, eventFunctionName, eventTime, eventData,
                            nanoNumber) != null)
                        continue;

                    animationEvent = new AnimationEvent
                    {
                        time = eventTime,
                        functionName = eventFunctionName,
                        data = eventData
                    };
                    animationState.clip.AddEvent(animationEvent);
                    // Only the "call" entry maps to a Summon sound. It gets a second event at 95%
                    // of the main sound time, so with a 0.45 s main sound it fires at 0.4275 s,
                    // just before it.
                    if (nanoSound.Contains("Summon"))
                    {
                        // Add nano wind sound effect frame before "call" animation
                        AnimationEvent VFXAutoSoundAnimationEvent = new AnimationEvent
                        {
                            time = eventTime * 0.95f,
                            functionName = eventFunctionName,
                            data = "nano ability 06.wav"
                        };
                        animationState.clip.AddEvent(VFXAutoSoundAnimationEvent);

                        AddCustomAniClipEvent(animationState.name, VFXAutoSoundAnimationEvent.functionName,
                            VFXAutoSoundAnimationEvent.time, VFXAutoSoundAnimationEvent.data, nanoNumber);
                    }

                    // "sound" and "attacksound" both reach here with the same time and data but
                    // different function names, so each qualifying clip gets two main sound
                    // events.
                    AddCustomAniClipEvent(animationState.name, eventName, animationEvent.time, animationEvent.data,
                        nanoNumber);
                }
            }
        }
        catch (Exception e)
        {
            // Any exception stops setup for all remaining states and is only logged.
            Logger.LogError("Custom nano InitAnimationEvents() ERR: " + e);
        }
    }
}
