/*
 * Turns a slash-prefixed chat line into client-side debug actions or staff requests to the server,
 * and reports whether the line was consumed. CheckCheatKey reads the text from the ChatString
 * field and the player transform from myuser, splits the text on spaces and dispatches on the
 * first word. Players whose cnOwnAvatarStatus.iUserLevel is 50 or lower reach the full command
 * switch; everyone else only has a fixed list of command names swallowed. Most branches fill a
 * packet struct from the argument words and pass it to CnEvent.SendPacket together with its
 * marshalled size, while others flip local flags, change scene objects, or raise CnEvent events
 * and read results back out of the same event object. Lines that no branch returns for are still
 * consumed when the player holds special state 64.
 */
#region Namespace Imports

using PriteLio.PlayerInspectGui;
using PriteLio.ServerInfoGui;
using Enums;
using Helpers;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

#endregion

public partial class PriteLioChat : MonoBehaviour
{
    /// <summary>
    /// Returns true when a branch handled or swallowed the line. When no branch returns, which
    /// includes unknown commands and the /ambient branch, the result comes from the special-state
    /// check at the end, so it can be true or false.
    /// </summary>
    private bool CheckCheatKey()
    {
        // playerStatus supplies iID to every packet that names the sender or targets the sender,
        // and it is also used by the final special-state check.
        Status playerStatus = (myuser.GetComponent(typeof(Status))) as Status;
        String[] chatWord;

        // Lower levels get more access. A level of 30 enters the command switch below, while a
        // level of 51 or more takes the else branch, where listed names are swallowed without any
        // action.
        if (((myuser.GetComponent(typeof(cnOwnAvatarStatus))) as cnOwnAvatarStatus).iUserLevel <= 50)
        {
            // Arguments are read by fixed index from this split, so two spaces in a row produce an
            // empty word and shift every later argument by one position. A command given too few
            // words throws IndexOutOfRangeException when its missing index is read.
            chatWord = ChatString.Split(' ');
            switch (chatWord[0])
            {
                #region CL_GM

                #region TEST

                #region TEST_PROPS_VIEW

                // /props <distance> logs material, texture and shader details for each renderer
                // near the player. A texture whose lower-cased name equals the listed .dds name is
                // replaced by the custom texture loaded from the shared asset path.
                case "/props":
                    {
                        Renderer[] ren = (Renderer[])FindObjectsOfType(typeof(Renderer));
                        // Convert.ToInt32 only accepts whole numbers, so "/props 25" checks
                        // renderers up to 25 units away and "/props 2.5" throws before any
                        // renderer is visited.
                        float distance = Convert.ToInt32(chatWord[1]);
                        foreach (Renderer r in ren)
                        {
                            Material mat = r.material;
                            // Renderers without a material are skipped before the distance test.
                            if (mat == null) continue;

                            // Distance is measured from the player transform to the renderer's own
                            // transform, so a large mesh whose pivot lies outside the range is
                            // skipped even when parts of it are close.
                            float dist = Vector3.Distance(myuser.position, (r as Component).transform.position);
                            if (dist > distance) continue;

                            // Lower-casing makes the name comparison below case-insensitive; the
                            // logged name is the lower-cased form.
                            string tex = mat.mainTexture.name.ToLower();
                            if (tex == "motttt.dds")
                            {
                                mat.mainTexture = AssetLoader.LoadCustom("FFRShared/Textures/Other/motttt.png", typeof(Texture), true, true) as Texture;
                            }
                            Logger.LogWarning("Renderer: [" + r.name + "] Mat: [" + mat.name + "] Dist: " + dist + " Tex: [" + tex + "] Shader: [" + mat.shader.name + "]");
                        }
                        return true;
                    }

                #endregion

                #region TEST_TOGGLE_INSPECT

                case "/inspect":
                    {
                        // The info request is only sent when the localized inspect mode is
                        // TYPE_NORMAL. In any other mode the command is consumed without effect.
                        // The argument is parsed as the id that is passed to
                        // SendPlayerInfoRequest.
                        if (localized.playerInspect == ePlayerInspect.TYPE_NORMAL)
                        {
                            GuiHelper.GetGUI<PlayerInspectGui>().PlayerInspectGuiHandler.SendPlayerInfoRequest(Convert.ToInt32(chatWord[1]));
                        }
                        return true;
                    }

                #endregion

                #region TEST_TOGGLE_FPS

                case "/fps":
                    {
                        var serverInfoGui = GuiHelper.GetGUI<ServerInfoGui>();
                        // Each call inverts RenderFPSCounter on the ServerInfoGui content, so
                        // repeated calls alternate between its two states.
                        serverInfoGui.Content.RenderFPSCounter = !serverInfoGui.Content.RenderFPSCounter;
                        return true;
                    }

                #endregion

                #region TEST_ANIM

                case "/anim":
                    {
                        // When the player object has no cnAvatarAnimation, nothing is logged or
                        // played, but the command is still consumed.
                        var avAnim = (myuser.GetComponent(typeof(cnAvatarAnimation))) as cnAvatarAnimation;
                        if (avAnim != null)
                        {
                            Logger.LogWarning("Play animation: " + chatWord[1]);
                            // The animation name is passed as typed, with no parsing, so its
                            // spelling and case must match what PlayTestAnimation expects.
                            avAnim.PlayTestAnimation(chatWord[1]);
                        }
                        return true;
                    }

                #endregion

                #region TEST_GRASS

                case "/grass":
                    {
                        Terrain[] ters = FindObjectsOfType(typeof(Terrain)) as Terrain[];
                        foreach (Terrain t in ters)
                        {
                            // isGrass is read before it is flipped. When it is true, every
                            // terrain's detail distance becomes 0; when it is false, the distance
                            // is restored from the graphic option cull. The flip then makes the
                            // next call do the opposite.
                            t.detailObjectDistance = (isGrass) ? 0 : cnOption.graphicOption.GetDetailObjectCull();
                        }
                        isGrass = !isGrass;
                        return true;
                    }

                #endregion

                #region TEST_AMBIENT

                case "/ambient":
                    {
                        // The argument is read in tenths: "/ambient 5" sets every colour channel
                        // to 0.5, and "/ambient 10" sets each channel to 1.0.
                        float value = Convert.ToInt32(chatWord[1]) * 0.1f;
                        RenderSettings.ambientLight = new Color(value, value, value);
                        break;
                    }

                #endregion

                #region TEST_SHADOWS

                case "/shadows":
                    {
                        Logger.LogWarning("Enable shadows: ");
                        // Only the first Light that FindObjectOfType returns is changed. With none
                        // in the scene, the command logs an error and is consumed.
                        var light = FindObjectOfType(typeof(Light)) as Light;
                        if (light == null)
                        {
                            Logger.LogError("light not found");
                            return true;
                        }
                        // Index 1 selects directional, 2 spot and 3 point. Any other number leaves
                        // the light's type as it was, but the shadow settings below are still
                        // applied.
                        int typeIndex = Convert.ToInt32(chatWord[1]);
                        switch (typeIndex)
                        {
                            case 1: light.type = LightType.Directional; break;
                            case 2: light.type = LightType.Spot; break;
                            case 3: light.type = LightType.Point; break;
                        }

                        // Fixed values are written on every call, so running the command again
                        // re-applies the same soft shadow setup rather than turning it off.
                        light.shadows = LightShadows.Soft;
                        light.shadowStrength = 1.0f;
                        light.shadowConstantBias = 0.05f;
                        light.shadowObjectSizeBias = 0.5f;

                        // FindObjectsOfTypeAll also returns inactive renderers, not only the
                        // active ones in the scene, and each of them is set to both cast and
                        // receive shadows.
                        foreach (Renderer r in FindObjectsOfTypeAll(typeof(Renderer)))
                        {
                            r.castShadows = true;
                            r.receiveShadows = true;
                        }


                        return true;
                    }

                #endregion

                #region TEST_ANISO

                case "/aniso":
                    {
                        Logger.LogWarning("Aniso Level: " + chatWord[1]);
                        // The argument is parsed again for every texture, and the resulting level
                        // is written to every Texture that FindObjectsOfTypeAll returns.
                        foreach (Texture tex in FindObjectsOfTypeAll(typeof(Texture)))
                        {
                            tex.anisoLevel = Convert.ToInt32(chatWord[1]);
                        }
                        return true;
                    }

                #endregion

                #region TEST_SYST_INFO

                case "/sysinfo":
                    {
                        // Processor count and both memory sizes come from UnityEngine.SystemInfo
                        // and go only to the log.
                        Logger.LogWarning("Cores: " + SystemInfo.processorCount + " RAM: " + SystemInfo.systemMemorySize + " VRAM: " + SystemInfo.graphicsMemorySize);
                        return true;
                    }

                #endregion

                #region TEST_RENDER_SCALE

                // Convert.ToSingle accepts fractional values such as 0.5. The value is passed to
                // the cnPlayerCamera component found on Camera.main.
                case "/renderscale":
                    {
                        (Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera).SetRenderScale(Convert.ToSingle(chatWord[1]));
                        return true;
                    }

                #endregion

                #region TEST_EFF_LOAD

                case "/effload":
                    {
                        // The effect asset key is fixed rather than taken from an argument. A
                        // loaded object is moved to the player position taken from UserContainer,
                        // and a failed load only logs an error.
                        GameObject eff = AssetLoader.LoadCustom("FFRShared^eff_common_dark_hit.txt", typeof(GameObject), true, false) as GameObject;
                        if (eff != null)
                        {
                            eff.transform.position = UserContainer.GetPlayer().position;
                        }
                        else
                        {
                            Logger.LogError("nif object not found");
                        }
                        return true;
                    }

                #endregion

                #region TEST_EDIT_MAP

                case "/editmap":
                    {
                        // The MapPropEditor field doubles as the on/off state, with non-null
                        // meaning the editor is active. Teardown removes the component, disables
                        // free camera control, locks the mouse again and clears the field, so the
                        // next call adds the editor afresh.
                        if (MapPropEditor != null)
                        {
                            CnComponentManager.RemoveCnComponent<MapPropEditor>(this.gameObject);
                            Cached.FreeCamera.DisableControl();
                            GuiHelper.SetMouseFree(false);
                            this.MapPropEditor = null;
                            return true;
                        }
                        // Enabling adds the editor with GUIType.None and frees the mouse. The free
                        // camera is left in whatever state it already had.
                        this.MapPropEditor = CnComponentManager.AddCnComponent<MapPropEditor>(this.gameObject, GUIType.None);
                        GuiHelper.SetMouseFree(true);
                        return true;
                    }

                #endregion

                #region TEST_FREE_CAM

                case "/freecam":
                    {
                        // Control is toggled first, but SetModeFreeFly below runs in both cases,
                        // so the free-fly mode is set even on the call that disables control.
                        if (Cached.FreeCamera.isEnabled)
                        {
                            Cached.FreeCamera.DisableControl();
                        }
                        else
                        {
                            Cached.FreeCamera.EnableControl();
                        }

                        Cached.FreeCamera.SetModeFreeFly();
                        return true;
                    }

                #endregion

                #region TEST_ORBIT_CAM

                // Three names share this handler. The free camera is toggled exactly as /freecam
                // does, and then orbit mode is applied.
                case "/orbitcam":
                case "/rotatecam":
                case "/camrotate":
                    {
                        if (Cached.FreeCamera.isEnabled)
                        {
                            Cached.FreeCamera.DisableControl();
                        }
                        else
                        {
                            Cached.FreeCamera.EnableControl();
                        }

                        // Defaults apply when words are missing. "/orbitcam" gives radius 20 and
                        // speed 1, "/orbitcam 40" gives radius 40 and speed 1, and "/orbitcam 40
                        // 3" gives radius 40 and speed 3. Both values are parsed as integers, so
                        // "1.5" throws.
                        float radius = 20.0f;
                        float speed = 1.0f;
                        if (chatWord.Length > 1)
                        {
                            radius = Convert.ToInt32(chatWord[1]);
                        }
                        if (chatWord.Length > 2)
                        {
                            speed = Convert.ToInt32(chatWord[2]);
                        }
                        // The orbit is centred on the player transform, and the second argument is
                        // fixed at 0.
                        Cached.FreeCamera.SetModeOrbit(myuser, 0.0f, radius, speed);
                        return true;
                    }

                #endregion

                #endregion


                #region SVR_Admin

                #region TASKS

                case "/eff":
                    {
                        // The effect number is parsed as an int and handed to the LoadAndPlayEff
                        // coroutine, which runs on this MonoBehaviour. The command returns before
                        // the coroutine finishes.
                        StartCoroutine(LoadAndPlayEff(Convert.ToInt32(chatWord[1])));
                        return true;
                    }
                case "/model":
                    {
                        // The model argument is passed as a raw string, without parsing.
                        SpawnModel(chatWord[1]);
                        return true;
                    }

                #endregion

                #endregion

                #region HG_GM

                #region TASKS

                // /speed, /health, /jump, /batteryW, /batteryN, /taros and /fusionmatter build the
                // same set-value packet for the sender's own iID and send it with the same id.
                // Only iSetValueType differs, and it is 6 here. A non-numeric value makes
                // Int32.Parse throw FormatException.
                case "/speed":
                    {
                        var playerStatusPak = new sP_CL2FE_GM_REQ_PC_SET_VALUE
                        {
                            iPC_ID = playerStatus.iID,
                            iSetValueType = 6,
                            iSetValue = Int32.Parse(chatWord[1])
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(playerStatusPak), 318767211, playerStatusPak);
                        return true;
                    }
                // Same set-value packet as /speed, with iSetValueType 1.
                case "/health":
                    {
                        var playerStatusPak = new sP_CL2FE_GM_REQ_PC_SET_VALUE
                        {
                            iPC_ID = playerStatus.iID,
                            iSetValueType = 1,
                            iSetValue = Int32.Parse(chatWord[1])
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(playerStatusPak), 318767211, playerStatusPak);
                        return true;
                    }
                // Same set-value packet as /speed, with iSetValueType 7.
                case "/jump":
                    {
                        var playerStatusPak = new sP_CL2FE_GM_REQ_PC_SET_VALUE
                        {
                            iPC_ID = playerStatus.iID,
                            iSetValueType = 7,
                            iSetValue = Int32.Parse(chatWord[1])
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(playerStatusPak), 318767211, playerStatusPak);
                        return true;

                    }
                // /nano <number> converts a nano number into that nano's index in the table and
                // sends the index, not the number that was typed.
                case "/nano":
                    {
                        sP_CL2FE_REQ_PC_GIVE_NANO giveNanoPak = new sP_CL2FE_REQ_PC_GIVE_NANO { };
                        int iID = Int32.Parse(chatWord[1]);
                        // The table asset is loaded again on every call. Its nano data array is
                        // indexed directly by the loop below.
                        XdtTableScript pc_stylebox = AssetLoader.Load("xdtdatas.asset", typeof(XdtTableScript), true, false, true) as XdtTableScript;
                        // Only the first 42 entries are scanned, and the first match wins. For
                        // example, if entry 5 holds m_iNanoNumber 12, then "/nano 12" sends
                        // iNanoID 5. With no match, iNanoID keeps its default of 0 and the packet
                        // is still sent.
                        for (int i = 0; i < 42; i++)
                        {
                            if (iID == pc_stylebox.m_pNanoTable.m_pNanoData[i].m_iNanoNumber)
                            {
                                giveNanoPak.iNanoID = (short)i;
                                break;
                            }
                        }
                        CnEvent.SendPacket(Marshal.SizeOf(giveNanoPak), 318767172, giveNanoPak);
                        return true;
                    }
                // /goto x y [z] multiplies by 100 to get packet units. "/goto 1500 2000" sends
                // 150000 and 200000. Z defaults to 10000 when there are fewer than four words;
                // otherwise it is the third number times 100.
                case "/goto":
                    {
                        var gotoX = Int32.Parse(chatWord[1]) * 100;
                        var gotoY = Int32.Parse(chatWord[2]) * 100;
                        var gotoZ = (chatWord.Length < 4) ? 10000 : Int32.Parse(chatWord[3]) * 100;

                        var playerGotoPak = new sP_CL2FE_REQ_PC_GOTO
                        {
                            iToX = gotoX,
                            iToY = gotoY,
                            iToZ = gotoZ
                        };
                        // AdjustWarp returns a struct that replaces the packet, so the adjusted
                        // coordinates are the ones that are sent.
                        playerGotoPak = NebulaPlanetSupport.AdjustWarp(playerGotoPak);
                        // After the request is sent, the player's cnAvatarThirdPersonMove has
                        // bEnableSendPacket cleared. /warp and /warptopc do the same, and no other
                        // command here does.
                        CnEvent.SendPacket(Marshal.SizeOf(playerGotoPak), 318767124, playerGotoPak);
                        (myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove).bEnableSendPacket = false;
                        return true;
                    }

                // /warp takes cell indices. Each index is multiplied by 512 and then 256, half of
                // 512, is added, so the point lands in the middle of the cell. "/warp 3 4" gives
                // 1792 and 2304, which are sent as 179200 and 230400, with Z fixed at 10000.
                case "/warp":
                    {
                        var warpX = Int32.Parse(chatWord[1]) * 512 + 256;
                        var warpY = Int32.Parse(chatWord[2]) * 512 + 256;

                        var playerWarpPak = new sP_CL2FE_REQ_PC_GOTO
                        {
                            iToX = warpX * 100,
                            iToY = warpY * 100,
                            iToZ = 10000
                        };
                        playerWarpPak = NebulaPlanetSupport.AdjustWarp(playerWarpPak);
                        CnEvent.SendPacket(Marshal.SizeOf(playerWarpPak), 318767124, playerWarpPak);
                        (myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove).bEnableSendPacket = false;
                        return true;
                    }

                // The target id is sent without the AdjustWarp step that /goto and /warp use.
                case "/warptopc":
                    {
                        var playerWarpToPcPak = new sP_CL2FE_REQ_PC_WARP_TO_PC
                        {
                            iPC_ID = Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(playerWarpToPcPak), 318767191, playerWarpToPcPak);
                        (myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove).bEnableSendPacket = false;
                        return true;
                    }

                // /itemN type id opt [time]. The event is raised with [0]=1 and [1]=0, and after
                // SendEvent its [0] is read back as the slot number that the packet uses.
                case "/itemN":
                    {
                        var ev = new CnEvent(5, 15) { [0] = 1, [1] = 0 };
                        CnEvent.SendEvent(ev);

                        sP_CL2FE_REQ_PC_GIVE_ITEM item = new sP_CL2FE_REQ_PC_GIVE_ITEM();
                        item.eIL = 1;
                        item.iSlotNum = (int)ev[0];
                        // The short casts wrap in unchecked arithmetic. For example, an id of
                        // 40000 becomes -25536 and then fails the id > 0 test below, so nothing is
                        // sent.
                        item.Item.iType = (short)Int32.Parse(chatWord[1]);
                        item.Item.iID = (short)Int32.Parse(chatWord[2]);
                        item.Item.iOpt = (Int32.Parse(chatWord[3]));
                        // A time limit is only set when there are exactly five words. With any
                        // other count, iTimeLeft keeps its default.
                        if (chatWord.Length == 5)
                        {
                            item.iTimeLeft = Int32.Parse(chatWord[4]);
                        }
                        // The packet is sent only for a positive id, a positive option and a slot
                        // other than -1. Otherwise the command is consumed silently.
                        if (item.Item.iID > 0 && item.Item.iOpt > 0 && item.iSlotNum != -1)
                        {
                            CnEvent.SendPacket(Marshal.SizeOf(item), 318767130, item);
                        }
                        return true;
                    }

                // /rateF and /rateT send the same reward-rate packet with the same id. /rateF uses
                // iRewardType 1 and /rateT uses 0.
                case "/rateF":
                    {
                        sP_CL2FE_GM_REQ_REWARD_RATE getset_rate = new sP_CL2FE_GM_REQ_REWARD_RATE { };
                        int getSet = 0, rewardRateIndex = 0, setRateValue = 0;
                        // Exactly three words switch to set mode, with iGetSet 1. "/rateF 2 150"
                        // sets index 2 to 150. An index outside 0 to 4 or a value outside 0 to
                        // 1000 returns without sending. Any other word count sends a query with
                        // iGetSet 0 and zero fields.
                        if (chatWord.Length == 3)
                        {
                            getSet = 1;
                            rewardRateIndex = Int32.Parse(chatWord[1]);
                            setRateValue = Int32.Parse(chatWord[2]);
                            if (rewardRateIndex < 0 || rewardRateIndex > 4) return true;
                            if (setRateValue < 0 || setRateValue > 1000) return true;
                        }

                        getset_rate.iRewardType = 1;
                        getset_rate.iGetSet = getSet;
                        getset_rate.iRewardRateIndex = rewardRateIndex;
                        getset_rate.iSetRateValue = setRateValue;
                        CnEvent.SendPacket(Marshal.SizeOf(getset_rate), 318767267, getset_rate);
                        return true;
                    }

                // Identical to /rateF apart from iRewardType 0, including the three-word set mode
                // and the range limits.
                case "/rateT":
                    {
                        sP_CL2FE_GM_REQ_REWARD_RATE getset_rate = new sP_CL2FE_GM_REQ_REWARD_RATE { };
                        int getSet = 0, rewardRateIndex = 0, setRateValue = 0;
                        if (chatWord.Length == 3)
                        {
                            getSet = 1;
                            rewardRateIndex = Int32.Parse(chatWord[1]);
                            setRateValue = Int32.Parse(chatWord[2]);
                            if (rewardRateIndex < 0 || rewardRateIndex > 4) return true;
                            if (setRateValue < 0 || setRateValue > 1000) return true;
                        }

                        getset_rate.iRewardType = 0;
                        getset_rate.iGetSet = getSet;
                        getset_rate.iRewardRateIndex = rewardRateIndex;
                        getset_rate.iSetRateValue = setRateValue;
                        CnEvent.SendPacket(Marshal.SizeOf(getset_rate), 318767267, getset_rate);
                        return true;
                    }

                // /itemQ id opt raises the slot event with [0]=2, uses eIL 2 and fixes iType at 8.
                // It uses the same send guard as /itemN but has no time argument.
                case "/itemQ":
                    {
                        var ev = new CnEvent(5, 15) { [0] = 2, [1] = 0 };
                        CnEvent.SendEvent(ev);

                        sP_CL2FE_REQ_PC_GIVE_ITEM item = new sP_CL2FE_REQ_PC_GIVE_ITEM();
                        item.eIL = 2;
                        item.iSlotNum = (int)ev[0];
                        item.Item.iID = (short)Int32.Parse(chatWord[1]);
                        item.Item.iOpt = Int32.Parse(chatWord[2]);
                        item.Item.iType = 8;
                        if (item.Item.iID > 0 && item.Item.iOpt > 0 && item.iSlotNum != -1)
                        {
                            CnEvent.SendPacket(Marshal.SizeOf(item), 318767130, item);
                        }
                        return true;
                    }

                case "/Store":
                    {
                        // Only a local chat line is added; nothing goes to the server.
                        AddChatString(1, "Use a Player Store Opener from your inventory to set up a store.");
                        return true;
                    }
                #endregion

                #region CHANNELS_SHARDS

                case "/chnum":
                    {
                        // These requests carry no fields. The size comes from a fresh empty
                        // instance, and a second empty instance is sent.
                        CnEvent.SendPacket(Marshal.SizeOf(new sP_CL2FE_REQ_PC_CHANNEL_NUM { }), 318767243, new sP_CL2FE_REQ_PC_CHANNEL_NUM { });
                        return true;
                    }
                case "/chinfo":
                    {
                        CnEvent.SendPacket(Marshal.SizeOf(new sP_CL2FE_REQ_CHANNEL_INFO { }), 318767242, new sP_CL2FE_REQ_CHANNEL_INFO { });
                        return true;
                    }
                case "/chwarp":
                    {
                        // The channel number comes from the first argument, and iWarpType is fixed
                        // at 0.
                        var playerChWarpPak = new sP_CL2FE_REQ_PC_WARP_CHANNEL
                        {
                            iChannelNum = Int32.Parse(chatWord[1]),
                            iWarpType = 0
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(playerChWarpPak), 318767244, playerChWarpPak);
                        return true;
                    }

                case "/shwarp":
                    {
                        // Handling is delegated to OnShardWarp with the parsed number.
                        OnShardWarp(Int32.Parse(chatWord[1]));
                        return true;
                    }

                #endregion

                #region MOB_MANAGE

                case "/summon":
                    {
                        // The NPC type is required. The count is optional and defaults to 1 when
                        // fewer than three words are given. It is cast to short, so values above
                        // 32767 wrap.
                        sP_CL2FE_REQ_NPC_SUMMON mobPak = new sP_CL2FE_REQ_NPC_SUMMON { };
                        mobPak.iNPCType = Int32.Parse(chatWord[1]);
                        if (chatWord.Length >= 3)
                        {
                            mobPak.iNPCCnt = (short)Int32.Parse(chatWord[2]);
                        }
                        else
                        {
                            mobPak.iNPCCnt = 1;
                        }
                        CnEvent.SendPacket(Marshal.SizeOf(mobPak), 318767173, mobPak);
                        return true;
                    }

                case "/groupsummon":
                    {
                        var groupPak = new sP_CL2FE_REQ_NPC_GROUP_SUMMON
                        {
                            iNPCGroupType = Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(groupPak), 318767190, groupPak);
                        return true;
                    }

                case "/summonshiny":
                    {
                        // The command is consumed without sending when there is no player
                        // transform to measure from.
                        if (myuser == null) return true;

                        var shinyPak = new sP_CL2FE_REQ_SHINY_SUMMON
                        {
                            iShinyType = Int32.Parse(chatWord[1])
                        };
                        Vector3 userPosition = myuser.position;
                        // The client position is converted into the packet's integer X, Y and Z
                        // through ref parameters. The local copy of the position exists because
                        // the method takes it by ref.
                        CoordUtil.ClientToServer(ref shinyPak.iX, ref shinyPak.iY, ref shinyPak.iZ, ref userPosition);
                        // UnityEngine.Random.Range with ints excludes the upper bound, so X and Y
                        // each get a random offset from 200 to 599 while Z stays as converted.
                        shinyPak.iX += UnityEngine.Random.Range(200, 600);
                        shinyPak.iY += UnityEngine.Random.Range(200, 600);
                        CnEvent.SendPacket(Marshal.SizeOf(shinyPak), 318767201, shinyPak);
                        return true;
                    }

                case "/unsummon":
                    {
                        // The target comes from the PriteLioMonster_info component on this object
                        // and its InfoAvatar. If either is missing, the command is consumed
                        // without sending.
                        var cG = (GetComponent(typeof(PriteLioMonster_info))) as PriteLioMonster_info;
                        if (cG == null) return true;
                        if (cG.InfoAvatar == null) return true;

                        // Only a target whose Status has iType 3 and iCurHP above 0 is sent for
                        // unsummon, identified by its iID.
                        Status monStatus = (cG.InfoAvatar.GetComponent(typeof(Status))) as Status;
                        //For control with status monster
                        if (monStatus.iType != 3) return true;
                        if (monStatus.iCurHP <= 0) return true;

                        var playeUnSummonPak = new sP_CL2FE_REQ_NPC_UNSUMMON
                        {
                            iNPC_ID = monStatus.iID,
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(playeUnSummonPak), 318767174, playeUnSummonPak);
                        return true;

                    }
                #endregion

                #region QUEST

                case "/qinven":
                    {
                        // The event is raised with the extra arguments 2 and 0. Afterwards its [0]
                        // holds an OCSlotEntity array, and null or Empty slots are skipped before
                        // each item is logged.
                        var ev = new CnEvent(5, 16, 1);
                        CnEvent.SendEvent(ev, 2, 0);
                        foreach (OCSlotEntity quest in (OCSlotEntity[])ev[0])
                        {
                            if (quest != null && !quest.Empty)
                            {
                                Debug.Log("quest inv slot Num " + quest.Colum + " iID " + quest.Item.iItemTableID + " type " + quest.Item.iItemType + " opt " + quest.Item.iItemOpt);
                            }
                        }
                        return true;
                    }

                #endregion

                #region TASK/Mission

                case "/task":
                    {
                        var playerTaskPak = new sP_CL2FE_REQ_PC_TASK_COMPLETE
                        {
                            iTaskNum = Int32.Parse(chatWord[1]),
                        };
                        // The task number is sent as typed. No local task state is checked or
                        // changed.
                        CnEvent.SendPacket(Marshal.SizeOf(playerTaskPak), 318767223, playerTaskPak);
                        return true;

                    }

                case "/tasklog":
                    {
                        Debug.Log("/tasklog_begin");
                        // After SendEvent, [0] holds an ArrayList of cnMissionNode. Each node's
                        // task id is logged with its list index between the begin and end marker
                        // lines.
                        var ev = new CnEvent(12, 0);
                        CnEvent.SendEvent(ev);
                        ArrayList list = (ArrayList)ev[0];

                        for (int i = 0; i < list.Count; i++)
                        {
                            MissionElement me = ((cnMissionNode)list[i]).GetMe();

                            Debug.Log(i + " ActiveTaskID : " + me.m_iHTaskID);
                        }

                        Debug.Log("/tasklog_end");
                        return true;
                    }

                case "/mission":
                    {
                        var playerMissionPak = new sP_CL2FE_REQ_PC_MISSION_COMPLETE
                        {
                            iMissionNum = Int32.Parse(chatWord[1]),
                        };

                        // The mission number is sent as typed, in the same way as /task.
                        CnEvent.SendPacket(Marshal.SizeOf(playerMissionPak), 318767222, playerMissionPak);
                        return true;
                    }

                #endregion

                #region HIDE_SHOW_UI

                case "/hideui":
                    {
                        // A single event is raised; nothing is sent to the server.
                        CnEvent.SendEvent(new CnEvent(2, 3, 20));
                        return true;
                    }

                case "/rule":
                    {
                        // Two events are raised in order. The first carries 30 in [0], and the
                        // second carries the parsed argument in [0].
                        CnEvent.SendEvent(new CnEvent(2, 0) { [0] = 30 });
                        CnEvent.SendEvent(new CnEvent(2, 3, 0) { [0] = Int32.Parse(chatWord[1]) });
                        return true;
                    }

                #endregion

                #region VIEW_OBJ_ID

                case "/viewid":
                    {
                        // The flag is static on NpcContainer, so the toggle is shared by every
                        // reader of that field rather than by this chat object alone.
                        NpcContainer.bViewMOBId = !NpcContainer.bViewMOBId;
                        return true;
                    }

                case "/viewnetinfo":
                    {
                        // The command is consumed with no action.
                        return true;
                    }

                #endregion

                #endregion

                #region Cash Ingame store.
                case "/cashmall":
                    {
                        // The first event is raised with the extra argument 27, and a second event
                        // follows.
                        CnEvent.SendEvent(new CnEvent(2, 0), 27);
                        CnEvent.SendEvent(new CnEvent(2, 3, 0));
                        return true;
                    }
                #endregion

                #region HG_ADMIN

                #region ATTRIBUTE_MANAGE

                case "/batteryW":
                    {
                        // Same set-value packet as /speed, with iSetValueType 2.
                        var pcBatteryW = new sP_CL2FE_GM_REQ_PC_SET_VALUE
                        {
                            iPC_ID = playerStatus.iID,
                            iSetValueType = 2,
                            iSetValue = Int32.Parse(chatWord[1])
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(pcBatteryW), 318767211, pcBatteryW);
                        return true;
                    }

                case "/batteryN":
                    {
                        // Same set-value packet as /speed, with iSetValueType 3.
                        var pcBatteryN = new sP_CL2FE_GM_REQ_PC_SET_VALUE
                        {
                            iPC_ID = playerStatus.iID,
                            iSetValueType = 3,
                            iSetValue = Int32.Parse(chatWord[1])
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(pcBatteryN), 318767211, pcBatteryN);
                        return true;
                    }

                case "/taros":
                    {
                        // Same set-value packet as /speed, with iSetValueType 5.
                        var pcTaros = new sP_CL2FE_GM_REQ_PC_SET_VALUE
                        {
                            iPC_ID = playerStatus.iID,
                            iSetValueType = 5,
                            iSetValue = Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcTaros), 318767211, pcTaros);
                        return true;
                    }

                case "/fusionmatter":
                    {
                        // Same set-value packet as /speed, with iSetValueType 4.
                        var pcFusionMatter = new sP_CL2FE_GM_REQ_PC_SET_VALUE
                        {
                            iPC_ID = playerStatus.iID,
                            iSetValueType = 4,
                            iSetValue = Int32.Parse(chatWord[1])
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(pcFusionMatter), 318767211, pcFusionMatter);
                        return true;
                    }

                #endregion

                #region VIEW_LOCATION

                case "/locate_i":
                    {
                        // The search-by value picks which target field is filled. The locate,
                        // kick, mute and teleport commands use 0 with an id, 1 with first and last
                        // names, and 2 with a UID.
                        sP_CL2FE_GM_REQ_PC_LOCATION locateToI = new sP_CL2FE_GM_REQ_PC_LOCATION
                        {
                            eTargetSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(locateToI), 318767214, locateToI);
                        return true;
                    }

                case "/locate_ui":
                    {
                        var pcLocateUi = new sP_CL2FE_GM_REQ_PC_LOCATION
                        {
                            eTargetSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcLocateUi), 318767214, pcLocateUi);
                        return true;
                    }

                case "/locate_n":
                    {
                        // Names are taken by position. "/locate_n Aa Bb Cc" has four words, so the
                        // first name is Aa and the last name is "Bb Cc". Any other count uses only
                        // word 2 as the last name, so further words are dropped.
                        var pcLocateN = new sP_CL2FE_GM_REQ_PC_LOCATION
                        {
                            eTargetSearchBy = 1,
                            szTargetPC_FirstName = chatWord[1],
                            szTargetPC_LastName = (chatWord.Length == 4) ? chatWord[2] + " " + chatWord[3] : chatWord[2]
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcLocateN), 318767214, pcLocateN);
                        return true;
                    }

                #endregion

                #region VIEW_GM_MARKER

                case "/gmmarker":
                    {
                        // /gmmarker, /invisible and /invulnerable send the same state-switch
                        // packet for the sender's own iID, with flags 1, 2 and 4 respectively.
                        var pcGmMarker = new sP_CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH
                        {
                            iPC_ID = playerStatus.iID,
                            iSpecialStateFlag = 1
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcGmMarker), 318767210, pcGmMarker);
                        return true;
                    }

                #endregion

                #region *GM* NANO SKILL

                case "/nanoskill":
                    {

                        // Both the nano id and the skill id are cast to short.
                        var pcNanoSkill = new sP_CL2FE_REQ_PC_GIVE_NANO_SKILL
                        {
                            iNanoID = (short)Int32.Parse(chatWord[1]),
                            iNanoSkillID = (short)Int32.Parse(chatWord[2])
                        };

                        CnEvent.SendPacket(Marshal.SizeOf(pcNanoSkill), 318767176, pcNanoSkill);
                        return true;
                    }

                #endregion

                #region *GM* INVISIBLE

                case "/invisible":
                    {
                        var pcInvisible = new sP_CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH
                        {
                            iPC_ID = playerStatus.iID,
                            iSpecialStateFlag = 2,
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcInvisible), 318767210, pcInvisible);
                        return true;
                    }

                case "/invulnerable":
                    {
                        var pcInvulnerable = new sP_CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH
                        {
                            iPC_ID = playerStatus.iID,
                            iSpecialStateFlag = 4,
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcInvulnerable), 318767210, pcInvulnerable);
                        return true;
                    }

                #endregion

                #region EQUIP_ITEM

                case "/equipitem":
                    {
                        // [0] is set to the parsed number before the event is raised. Afterwards
                        // it is either null or an item-move struct, which is then sent unchanged.
                        // When it is null, nothing is sent.
                        var ev = new CnEvent(5, 16, 11);
                        ev[0] = int.Parse(chatWord[1]);
                        CnEvent.SendEvent(ev);

                        if (ev[0] != null)
                        {
                            var move = (sP_CL2FE_REQ_ITEM_MOVE)ev[0];
                            Logger.Log("Send EquipItem");
                            CnEvent.SendPacket(Marshal.SizeOf(move), 318767114, move);
                        }

                        return true;
                    }

                #endregion

                #region UNSTICH

                case "/unstick_i":
                    {
                        // All four unstick variants use eTeleportType 4 and differ only in how the
                        // target is found.
                        var pcUnstich = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            eTeleportType = 4
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcUnstich), 318767213, pcUnstich);
                        return true;
                    }

                case "/unstick_n":
                    {
                        var pcUnstich = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 1,
                            szTargetPC_LastName = (chatWord.Length == 4) ? (chatWord[2] + " " + chatWord[3]) : chatWord[2],
                            szTargetPC_FirstName = chatWord[1],
                            eTeleportType = 4
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcUnstich), 318767213, pcUnstich);
                        return true;
                    }

                case "/unstick_ui":
                    {
                        var pcUnstich = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1]),
                            eTeleportType = 4,
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcUnstich), 318767213, pcUnstich);
                        return true;
                    }

                case "/unstick":
                    {
                        // With no argument, the target is the sender's own iID.
                        var pcUnstich = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 0,
                            iTargetPC_ID = playerStatus.iID,
                            eTeleportType = 4,
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(pcUnstich), 318767213, pcUnstich);
                        return true;
                    }

                #endregion

                #region MUTE

                case "/mute_i_on":
                    {
                        // The mute commands all send special-state flag 64. iONOFF is 1 for the
                        // _on forms and 0 for the _off forms. The search-by values 0, 1 and 2
                        // match the id, name and UID variants, and flag 64 is the same flag tested
                        // at the end of this method.
                        var tGmMute = new sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF
                        {
                            iONOFF = 1,
                            eTargetSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            iSpecialStateFlag = 64
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(tGmMute), 318767234, tGmMute);
                        return true;
                    }

                case "/mute_i_off":
                    {
                        var tGmMute = new sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF
                        {
                            iONOFF = 0,
                            eTargetSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            iSpecialStateFlag = 64
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(tGmMute), 318767234, tGmMute);
                        return true;
                    }

                case "/mute_n_on":
                    {
                        var tGmMute = new sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF
                        {
                            iONOFF = 1,
                            iSpecialStateFlag = 64,
                            eTargetSearchBy = 1,
                            szTargetPC_FirstName = chatWord[1],
                            szTargetPC_LastName = (chatWord.Length == 4) ? (chatWord[2] + " " + chatWord[3]) : chatWord[2]
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(tGmMute), 318767234, tGmMute);
                        return true;
                    }

                case "/mute_n_off":
                    {
                        var tGmMute = new sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF
                        {
                            iONOFF = 0,
                            iSpecialStateFlag = 64,
                            eTargetSearchBy = 1,
                            szTargetPC_FirstName = chatWord[1],
                            szTargetPC_LastName = (chatWord.Length == 4) ? (chatWord[2] + " " + chatWord[3]) : chatWord[2]
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(tGmMute), 318767234, tGmMute);
                        return true;
                    }

                case "/mute_ui_on":
                    {
                        var tGmMute = new sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF
                        {
                            iONOFF = 1,
                            eTargetSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1]),
                            iSpecialStateFlag = 64
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(tGmMute), 318767234, tGmMute);
                        return true;
                    }

                case "/mute_ui_off":
                    {
                        var tGmMute = new sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF
                        {
                            iONOFF = 0,
                            eTargetSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1]),
                            iSpecialStateFlag = 64
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(tGmMute), 318767234, tGmMute);
                        return true;
                    }

                #endregion

                #region UNEQUIP_NANO

                case "/nano_unequip":
                    {
                        // The slot number is cast to short.
                        var unequipNano = new sP_CL2FE_REQ_NANO_UNEQUIP
                        {
                            iNanoSlotNum = (short)Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(unequipNano), 318767118, unequipNano);
                        return true;
                    }

                #endregion

                #region EQUIP_NANO

                case "/nano_equip":
                    {
                        // Nano id first, then slot number, both cast to short.
                        var equipNano = new sP_CL2FE_REQ_NANO_EQUIP
                        {
                            iNanoID = (short)Int32.Parse(chatWord[1]),
                            iNanoSlotNum = (short)Int32.Parse(chatWord[2])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(equipNano), 318767117, equipNano);
                        return true;
                    }

                #endregion

                #region ACTIVE_NANO

                case "/nano_active":
                    {
                        // Only a slot number is sent; the nano comes from whatever occupies that
                        // slot.
                        sP_CL2FE_REQ_NANO_ACTIVE activeNano = new sP_CL2FE_REQ_NANO_ACTIVE
                        {
                            iNanoSlotNum = (short)Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(activeNano), 318767119, activeNano);
                        return true;
                    }

                #endregion

                #region TELEPORT_C_S_NT

                //!teleport_i_n (target_pc,id) (goal_pc,name+first_n,name+last_n)
                case "/teleport_i_n":
                    {
                        // eTeleportType 3 is used here and by /teleport_i_i and /teleport_ui_ui.
                        // The target is found by id and the goal by name, and the goal's last name
                        // is two words when there are exactly five words.
                        var teleCsNT = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 0,
                            eGoalPCSearchBy = 1,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            szGoalPC_FirstName = chatWord[2],
                            szGoalPC_LastName = (chatWord.Length == 5) ? (chatWord[3] + " " + chatWord[4]) : chatWord[3],
                            eTeleportType = 3
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleCsNT), 318767213, teleCsNT);
                        return true;
                    }

                //!teleport_i_i (target_pc,id) (goal_pc,id)
                case "/teleport_i_i":
                    {
                        // Both the target and the goal are found by id.
                        var teleCsIT = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 0,
                            eGoalPCSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            iGoalPC_ID = Int32.Parse(chatWord[2]),
                            eTeleportType = 3
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleCsIT), 318767213, teleCsIT);
                        return true;
                    }

                //!teleport_n_n(target_pc,name+first_n,name+last_n;goal_pc,name+first_g,name+last_g)
                case "/teleport_n_n":
                    {
                        var teleCsNN = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 1,
                            eGoalPCSearchBy = 1,
                            eTeleportType = 3
                        };
                        // The whole line is split on ';' to separate the two names. "/teleport_n_n
                        // Aa Bb;Cc Dd" gives the target words /teleport_n_n, Aa and Bb and the
                        // goal words Cc and Dd. Because the goal's first name is goal[0], no space
                        // may follow the ';'.
                        var toStringSplit = ChatString.Split(';');
                        var target = toStringSplit[0].Split(' ');
                        var goal = toStringSplit[1].Split(' ');
                        teleCsNN.szTargetPC_FirstName = target[1];
                        // A two-word last name is used when the target side has four words or the
                        // goal side has three.
                        teleCsNN.szTargetPC_LastName = (target.Length == 4) ? (target[2] + " " + target[3]) : (target[2]);
                        teleCsNN.szGoalPC_FirstName = goal[0];
                        teleCsNN.szGoalPC_LastName = (goal.Length == 3) ? (goal[1] + " " + goal[2]) : (goal[1]);
                        CnEvent.SendPacket(Marshal.SizeOf(teleCsNN), 318767213, teleCsNN);
                        return true;
                    }

                #endregion

                #region TELEPORT_XYZ_C_SNT

                case "/teleportXYZ_i":
                    {
                        // eTeleportType 0 moves the target to coordinates multiplied by 100.
                        // "/teleportXYZ_i 7 1500 2000 30" sends player 7 to 150000, 200000 and
                        // 3000.
                        var teleXyzCsIt = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            eTeleportType = 0,
                            iToX = Int32.Parse(chatWord[2]) * 100,
                            iToY = Int32.Parse(chatWord[3]) * 100,
                            iToZ = Int32.Parse(chatWord[4]) * 100
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleXyzCsIt), 318767213, teleXyzCsIt);
                        return true;
                    }

                case "/teleportXYZ_n":
                    {
                        // In this variant the coordinates come before the name. The last name is
                        // two words when there are exactly seven words.
                        var teleXyzCsNt = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 1,
                            eTeleportType = 0,
                            iToX = Int32.Parse(chatWord[1]) * 100,
                            iToY = Int32.Parse(chatWord[2]) * 100,
                            iToZ = Int32.Parse(chatWord[3]) * 100,
                            szTargetPC_FirstName = chatWord[4],
                            szTargetPC_LastName = (chatWord.Length == 7) ? (chatWord[5] + " " + chatWord[6]) : chatWord[5]
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleXyzCsNt), 318767213, teleXyzCsNt);
                        return true;

                    }

                case "/teleportXYZ_ui":
                    {
                        // The same coordinate teleport as /teleportXYZ_i, with the target found by
                        // UID.
                        var teleXyzCsUi = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1]),
                            eTeleportType = 0,
                            iToX = Int32.Parse(chatWord[2]) * 100,
                            iToY = Int32.Parse(chatWord[3]) * 100,
                            iToZ = Int32.Parse(chatWord[4]) * 100
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleXyzCsUi), 318767213, teleXyzCsUi);
                        return true;
                    }

                #endregion

                #region TELEPORT_TO_ME_NC

                case "/teleport2me_n":
                    {
                        // eTeleportType 2 is used by the three teleport2me variants. No goal is
                        // filled in, so only the target is named.
                        var teleToMe = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 1,
                            szTargetPC_FirstName = chatWord[1],
                            szTargetPC_LastName = (chatWord.Length == 4) ? (chatWord[2] + " " + chatWord[3]) : chatWord[2],
                            eTeleportType = 2
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleToMe), 318767213, teleToMe);
                        return true;

                    }
                case "/teleport2me_i":
                    {
                        var teleToMe = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            eTeleportType = 2
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleToMe), 318767213, teleToMe);
                        return true;
                    }

                case "/teleport2me_ui":
                    {
                        var teleToMe = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1]),
                            eTeleportType = 2
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleToMe), 318767213, teleToMe);
                        return true;
                    }

                #endregion

                #region TELEPORT_UI_UI

                case "/teleport_ui_ui":
                    {
                        // Both the target and the goal are found by UID, with the same type 3 used
                        // by the other pc-to-pc teleports.
                        var teleMapXyzNC = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 2,
                            eGoalPCSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1]),
                            iGoalPC_UID = Int32.Parse(chatWord[2]),
                            eTeleportType = 3
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleMapXyzNC), 318767213, teleMapXyzNC);
                        return true;

                    }

                #endregion

                #region TELEPORT_MAPXYZ_C_SUN

                case "/teleportMapXYZ_n":
                    {
                        // eTeleportType 1 adds iToMap ahead of the coordinates. The name follows
                        // them, and the last name is two words when there are exactly eight words.
                        var teleMapXyzNC = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 1,
                            eTeleportType = 1,
                            iToMap = Int32.Parse(chatWord[1]),
                            iToX = Int32.Parse(chatWord[2]) * 100,
                            iToY = Int32.Parse(chatWord[3]) * 100,
                            iToZ = Int32.Parse(chatWord[4]) * 100,
                            szTargetPC_FirstName = chatWord[5],
                            szTargetPC_LastName = (chatWord.Length == 8) ? (chatWord[6] + " " + chatWord[7]) : chatWord[6]
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleMapXyzNC), 318767213, teleMapXyzNC);
                        return true;
                    }

                case "/teleportMapXYZ_i":
                    {
                        // The map comes before the coordinates, and each coordinate is multiplied
                        // by 100 as in the other coordinate teleports.
                        var teleMapXyzNC = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1]),
                            eTeleportType = 1,
                            iToMap = Int32.Parse(chatWord[2]),
                            iToX = Int32.Parse(chatWord[3]) * 100,
                            iToY = Int32.Parse(chatWord[4]) * 100,
                            iToZ = Int32.Parse(chatWord[5]) * 100
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleMapXyzNC), 318767213, teleMapXyzNC);
                        return true;
                    }

                case "/teleportMapXYZ_ui":
                    {
                        // The same map teleport as /teleportMapXYZ_i, with the target found by
                        // UID.
                        var teleMapXyzNC = new sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetPCSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1]),
                            eTeleportType = 1,
                            iToMap = Int32.Parse(chatWord[2]),
                            iToX = Int32.Parse(chatWord[3]) * 100,
                            iToY = Int32.Parse(chatWord[4]) * 100,
                            iToZ = Int32.Parse(chatWord[5]) * 100
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(teleMapXyzNC), 318767213, teleMapXyzNC);
                        return true;
                    }

                #endregion

                case "/announce":
                case "/bcast":
                    {
                        sP_CL2FE_GM_REQ_PC_ANNOUNCE gmAnnoun = new sP_CL2FE_GM_REQ_PC_ANNOUNCE { };
                        sbyte areaInt;
                        // The area accepts a number or a word. "/announce world 1 10 -hi" fails
                        // the sbyte parse, so IndexOf in the word list gives 2. An unknown word
                        // yields -1, and the command returns without sending.
                        if (!sbyte.TryParse(chatWord[1], out areaInt))
                        {
                            areaInt = (sbyte)Array.IndexOf(new string[] { "area", "shard", "world", "global" }, chatWord[1].ToLower());
                            if (areaInt < 0) return true;
                        }
                        gmAnnoun.iAreaType = areaInt;
                        // The announce type is parsed as an int and then cast to sbyte, so values
                        // above 127 wrap. For example, 200 becomes -56.
                        gmAnnoun.iAnnounceType = (sbyte)Int32.Parse(chatWord[2]);
                        gmAnnoun.iDuringTime = Int32.Parse(chatWord[3]);
                        var toStringSplit = ChatString.Split('-');
                        // The message is the text between the first and the second '-' in the
                        // whole line. In the example it is "hi", and any '-' inside the message
                        // cuts it short.
                        gmAnnoun.szAnnounceMsg = toStringSplit[1];
                        CnEvent.SendPacket(Marshal.SizeOf(gmAnnoun), 318767215, gmAnnoun);
                        return true;
                    }

                case "/motd":
                    {
                        var gmMotd = new sP_CL2FE_GM_REQ_PC_MOTD_REGISTER
                        {
                            iType = (sbyte)Int32.Parse(chatWord[1])
                        };
                        var toStringSplit = ChatString.Split('-');
                        // As with /announce, the message is the text after the first '-' and up to
                        // the next one.
                        gmMotd.szSystemMsg = toStringSplit[1];
                        CnEvent.SendPacket(Marshal.SizeOf(gmMotd), 318767218, gmMotd);
                        return true;
                    }

                case "/shardwarp":
                    {
                        var desiredChannel = Int32.Parse(chatWord[1]);
                        // Three events are raised in order. The channel is passed as an sbyte in
                        // the first event and as an int in the second.
                        var playerShard = new CnEvent(2, 4, 11) { [0] = 1, [1] = (sbyte)desiredChannel };
                        CnEvent.SendEvent(playerShard);
                        var movePC = new CnEvent(2, 4, 3) { [0] = 26, [1] = desiredChannel };
                        CnEvent.SendEvent(movePC);
                        var done = new CnEvent(2, 4, 25) { [0] = 5 };
                        CnEvent.SendEvent(done);
                        return true;
                    }

                #endregion

                #region HIDE_GM

                case "/kick_i":
                    {
                        // The kick variants use search-by 0 for id, 2 for UID and 1 for name, and
                        // always send the sender's own iID as well.
                        sP_CL2FE_GM_REQ_KICK_PLAYER kickChatById = new sP_CL2FE_GM_REQ_KICK_PLAYER
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetSearchBy = 0,
                            iTargetPC_ID = Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(kickChatById), 318767212, kickChatById);
                        return true;
                    }

                case "/kick_ui":
                    {
                        var kickChatByUi = new sP_CL2FE_GM_REQ_KICK_PLAYER
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetSearchBy = 2,
                            iTargetPC_UID = Int32.Parse(chatWord[1])
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(kickChatByUi), 318767212, kickChatByUi);
                        return true;
                    }

                case "/kick_n":
                    {
                        sP_CL2FE_GM_REQ_KICK_PLAYER kickChatByName = new sP_CL2FE_GM_REQ_KICK_PLAYER
                        {
                            iPC_ID = playerStatus.iID,
                            eTargetSearchBy = 1,
                            szTargetPC_FirstName = chatWord[1],
                            szTargetPC_LastName = (chatWord.Length == 4) ? (chatWord[2] + " " + chatWord[3]) : chatWord[2]
                        };
                        CnEvent.SendPacket(Marshal.SizeOf(kickChatByName), 318767212, kickChatByName);
                        return true;

                    }
                #endregion

                #region NANO_ARRAY

                case "/nanoArr":
                    {
                        var arraySize = Int32.Parse(chatWord[1]);
                        // Both GameFrame fields are set before event (2, 25) is raised.
                        GameFrame.bNanoUp = true;
                        GameFrame.iMaxNano = arraySize;
                        CnEvent.SendEvent(new CnEvent(2, 25));
                        return true;

                    }
                #endregion

                #region VIEW_COL

                case "/viewcol":
                    {
                        // The toggle state is shared by every collider. A collider that has no
                        // renderer first gets a MeshRenderer added, so later toggles only enable
                        // or disable it, and the added renderers stay on their objects.
                        bToggleViewCollision = !bToggleViewCollision;
                        UnityEngine.Object[] collider = FindObjectsOfTypeAll(typeof(Collider));
                        foreach (Collider c in collider)
                        {
                            if (c.renderer)
                            {
                                c.renderer.enabled = bToggleViewCollision;
                            }
                            else
                            {
                                c.gameObject.AddComponent("MeshRenderer");
                                c.renderer.enabled = bToggleViewCollision;
                            }
                        }
                        return true;
                    }

                #endregion

                #region TOGGLE_VIEW_POS_X/Z

                case "/viewloc":
                    {
                        // Only the flag is flipped here; nothing is drawn or sent.
                        bViewCharLoc = !bViewCharLoc;
                        return true;
                    }

                #endregion

                #endregion
            }
        }
        else
        {
            // For players above level 50, each listed name is consumed without any action. This
            // list is not the same as the staff switch: it includes /emote, /dance and /mapwarp,
            // while names such as /props, /eff, /Store and /cashmall are not listed and fall
            // through to the check below.
            switch (ChatString.Split(' ')[0])
            {
                case "/jump":
                case "/motd":
                case "/nano":
                case "/goto":
                case "/warp":
                case "/task":
                case "/itemN":
                case "/rateF":
                case "/rateT":
                case "/itemQ":
                case "/emote":
                case "/dance":
                case "/speed":
                case "/taros":
                case "/chnum":
                case "/bcast":
                case "/health":
                case "/kick_i":
                case "/kick_n":
                case "/hideui":
                case "/viewid":
                case "/chinfo":
                case "/summon":
                case "/chwarp":
                case "/shwarp":
                case "/qinven":
                case "/tasklog":
                case "/viewloc":
                case "/viewcol":
                case "/mission":
                case "/mapwarp":
                case "/nanoArr":
                case "/kick_ui":
                case "/batteryW":
                case "/batteryN":
                case "/warptopc":
                case "/locate_i":
                case "/announce":
                case "/gmmarker":
                case "/unsummon":
                case "/locate_n":
                case "/invisible":
                case "/locate_ui":
                case "/mute_i_on":
                case "/mute_n_on":
                case "/nanoskill":
                case "/unstick_n":
                case "/unstick_i":
                case "/equipitem":
                case "/nano_equip":
                case "/nano_active":
                case "/unstick_ui":
                case "/mute_n_off":
                case "/mute_i_off":
                case "/mute_ui_on":
                case "/mute_ui_off":
                case "/groupsummon":
                case "/viewnetinfo":
                case "/summonshiny":
                case "/teleport_i_i":
                case "/teleport_i_n":
                case "/invulnerable":
                case "/fusionmatter":
                case "/teleport_n_n":
                case "/nano_unequip":
                case "/teleportXYZ_i":
                case "/teleportXYZ_n":
                case "/teleport2me_n":
                case "/teleport2me_i":
                case "/teleportXYZ_ui":
                case "/teleport2me_ui":
                case "/teleport_ui_ui":
                case "/teleportMapXYZ_n":
                case "/teleportMapXYZ_i":
                case "/teleportMapXYZ_ui":
                    return true;
            }
        }

        // Flag 64 is the state that the /mute_* commands switch. While it is set, any line that
        // reaches this point, including ordinary chat, returns true.
        if (playerStatus.CheckSpecialState(64)) return true; //mute check
        return false;
    }
}
