/*
 * Requests inspect data for a player, and spreads the reply across the equipment and nanos tab
 * handlers. SendPlayerInfoRequest sends the request packet. SetupPlayerInfo takes the reply,
 * clears both handlers, copies the reply's fields into them, then runs their build steps. Start
 * wires the window's close button to hide the window.
 */
using System;
using System.Runtime.InteropServices;
using Helpers;
using UnityEngine;

namespace PriteLio.PlayerInspectGui
{
    public class PlayerInspectGuiHandler : CnBehaviour
    {
        public PlayerInspectGui PlayerInspectGui;

        private void SwitchSpecialState(bool state)
        {
        }

        public void SendPlayerInfoRequest(int playerID = 0)
        {
            sP_CL2FE_REQ_PC_PLAYER_INSPECT sP_CL2FE_REQ_PC_PLAYER_INSPECT = default(sP_CL2FE_REQ_PC_PLAYER_INSPECT);
            // A player ID of 0 means the local player, through Cached.localID.
            sP_CL2FE_REQ_PC_PLAYER_INSPECT.reqCharacterID = ((playerID == 0) ? Cached.localID : playerID);
            // The packet length passed in is the marshalled size of the request struct.
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_PLAYER_INSPECT)), 318767269, sP_CL2FE_REQ_PC_PLAYER_INSPECT);
            Logger.LogWarning("SendPlayerInfoRequest() reqCharacterID: " + sP_CL2FE_REQ_PC_PLAYER_INSPECT.reqCharacterID);
        }

        public override void Start()
        {
            // Relies on CloseBtn, which PlayerInspectGui creates in LoadEssentials, already
            // existing when Start runs.
            this.PlayerInspectGui.CloseBtn.OnClicked(delegate
            {
                GuiHelper.ShowGUI(this.PlayerInspectGui, false);
            });
        }

        public void SetupPlayerInfo(sP_FE2CL_REP_PC_PLAYER_INSPECT playerInspectStruct)
        {
            // Clears both tab handlers first, so the new reply does not mix with data from an
            // earlier inspect.
            Clear();
            try
            {
                EquipmentTabHandler equipmentTabHandler = this.PlayerInspectGui.EquipmentTab.EquipmentTabHandler;
                equipmentTabHandler.PCStyle = playerInspectStruct.PCStyle;
                equipmentTabHandler.PlayerLevel = playerInspectStruct.iLevel;
                equipmentTabHandler.HP = playerInspectStruct.iHP;
                equipmentTabHandler.FM = playerInspectStruct.iFusionMatter;
                equipmentTabHandler.Guide = playerInspectStruct.iGuide;
                equipmentTabHandler.equippedItems = playerInspectStruct.aEquip;
                equipmentTabHandler.hideEquipMask = playerInspectStruct.iHideEquip;
                equipmentTabHandler.dyeColors = playerInspectStruct.aiDyeColors;
                equipmentTabHandler.equippedNanos = playerInspectStruct.aNanoSlots;
                equipmentTabHandler.nanoBank = playerInspectStruct.aNanoBank;
                equipmentTabHandler.iPointDamage = playerInspectStruct.iPointDamage;
                equipmentTabHandler.iGroupDamage = playerInspectStruct.iGroupDamage;
                equipmentTabHandler.iDefense = playerInspectStruct.iDefense;
                equipmentTabHandler.iHealth = playerInspectStruct.iHealth;
                // The level used for the lookup is capped at 36. For example, a level-40 player
                // reads row 36, and a level-12 player reads row 12.
                equipmentTabHandler.NextLevelFM = ((AvatarGrowElement)TableContainer.GetTableData(1, 1, (equipmentTabHandler.PlayerLevel > 36) ? 36 : equipmentTabHandler.PlayerLevel)).m_iReqBlob_NanoCreate;
                equipmentTabHandler.iBatteryN = playerInspectStruct.iBatteryN;
                equipmentTabHandler.iBatteryW = playerInspectStruct.iBatteryW;
                // The build calls run only after every field has been copied in, since they work
                // from the values just assigned. An exception in any step skips the remaining
                // steps, including the nano build, and is logged.
                equipmentTabHandler.SetupComponents();
                equipmentTabHandler.SetPlayerInfo();
                equipmentTabHandler.SetupEquippedItems();
                equipmentTabHandler.BuildAvatarModel();
                equipmentTabHandler.BuildEquippedNanos();
                NanosTabHandler nanosTabHandler = this.PlayerInspectGui.NanosTab.NanosTabHandler;
                // The same nano bank from the reply goes to both the equipment handler and the
                // nanos handler.
                nanosTabHandler.nanoBank = playerInspectStruct.aNanoBank;
                nanosTabHandler.nanoPowerItems = playerInspectStruct.aNanoPowerItems;
                nanosTabHandler.BuildNanos();
            }
            catch (Exception ex)
            {
                Logger.LogError("SetupPlayerInfo ERR: " + ex);
            }
        }

        public void OnHandlerStart()
        {
        }

        public void OnHandlerEnable()
        {
            SwitchSpecialState(true);
        }

        public void OnHandlerDisable()
        {
            SwitchSpecialState(false);
        }

        public void Clear()
        {
            this.PlayerInspectGui.EquipmentTab.EquipmentTabHandler.ClearHandler();
            // NanosTabHandler.ClearHandler does nothing, so its old nanoSlots stay in place until
            // the next BuildNanos replaces them.
            this.PlayerInspectGui.NanosTab.NanosTabHandler.ClearHandler();
        }
    }
}
