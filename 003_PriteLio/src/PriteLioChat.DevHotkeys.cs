/*
 * Handles the chat window's per-frame input and a set of function-key developer actions. Update
 * runs every frame. It first polls the hotkeys in CheckCheatKeycodes and the chat size save, then
 * advances the warp countdown. Only once the game frame reports ready does it choose which chat
 * list to show, slide the menu and handle the chat, history and menu-cycle keys. Two coroutines
 * wait for an optional asset bundle preload, then place an effect beside the local user.
 * LoadAndPlayEff also destroys the effects it spawned on earlier calls, which it keeps in
 * PreviousEffects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Helpers;
using UnityEngine;

public partial class PriteLioChat : MonoBehaviour
{
    private void CheckCheatKeycodes()
    {
        // The hotkeys work only when the own avatar's iUserLevel is 50 or less; any higher value
        // returns before any key is read.
        if ((myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus).iUserLevel > 50)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            // The early returns in this branch leave the whole method, so the later hotkeys are
            // not checked on a frame where they fire.
            Transform player = UserContainer.GetPlayer();
            if (player == null)
            {
                return;
            }
            Logger.Log("Pos: [" + player.position.ToString() + "] rotY: [" + player.eulerAngles.y + "] rotZ: [" + player.eulerAngles.z + "]  fCurAngle: [" + (player.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove).fCurAngle + "]");
            // The weapon is whatever is attached at the right-hand point of the actor skin; it is
            // null when nothing is attached there.
            GameObject playerWeapon = (player.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).actorSkin.GetObject(ActorSkinCombiner.AttachName.ATTACH_NAME_HAND_R);
            if (playerWeapon == null)
            {
                Logger.LogError("playerWeapon == null");
                return;
            }
            WeaponEnchantEffect.ApplyNewEffect(playerWeapon);
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            Vector3 position = UserContainer.GetPlayer().position;
            // The ray starts at the player's position but points along this chat object's own
            // forward axis, not the player's.
            Vector3 forward = base.transform.forward;
            float maxDistance = 100f;
            // RaycastAll returns every collider crossed within 100 units, not only the first one,
            // and Unity gives no order for the hits.
            RaycastHit[] hits = Physics.RaycastAll(position, forward, maxDistance);
            if (hits.Length > 0)
            {
                Logger.Log("Raycast hit the following objects:");
                RaycastHit[] array = hits;
                foreach (RaycastHit hit in array)
                {
                    if (hit.transform != null)
                    {
                        GameObject hitObject = hit.transform.gameObject;
                        Renderer renderer = hitObject.GetComponent(typeof(Renderer)) as Renderer;
                        // A hit object with no Renderer is logged with "N/A" as its world size.
                        string worldSize = "N/A";
                        if (renderer != null)
                        {
                            worldSize = renderer.bounds.size.ToString();
                        }
                        Logger.Log("TRANSFORM: [" + hit.transform.name + "] LAYER: " + LayerMask.LayerToName(hitObject.layer) + " SCALE: " + hit.transform.localScale.ToString() + " WORLD SIZE: " + worldSize);
                    }
                }
            }
            else
            {
                Logger.Log("Raycast didn't hit anything.");
            }
            // The ray is drawn only in the Scene view and only for this frame.
            Debug.DrawRay(position, forward * maxDistance, Color.red);
        }
        if (Input.GetKeyDown(KeyCode.F9))
        {
            int StartEcomID = 504;
            int EndEcomID = 503;
            // F9 alternates between sending a race start and a race end. isRaceStart records which
            // was sent last and flips as soon as the packet goes out, whatever the server replies.
            if (!isRaceStart)
            {
                sP_CL2FE_REQ_EP_RACE_START sP_CL2FE_REQ_EP_RACE_START = default(sP_CL2FE_REQ_EP_RACE_START);
                sP_CL2FE_REQ_EP_RACE_START.iEPRaceMode = 1;
                sP_CL2FE_REQ_EP_RACE_START.iEPTicketItemSlotNum = 0;
                sP_CL2FE_REQ_EP_RACE_START.iStartEcomID = StartEcomID;
                // The length passed is the marshalled size of the struct, so it matches the layout
                // that gets sent.
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_EP_RACE_START)), 318767195, sP_CL2FE_REQ_EP_RACE_START);
                isRaceStart = true;
                Logger.Log("isRaceStart = true");
            }
            else
            {
                sP_CL2FE_REQ_EP_RACE_END sP_CL2FE_REQ_EP_RACE_END = default(sP_CL2FE_REQ_EP_RACE_END);
                sP_CL2FE_REQ_EP_RACE_END.iEndEcomID = EndEcomID;
                sP_CL2FE_REQ_EP_RACE_END.iEPTicketItemSlotNum = 0;
                CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_EP_RACE_END)), 318767196, sP_CL2FE_REQ_EP_RACE_END);
                isRaceStart = false;
                Logger.Log("isRaceStart = false");
            }
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            Logger.LogWarning("World Pos: " + UserContainer.GetPlayer().position.ToString());
        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            PriteLio.GmItemGui.GmItemGui gmItemGui = GuiHelper.GetGUI<PriteLio.GmItemGui.GmItemGui>();
            if (gmItemGui != null)
            {
                // Each press flips the window to the opposite of its current active state.
                GuiHelper.ShowGUI(gmItemGui, !gmItemGui.GameObject.active);
            }
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            PriteLio.ServerInfoGui.ServerInfoGui serverInfoGUI = GuiHelper.GetGUI<PriteLio.ServerInfoGui.ServerInfoGui>();
            // Each press toggles the FPS counter in the server info window.
            serverInfoGUI.Content.RenderFPSCounter = !serverInfoGUI.Content.RenderFPSCounter;
        }
        if (Input.GetKeyDown(KeyCode.F7))
        {
            Transform player2 = UserContainer.GetPlayer();
            NpcMoveController closestNpc = null;
            // The search starts at infinity, so the first live NPC always becomes the candidate. A
            // later NPC replaces it only if it is strictly closer, so on a tie the earlier one is
            // kept.
            float closestDistance = float.PositiveInfinity;
            Vector3 playerPosition = player2.position;
            foreach (NpcMoveController npc in UnityEngine.Object.FindObjectsOfType(typeof(NpcMoveController)))
            {
                // Unity's overloaded == also treats destroyed objects as null, so they are
                // skipped.
                if (!(npc == null))
                {
                    float distance = Vector3.Distance(playerPosition, npc.transform.position);
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestNpc = npc;
                    }
                }
            }
            if (closestNpc != null)
            {
                Logger.LogWarning(string.Format("Closest NPC: {0}, Distance: {1}, HNPCNum: {2}", closestNpc.name, closestDistance, closestNpc.pTable.m_iHNpcNum));
            }
            else
            {
                Logger.LogWarning("No NPCs found near player.");
            }
        }
        // F6 works only when the item collection setting is CHECKSHOW.
        if (Input.GetKeyDown(KeyCode.F6) && localized.itemCollection == eItemCollection.CHECKSHOW)
        {
            PriteLio.ItemCollectionGui.ItemCollectionGui showGUI = GuiHelper.GetGUI<PriteLio.ItemCollectionGui.ItemCollectionGui>();
            GuiHelper.ShowGUI(showGUI, !showGUI.GameObject.active);
        }
    }

    private void Update()
    {
        // These two calls come before the ready check, so they also run while the game frame is
        // not ready.
        CheckCheatKeycodes();
        PollChatSizeSave();
        // bHold follows bAddPressed on every frame, not just when the key changes.
        if (bAddPressed)
        {
            pMenuChat.bHold = true;
        }
        else
        {
            pMenuChat.bHold = false;
        }
        // The countdown runs only while warping is enabled. Once the timer drops to zero or below,
        // SendWarpAway is called a single time, because the condition fails on the next frame. For
        // example, 0.05 minus a 0.1 delta gives -0.05, which sends.
        if (fWarpTimer > 0f && bWarpEnable)
        {
            fWarpTimer -= Time.deltaTime;
            if (fWarpTimer <= 0f)
            {
                SendWarpAway();
            }
        }
        // Everything below runs only once the game frame reports it is ready for play.
        if (!GameFrame.IsReadyForPlay())
        {
            return;
        }
        pMenuChat.bShow = bChatEnable;
        pMenuChat.fSlideMenu = fSlideMenu;
        // The filter picks the list to show: TabName[0] gives all chat, [1] group chat and [2]
        // buddy chat.
        if (SendFilter == TabName[0])
        {
            CurChatStrings = AllChatStrings;
        }
        else if (SendFilter == TabName[1])
        {
            CurChatStrings = GroupChatStrings;
            // A group of one or fewer falls back to the all-chat tab, and this is checked again
            // each frame.
            if (pGroupMngr.m_iGroupSize <= 1)
            {
                SendFilter = TabName[0];
                CurChatStrings = AllChatStrings;
            }
        }
        else if (SendFilter == TabName[2])
        {
            if (localized.ChatModify == eChatModify.SEND_NANO_ALL_BUDDY)
            {
                CurChatStrings = AllBuudyChatStrings;
            }
            else if (m_iBuddyIndex != -1)
            {
                // The buddy list entry at iSendIndex supplies the iPCUID used as the key into the
                // per-buddy chat dictionary.
                CurChatStrings = m_sBuddyChatStrings[pBuddyMngr.m_sBuddyList[iSendIndex].iPCUID];
            }
            else
            {
                CurChatStrings = BlankChatStrings;
            }
        }
        // The slide value falls by two per second. A value of 1.0 reaches zero after half a second
        // and can end slightly below zero.
        if (fSlideMenu > 0f)
        {
            fSlideMenu -= Time.deltaTime * 2f;
        }
        if (bChatEnable)
        {
            // In nano-all-buddy mode, text that begins with four of the same w, s, a or d (in
            // either case) is cleared and the menu is closed. The length check makes sure at least
            // four characters exist.
            if (localized.ChatModify == eChatModify.SEND_NANO_ALL_BUDDY && ChatString.Length > 3)
            {
                if ((ChatString.IndexOf("wwww") == 0 || ChatString.IndexOf("WWWW") == 0 || ChatString.IndexOf("ssss") == 0 || ChatString.IndexOf("SSSS") == 0 || ChatString.IndexOf("aaaa") == 0 || ChatString.IndexOf("AAAA") == 0 || ChatString.IndexOf("dddd") == 0 || ChatString.IndexOf("DDDD") == 0) && base.transform.parent != null)
                {
                    ChatString = "";
                    base.transform.parent.SendMessage("ShowNanoMenu", false);
                    return;
                }
                // A second set of four-character prefixes is handled the same way.
                if ((ChatString.IndexOf("????") == 0 || ChatString.IndexOf("????") == 0 || ChatString.IndexOf("????") == 0 || ChatString.IndexOf("????") == 0) && base.transform.parent != null)
                {
                    ChatString = "";
                    base.transform.parent.SendMessage("ShowNanoMenu", false);
                    return;
                }
            }
            // In nano-all-buddy mode, the cycle key sends any text, or closes the menu when the
            // text is empty. In other modes it sends any text and then always closes the menu.
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.CYCLE_MENU))
            {
                if (localized.ChatModify == eChatModify.SEND_NANO_ALL_BUDDY)
                {
                    if (ChatString.Length > 0)
                    {
                        Chat();
                    }
                    else if (base.transform.parent != null)
                    {
                        base.transform.parent.SendMessage("ShowNanoMenu", false);
                    }
                }
                else
                {
                    if (ChatString.Length > 0)
                    {
                        Chat();
                    }
                    if (base.transform.parent != null)
                    {
                        base.transform.parent.SendMessage("ShowNanoMenu", false);
                    }
                }
            }
            // Up moves back through the history and stops at zero. Down moves forward and stops at
            // Count, one past the last entry, where ChatString is left as it is. For example, with
            // Count 3 and the index at 2, pressing down gives 3 and nothing is loaded.
            if (Input.GetKeyDown("up"))
            {
                iCurHistory--;
                if (iCurHistory <= 0)
                {
                    iCurHistory = 0;
                }
                if (iCurHistory < ChatHistory.Count)
                {
                    ChatString = (string)ChatHistory[iCurHistory];
                }
            }
            else if (Input.GetKeyDown("down"))
            {
                iCurHistory++;
                if (iCurHistory >= ChatHistory.Count)
                {
                    iCurHistory = ChatHistory.Count;
                }
                if (iCurHistory < ChatHistory.Count)
                {
                    ChatString = (string)ChatHistory[iCurHistory];
                }
            }
        }
        else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.CYCLE_MENU) && !cntutorialscript.IsLock(cntutorialscript.eLock.Menu) && !ProvidenceClient.IsPiloting)
        {
            if (base.transform.parent != null)
            {
                base.transform.parent.SendMessage("ShowNanoMenu", true);
            }
            iCurHistory = ChatHistory.Count;
        }
        Scroll();
    }

    /// <summary>
    /// The coroutine yields one frame at a time until the preload finishes, then spawns the effect
    /// offset from the user and records its id and name in the logger table. A null preload request
    /// skips the wait.
    /// </summary>
    private IEnumerator LoadAndSendEff(int effId)
    {
        AssetBundleRequest loadRequest = EffectController.PreloadEffect(effId);
        if (loadRequest != null)
        {
            while (!loadRequest.isDone)
            {
                yield return 0;
            }
        }
        GameObject effect = EffectController.InstantiateEffect(effId, myuser.transform.position + new Vector3(0.5f, 0.5f, 0f), myuser.transform.rotation, false, null);
        if (effect == null)
        {
            yield break;
        }
        Logger.InsertTable(effId, effect.name, 1, "");
        yield return null;
    }

    private void SpawnModel(string modelName)
    {
        // The model is loaded from the FFRShared resource path and placed at a fixed offset from
        // the user. A failed load is logged, not thrown.
        GameObject model = UnityEngine.Object.Instantiate(AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRShared/" + modelName), typeof(GameObject), true, false, true)) as GameObject;
        if (model == null)
        {
            Logger.LogError("model: " + modelName + " not found");
        }
        else
        {
            model.transform.position = myuser.position + new Vector3(0.5f, 0.5f, 0.5f);
        }
    }

    private IEnumerator LoadAndPlayEff(int effId)
    {
        // Effects spawned by earlier calls are destroyed before the new one loads, so only the
        // latest stays in the scene.
        foreach (GameObject effect in PreviousEffects)
        {
            UnityEngine.Object.Destroy(effect);
        }
        AssetBundleRequest loadRequest = EffectController.PreloadEffect(effId);
        if (loadRequest != null)
        {
            while (!loadRequest.isDone)
            {
                yield return 0;
            }
        }
        GameObject effect2 = EffectController.InstantiateEffect(effId, myuser.transform.position + new Vector3(0.6f, 0.5f, 0f), myuser.transform.rotation, false, null);
        // Every component on the new effect is logged by type name so the prefab's scripts can be
        // inspected.
        Component[] components = effect2.GetComponents(typeof(Component));
        Logger.LogWarning("Scripts attached to " + effect2.name + ":");
        Component[] array = components;
        foreach (Component comp in array)
        {
            if (comp != null)
            {
                Logger.LogWarning(comp.GetType().Name);
            }
        }
        PreviousEffects.Add(effect2);
        Logger.LogWarning("PLAYING EFF:  ES[" + effId + "].prefab");
        yield return null;
    }
}
