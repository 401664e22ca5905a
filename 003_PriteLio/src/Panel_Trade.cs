/*
 * Renders a two-sided trade window with Unity's immediate-mode GUI: the local player's offer at
 * the top, the other player's offer below it, a submit/accept button, and a small chat box. Each
 * OnGUI pass slides the window into place, then draws both offers from the shared inventory list
 * (items in the trade slot types), the button, the chat and the status lines. SetUser must run
 * after Awake has cloned the two avatar cameras and before the first OnGUI pass, because the
 * render methods read the Status components it stores. The ready flags set by the button and by
 * outside callers choose the box styles, the button behaviour and the status text, and Update
 * pulses the accept button while the other side is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Models;
using Helpers;

public class Panel_Trade : MonoBehaviour
{
    /// <summary>
    /// Holds the inventory manager object; Start looks it up and overwrites any value assigned
    /// before then.
    /// </summary>
    public GameObject mInventoryManager;
    private int openCount = 0;
    private GUISkin CurGuiSkin;
    // Tabs Row of the Window
    enum eVendorTab
    {
        eWepTab,
        eCloTab,
        eBatTab,
        eResTab,
        eTabMax
    }

    public int iTabMode = 0;

    public GameObject ownCamera;
	public GameObject userCamera;

    /// <summary>
    /// Size of one item slot (62x62); its width is also the row height of the slot grids.
    /// </summary>
    public Rect rectStart = new Rect(0, 0, 62, 62);
	#region	window rect
	public Rect rectWindow = new Rect(0, 0, 504, 638);
	public Rect rectBack = new Rect(12, 29, 480, 448);

	public Rect rectOwnTradeBox = new Rect(25, 35, 480, 157);
	public Vector2  vecOwnItemPos = new Vector2(49, 36);
	public Rect rectOwnMoneyBox = new Rect(49, 106, 191, 32);
	public Rect rectOwnMoneyStr = new Rect(1, 1, 150, 28);
	public Rect rectTarosBut = new Rect(247, 107, 132, 25);
	public Rect rectOwnFaceBack = new Rect(397, 66, 70, 37);
	public Rect rectOwnFace = new Rect(400, 20, 70, 70);
	public Rect rectOwnName = new Rect(50, 20, 330, 20);

	public Rect rectTradeBox = new Rect(0, 40, 480, 172);
	public Vector2  vecItemPos = new Vector2(113, 36);
	public Rect rectMoneyBox = new Rect(115, 108, 327, 30);
	public Rect rectMoneyStr = new Rect(1, 1, 326, 28);
	public Rect rectFaceBack = new Rect(31, 59, 70, 37);
	public Rect rectFace = new Rect(35, 12, 70, 70);
	public Rect rectName = new Rect(110, 15, 330, 20);

	public Rect rectComm1 = new Rect(30,388,460,20);
	public Rect rectComm2 = new Rect(30,408,460,20);
	public Rect rectBut = new Rect(340, 432, 133, 30);

	public Rect rectChatBox = new Rect(10, 490, 483, 141);
	public Rect rectMenuChatBut = new Rect(10, 10, 136, 26);
	public Rect rectChatListBox = new Rect(10, 47, 462, 53);
    public Rect rectChatList = new Rect(0, 0, 0, 0);
    public Rect rectChat = new Rect(10, 104, 403, 25);
    public Rect rectChatSendBut = new Rect(412, 101, 57, 24);

    public Rect rectMenuPos = new Rect(0, 0, 153, 128);
    public Vector2 vecMenuPos = new Vector2(10, 450);

    public Rect rectAccName = new Rect(32, 400, 440, 20);
    public Rect rectAccSubject = new Rect(32, 425, 440, 20);
	#endregion

	#region local variable
    private ArrayList ChatStrings = new ArrayList();
    private Transform tOwn, tUser;
    private Status statusOwn, statusUser;
    private string userName = "";
    public bool bSend = false;
    private string freeChat = "";

    private Vector2 scrollpos = Vector2.zero;
    private int ChatMax;

    /// <summary>
    /// Other side's ready state, with a side effect on assignment.
    /// </summary>
    public bool UserReady
    {
        get{
            return bUserReady;
        }
        // Setting the value restarts the accept-button pulse at zero and rising, whether the value
        // is true or false.
        set{
            bFadeOn = true;
            fButtonFade = 0.0f;
            bUserReady = value;
        }
    }

    public bool OwnReady
    {
        get{
            return bownReady;
        }
        set{
            bownReady = value;
        }
    }

    /// <summary>
    /// Public, so callers can set these directly and skip the UserReady setter's fade reset.
    /// </summary>
    public bool bUserReady = false, bownReady = false;
    private bool bFadeOn = false;
    private float fButtonFade = 0.0f;
    public bool bInArea;

    public bool bHide = false;

    /// <summary>
    /// Taros amounts offered by each side; SetUser and Start reset both to zero.
    /// </summary>
    public long iOwnMoney = 0, iOtherMoney = 0;
    public int iMaxMoney = 0;

    public Texture backFillImage;
    public Texture backImage;

    /// <summary>
    /// Slide-in progress from 0 to 1, reset by ShowWindow and advanced in ScrollWindow.
    /// </summary>
    private float fWindowScroll = 0;
    public float fScrollFos;
    public MenuChatScript pMenuChat = null;
    #endregion

    #region Style
    private GUIStyle textBack;
    private GUIStyle faceBack;
    private GUIStyle moneyBack;
    private GUIStyle rightLabel;
    private GUIStyle tradeBack;
    private GUIStyle chatBox;
    private GUIStyle ownBox, ownBoxReady, userBox, userBoxReady;
    private GUIStyle leftLabel;
    #endregion

    #region Manager
    private InventoryManagerScript mInventoryManagerScript;
    #endregion

    /// <summary>
    /// Replaces the camera prefab references with clones parented to this panel, so each panel owns
    /// its two avatar cameras; SetUser later needs these clones.
    /// </summary>
    void Awake()
    {
        userCamera = (GameObject)Instantiate(userCamera);
        userCamera.transform.parent = transform;

        ownCamera = (GameObject)Instantiate(ownCamera);
        ownCamera.transform.parent = transform;
    }

    /// <summary>
    /// While the other side is ready, fButtonFade ping-pongs between 0 and 1 at fScrollFos per
    /// second; with fScrollFos = 1 a full rise or fall takes one second. RenderButton reads it to
    /// pulse the accept overlay.
    /// </summary>
    void Update()
    {
        if(bUserReady)
        {
            if(bFadeOn)
                fButtonFade += Time.deltaTime * fScrollFos;
            else
                fButtonFade -= Time.deltaTime * fScrollFos;

            // Clamping and reversing direction keep the value inside 0..1, so the sine in
            // RenderButton stays within a quarter turn.
            if(fButtonFade > 1)
            {
                bFadeOn = false;
                fButtonFade = 1;
            }
            else if(fButtonFade < 0)
            {
                bFadeOn = true;
                fButtonFade = 0;
            }
        }
    }

    /// <summary>
    /// Resolves the inventory manager, then sets the layout and styles. The layout values assigned
    /// here override the field initializers and any values set in the inspector.
    /// </summary>
    void Start()
    {
        mInventoryManager = GlobalManager.GetManager(GlobalManager.eManagerType.eInventoryManager);
        mInventoryManagerScript = mInventoryManager.GetComponent(
            typeof(InventoryManagerScript)) as InventoryManagerScript;

        iOwnMoney = iOtherMoney = 0;
        // Sets both the window slide speed and the button pulse speed to one full cycle per
        // second.
        fScrollFos = 1.0f;

        #region _window size
        rectStart = new Rect(0, 0, 62, 62);
	
	rectOwnTradeBox = new Rect(25, 35, 480, 157);
	vecOwnItemPos = new Vector2(51, 36);
	rectOwnMoneyBox = new Rect(49, 103, 191, 32);
	rectOwnMoneyStr = new Rect(1, 1, 150, 28);
	rectTarosBut = new Rect(247, 107, 132, 25);
	rectOwnFaceBack = new Rect(397, 66, 70, 37);
	rectOwnFace = new Rect(400, 20, 70, 70);
	rectOwnName = new Rect(50, 20, 320, 20);
	
	// The other side's box sits at y = 200 in window space, below the own box that starts at y =
	// 35.
	rectTradeBox = new Rect(0, 200, 480, 172);
	vecItemPos = new Vector2(118, 37);
	rectMoneyBox = new Rect(115, 105, 327, 32);
	rectMoneyStr = new Rect(1, 1, 290, 28);
	rectFaceBack = new Rect(31, 59, 70, 37);
	rectFace = new Rect(35, 12, 70, 70);
	rectName = new Rect(110, 15, 330, 20);
	// Chat Rect
	rectChatSendBut = new Rect(412, 103, 60, 25);
	//chat menu
	rectMenuPos = new Rect(0, 0, 153, 128);
	// Emote menu offset inside the window; ScrollWindow adds the window origin to it on every
	// frame.
	vecMenuPos = new Vector2(10, 445);
	// Acc
	rectAccName = new Rect(32, 380, 440, 20);
	rectAccSubject = new Rect(32, 395, 440, 20);
    //////////////////////////chat///////////////////////////
    rectChat = new Rect(18, 104, 400, 25);
    // rectChatSendBut is assigned twice in Start, and this later value (415, 105, 57, 24) is the
    // one in effect.
    rectChatSendBut = new Rect(415, 105, 57, 24);
    // Insets the chat list by 2 px on every side: (10, 47, 462, 53) becomes (12, 49, 458, 49).
    rectChatList = new Rect(rectChatListBox.x + 2, rectChatListBox.y + 2, rectChatListBox.width - 4, rectChatListBox.height - 4);
    #endregion

    #region _getstyle
    // Every style comes from the inventory manager's skin, so that skin must be loaded before
    // Start runs.
    textBack = mInventoryManagerScript.FFGuiSkin.GetStyle("textfield");
    faceBack = mInventoryManagerScript.FFGuiSkin.GetStyle("userback");
    moneyBack = mInventoryManagerScript.FFGuiSkin.GetStyle("moneyback");
    rightLabel = mInventoryManagerScript.FFGuiSkin.GetStyle("rightlabel");
    chatBox = mInventoryManagerScript.FFGuiSkin.GetStyle("p2pchatbox");

    tradeBack = mInventoryManagerScript.FFGuiSkin.GetStyle("p2parea");
    ownBox = mInventoryManagerScript.FFGuiSkin.GetStyle("p2pmytrade");
    ownBoxReady = mInventoryManagerScript.FFGuiSkin.GetStyle("p2pmytradeready");
    userBox = mInventoryManagerScript.FFGuiSkin.GetStyle("p2ptrade");
    userBoxReady = mInventoryManagerScript.FFGuiSkin.GetStyle("p2ptradeready");

    leftLabel = mInventoryManagerScript.FFGuiSkin.GetStyle("leftLabel");
    #endregion
    }

    /// <summary>
    /// Copies the manager's current option count into the own money amount and sends it in the
    /// fourth of five event values.
    /// </summary>
    void OkMoney()
    {
        iOwnMoney = mInventoryManagerScript.iOptCount;
        CnEvent SendEvent = new CnEvent(EventID.EVENT_ID_P2P_MODIFY_ITEM, 3, 0);
        object[] objs = new object[5] { 0, 0, 0, (int)iOwnMoney, 0 };
        CnEvent.SendEvent(SendEvent, objs);
    }

    void Cancel()
    {

    }

    /// <summary>
    /// Draws the own offer: a grid of trade slots, the money box, the add-taros button, the title,
    /// and the avatar face with its chat icon.
    /// </summary>
    void RenderOwnTrade()
    {
        bool origEnabled = GUI.enabled;

        // A ready style is used once this side has submitted.
        if (!bownReady)
            GUI.BeginGroup(rectOwnTradeBox, ownBox);
        else
            GUI.BeginGroup(rectOwnTradeBox, ownBoxReady);

        int iTradeCount = 0, iTradeLine = 0;
        // Six slots per row: iTradeCount runs 0..5 and then wraps to a new line. Slot 7 is at
        // column 1, row 1, which gives x = 51 + 1*67 = 118 and y = 36 + 62 = 98.
        for(int i = 0; i < (int)eTradeWindow.eTS_MAX; i++)
        {
            if (mInventoryManagerScript.PlayerInventoryList == null)
                Logger.Log("mInventoryManagerScript null");

            // Matches by slot type and slot id, so at most the first item found per slot is shown.
            PlayerInventoryItem item = mInventoryManagerScript.PlayerInventoryList.Find(
                delegate(PlayerInventoryItem PII) {
                    return (PII.iSlotType == (int)eInvenWindow.eIWT_TRADE && PII.SlotID == i);
                }
            );

            if (item != null)
            {
                GUIStyle s = mInventoryManagerScript.FFSlot;
                // Equip-type items (type 6 or lower, or vehicles) that EnableEquip rejects are
                // framed with the red slot style.
                if ((int)item.ItemType <= 6 || item.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
                {
                    if (!mInventoryManagerScript.EnableEquip((int)item.ItemType, item.iID, item.iOpt))
                        s = mInventoryManagerScript.redItemBox;
                }


                InventoryManagerScript mngScript = mInventoryManagerScript;
				Rect itemRect = new Rect(vecOwnItemPos.x + iTradeCount * (rectStart.width + 5), vecOwnItemPos.y + iTradeLine * rectStart.width, rectStart.width, rectStart.height);
                mngScript.DragButton(itemRect, new GUIContent(item.icon), s, item, true, true, InventoryManagerScript.sItemType.eItemType_General);
                // Render Time-limit Badge ITEM
                DyeManager.DrawBadgeTradeMine(itemRect, i);
                // Stackable types (general and chest) show iOpt as a stack count, offset 5 px into
                // the slot.
                if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General
                    || item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                {
                    ItemHelper.DrawStackCount(new Rect(vecOwnItemPos.x + iTradeCount * (rectStart.width + 5) + 5, vecOwnItemPos.y + iTradeLine * rectStart.width + 5, rectStart.width, rectStart.height), item.iOpt.ToString());
                }
                if (item.ItemType != InventoryManagerScript.sItemType.eItemType_General
                    && item.ItemType != InventoryManagerScript.sItemType.eItemType_Chest)
                {
                    // For other types iOpt encodes an enchant level; the badge shows level minus
                    // one, so level 1 shows nothing and level 3 shows "+2".
                    int iExtraEnchant = ItemHelper.GetEnchantLevel(item.iOpt) - 1;
                    if (iExtraEnchant > 0)
                    {
                        // The enchant label style lives in the manager skin; the skin is then set
                        // back to the one captured in the first OnGUI pass.
                        GUI.skin = mngScript.FFGuiSkin;
                        GUI.Label(new Rect(itemRect.x, itemRect.y + (rectStart.width - 12), 25, 12), "+" + iExtraEnchant.ToString(), "enchantlevel");
                        GUI.skin = CurGuiSkin;
                    }
                }
            }
            else
            {
                // An empty own slot still gets a drag button holding a placeholder item with this
                // slot's type and id, so items can be dropped into it.
                GUIStyle s = mInventoryManagerScript.FFSlotEmpty;
                InventoryManagerScript mngScript = mInventoryManagerScript;
				Rect itemRect = new Rect(vecOwnItemPos.x + iTradeCount * (rectStart.width + 5), vecOwnItemPos.y + iTradeLine * rectStart.width, rectStart.width, rectStart.height);
                mngScript.DragButton(itemRect, new GUIContent(""), s, new PlayerInventoryItem((int)eInvenWindow.eIWT_TRADE, i, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, true);
            }

            if (iTradeCount == 5)
            {
                iTradeCount = 0;
                iTradeLine++;
            }
            else
                iTradeCount++;
        }

        GUI.BeginGroup(rectOwnMoneyBox);
        GUIStyle style = new GUIStyle( rightLabel );
        style.font = GUI.skin.GetStyle("label").font;
        // The amount is right-aligned in a 150 px label, and the 32 px taros icon is placed 2 px
        // after the label's width.
        GUI.Label(rectOwnMoneyStr, iOwnMoney.ToString(), style);
        GUI.DrawTexture(new Rect(rectOwnMoneyStr.width + 2, 0, 32, 32), mInventoryManagerScript.TarosIcon);
        GUI.EndGroup();

        if (GUI.Button(rectTarosBut, TextManager.GetStr("ADD TAROS")))
        {
            SoundUtil.ButtonSound();
            // A temporary cash item carries the player's current taros in iOpt and opens popup
            // type 2 with a (-1, -1) rect.
            PlayerInventoryItem TempItem = new PlayerInventoryItem(-1, 0, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Cash, false);
            TempItem.iOpt = mInventoryManagerScript.ownstatus.iTaros;
            int ipopType = TempItem.iSlotType;
            Rect rect = new Rect(-1, -1, 0, 0);
            PopupControll.Popup(2, ipopType, rect, 2, TempItem, null, mInventoryManagerScript);
        }

        GUIStyle labelFontStyle = new GUIStyle(GUI.skin.GetStyle("label"));

        labelFontStyle.alignment = TextAnchor.MiddleRight;
        GUI.Label(rectOwnName, TextManager.GetStr("MY OFFER"), labelFontStyle);

        AvatarUtil.DrawCamera(rectOwnFace, ownCamera.camera, GlobalUIScaler.GUIAnchor.Center);

        // Check FreeChat Status
        if(!statusOwn.CheckSpecialState((int)CSStatus.ECSB_CHATBLOCK))
            GUI.DrawTexture(new Rect(rectOwnFace.x, rectOwnFace.y, 18, 14), mInventoryManagerScript.FreeChatIcon);

        GUI.EndGroup();

        // Restores the enabled state captured on entry, so changes made while drawing this box do
        // not reach the later controls.
        GUI.enabled = origEnabled;
    }

    /// <summary>
    /// Same grid layout as RenderOwnTrade, but it reads the other side's trade slot type and draws
    /// nothing for empty slots.
    /// </summary>
    void RenderOtherTrade()
    {
        if( !bUserReady )
            GUI.BeginGroup(rectTradeBox, userBox);
        else
            GUI.BeginGroup(rectTradeBox, userBoxReady);

        int iTradeCount = 0, iTradeLine = 0;
        for(int i = 0; i < (int)eTradeWindow.eTS_MAX; i++)
        {
            PlayerInventoryItem item = mInventoryManagerScript.PlayerInventoryList.Find(
                delegate(PlayerInventoryItem PII) {
                    return (PII.iSlotType == (int)eInvenWindow.eIWT_T_TRADE && PII.SlotID == i);
                }
            );
            if (item != null)
            {
                GUIStyle s = mInventoryManagerScript.FFSlot;
                if ((int)item.ItemType <= 6 || item.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
                {
                    if (!mInventoryManagerScript.EnableEquip((int)item.ItemType, item.iID, item.iOpt))
                        s = mInventoryManagerScript.redItemBox;
                }

                InventoryManagerScript mngScript = mInventoryManagerScript;
                Rect itemRect = new Rect(vecItemPos.x + iTradeCount * (rectStart.width + 5), vecItemPos.y + iTradeLine * rectStart.width, rectStart.width, rectStart.height);
                // Unlike the own box, the first flag passed to DragButton here is false.
                mngScript.DragButton(itemRect, new GUIContent(item.icon), s, item, false, true);
                // Render Time-limit Badge ITEM
                DyeManager.DrawBadgeTradeOther(itemRect, i);

                // Render Stack Count
                if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General
                    || item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
                {
                    ItemHelper.DrawStackCount(new Rect(vecItemPos.x + iTradeCount * (rectStart.width + 6) + 5, vecItemPos.y + iTradeLine * rectStart.width + 5, rectStart.width, rectStart.height), item.iOpt.ToString());
                }
                if (item.ItemType != InventoryManagerScript.sItemType.eItemType_General
                    && item.ItemType != InventoryManagerScript.sItemType.eItemType_Chest)
                {
                    int iExtraEnchant = ItemHelper.GetEnchantLevel(item.iOpt) - 1;
                    if (iExtraEnchant > 0)
                    {
                        GUI.skin = mngScript.FFGuiSkin;
                        GUI.Label(new Rect(itemRect.x, itemRect.y + (rectStart.width - 12), 25, 12), "+" + iExtraEnchant.ToString(), "enchantlevel");
                        GUI.skin = CurGuiSkin;
                    }
                }
            }

            if (iTradeCount == 5)
            {
                iTradeCount = 0;
                iTradeLine++;
            }
            else
                iTradeCount++;
        }

        GUI.BeginGroup(rectMoneyBox);
        GUIStyle style = new GUIStyle( rightLabel );
        style.font = GUI.skin.GetStyle("label").font;
        GUI.Label(rectMoneyStr, iOtherMoney.ToString(), style);
        GUI.DrawTexture(new Rect(rectMoneyStr.width + 2, 0, 32, 32), mInventoryManagerScript.TarosIcon);
        GUI.EndGroup();

        // Title uses the other player's name in upper case through the localized pattern.
        GUI.Label(rectName, TextManager.GetStr("%s's OFFER",new string[] {userName.ToUpper() }));

        AvatarUtil.DrawCamera(rectFace, userCamera.camera, GlobalUIScaler.GUIAnchor.Center);
        
        // Check FreeChat Status
        if(!statusUser.CheckSpecialState((int)CSStatus.ECSB_CHATBLOCK))
            GUI.DrawTexture(new Rect(rectFace.x, rectFace.y, 18, 14), mInventoryManagerScript.FreeChatIcon);

        GUI.EndGroup();

    }

    /// <summary>
    /// Binds the two avatars. It points the cloned cameras at them, stores the other player's full
    /// name and both Status components, and clears the offered money and chat history.
    /// </summary>
    public void SetUser(Transform own, Transform user)
    {
        tOwn = own;
        tUser = user;

        userCamera.active = true;
        (userCamera.GetComponent(typeof(cnCharRenderCamera)) as cnCharRenderCamera).SetAvatar(tUser);
        (ownCamera.GetComponent(typeof(cnCharRenderCamera)) as cnCharRenderCamera).SetAvatar(tOwn);

        cnAvatarStatus user_status = tUser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        userName = user_status.szFirstName + " " + user_status.szLastName;

        iOwnMoney = iOtherMoney = 0;

        statusOwn = own.GetComponent(typeof(Status)) as Status;
        statusUser = user.GetComponent(typeof(Status)) as Status;

        ChatStrings.Clear();
    }

    /// <summary>
    /// Handles an incoming menu-chat message. It resolves the sender's Transform through a
    /// character lookup event, whose slot 0 carries the id in and the Transform out, then appends
    /// "First Last: text" to the history.
    /// </summary>
    void ReceiveMenuChat(sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC chat)
    {
        CnEvent GetEvent = new CnEvent(EventID.EVENT_ID_GET_CHARACTER_OBJECT, 2);
        GetEvent[0] = chat.iPC_ID;
        CnEvent.SendEvent(GetEvent);
        GameObject obj1 = (GetEvent[0] as Transform).gameObject;

        cnAvatarStatus pAvatar = obj1.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

        // keep only the most recent chat strings
        if (ChatStrings.Count > 40)
        {
            ChatStrings.RemoveAt(0);
        }

        if (pAvatar != null)
        {
            ChatStrings.Add(pAvatar.szFirstName + " " + pAvatar.szLastName + ": " + chat.szFreeChat);
        }
        else
        {
            // Falls back to the localized "none" label when the sender has no avatar status.
            ChatStrings.Add(TextManager.GetStr("none") + ": " + chat.szFreeChat);
        }

        if (ChatStrings != null)
        {
            // Auto-scrolls to the newest line once more than three are held; with 10 lines the
            // scroll y becomes 150 against a content height of 166.
            if (ChatStrings.Count > 3)
                scrollpos.y = ChatStrings.Count * 15;
        }
    }

    /// <summary>
    /// Draws the chat box: the scrolling history, the text field and the send button, and it sends
    /// the typed text on a click or on Enter.
    /// </summary>
    void RenderChat()
    {
        // bInArea is recomputed on each pass; the mouse position here is in the window group's
        // coordinates, the same space as rectChatBox.
        bInArea = false;

        if(rectChatBox.Contains(Event.current.mousePosition))
            bInArea = true;

        GUI.BeginGroup(rectChatBox, chatBox);

        // Each line is 15 px tall, with 16 px extra, so 4 lines give a content height of 76.
        float scrollbar_height = ChatStrings.Count * 15 + 16;

        // Render Box
        GUI.Box(rectChatListBox, "", GUI.skin.GetStyle("textfield"));

        // Render Scrollbar
        scrollpos = PriteLioScrollWheel.Begin(rectChatList, scrollpos, new Rect(0, 0, rectChatList.width - 30, scrollbar_height));
        int first_showing_index = 0;
        while (first_showing_index < ChatStrings.Count
            && first_showing_index * 15 + 16 <= scrollpos.y)
        {
            first_showing_index++;
        }

        // text content
        {
            GUI.color = new Color(0.6f, 1.0f, 1.0f);

            for (int i = first_showing_index; i < ChatStrings.Count; ++i)
            {
                string h_string = (string)ChatStrings[i];
                GUI.Label(new Rect(0, i * 15, rectChatListBox.width - 16, i * 15 + 16), h_string, leftLabel);
            }

            GUI.color = Color.white;
        }

        // Closes the scroll area opened by the scroll helper call above.
        GUI.EndScrollView();
        
        // On an Enter event the text field is not drawn, so the key is not consumed by the field
        // and the send check below can see it.
        if (Event.current.keyCode != KeyCode.Return)
            freeChat = GUI.TextField(rectChat, freeChat, 64, GUI.skin.GetStyle("pc2pcchatbar"));

        // Either the send button or Enter triggers a send; the typed text is cleared afterwards in
        // every case.
        if ((GUI.Button(rectChatSendBut, TextManager.GetStr("SEND"), GUI.skin.GetStyle("pc2pcchatsendbut")) || Event.current.keyCode == KeyCode.Return))
        {
            freeChat = CoordUtil.StringSplit(freeChat);

            // Empty text and any text for which CheckCheatKey returns true are dropped instead of
            // sent.
            if (freeChat.Length > 0 && !CheckCheatKey(freeChat))
            {
                if (mInventoryManagerScript.baseStatus.CheckSpecialState((int)CSStatus.ECSB_CHATBLOCK))
                {
                    freeChat = "";
                    return;
                }

                CnEvent ProcessEvent = new CnEvent();
                ProcessEvent[0] = freeChat;

                Logger.Log("chat message " + freeChat);
                // Unity's SendMessage calls a method named FreeChat on the components of this same
                // GameObject, passing the text in slot 0 of the event.
                SendMessage("FreeChat", ProcessEvent);
            }

            freeChat = "";
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// Returns true when the first space-separated word equals one of the listed commands;
    /// otherwise it returns whether the tagged Player object's Status has the chat-block state.
    /// </summary>
    bool CheckCheatKey(string str)
    {
        GameObject obj = GameObject.FindGameObjectWithTag("Player");
        Status status = obj.GetComponent(typeof(Status)) as Status;
        cnOwnAvatarStatus cnOwn = obj.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

        string[] str_array = str.Split(' ');

        switch (str_array[0])
        {
            case "/emote":
            case "/dance":
            case "/motd":
            case "/announce":
            case "/bcast":
            case "/nano_equip":
            case "/nano_unequip":
            case "nano_active":
            case "/speed":
            case "/jump":
            case "/warp":
            case "/goto":
            case "/warptopc":
            case "/itemN":
            case "/itemQ":
            case "/mapwarp":
            case "/nano":
            case "/nanoArr":
            case "/summon":
            case "/groupsummon":
            case "/summonshiny":
            case "/unsummon":
            case "/nanoskill":
            case "/mission":
            case "/task":
            case "/unstick_n":
            case "/unstick_i":
            case "/unstick_ui":
            case "/locate_i":
            case "/locate_ui":
            case "/locate_n":
            case "/teleport2me_n":
            case "/teleport2me_i":
            case "/teleport2me_ui":
            case "/teleportXYZ_i":
            case "/teleportXYZ_ui":
            case "/teleportXYZ_n":
            case "/teleportMapXYZ_i":
            case "/teleportMapXYZ_n":
            case "/teleportMapXYZ_ui":
            case "/teleport_i_i":
            case "/teleport_ui_ui":
            case "/teleport_i_n":
            case "/teleport_n_n":
            case "/kick_i":
            case "/kick_ui":
            case "/kick_n":
            case "/invisible":
            case "/invulnerable":
            case "/health":
            case "/batteryW":
            case "/batteryN":
            case "/fusionmatter":
            case "/taros":
            case "/gmmarker":
            case "/equipitem":
            case "/viewloc":
            case "/mute_i_on":
            case "/mute_i_off":
            case "/mute_ui_on":
            case "/mute_ui_off":
            case "/mute_n_on":
            case "/mute_n_off":
            case "/hideui":
            case "/viewcol":
            case "/unstick":
            case "/rateF":
            case "/rateT":
                return true;
        }

        return status.CheckSpecialState((int)CSStatus.ECSB_CHATBLOCK);
    }

    /// <summary>
    /// Draws the single action button. While the other side is ready it is an ACCEPT button with a
    /// pulsing overlay; otherwise it is a SUBMIT button that is disabled once this side has
    /// submitted.
    /// </summary>
    void RenderButton()
    {
        if (bUserReady)
        {
            if (GUI.Button(rectBut, TextManager.GetStr("ACCEPT")))
            {
                SoundUtil.Playsound("Yes_Button");
                // ACCEPT and SUBMIT send the same submit event.
                CnEvent SubmitEvent = new CnEvent(EventID.EVENT_ID_P2P_SUBMIT, 3, P2PTALK.TO_CLIENT);
                CnEvent.SendEvent(SubmitEvent);
            }

            {
                // Overlay alpha is 1 - sin(pi/2 * fade): fade 0 gives 1, fade 0.5 gives about
                // 0.29, and fade 1 gives 0. This makes the hover-styled copy pulse over the real
                // button.
                float buttonFactor = 1.0f - Mathf.Sin(Mathf.PI / 2 * fButtonFade);
                Color fadeCol = GUI.color;
                GUI.color = new Color(1.0f, 1.0f, 1.0f, buttonFactor);
                GUIStyle newButtonStyle = new GUIStyle(mInventoryManagerScript.FFGuiSkin.button);
                newButtonStyle.normal = mInventoryManagerScript.FFGuiSkin.button.onHover;
                newButtonStyle.Draw(rectBut, TextManager.GetStr("ACCEPT"), true, false, true, false);
                GUI.color = fadeCol;
            }

            // Returning here keeps the SUBMIT branch from drawing a second button in the same
            // rect.
            return;
        }

        if (bownReady)
        {
            bool origEnabled = GUI.enabled;
            GUI.enabled = false;
            GUI.Button(rectBut, TextManager.GetStr("SUBMIT"));
            GUI.enabled = origEnabled;
        }
        else
        {
            if (GUI.Button(rectBut, TextManager.GetStr("SUBMIT")))
            {
                // The flag is set locally before the event is sent, so the button turns disabled
                // on the next pass.
                bownReady = true;
                SoundUtil.Playsound("Yes_Button");
                CnEvent SubmitEvent = new CnEvent(EventID.EVENT_ID_P2P_SUBMIT, 3, P2PTALK.TO_CLIENT);
                CnEvent.SendEvent(SubmitEvent);
            }
        }
    }

    /// <summary>
    /// Clears both ready flags without using the UserReady setter, so the pulse state is left as it
    /// was.
    /// </summary>
    public void CancelSubmit()
    {
        bUserReady = false;
        bownReady = false;
    }

    /// <summary>
    /// Prepares the window for a new session: it restarts the slide-in and clears both ready flags.
    /// It loads each background texture only when the field is still null, so later calls reuse the
    /// loaded textures.
    /// </summary>
    public void ShowWindow()
    {
        fWindowScroll = 0;
        bownReady = false;
        bUserReady = false;

        if (backFillImage == null)
        {
            backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
        }

        if (backImage == null)
        {
            backImage = AssetLoader.Load("TutorialAssets/tradeback.psd", typeof(Texture), true, false, true) as Texture;
        }
    }

    /// <summary>
    /// Counts calls and triggers the loader's collection on every fifth call (5, 10, 15...). The
    /// log line is written on every call.
    /// </summary>
    public void FreeAssets()
    {
        openCount++;
        if (openCount % 5 == 0)
            DongLoader.GabageCollect();

        Logger.Log(("Panel_Trade Gabage Collect"));
    }

    /// <summary>
    /// Computes the window origin centred on the screen and, during the slide-in, offsets it
    /// leftward. It also moves the emote menu to follow the window.
    /// </summary>
    void ScrollWindow()
    {
        int width = 0;
        int height = 0;

        // The horizontal offset stays 0 when the screen is not wider than the inventory layout
        // width, and a negative vertical offset is clamped to 0.
        if (Screen.width > InventoryManagerScript.iWidth)
            width = (Screen.width - InventoryManagerScript.iWidth) / 2;

        height = (Screen.height - InventoryManagerScript.iHeight) / 2;

        if (height < 0)
            height = 0;

        if (fWindowScroll < 1.0f)
        {
            fWindowScroll += Time.deltaTime * fScrollFos;
            if (fWindowScroll > 1.0f)
                fWindowScroll = 1f;

            // The factor eases from 1 to 0, so the x position starts 475 px left of screen x 0
            // (width - (width + 475) = -475) and settles at the centred offset. Input stays
            // disabled until the slide finishes.
            float scrollFactor = 1.0f - Mathf.Sin(Mathf.PI / 2 * fWindowScroll);
            width -= (int)((width+475) * scrollFactor);

            GUI.enabled = false;
        }

        // The window size is fixed at 550x700 here, replacing the initializer's 504x638.
        rectWindow = new Rect(width, height, 550, 700);

        Rect chatRect = rectMenuPos;

        chatRect.x = vecMenuPos.x + width;
        chatRect.y = vecMenuPos.y + height;
        pMenuChat.EmoteMenuPos = chatRect;
    }

    /// <summary>
    /// Per-pass order: apply the UI scale, re-enable the GUI, then bail out if hidden. Disabling
    /// conditions are added next, the skin is swapped, and the backgrounds and window are drawn.
    /// The skin and colour are restored at the end.
    /// </summary>
    void OnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		GUI.enabled = true;
        if ( bHide == true )
            return;

        // Input is disabled while a send is pending, help is shown, or the menu chat list is open;
        // ScrollWindow and open popups can disable it further.
        if (bSend == true || GameFrame.bHelp == true || pMenuChat.Level1ListVisible == true)
        {
            GUI.enabled = false;
        }

        GUISkin skin = GUI.skin;
        GUI.skin = mInventoryManagerScript.FFGuiSkin;

        GUI.depth = 9;
        // The fill texture is centred as 1920x1440; on a 1280x720 screen its origin is (-320,
        // -360).
        GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440), backFillImage, ScaleMode.ScaleToFit);
        GUI.DrawTexture(new Rect((Screen.width - 1036) / 2, (Screen.height - 653) / 2, 585, 653), backImage, ScaleMode.ScaleToFit);

        ScrollWindow();

        if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup())
        {
            GUI.enabled = false;
        }

        GUI.BeginGroup(rectWindow);
        {
            GUI.Label(rectBack, "", tradeBack);

            if (CurGuiSkin == null)
            {
                // Captured once, after the manager skin has been applied, so the enchant labels
                // restore this skin.
                CurGuiSkin = GUI.skin;
            }

            RenderOwnTrade();
            RenderOtherTrade();
            RenderButton();
            RenderChat();

            // When this side has submitted, a two-colour "waiting for" line is drawn. Its area
            // width is the maximum width that CalcMinMaxWidth reports for the full text with the
            // name, and the flexible spaces centre the parts inside it.
            if (bownReady)
            {
                GUIStyle newFont = new GUIStyle(leftLabel);
                GUIStyle defaultFont = GUI.skin.GetStyle("cacubut");

                newFont.font = defaultFont.font;

                // Get the approximate width for this label
                float h = 0f, w = 0f;
                newFont.CalcMinMaxWidth(new GUIContent(TextManager.GetStr("Waiting For %s", new string[] { userName })), out h, out w);
                GUILayout.BeginArea(new Rect(rectAccName.x, rectAccName.y, w, rectAccName.height));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUI.color = Color.green;
                GUILayout.Label(TextManager.GetStr("Waiting For %s", new string[] { " " }), newFont);
                GUILayout.Space(5);
                GUI.color = Color.yellow;
                GUILayout.Label(userName, newFont);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();

                GUI.color = Color.green;
                GUI.Label(rectAccSubject, " " + TextManager.GetStr("to accept your offer."), newFont);
                GUI.color = Color.white;
            }
            else if (bUserReady)
            {
                GUIStyle newFont = new GUIStyle(leftLabel);
                GUIStyle defaultFont = GUI.skin.GetStyle("cacubut");

                newFont.font = defaultFont.font;

                GUI.color = Color.yellow;
                GUI.Label(rectAccName, userName, newFont);
                GUI.color = Color.green;
                GUI.Label(rectAccSubject, TextManager.GetStr("WOULD LIKE YOU TO ACCEPT THIS TRADE."), newFont);
                GUI.color = Color.white;
            }
        }
        GUI.EndGroup();
        GUI.skin = skin;
        GUI.color = Color.white;
    }

    /// <summary>
    /// Applies a wheel delta to the chat scroll, clamped to ±30 per call; a value of 50 moves the
    /// view up by 30.
    /// </summary>
    public void Scroll(float fVal)
    {
        fVal = Mathf.Clamp(fVal, -30, 30);
        scrollpos.y -= fVal;
    }
}
