/*
 * Loads one base toon material for each of five example model keys. For each key, a coroutine loop
 * keeps trying to load the model, clone it, copy the first child renderer's material with its
 * textures cleared into Cached.BaseToonMaterials, and destroy the clone. It retries once per
 * second until that key succeeds. After every key succeeds, it loads two shader files. Load only
 * sets a flag.
 */
using FirstPassOnly;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CachedElements
{
    public class Materials
    {
        public static Dictionary<string, Material> Dict = new Dictionary<string, Material>();

        public static IEnumerator LoadBaseToonMaterial()
        {
            // Each key becomes the key in Cached.BaseToonMaterials; each value is the model path
            // passed to AssetLoader.Load.
            Dictionary<string, string> ExampleModels = new Dictionary<string, string>
            {
                { "NANO", "nano/nano_buttercup.kfm" },
                { "VEHICLE", "wear/vehicle_jetbike.nif" },
                { "WEAPON", "wear/rifle_electricgun.nif" },
                { "NPC", "mob/npc_numbuhtwo.kfm" },
                { "WEAR", "wear/m_shirt_snowboard.nif" }
            };

            foreach (string exampleModel in ExampleModels.Keys)
            {
                // The loop ends only through the break that follows a success, so a model that
                // never loads stalls this key and every later key.
                while (true)
                {
                    try
                    {
                        if (AssetLoader.Load(ExampleModels[exampleModel], typeof(Transform), true, false, true) is Transform base_obj && base_obj != null)
                        {
                            Transform base_temp = UnityEngine.Object.Instantiate(base_obj) as Transform;
                            // Throws when the clone has no child Renderer; the catch logs it and
                            // the loop retries.
                            Material Temp_Material = (base_temp.GetComponentInChildren(typeof(Renderer)) as Renderer).material;
                            // Both texture slots are cleared so the cached material carries no
                            // texture from the example model.
                            Temp_Material.mainTexture = null;
                            Temp_Material.SetTexture("_MainTexture", null);
                            // The material is copied again so the cached copy is not tied to
                            // base_temp, which is destroyed next.
                            ElementHandler.SafeDictAdd(Cached.BaseToonMaterials, exampleModel, UnityEngine.Object.Instantiate(Temp_Material) as Material);
                            UnityEngine.Object.DestroyImmediate(base_temp.gameObject);
                            Logger.LogWarning("Base Material for " + exampleModel + " loaded");

                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError("LoadBaseToonMaterial ERR: " + ex);
                    }

                    Logger.LogWarning("Trying to load base toon material...");
                    // Reached after a failed load or an exception.
                    yield return new WaitForSeconds(1f);
                }
            }

            AssetLoader.LoadCustom("FFRShared/Shaders/SkinnedToonShading_blendSrcalphaInvsrcalpha_plr.shader", typeof(Shader), true, true);
            AssetLoader.LoadCustom("FFRShared/Shaders/ToonShading_blendSrcalphaInvsrcalpha_plr.shader", typeof(Shader), true, true);

            Logger.LogWarning("Base toon materials loaded");
            
            yield return null;
        }

        public static bool IsLoaded = false;

        public static void Load()
        {
            // Repeated calls have no further effect.
            if (IsLoaded) return;

            IsLoaded = true;
        }
    }
}
