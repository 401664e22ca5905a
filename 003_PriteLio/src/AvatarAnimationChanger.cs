/*
 * Builds one animated avatar per sex at most once and keeps them in a static dictionary.
 * SetupAvatars calls SetupAvatarWithAnims for each sex. That method instantiates the base actor
 * and swaps in run, stand and upper clips from a second model. It then adds dance and drone clips
 * through ApplyRigAnimations, which loads one rig model and copies its clips onto the actor.
 * SetAnimationWraps runs last, so its wrap modes override the Loop set earlier for any name it
 * matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarAnimationChanger : CnBehaviour {
    /// <summary>
    /// Finished avatars keyed by sex: 2 for "w", 1 for "m", filled by SetupAvatars.
    /// </summary>
    public static Dictionary<int, GameObject> AvatarModels = new Dictionary<int, GameObject>();
    /// <summary>
    /// Set after both avatars are built, so a later SetupAvatars call returns early instead of
    /// failing on a duplicate dictionary key.
    /// </summary>
    public static bool isSet = false;

    /// <summary>
    /// Final wrap-mode pass. Names containing "upper" are skipped, and names matching no rule keep
    /// their earlier mode, such as the Loop from ApplyRigAnimations.
    /// </summary>
    public static void SetAnimationWraps(GameObject _curModel) {
        foreach (AnimationState animationState in _curModel.GetComponent(typeof(Animation)) as Animation) {
            if (!animationState.name.Contains("upper")) {
                if (animationState.name.StartsWith("board_")) {
                    if (animationState.name == "board_run" || animationState.name == "board_runback") {
                        _curModel.animation[animationState.name].wrapMode = WrapMode.Loop;
                    }
                } else if (animationState.name.EndsWith("attack1") || animationState.name.EndsWith("jumpstart") ||
                           animationState.name.EndsWith("jumpend") ||
                           animationState.name.Contains("stand") && !animationState.name.EndsWith("stand1")) {
                    _curModel.animation[animationState.name].wrapMode = WrapMode.ClampForever;
                } else if (animationState.name.EndsWith("stand1") || animationState.name.EndsWith("ready") ||
                           animationState.name.EndsWith("jump")) {
                    _curModel.animation[animationState.name].wrapMode = WrapMode.Loop;
                }
            }
        }
    }

    /// <summary>
    /// Returns null if the second model fails to load. A failure while swapping clips is only
    /// logged, and the avatar is still returned.
    /// </summary>
    public static GameObject SetupAvatarWithAnims(string _sex) {
        GameObject original =
            AssetLoader.Load("Actor/" + _sex + ".kfm", typeof(GameObject), true, false) as GameObject;
        GameObject gameObject = Instantiate(original) as GameObject;

        GameObject _testAnimModel =
            Instantiate(AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRAvatar/Base/" + _sex + "Old.fbx"),
                typeof(GameObject), true, false)) as GameObject;

        if (_testAnimModel == null) {
            return null;
        }

        // Maps a state name on the actor to the replacement clip taken from the second model.
        var mergedAnimations = new Dictionary<string, AnimationClip>();

        Animation _testAnimation = _testAnimModel.GetComponent(typeof(Animation)) as Animation;

        if (_testAnimation != null) {
            foreach (AnimationState state in _testAnimation) {
                // Keeps clips whose names contain "run" or "stand", or contain "upper" without
                // "attack". The two checks below then drop some of these.
                if (state.clip.name.Contains("run") || state.clip.name.Contains("stand") ||
                    (state.clip.name.Contains("upper") && !state.clip.name.Contains("attack"))) {
                    // For "m", stand clips are taken only when their names start with "pistol".
                    if (_sex == "m" && state.clip.name.Contains("stand") && !state.clip.name.StartsWith("pistol")) {
                        continue;
                    }

                    if (state.clip.name.Contains("wound") || state.clip.name.Contains("dodgeupper") ||
                        state.clip.name.EndsWith("jumplandrun")) {
                        continue;
                    }

                    mergedAnimations[state.clip.name] = state.clip;

                    // One source clip can fill several keys. For example, "stand2" is also stored
                    // under "stand4" and "stickstand2".
                    switch (state.clip.name) {
                        case "stand1":
                            mergedAnimations["stickstand1"] = state.clip;
                            break;
                        case "stand2":
                            mergedAnimations["stand4"] = state.clip;
                            mergedAnimations["stickstand2"] = state.clip;
                            break;
                        case "stand3":
                            mergedAnimations["stickstand3"] = state.clip;
                            break;
                    }
                }
            }
        } else {
            Logger.LogError("Animation component not found on the model.");
        }

        try {
            Animation animation = gameObject.GetComponent(typeof(Animation)) as Animation;

            if (animation != null) {
                List<string> keysToRemove = new List<string>();

                // Only names the actor already has are replaced. Merged entries with no matching
                // actor state are ignored.
                foreach (AnimationState state in animation) {
                    if (mergedAnimations.TryGetValue(state.name, out _)) {
                        keysToRemove.Add(state.name);
                    }
                }

                foreach (string key in keysToRemove) {
                    if (mergedAnimations.TryGetValue(key, out AnimationClip clip)) {
                        if (clip == null) {
                            Logger.LogError($"old anim clip for {key} not found!");
                        } else {
                            // The existing clip is removed before the replacement is added under
                            // the same state name.
                            animation.RemoveClip(key);

                            animation.AddClip(clip, key);

                            // These checks use the clip's own name, not the key. For the key
                            // "stickstand1" the clip is "stand1", so the Loop below is set on the
                            // "stand1" state.
                            if (clip.name.Contains("run") || clip.name.Contains("stand") ||
                                (clip.name.Contains("upper") && !clip.name.Contains("landrun"))) {
                                if (!clip.name.StartsWith("board_")) {
                                    // Any key whose clip is "stand2" ("stand2", "stand4" or
                                    // "stickstand2") sets Loop on "stickstand2".
                                    if (clip.name == "stand2") {
                                        gameObject.animation["stickstand2"].wrapMode = WrapMode.Loop;
                                    } else {
                                        gameObject.animation[clip.name].wrapMode = WrapMode.Loop;
                                    }

                                    // Only names ending in "run" qualify, so "runback" is handled
                                    // by the next block instead.
                                    if (clip.name.EndsWith("run")) {
                                        List<float> footSteps = new List<float>();
                                        footSteps.Add(0.197f);
                                        footSteps.Add(0.698f);

                                        for (int k = 0; k < footSteps.Count; k++) {
                                            // Rounds the footstep time up to a whole 1/30 s frame.
                                            // For a 1.0 s clip, 0.197 gives 5.91, which rounds up
                                            // to 6 and yields 0.2 s. The second step, 0.698, gives
                                            // 20.94, which rounds up to 21 and yields 0.7 s.
                                            float newNormTime = Mathf.Ceil(clip.length * footSteps[k] * 30f) / 30f;

                                            AnimationEvent animEvent = new AnimationEvent();
                                            animEvent.time = newNormTime;
                                            animEvent.functionName = "OnAnimationEvent";
                                            animEvent.data = "footstep";
                                            clip.AddEvent(animEvent);
                                        }
                                    }

                                    if (clip.name.EndsWith("runback")) {
                                        List<float> footSteps = new List<float>();
                                        footSteps.Add(0.101f);
                                        footSteps.Add(0.581f);

                                        for (int k = 0; k < footSteps.Count; k++) {
                                            float newNormTime = Mathf.Ceil(clip.length * footSteps[k] * 30f) / 30f;

                                            AnimationEvent animEvent = new AnimationEvent();
                                            animEvent.time = newNormTime;
                                            animEvent.functionName = "OnAnimationEvent";
                                            animEvent.data = "footstep";
                                            clip.AddEvent(animEvent);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } else {
                Logger.LogError("Animation component not found on this.actor.");
            }
        } catch (Exception ex) {
            Logger.LogError("Error during old animations: " + ex);
        }

        var testAnimNames = new List<string> {
            "f_dance_02",
            "f_dance_04",
            "f_dance_07",
            "f_dance_08",
            "f_dance_10",
            "f_dance_13",
            "f_dance_15",
            "f_dance_18",
            "f_dance_19",
            "f_dance_20",
            "f_emote_catpose",
            "f_emote_idolpose",
            "f_dance_bully",
            "m_dance_bully",
            "pojjtest"
        };

        // Each name loads its own rig file and keeps the state names stored in that rig.
        foreach (string testAnimName in testAnimNames) {
            ApplyRigAnimations(gameObject, testAnimName);
        }

        var droneAnimNames = new List<string> {
            "stand1",
            "run",
            "runback",
            "jumpstart",
            "jump",
            "jumpend",
            "jumplandrun"
        };

        foreach (string droneAnimName in droneAnimNames) {
            // For "w", the "f_drone_" rig clips are renamed to "drone_" names, so both sexes
            // expose the same drone state names.
            if (_sex == "w") {
                ApplyRigAnimations(gameObject, "f_drone_" + droneAnimName, "drone_" + droneAnimName);
            } else {
                ApplyRigAnimations(gameObject, "drone_" + droneAnimName);
            }
        }

        // Runs after all clips are added so that its clamp rules win. For example,
        // "drone_jumpstart" ends up ClampForever instead of Loop.
        SetAnimationWraps(gameObject);

        // The helper model only supplied clips and is discarded once they are on the actor.
        Destroy(_testAnimModel);

        return gameObject;
    }


    /// <summary>
    /// Loads one rig model and copies its clips onto the model. A non-empty customPath replaces the
    /// default path, animHint keeps only states whose names start with it, and animName renames
    /// every kept state.
    /// </summary>
    public static void ApplyRigAnimations(GameObject _curModel, string rigName, string animName = "",
        string customPath = "", string animHint = "") {

        Dictionary<string, AnimationClip> mergedAnimations = new Dictionary<string, AnimationClip>();

        GameObject _testAnimModel = Instantiate(AssetLoader.Load(
                CustomResourceHandler.GetResourcePath(customPath != ""
                    ? customPath
                    : "FFRAvatar/Animations/" + rigName + ".fbx"), typeof(GameObject), true,
                false)) as GameObject;

        if (_testAnimModel == null) {
            Logger.LogError("_testAnimModel == null");
            return;
        }

        Animation _testAnimation = _testAnimModel.GetComponent(typeof(Animation)) as Animation;

        if (_testAnimation != null) {
            foreach (AnimationState state in _testAnimation) {
                if (animHint != "") {
                    if (!state.name.StartsWith(animHint)) {
                        continue;
                    }
                }

                // With animName set, each kept state gets that same name. If more than one state
                // passes the filter, Add below throws on the repeated key.
                string finalAnimName = animName == "" ? state.name : animName;

                state.name = finalAnimName;

                mergedAnimations.Add(state.name, state.clip);
            }
        } else {
            Logger.LogError("Animation component not found on the test model.");
        }

        Animation actorAnimation = _curModel.GetComponent(typeof(Animation)) as Animation;

        if (actorAnimation != null) {
            foreach (String animationName in mergedAnimations.Keys) {
                AnimationClip clip = mergedAnimations[animationName];

                var newAnimName = animationName;

                actorAnimation.AddClip(clip, newAnimName);

                // Every added clip starts as Loop. SetAnimationWraps may change this later.
                _curModel.animation[newAnimName].wrapMode = WrapMode.Loop;
            }
        } else {
            Logger.LogError("actorAnimation is null");
        }

        // The helper model is destroyed even when no clips were copied.
        Destroy(_testAnimModel);
    }

    public static void SetupAvatars() {
        // The isSet guard makes repeated calls do nothing.
        if (isSet) {
            return;
        }

        var genders = new List<string> { "w", "m" };

        foreach (var sex in genders) {
            // A null result from SetupAvatarWithAnims is stored as is.
            AvatarModels.Add(sex == "w" ? 2 : 1, SetupAvatarWithAnims(sex));
            Logger.LogWarning("SetupAvatars " + sex + " DONE");
        }

        isSet = true;
    }
}
