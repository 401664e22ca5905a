/*
 * Shows a two-tab inspect window, with equipment and nanos, for a player character. Each tab is
 * drawn by a panel component added to the same game object. Start builds the tab styles, fetches
 * the inventory manager and starts a coroutine that polls for the frame textures. SetupGUI is the
 * only place the two panels are assigned, and rendering, SetupPlayerInfo and Clear all use them.
 * SendPlayerInfoRequest asks the server for a character, and SetupPlayerInfo copies the reply into
 * both panels. Each GUI pass draws the backdrop, the frame, a close button and the selected tab;
 * hiding the window clears both panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PriteLio.PlayerInspect;
using Helpers;
using Models;
using UnityEngine;


/// <summary>
/// Used to inspect player equipment.
/// </summary>
public class PriteLioPlayerInspect : CnBehaviour
{

    public GUISkin guiSkin;
    public Texture2D backgroundTexture;
    public Texture backFillImage;

    public GameObject mInventoryManager;
    public InventoryManagerScript mInventoryManagerScript;

    public int currentTab;
    public string[] tabs = { "EQUIPMENT", "NANOS" };
    Rect rectClose = new Rect(277, 0, 32, 32);

    /// <summary>
    /// Keyed by tab index and filled once by BuildTabs; RenderTabs reads keys 0 to tabs.Length - 1,
    /// so every tab needs an entry.
    /// </summary>
    private Dictionary<int, TabButtonDef> TabButtons = new Dictionary<int, TabButtonDef>();

    public PriteLio.PlayerInspect.Panel_Equipment Panel_Equipment;
    public PriteLio.PlayerInspect.Panel_Nanos Panel_Nanos;

    public Dictionary<int, NanoElement> Nanos = new Dictionary<int, NanoElement>();
    public Dictionary<int, ItemElement> Items = new Dictionary<int, ItemElement>();

    /// <summary>
    /// Time of the last accepted ESC press; Exit ignores presses less than 0.025 s after it.
    /// </summary>
    DateTime lastExitTime = DateTime.Now;

    private bool bSend;

    /// <summary>
    /// Load Essential Components
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadEssentials()
    {
        //Keep trying until the background texture is initialized.
        while (backgroundTexture == null)
        {
            //Check for resource
            backgroundTexture = (Texture2D)AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/PlayerInspectFrame/PlayerInspectFrame_Background.png"), typeof(Texture2D), isCustomCache: true);
            // The loop tests only backgroundTexture, so backFillImage keeps whatever the last
            // attempt returned.
            backFillImage = (Texture)AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Common/panelback_3.png"), typeof(Texture), isCustomCache: true);
            // Waits one second between load attempts rather than retrying every frame.
            yield return new WaitForSeconds(1);
        }


        yield return null;
    }
    /// <summary>
    /// Adds both panel components to this object and gives each a back-reference to this inspector.
    /// </summary>
    public void SetupGUI()
    {
        //Class Instantiation
        Panel_Equipment = CnComponentManager.AddCnComponent<PriteLio.PlayerInspect.Panel_Equipment>(this.GameObject);
        Panel_Equipment.PriteLioPlayerInspect = this;

        Panel_Nanos = CnComponentManager.AddCnComponent<PriteLio.PlayerInspect.Panel_Nanos>(this.GameObject);
        Panel_Nanos.PriteLioPlayerInspect = this;

    }

    public void BuildTabs()
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // Each tab gets its own copy of the cached "tabButton_{i}" style, so RenderTabs can
            // swap its backgrounds without altering the shared style. The three original textures
            // are kept so they can be restored. A missing key such as "tabButton_1" throws on
            // lookup, and a second call throws on Dictionary.Add with a duplicate key.
            TabButtonDef _tab = new TabButtonDef
            {
                GUIStyle = new GUIStyle(CachedElements.Buttons.Dict[string.Format("tabButton_{0}", i)]),
                Normal = CachedElements.Buttons.Dict[string.Format("tabButton_{0}", i)].normal.background,
                Hover = CachedElements.Buttons.Dict[string.Format("tabButton_{0}", i)].hover.background,
                Active = CachedElements.Buttons.Dict[string.Format("tabButton_{0}", i)].active.background,
                Text = tabs[i]
            };
            TabButtons.Add(i, _tab);
        }
    }

    public void RenderTabs()
    {
        // The tab strip is grouped relative to the frame texture's size, so the button rects below
        // are in group coordinates.
        GUI.BeginGroup(new Rect(
            GlobalUIScaler.GetRelativeX(10, backgroundTexture.width), 
            GlobalUIScaler.GetRelativeY(backgroundTexture.height - 66, 0),
            498,
            115));

        for (int i = 0; i < tabs.Length; i++)
        {
            TabButtonDef _tab = TabButtons[i];

            // Tabs overlap by 30 pixels: with a 150-wide background, tab 0 starts at x 8 and tab 1
            // at 8 + 120 = 128. The width is read before the swap below, so it comes from
            // whichever texture was set on the previous pass.
            Rect buttonPosition = new Rect(
                8 +
                (i * 
                (_tab.GUIStyle.normal.background.width - 30)), 
                10, 
                _tab.GUIStyle.normal.background.width, 
                _tab.GUIStyle.normal.background.height);

            // The selected tab shows its Active texture for both normal and hover, so it does not
            // change on mouse-over; other tabs get their original textures back.
            _tab.GUIStyle.hover.background = currentTab == i ? _tab.Active : _tab.Hover;
            _tab.GUIStyle.normal.background = currentTab == i ? _tab.Active : _tab.Normal;

            if (GUI.Button(
                buttonPosition,
                tabs[i],
                _tab.GUIStyle))
            {
                currentTab = i;
                SoundUtil.Playsound("Tab_Click01");
                // The equipment panel's avatar is repositioned on every tab click, including a
                // switch to the Nanos tab.
                AvatarHelper.SetAvatarPosInGUI(Panel_Equipment.avatarModel, Panel_Equipment.cnSimpleCharRenderCamera, -2000, 2.65f, 1);

            }
        }

        GUI.EndGroup();

    }

    /// <summary>
    /// The tab strip is drawn before the selected panel; an index other than 0 or 1 draws only the
    /// tabs.
    /// </summary>
    public void RenderTabContents(int tabType)
    {
        RenderTabs();

        switch (tabType)
        {
            case 0:
                this.Panel_Equipment.Render();
                break;
            case 1:
                this.Panel_Nanos.Render();
                break;
            default:
                break;
        }
    }

    #region Packets

    public void SendPlayerInfoRequest(int playerID = 0)
    {
        sP_CL2FE_REQ_PC_PLAYER_INSPECT sp = new sP_CL2FE_REQ_PC_PLAYER_INSPECT();

        // The default of 0 means inspecting the local player, through Cached.localID.
        sp.reqCharacterID = playerID == 0 ? Cached.localID : playerID;

        // The size sent is the marshaled size of the request struct, not a managed size.
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_PLAYER_INSPECT)), (int)PACKETTYPE.P_CL2FE_REQ_PC_PLAYER_INSPECT, sp);
        Logger.LogWarning("SendPlayerInfoRequest() reqCharacterID: " + sp.reqCharacterID.ToString());
    }

    /// <summary>
    /// Clear runs first so no data from the previously inspected player stays in either panel; it
    /// also advances openCount.
    /// </summary>
    public void SetupPlayerInfo(sP_FE2CL_REP_PC_PLAYER_INSPECT playerInspectStruct)
    {
        //Clear collections
        Clear();

        //Setup Panel_Equipment
        Panel_Equipment.PCStyle = playerInspectStruct.PCStyle;
        Panel_Equipment.PlayerLevel = playerInspectStruct.iLevel;
        Panel_Equipment.HP = playerInspectStruct.iHP;
        Panel_Equipment.FM = playerInspectStruct.iFusionMatter;
        Panel_Equipment.Guide = playerInspectStruct.iGuide;
        Panel_Equipment.equippedItems = playerInspectStruct.aEquip;
        Panel_Equipment.equippedNanos = playerInspectStruct.aNanoSlots;
        Panel_Equipment.nanoBank = playerInspectStruct.aNanoBank;
        Panel_Equipment.iPointDamage = playerInspectStruct.iPointDamage;
        Panel_Equipment.iGroupDamage = playerInspectStruct.iGroupDamage;
        Panel_Equipment.iDefense = playerInspectStruct.iDefense;

        // The level is clamped to 36 for the AvatarGrow lookup, so a level-40 player reads row 36.
        AvatarGrowElement aElement = (AvatarGrowElement)TableContainer.GetTableData((int)TableContainer.TableObject.AvatarTable, (int)AvatarTableScript.Type.AvatarGrow, Panel_Equipment.PlayerLevel > 36 ? 36 : Panel_Equipment.PlayerLevel);
        Panel_Equipment.NextLevelFM = aElement.m_iReqBlob_NanoCreate;

        Panel_Equipment.SetupComponents();
        Panel_Equipment.SetupEquippedItems();
        Panel_Equipment.BuildAvatarModel();
        Panel_Equipment.BuildEquippedNanos();

        //Setup Panel_Nanos
        Panel_Nanos.nanoBank = playerInspectStruct.aNanoBank;
        Panel_Nanos.nanoPowerItems = playerInspectStruct.aNanoPowerItems;
        Panel_Nanos.BuildNanos();

    }


    #endregion

    public override void Start()
    {
        guiSkin = new GUISkin();
        // The coroutine runs on Cached.cnNanoWheel rather than on this component, so it depends on
        // that object staying active.
        Cached.cnNanoWheel.StartCoroutine(LoadEssentials());

        mInventoryManager = GlobalManager.GetManager((int)GlobalManager.STATE.INVENTORYMANAGER);
        mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));

        // Start runs once, which keeps BuildTabs from adding duplicate keys.
        BuildTabs();
    }

    public override void OnGUI()
    {
        //Override Unity's scaling.
        Cached.GlobalUIScaler.ApplyUIScale();
        // A blank skin is set for this window; the close button takes its style from the inventory
        // manager's skin instead.
        GUI.skin = guiSkin;
        GUI.depth = 6;

        // An ESC press can hide the window here, but the rest of this pass still draws.
        Exit();

        //Draw window back
        GUI.DrawTexture(
            new Rect(
                (Screen.width - 1920) / 2,
                (Screen.height - 1440) / 2,
                1920,
                1440), backFillImage, ScaleMode.ScaleToFit);

        //Draw window frame
        GUI.DrawTexture(new Rect((Screen.width - backgroundTexture.width) / 2, (Screen.height - backgroundTexture.height) / 2, backgroundTexture.width, backgroundTexture.height), backgroundTexture);

        // The close button sits 82 pixels in from the frame's right edge, on the same row as the
        // tab strip.
        if (GUI.Button(
            new Rect(
                GlobalUIScaler.GetRelativeX(backgroundTexture.width - 82, additionalPos: 0),
                GlobalUIScaler.GetRelativeY(backgroundTexture.height - 66, additionalPos: 0),
                32,
                32
                ),
                "",
                this.mInventoryManagerScript.FFGuiSkin.GetStyle("closebut")))
        {
            GuiHelper.ShowGUI(this, false);
        }

        RenderTabContents(currentTab);
    }

    public void Exit()
    {
        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.ESC))
        {
            DateTime now = System.DateTime.Now;
            // ESC is ignored while a system popup is shown.
            if (!cnSystemMessageManager.IsSysPopUp())
            {
                if ((now - lastExitTime).TotalSeconds >= 0.025f)
                {
                    // A PopupExit event goes to the inventory manager; this window hides only if
                    // slot 0 of the event reads 0 after the send.
                    var exitEvnt = new CnEvent((int)GlobalManager.STATE.INVENTORYMANAGER, (int)InventoryManagerScript.FuncType.PopupExit);
                    CnEvent.SendEvent(exitEvnt);
                    if (((int)exitEvnt[0]) == 0)
                    {
                        GuiHelper.ShowGUI(this, false);
                    }

                    // The timestamp updates whether or not the window closed, so a rejected press
                    // still starts the debounce.
                    lastExitTime = now;
                }
            }
        }
    }

    public override void OnGUIEnable()
    {
        // Each opening starts on the Equipment tab.
        currentTab = 0;
        SoundUtil.Playsound("Open_Screen");
        GuiHelper.SetMouseFree(true);
    }

    public override void OnGUIDisable()
    {
        SoundUtil.Playsound("Close_Screen");
        GuiHelper.SetMouseFree(false);
        this.Clear();
    }

    /// <summary>
    /// Counts calls to Clear, not only openings, since both SetupPlayerInfo and OnGUIDisable call
    /// Clear.
    /// </summary>
    int openCount = 0;
    public void Clear()
    {
        Panel_Equipment.Clear();
        Panel_Nanos.Clear();
        openCount++;
            // A collection runs on every fifth clear, for example on counts 5, 10 and 15.
            if (openCount % 5 == 0) { DongLoader.GabageCollect(); }
    }
}
