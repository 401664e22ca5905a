/*
 * Runs GameFrame's per-frame logic and its switching between game modes. UpdateInner handles
 * loader repair, fading, resolution saving, the first-use guide, the one-time loading-complete
 * packet and idle garbage collection. CreateGameMode and ChangeGameMode swap which of the 31
 * GameModes objects is active, and keep mode 5 as LinkGameMode so a screen opened in game can
 * return to it. Combat state is started by SendCombatMode and ended through the EndCombatMode
 * callback handed to GameCondition. LoadVehicle loads, places and sounds an avatar's vehicle, then
 * hands it to FadeInVehicle, which animates it in and raises its material alpha from 0 to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Enums;
using Helpers;
using UnityEngine;
using Object = System.Object;

public partial class GameFrame : MonoBehaviour
{
    /// <summary>
    /// Called once per frame. Each block below reads or writes fields shared with the
    /// mode-switching methods, such as iCurMode, CurrentMode, LinkGameMode and bDongReady.
    /// </summary>
    private void UpdateInner()
    {
        var deltaTime = Time.deltaTime;

        // Repair outcome handling. If a regular repair is still running, elapsed time accumulates;
        // otherwise the repair is taken as finished and loading resumes in mode 1.
        if (DongLoader.ShouldRepair())
        {
            if (FFRepairer.Instance.IsRegularRepair())
            {
                // might be better to do two loads, one per repair then move on
                // but I'd rather give it a whole minute to fix itself
                DongLoader.RepairTime += deltaTime;
                // Gives up after 3 attempts or 60 accumulated seconds, whichever comes first.
                // RepairTime is reset so a later repair starts counting from zero.
                if (DongLoader.Attempts >= 3 || DongLoader.RepairTime >= 60)
                {
                    DongLoader.RepairTime = 0;
                    PriteLioChat.SystemNotice(FFMessages.FailedRepair);
                    // Posts each collected repair error to chat so the player sees why the repair
                    // failed.
                    foreach (var repairError in FFRepairer.Instance.GetErrors())
                    {
                        PriteLioChat.ChatNotice(repairError.ToString(), true);
                    }
                    PriteLioChat.ChatNotice("FFMessenger: https://messenger.example/v2", true);
                    // Mode 0 is set before LoadCompleted, so loading finishes in a different mode
                    // from the success path, which uses mode 1.
                    DongLoader.Mode = 0;
                    XmlLoader.LoadCompleted();
                }
            }
            else
            {
                // assume there was a restaratus load needed, and succeeeded
                // return to normal load
                FFRepairer.Instance.ResetErrors();
                DongLoader.Mode = 1;
                XmlLoader.LoadCompleted();
                PriteLioChat.SystemNotice(FFMessages.SuccessfulRepair);
            }
        }
        
        string msg;
        if (DongProfiler.Enabled)
        {
            // Drains every queued profiler message in a single frame rather than one per frame.
            while (DongProfiler.TryDequeue(out msg))
            {
                PriteLioChat.SystemNotice(msg);
            }
        }
        
        GameCondition.UpdateGameCondition();

        // fFadeTimer moves by 2 per second, so a full fade from 1 to 0 or 0 to 1 takes about 0.5
        // s. ReceiveFadeInOut sets the starting value, and reaching the far end returns FadeType
        // to None.
        switch (FadeType)
        {
            case eFadeType.In:
                fFadeTimer -= Time.deltaTime * 2.0f;
                if (fFadeTimer < 0.0f)
                {
                    FadeType = eFadeType.None;
                }
                break;
            case eFadeType.Out:
                fFadeTimer += Time.deltaTime * 2.0f;
                if (fFadeTimer > 1.0f)
                {
                    FadeType = eFadeType.None;
                }
                break;
            case eFadeType.WIn:
                fFadeTimer -= Time.deltaTime * 2.0f;

                if (fFadeTimer < 0.0f)
                {
                    FadeType = eFadeType.None;
                }
                break;
            case eFadeType.WOut:
                fFadeTimer += Time.deltaTime * 2.0f;
                if(fFadeTimer > 1.0f)
                {
                    FadeType = eFadeType.None;
                }
                break;
        }
        // bWindow equal to Screen.fullScreen means the saved option no longer matches the real
        // screen state. The current size and windowed flag are then saved, except in mode 12 or
        // after EndGame has cleared bSaveResolution.
        if (cnOption.graphicOption.bWindow == Screen.fullScreen && iCurMode != 12 && bSaveResolution)
        {
            cnOption.graphicOption.SetResolution(Screen.width, Screen.height, !Screen.fullScreen);
            cnOption.graphicOption.Save();
        }

		// Toggle screen with F11
		if( Input.GetKeyDown( KeyCode.F11 ) ) 
		{
			cnOption.ToggleScreen();
		}
        
        // If the avatar has no vehicle (iVehicle 0) but its status still holds a vehicle object,
        // the object is destroyed. This is checked every frame.
        if (myani)
        {
            if (myani.iVehicle == 0 && myavstatus)
            {
                if (myavstatus.VehicleObj)
                {
                    Destroy(myavstatus.VehicleObj);
                }
            }
        }
        
        if (guiFirstUse != null)
        {
            // The first-use guide only updates outside modes 1, 2, 3, 4 and 21, and only once the
            // loader is ready for play.
            if (iCurMode != 1 && iCurMode != 2
                               && iCurMode != 3 && iCurMode != 4
                               && iCurMode != 21)
            {
                if (DongLoader.IsReadyForPlay())
                {
                    guiFirstUse.UpdateFirstUse();
                }
            }
        }
        
        // While help is open it gets the update; the guide key is only checked when help is
        // closed.
        if (bHelp)
        {
            helpMode.UpdateHelp();
        }
        else
        {
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Videofile))
            {
                OnGuide();
            }
        }
        
        // bDongReady records the previous frame's state, so the loading-complete packet and
        // MapLoadComplet run only on the frame the loader becomes ready. They run again after a
        // stretch where it was not ready.
        if (DongLoader.IsReadyForPlay())
        {
            if (!bDongReady)
            {
                //Send signal to allow assets to get sent.
                var packet = new sP_CL2FE_REQ_PC_LOADING_COMPLETE
                {
                    iPC_ID = 0
                };
                CnEvent.SendPacket(
                    System.Runtime.InteropServices.Marshal.SizeOf(typeof (sP_CL2FE_REQ_PC_LOADING_COMPLETE)),
                    0x1300008D, packet);
                nanoContainer.MapLoadComplet();
            }
            bDongReady = true;
            if (bVehicleExpirationFirstuse)
            {
                // Condition 71 is checked once and the flag is then cleared, so the check waits
                // until play is ready.
                cnFirstUseSysManager.CheckCondition(71);
                bVehicleExpirationFirstuse = false;
            }
        }
        else
        {
            bDongReady = false;
            bDongReadySucc = false;
        }
        
        // WE ARE IN GAME HERE
        if (GameModes[5] != null)
        {
            // Idle garbage collection applies only while the in-game mode is current or linked
            // underneath, and not while mode 28 is current.
            if (CurrentMode == GameModes[5] || LinkGameMode == GameModes[5])
            {
                if (CurrentMode != GameModes[28]) // Dialog in GAME
                {
                    if (IsReadyForPlay())
                    {
                        if (!ConfigurableInput.bInputUpdate)
                        {
                            fNoInputTime += Time.deltaTime;
                            // The threshold doubles after each collection, which spaces
                            // collections further apart during a long idle stretch. From 350 it
                            // becomes 700, then 1400, so collections happen at 350, 700, 1400 idle
                            // seconds. Any input resets the idle time but not the threshold.
                            if (fGabageTime < fNoInputTime)
                            {
                                fGabageTime += fGabageTime;
                                DongLoader.GabageCollect();
                            }
                        }
                        else
                        {
                            fNoInputTime = 0;
                        }
                    }
                    else
                    {
                        // When not ready for play, both the idle time and the threshold go back to
                        // their starting values.
                        fNoInputTime = 0;
                        fGabageTime = 350;
                    }
                }
            }
        }
        // Keeps the cursor unlocked while loading has not reached a playable state.
        if (Loading)
        {
            if (!IsReadyForPlay())
            {
                Screen.lockCursor = false;
            }
        }
    }

    /// <summary>
    /// myevent[0] picks the fade type. Fade-ins start from 1 and fade-outs from 0, matching the
    /// direction UpdateInner then moves fFadeTimer.
    /// </summary>
    private void ReceiveFadeInOut(CnEvent myevent)
    {
        FadeType = (eFadeType)myevent[0];

        switch (FadeType)
        {
            case eFadeType.In:
                fFadeTimer = 1.0f;
                break;
            case eFadeType.Out:
                fFadeTimer = 0.0f;
                break;
            case eFadeType.WIn:
                fFadeTimer = 1.0f;
                break;
            case eFadeType.WOut:
                fFadeTimer = 0.0f;
                break;
        }
    }

    /// <summary>
    /// Caches the avatar Transform and its components in fields that the update, mode and combat
    /// methods read later. Each lookup yields null if the component is missing.
    /// </summary>
    private void SetAvatar(CnEvent myevent)
    {
        myuser = (Transform)myevent[0];

        mymove = myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
        myowstatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        myavstatus = myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        mystatus = myuser.GetComponent(typeof(Status)) as Status;
        nanoContainer = myuser.GetComponent(typeof(NanoContainer)) as NanoContainer;
        myani = myuser.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
    }
    
    /// <summary>
    /// Only exact-type matches of CnComponentProxy and CnBehaviour are skipped, because GetType is
    /// compared and not 'is'. Subclasses of these types are still toggled, and so is every Renderer
    /// on the object.
    /// </summary>
    private void EnAbleComponent(GameObject obj, bool bEnable)
    {
        var comps = obj.GetComponents(typeof(Behaviour));
        int iSize = comps.Length;
        for (var i = 0; i < iSize; ++i)
        {
            var b = (Behaviour)comps[i];

            if (b.GetType() != (typeof(CnComponentProxy)))
            {
                if (b.GetType() != (typeof(CnBehaviour)))
                {
                    b.enabled = bEnable;
                }
            }
        }

        var myRenderer = obj.GetComponents(typeof(Renderer));

        var iRenderSize = myRenderer.Length;
        for (var i = 0; i < iRenderSize; ++i)
        {
            ((Renderer)myRenderer[i]).enabled = bEnable;
        }
    }

	/// <summary>
	/// Applies EnAbleComponent to the object and then recursively to every descendant, depth first.
	/// This works on components and not on GameObject active state.
	/// </summary>
	private void ActiveObjects(GameObject obj, bool bFlag)
    {
        EnAbleComponent(obj, bFlag);
        var objTransform = obj.transform;
        for (var i = 0; i < objTransform.GetChildCount(); ++i)
        {
            ActiveObjects(objTransform.GetChild(i).gameObject, bFlag);
        }
    }

    /// <summary>
    /// myevent[0] is the new mode index. Every existing mode object is disabled first, and only the
    /// requested one is then enabled.
    /// </summary>
    public void CreateGameMode(CnEvent myevent)
    {
        var sendFrametoAcc = false;
        for (var i = 0; i < 31; ++i)
        {
            if (GameModes[i])
            {
                ActiveObjects(GameModes[i], false);
            }
        }

        ActiveObjects(GameModes[(int)myevent[0]], true);
        // Modes 1 to 4 count as leaving the game frame. For them the link to the in-game mode and
        // the cached data are cleared, except mode 3 entered for in-game recustomizing.
        sendFrametoAcc = (int)myevent[0] == 1
                         || (int)myevent[0] == 2
                         || (int)myevent[0] == 3
                         || (int)myevent[0] == 4;
        if ((int)myevent[0] == 3 && bInGameRecustomize)
        {
            sendFrametoAcc = false;
        }
        if (sendFrametoAcc)
        {
            LinkGameMode = null;
            iLinkMode = -1;
            Cached.ResetCachedData();
            GuiHelper.HideAllGUI();
            Cached.MainCamera = null;
        }
        else if ((CurrentMode != null && CurrentMode == GameModes[5]) || LinkGameMode == GameModes[5])
        {
            LinkGameMode = GameModes[5];
            iLinkMode = 5;
            ActiveObjects(LinkGameMode, true);
            LinkGameMode.SendMessage("HideMenu", myevent);
                
            SoundUtil.Playsound("Open_Screen");
        }
        iCurMode = (int)myevent[0];
        CurrentMode = GameModes[(int)myevent[0]];
        // iReturn 1 tells the sender the mode was created.
        myevent.iReturn = 1;
            
        Logger.LogWarning("CreateGameMode:" + iCurMode);
        GuiHelper.HideAllGUI(GUIType.Frame);

        // These modes put the avatar into the state set by SetInvenMode(true) and send the
        // state-switch packet. This happens only if the avatar is not already in that state and
        // not playing a special animation. ChangeGameMode reverses it when leaving.
        if (iCurMode == 6 || iCurMode == 7 || iCurMode == 8 || iCurMode == 9 || iCurMode == 11
            || iCurMode == 12 || iCurMode == 15 || iCurMode == 18 || iCurMode == 20
            || (iCurMode == 3 && bInGameRecustomize))
        {
            cnAvatarAnimation wouldbed = myuser.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

            if (!wouldbed.bInvenMode)
            {
                if (!wouldbed.IsSpecialAnimation())
                {
                    SoundUtil.Playsound("Open_Screen");
                    wouldbed.SetInvenMode(true);
                    var invenstate = new sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH
                    {   // inven
                        iPC_ID = mystatus.iID,
                        iSpecialStateFlag = 0x10
                    };
                    CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH)), 0x1300007A, invenstate);
                    GuiHelper.HideAllGUI();
                }
            }
        }

        // Entering mode 5 directly shows its menu and forces the nano menu flag off.
        if (CurrentMode == GameModes[5])
        {
            CurrentMode.SendMessage("ShowMenu", myevent);
            CurrentMode.SendMessage("ForceShowNanoMenu", false);
        }

        if (iCurMode == 2)
        {
            // Option values are reloaded and applied again one second after entering mode 2.
            StartCoroutine(ReApplySettings());
        }
    }

    /// <summary>
    /// Waits one second, then loads and applies the options again.
    /// </summary>
    private System.Collections.IEnumerator ReApplySettings()
    {
        yield return new WaitForSeconds(1.0f);
        cnOption.Load();
        cnOption.Apply();
    }

    /// <summary>
    /// Returns from the current mode to LinkGameMode, if one exists. Calls are ignored while the
    /// tutorial locks mode changes, and also when the in-game mode itself is current.
    /// </summary>
    public void ChangeGameMode(CnEvent myevent)
    {
        if (cntutorialscript.IsLock(cntutorialscript.eLock.ModeChange))
        {
            Logger.Log("Tutorial Mode change lock!!!!");
            return;
        }
        
        if (CurrentMode == GameModes[5])
        {
            return;
        }
        // All mode objects are disabled before the link mode is re-enabled below.
        for (var i = 0; i < 31; ++i)
        {
            if (GameModes[i])
            {
                ActiveObjects(GameModes[i], false);
            }
        }

        if (LinkGameMode != null)
        {
            // iCurMode takes the stored link index, and iLinkMode goes back to -1, which means no
            // link.
            var PreviousMode = iCurMode;
            iCurMode = iLinkMode;
            iLinkMode = -1;
            Logger.LogWarning("prevMode: " + PreviousMode + "iCurMode: " + iCurMode);
            List<int> linkIDList = new List<int>()
            {
                6, 7, 8, 10, 12, 15, 25
            };

            // The close sound is skipped when returning from the listed modes 6, 7, 8, 10, 12, 15
            // and 25.
            if (LinkGameMode == GameModes[5] && !linkIDList.Contains(PreviousMode))
            {
                SoundUtil.Playsound("Close_Screen");
            }

            CurrentMode = LinkGameMode;
            ActiveObjects(LinkGameMode, true);

            // Back in game: the menu is shown again, the upsell check runs outside the tutorial,
            // the camera sub-target ends, and an event carrying false is sent.
            if (CurrentMode == GameModes[5])
            {
                CurrentMode.SendMessage("ShowMenu", myevent);
                CurrentMode.SendMessage("ForceShowNanoMenu", false);
                if(!cntutorialscript.bTutorial)
                    CurrentMode.SendMessage("CheckUpsell", myevent);
                ((cnPlayerCamera) Camera.main.GetComponent(typeof (cnPlayerCamera))).EndSubTarget();
                CnEvent.SendEvent(new CnEvent(5, 9, 17) { [0] = false});
            }
        }
        
        //if we're gonna return to ingame, send PC_SPECIAL_STATE_SWITCH.
        if (iCurMode != 14)
        {
            cnAvatarAnimation wouldbe = myuser.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

            if (wouldbe.bInvenMode)
            {
                SoundUtil.Playsound("Close_Screen");
                wouldbe.SetInvenMode(false);
                var invenstate = new sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH
                {   // inven.
                    iPC_ID = mystatus.iID,
                    iSpecialStateFlag = 0x10
                };

                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH)), 0x1300007A, invenstate);
            }
            GuiHelper.ShowHidedGUIs(GUIType.Frame);
        }
		
		// Refreshes the displayed HP from Status after the switch.
		myowstatus.SetHP(mystatus.iCurHP);
        myevent.iReturn = 1;
    }

    /// <summary>
    /// Appends the current index, then the link index, each only when that mode is set. The caller
    /// can therefore get zero, one or two values and must handle each case.
    /// </summary>
    public void GetCurrentMode(CnEvent myevent)
    {
        if (CurrentMode != null)
        {
            myevent.Add(iCurMode);
        }
        if (LinkGameMode != null)
        {
            myevent.Add(iLinkMode);
        }
    }

    /// <summary>
    /// Forwards the event to the handler registered for the current mode index.
    /// </summary>
    public void SendToElement(CnEvent myevent)
    {
        if (CurrentMode != null)
        {
            arrayModeCallFunc[iCurMode](myevent);
        }
    }
    
    /// <summary>
    /// myevent[0] is the target mode. It is removed before forwarding, so the handler sees only the
    /// remaining values. Nothing happens if that mode object or its handler is missing.
    /// </summary>
    private void SendToMode(CnEvent myevent)
    {
        var mode = (int)myevent[0];
        if (GameModes[mode])
        {
            myevent.ValueList.RemoveAt(0);
            if (arrayModeCallFunc[mode] != null)
            {
                arrayModeCallFunc[mode](myevent);
            }
        }
    }

    private void ReceiveSetCombatMode(CnEvent myevent)
    {
        SendCombatMode();
    }
    
    /// <summary>
    /// The begin packet is sent only when not already in combat. The condition is still set again
    /// with the current Time.time, so each call restarts the timer that EndCombatMode measures.
    /// </summary>
    private void SendCombatMode()
    {
        if (!IsReadyForPlay())
            return;

        if (!GameCondition.IsEventCondition(eCondition.eC_Combat))
        {
            var combatmodeSetInfo = new sP_CL2FE_REQ_PC_COMBAT_BEGIN
            { // in player combat1.
                iPC_ID = mystatus.iID
            };


            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_COMBAT_BEGIN)), 0x13000033, combatmodeSetInfo);
        }
        GameCondition.SetGameCondition(eCondition.eC_Combat, true, EndCombatMode, Time.time);
    }
    
    /// <summary>
    /// pState.ValueList[0] is the start time stored by SendCombatMode. Example: with a start of 100
    /// and fMaxCombatTime of 5, combat ends on the first call after Time.time passes 105. The
    /// method then sends the end packet and returns 1; otherwise it returns 0.
    /// </summary>
    private int EndCombatMode(sEventConditionState pState)
    {
        var fStart = (float)(pState.ValueList[0]);

        if ((Time.time - fStart) > fMaxCombatTime)
        {
            if (GameCondition.IsEventCondition(eCondition.eC_Combat) && IsReadyForPlay())
            {
                GameCondition.SetGameCondition(eCondition.eC_Combat, false);
                var combatmodeSetInfo = new sP_CL2FE_REQ_PC_COMBAT_END { iPC_ID = mystatus.iID };
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_COMBAT_END)), 0x13000034, combatmodeSetInfo);
                return 1;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Does nothing in the editor. Otherwise it sends an event, stops world updates, stops the
    /// per-frame resolution save and calls the page's PageOut function.
    /// </summary>
    public void EndGame()
    {
        if (Application.isEditor == false)
        {
            CnEvent.SendEvent(new CnEvent(9, 6));
            WorldDataContainer.SkipUpdate(true);
            bSaveResolution = false;
            Application.ExternalCall("PageOut", gameObject);
        }
    }

    /// <summary>
    /// SvrTime is in milliseconds and is scaled to seconds since enterTime. The comparison uses
    /// local seconds since fTime, measured by Time.time.
    /// </summary>
    private void SyncEpElement(ulong SvrTime, bool bForce)
    {
        var dwLocalMs = (int)((DateTime.Now.Ticks - localTime) * 0.0000001f);
        var dwServerMs = (int)((SvrTime - enterTime) * 0.001f);

        
        dwLocalMs = (int)(Time.time - fTime);
        // When local time runs more than 15 seconds ahead of server time, fTime is moved so both
        // agree. Example: server 100000 ms after enter gives 100 s; local 120 s is over 115, so
        // fTime becomes Time.time - 100. This is skipped while bHack is set.
        if ((dwServerMs + 15) < dwLocalMs)
        {
            if (bHack == false)
            {
                fTime = Time.time - (float)((SvrTime - enterTime) * 0.001f);
            }
        }
        uiServerTime = SvrTime;

        // The element sync is throttled by cool time 11 unless bForce is true. The server time
        // above is still stored in every case.
        if (GameCondition.IsCallCoolTime(11) && bForce == false)
        {
            return;
        }

        GameFrameEpContainer.SyncEpElement(SvrTime);
    }

    /// <summary>
    /// Sends an event carrying value 5, but only when the in-game mode is current or linked.
    /// </summary>
    private void DuplicateOut()
    {
        if (CurrentMode == GameModes[5] || LinkGameMode == GameModes[5])
        {
                CnEvent.SendEvent(new CnEvent(2, 4, 32)
                                  { [0] = 5 });
        }
    }

    /// <summary>
    /// Cached.MainCamera must be set here before it is used below. The occlusion-culling component
    /// is reused if the camera already has one, otherwise it is added, and then Setup runs.
    /// </summary>
    public void SetCachedValuesUponEnter(sP_FE2CL_REP_PC_ENTER_SUCC structT)
    {
        Cached.localID = structT.iID;
        Logger.localID = Cached.localID;
        Cached.MainCamera = Camera.main;
        GlobalManager.Instance().DiscordStatusUpdater.OnEnteredGame(structT.PCLoadData2CL.iLevel, structT.PCLoadData2CL.PCStyle.szFirstName + " " + structT.PCLoadData2CL.PCStyle.szLastName);
        
        FFOcclusionCulling = CnComponentManager.GetCnComponent<FFOcclusionCulling>(Cached.MainCamera.gameObject);
        if (FFOcclusionCulling == null)
        {
            FFOcclusionCulling = CnComponentManager.AddCnComponent<FFOcclusionCulling>(Cached.MainCamera.gameObject);
        }
        FFOcclusionCulling.Setup();
    }

    /// <summary>
    /// Starts preloading effect 832 and yields one frame at a time until the request is done. If no
    /// request is returned it finishes at once.
    /// </summary>
    private System.Collections.IEnumerator LoadEffect()
    {
        var assetBundleRequest = EffectController.PreloadEffect(832);
        if (assetBundleRequest != null)
        {
            while (!assetBundleRequest.isDone)
                yield return 0;
        }
    }
    /// <summary>
    /// Searches g and all its descendant Transforms, including inactive ones, and returns the first
    /// one with the exact name. Returns null if none matches.
    /// </summary>
    private Transform getLeftHand(Transform g)
    {
        foreach(Transform x in g.GetComponentsInChildren(typeof(Transform)))
        {
            if(x.name == "Bip01 Lweapon01")
            {
                return x;
            }
        }
        return null;
    }
    /// <summary>
    /// Vehicle data comes from table 26: the item in equip slot 8 gives the mesh and sound rows.
    /// The model is loaded before any object is touched, so a failed load leaves the current
    /// vehicle in place.
    /// </summary>
    private System.Collections.IEnumerator LoadVehicle(Transform user)
    {
        var cnavst = user.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        var cnavani = user.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

        ItemElement it = (ItemElement)TableContainer.GetTableData(26, 0, cnavst.iEquipSlot[8]);
        MeshNameElement vehicleMesh = (MeshNameElement)TableContainer.GetTableData(26, 3, it.m_iMesh);
        SoundElement vehicleSound = (SoundElement)TableContainer.GetTableData(26, 4, it.m_iSound1);
        Logger.LogWarning("LoadVehicle step 1");

        GameObject loadedVehicle = Cached.AssetLoadHandler.LoadModel("wear/" + vehicleMesh.m_pstrMMeshModelString, vehicleMesh.m_pIsCustom);
        if (loadedVehicle == null)
        {
            Logger.LogError("Failed to load model: " + vehicleMesh.m_pstrMMeshModelString);
            yield break;
        }
        Logger.LogWarning("Model loaded successfully: " + vehicleMesh.m_pstrMMeshModelString);
        
        // Everything placed in the scene hangs off the avatar's "vehicle" node. Any previous
        // vehicle is unparented and destroyed immediately, before the new one is created, so only
        // one is ever attached.
        Transform p = AvatarUtil.FindObjectByName(user, "vehicle");
        if (p)
        {
            if (cnavst.VehicleObj)
            {
                cnavst.VehicleObj.transform.parent = null;
                DestroyImmediate(cnavst.VehicleObj);
                cnavst.VehicleObj = null;
            }

            // The vehicle is created at y -999, away from its final spot. It is only positioned
            // after the effect preload and the 0.2 s wait below.
            cnavst.VehicleObj = (GameObject)Instantiate(loadedVehicle, new Vector3(p.position.x, -999.0f, p.position.z), p.rotation);
            cnavst.iVehicleType = it.m_iEquipType;

            StartCoroutine(Cached.AssetLoadHandler.LoadAndSetTexture(cnavst.VehicleObj, "texture/" + vehicleMesh.m_pstrMTextureString, vehicleMesh.m_pIsCustom));

            // The effect id defaults to 15. Two mesh names select 835 and 836 instead.
            int effectid = 15;
            switch (vehicleMesh.m_pstrMMeshModelString )
            {
                case "vehicle_hoverboard":
                    effectid = 835;
                    break;
                case "vehicle_cloud":
                    effectid = 836;
                    break;
            }
            
            var assetBundleRequest = EffectController.PreloadEffect(effectid);
            if (assetBundleRequest != null)
            {
                while (!assetBundleRequest.isDone)
                    yield return 0;
            }

            List<Transform> listTagObj = new List<Transform>();
            // Every transform whose name starts with "tag0" gets a cube holding the effect
            // instance. The trail settings apply only when the effect has an emitter controller.
            AvatarUtil.CollectObjectsByNamePrefix(cnavst.VehicleObj.transform, "tag0", listTagObj);
            for (int i = 0; i < listTagObj.Count; ++i)
            {
                Transform pObject = listTagObj[i];
                GameObject goCube = Instantiate(AssetLoader.LoadCustom("FFRShared/Misc/effCube.prefab", typeof(GameObject), true, true), pObject.position, pObject.rotation) as GameObject;
                GameObject goEffect = (GameObject)EffectController.InstantiateEffect(effectid, pObject.position, pObject.rotation, false);

                EffectEmitterController emmitter = goEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
                if (emmitter == null)
                {
                    Logger.LogError("EffectEmitterController is null!");
                }
                else
                {
                    emmitter.TrailTimes = 1.5f;
                    emmitter.TrailTeleportReset = true;
                }

                goEffect.transform.parent = goCube.transform;
                goCube.transform.parent = pObject;
                LayerHelper.SetLayerAllChildren(goCube, 1);
            }
            
            yield return new WaitForSeconds(0.2f);

            Logger.LogWarning("itemElement.m_iEquipTyp: " + it.m_iEquipType);
            // Equip type 4 is attached to the left-hand bone at zero offset. Other types go under
            // the vehicle node rotated 90 degrees on X, with a small extra offset when iGender is
            // 2.
            if (it.m_iEquipType == 4)
            {
                Logger.LogWarning("DRONE VEHICLE DETECTED");
                Transform fndHand = getLeftHand(user);
                if (fndHand == null)
                {
                    Logger.LogError("fndHand was null");
                }
                cnavst.VehicleObj.transform.parent = fndHand;
                cnavst.VehicleObj.transform.localPosition = Vector3.zero;
                cnavst.VehicleObj.transform.localRotation = Quaternion.identity;
                Logger.LogWarning("DRONE VEHICLE DONE");
            }
            else
            {
                cnavst.VehicleObj.transform.parent = p;
                cnavst.VehicleObj.transform.localRotation = Quaternion.Euler(90, 0, 0);
                if (cnavst.iGender == 2)
                {
                    cnavst.VehicleObj.transform.position = p.TransformPoint(new Vector3(0.05f, 0.0f, -0.025f));
                }
                else
                {
                    cnavst.VehicleObj.transform.position = p.TransformPoint(new Vector3(0.0f, 0.0f, 0.0f));
                }
            }

			// iVehicle is checked again after the waits above. A vehicle that was dismounted in
			// the meantime is destroyed instead of being shown.
			if( cnavani.iVehicle == 0 ) 
			{
                Destroy( cnavst.VehicleObj );
                cnavst.VehicleObj = null;
                yield break;
            }

            StartCoroutine(FadeInVehicle(cnavst.VehicleObj, 0.5f, it.m_iEquipType));
            assetBundleRequest = null;
        }

        // Every animation clip on the vehicle is set to loop.
        foreach (AnimationState a in cnavst.VehicleObj.animation)
        {
            a.wrapMode = WrapMode.Loop;
        }

        CnComponentManager.AddCnComponent<cnVehicleAnim>(cnavst.VehicleObj).SetRider(cnavani);
        Status myav = UserContainer.GetPlayer().GetComponent(typeof(Status)) as Status;

        // Only the local player's vehicle gets the looping engine sound. The sound object is
        // attached to the vehicle node and replaces any earlier one.
        if ((user.GetComponent(typeof(Status)) as Status).iID == myav.iID)
        {
            AudioClip m_vehicleClip = null;
            yield return StartCoroutine(Cached.AssetLoadHandler.LoadAudioClip("UI sound/" + vehicleSound.m_pstrSoundString1,
                clip => m_vehicleClip = clip, false));

            // Keeps yielding until the load callback has supplied a clip.
            while (m_vehicleClip == null)
            {
                yield return null;
            }

            if (SoundObj)
            {
                Destroy(SoundObj);
            }
            SoundObj = null;
            SoundObj = new GameObject("FirstUseSoundObj");
            SoundObj.transform.parent = p;
            SoundObj.AddComponent(typeof(AudioSource));
            SoundObj.audio.playOnAwake = false;
            SoundObj.audio.loop = true;
            SoundObj.audio.volume = cnOption.soundOption.GetMasterVolume();
            SoundObj.audio.rolloffFactor = 0.0f;
            SoundObj.audio.clip = m_vehicleClip;
            SoundObj.audio.Play();
        }

        LayerHelper.SetLayerAllChildren(cnavst.VehicleObj, "User");
    }

    /// <summary>
    /// Fades the vehicle's renderers in over duration seconds and, for equip types 1, 2 and 4, also
    /// animates it into place. Renderers whose names start with "PS[" or "ES[" are excluded from
    /// the fade.
    /// </summary>
    private IEnumerator FadeInVehicle(GameObject veh, float duration, int etype)
    {
        if (veh == null)
            yield break;
        var comps = veh.GetComponentsInChildren(typeof(Renderer));
        ArrayList rends = new ArrayList();
        for (int i = 0; i < comps.Length; i++)
        {
            Renderer ren = (Renderer)comps[i];
            if (ren.name.StartsWith("PS[") || ren.name.StartsWith("ES[")) continue;
            rends.Add(ren);
        }

        // The end pose is the local pose LoadVehicle set. Directions are converted into the
        // parent's space so offsets follow the rider. Types 1, 2 and 4 start offset from it:
        // behind and above, below, or above.
        Transform parent = veh.transform.parent;
        Transform player = veh.transform.root;
        Vector3 endLocal = veh.transform.localPosition;
        Quaternion endLocalRot = veh.transform.localRotation;
        Vector3 lUp = parent != null ? parent.InverseTransformDirection(Vector3.up).normalized : Vector3.up;
        Vector3 lBack = (parent != null && player != null) ? parent.InverseTransformDirection(-player.forward).normalized : Vector3.zero;

        bool animate = parent != null && (etype == 1
                                          || etype == 2
                                          || etype == 4);

        Vector3 startLocal = endLocal;
        if (etype == 1)
        {
            startLocal = endLocal + lBack * 2.5f + lUp * 0.8f;
        }
        else if (etype == 2)
        {
            startLocal = endLocal - lUp * 2.5f;
        }
        else if (etype == 4)
        {
            startLocal = endLocal + lUp * 1.2f;
        }

        float t = 0.0f;
        while (true)
        {
            // Stops early if the vehicle is destroyed or reparented, for example by a new
            // LoadVehicle call.
            if (veh == null)
                yield break;
            if (veh.transform.parent != parent)
                yield break;

            // u is the 0 to 1 progress. A duration of zero or less jumps straight to the final
            // state in one step.
            float u = duration <= 0.0f ? 1.0f : Mathf.Clamp01(t / duration);

            if (animate)
            {
                Vector3 p;
                Quaternion r;

                if (etype == 1)
                {
                    // Ease-out curve: u 0.5 gives 0.75, so most of the motion happens early. The
                    // roll swings and fades to 0 as u reaches 1.
                    float ease = 1.0f - (1.0f - u) * (1.0f - u);
                    p = Vector3.Lerp(startLocal, endLocal, ease);
                    float roll = Mathf.Sin(u * Mathf.PI * 3.5f) * (1.0f - u) * 14.0f;
                    r = endLocalRot * Quaternion.Euler(0.0f, 0.0f, roll);
                }
                else if (etype == 2)
                {
                    // The slide arrives at u 0.625, because 0.625 × 1.6 = 1. After 0.55 a sine dip
                    // lowers and pitches the vehicle, reaching 0 again at u 1.
                    float uSlide = Mathf.Clamp01(u * 1.6f);
                    float ease = 1.0f - (1.0f - uSlide) * (1.0f - uSlide);
                    p = Vector3.Lerp(startLocal, endLocal, ease);

                    float pitch = 0.0f;
                    if (u > 0.55f)
                    {
                        float tDip = Mathf.Sin(((u - 0.55f) / 0.45f) * Mathf.PI);
                        p = p - lUp * (tDip * 0.22f);
                        pitch = tDip * 5.0f;
                    }

                    float roll = Mathf.Sin(u * Mathf.PI * 3.5f) * (1.0f - u) * 14.0f;
                    r = endLocalRot * Quaternion.Euler(pitch, 0.0f, roll);
                }
                else
                {
                    // The rise arrives at u 0.5 while spinning, with yaw going from 360 down to 0
                    // as it eases in. A damped wobble then settles it by u 1.
                    float uRise = Mathf.Clamp01(u * 2.0f);
                    float ease = 1.0f - (1.0f - uRise) * (1.0f - uRise);
                    p = Vector3.Lerp(startLocal, endLocal, ease);

                    float pitch = 0.0f;
                    if (u > 0.5f)
                    {
                        float s = (u - 0.5f) / 0.5f;
                        float damp = (1.0f - s) * (1.0f - s);
                        float wobble = Mathf.Sin(s * Mathf.PI * 3.0f) * damp;
                        p = p - lUp * (wobble * 0.06f);
                        pitch = wobble * 3.5f;
                    }
                    else
                    {
                        p = p + lUp * (Mathf.Sin(uRise * Mathf.PI * 2.0f) * (1.0f - uRise) * 0.05f);
                    }

                    float yaw = (1.0f - ease) * 360.0f;
                    r = endLocalRot * Quaternion.Euler(pitch, yaw, 0.0f);
                }

                veh.transform.localPosition = p;
                veh.transform.localRotation = r;
            }

            // Alpha follows progress. Using rend.material gives each renderer its own material
            // copy, so the shared asset is not changed.
            float a = duration <= 0.0f ? 1.0f : u;

            const string colorProp = "_Color";
            const string outlineProp = "_OutlineColor";
            for (int i = 0; i < rends.Count; i++)
            {
                Renderer rend = rends[i] as Renderer;
                if (rend == null) continue;
                Material mat = rend.material;
                if (mat == null) continue;

                if (mat.HasProperty(colorProp))
                {
                    Color baseColor = mat.GetColor(colorProp);
                    baseColor.a = a;
                    mat.SetColor(colorProp, baseColor);
                }

                if (mat.HasProperty(outlineProp))
                {
                    Color outlineColor = mat.GetColor(outlineProp);
                    outlineColor.a = a;
                    mat.SetColor(outlineProp, outlineColor);
                }
            }

            // The last pass runs with t at or past duration, so u is 1. The final pose and full
            // alpha are therefore applied before the loop ends.
            if (t >= duration)
                yield break;
            yield return null;
            t += Time.deltaTime;
        }
    }

}
