/*
 * Popup with a numeric keypad for entering an amount of Taros to add to a trade. ShowPopup takes
 * the clicked item from arrO[0] and the inventory script from arrO[2], loads styles from that
 * script's skin, positions the window and, for trade popups, builds the keypad through InitStack.
 * DrawPopup runs on each GUI pass and draws the keypad via DrawStack, whose digit presses go to
 * CacuNums, keeping the value between 0 and the item's iOpt. The Add to Trade button sends the
 * value as a CnEvent and hides the popup.
 */
using UnityEngine;

public class CacuPopup : BagicPopup
{
	//========================================================
	// attributes
	//========================================================
	
	private Rect rectWindow = new Rect(0, 0, 200, 255);
	
	public Rect[] rectCacuBut = new Rect[12];
	public Rect rectValueType = new Rect(87,140,137,20);
	public Rect rectCacuValRect = new Rect(1,1,132,20);
	
	public Rect rectCacuEnter = new Rect(79, 301, 150, 25);

	private Rect rectTarosIcon = new Rect(166, 58, 32, 32);

	GUIStyle dlgBack;
	Texture itemIcon;

	private GUIStyle[] butstyle = new GUIStyle[12];

	GUISkin skin;
	GUIStyle close;
	InventoryManagerScript script;
	GUIStyle centerLabel;
	GUIStyle rightLabel;
	
	public Rect rectTitle = new Rect(26, 10, 130, 20);
	public Rect rectInfo = new Rect(4,43,191,15);
	public Rect rectClose;
	public Vector2 vecInPos = new Vector2(505, 40);
	
	public Vector2 vecOutPos = new Vector2(200,90);
	
	public Rect rectCacuWindow = new Rect(27,63,136,109);
	
	private GUIStyle cacuTexture;
	
	//========================================================
	// functions
	//========================================================
	
	long iMaxNums = 0;
	/// <summary>
	/// Entered amount and its upper bound; both reset whenever InitStack runs, so reopening starts
	/// from 0.
	/// </summary>
	long iCacuNums = 0;
	
	/// <summary>
	/// arrO is not read here; the maximum comes from mClickItem, which ShowPopup assigns before
	/// calling this.
	/// </summary>
	private void InitStack(object[] arrO) {

		iMaxNums = iCacuNums = 0;
		
		rectCacuWindow = new Rect(27,63,136,109);
		// Keypad grid inside rectCacuWindow: three columns 45 px apart and rows 20 px apart from y
		// 29, digits 1 to 9 top down, then clear (10), zero (0) and a blank button (11) on the
		// bottom row.
		rectCacuBut[1] = new Rect(1,	29,	44,19);
		rectCacuBut[2] = new Rect(46,	29,	44,19);
		rectCacuBut[3] = new Rect(91,	29,	44,19);

		rectCacuBut[4] = new Rect(1,	49,	44,19);
		rectCacuBut[5] = new Rect(46,	49,	44,19);
		rectCacuBut[6] = new Rect(91,	49,	44,19);
		
		rectCacuBut[7] = new Rect(1,	69,	44,19);
		rectCacuBut[8] = new Rect(46,	69,	44,19);
		rectCacuBut[9] = new Rect(91,	69,	44,19);

		rectCacuBut[10] = new Rect(1,	89,	44,19);
		rectCacuBut[0] = new Rect(46,	89,	44,19);
		rectCacuBut[11] = new Rect(91,	89,	44,19);

		// Styles share the button index, so butstyle[i] dresses rectCacuBut[i]; DrawStack and
		// DrawPopup also take their label font from butstyle[0].
		butstyle[0] = skin.GetStyle("cacubut");
		butstyle[1] = skin.GetStyle("cacubut1");
		butstyle[2] = skin.GetStyle("cacubut");
		butstyle[3] = skin.GetStyle("cacubut3");
		
		butstyle[4] = skin.GetStyle("cacubut");
		butstyle[5] = skin.GetStyle("cacubut");
		butstyle[6] = skin.GetStyle("cacubut");
		butstyle[7] = skin.GetStyle("cacubut");
		
		butstyle[8] = skin.GetStyle("cacubut");
		butstyle[9] = skin.GetStyle("cacubut");
		butstyle[10] = skin.GetStyle("cacubutc");
		butstyle[11] = skin.GetStyle("cacubutn");

		
		cacuTexture = skin.GetStyle("cacuback");
		iMaxNums = mClickItem.iOpt;
}

	public void ShowPopup(int iUiMode, int iPopupType, eInout inout, Rect Pos, int iDepth, object[] arrO)
	{
		SoundUtil.Playsound("Open_Screen");

		script = (InventoryManagerScript)arrO[2];
		
		mInout = inout;
		
		skin = script.FFGuiSkin;
		dlgBack = skin.GetStyle("taroscacudlg");
		close = skin.GetStyle("closebut");
		centerLabel = skin.GetStyle("centerLabel");
		rightLabel = skin.GetStyle("rightLabel");
			
		this.rectTitle = new Rect(26, 10, 130, 20);
		
		this.rectInfo = new Rect(4,43,191,15);
		this.vecInPos = new Vector2(505, 40);
		this.vecOutPos = new Vector2(200,90);
		
		uiMode = iUiMode;
		popupType = iPopupType;
		depth = iDepth;
	
		mClickItem = (Models.PlayerInventoryItem)arrO[0];
		
		// An x of -1 asks for automatic placement: the design offset for In or Out is shifted by
		// half the screen's excess over the inventory's design size. Example: a 1280 wide screen
		// with iWidth 1024 adds 128, putting an In popup at x 633.
		if(Pos.x == -1)
		{
		int wheight = 0;
		int wwidth = 0;
		if(Screen.width > InventoryManagerScript.iWidth)
			wwidth = (Screen.width - InventoryManagerScript.iWidth )/2;
		if(Screen.height > InventoryManagerScript.iHeight)
			wheight = (Screen.height-InventoryManagerScript.iHeight)/2;
			if((int)mInout == (int)eInout.In)
				this.rectWindow = new Rect(vecInPos.x+wwidth, vecInPos.y+wheight, rectWindow.width, rectWindow.height);
			else 
                    this.rectWindow = new Rect(vecOutPos.x+wwidth, vecOutPos.y+wheight, rectWindow.width, rectWindow.height);
		}
		else 
			this.rectWindow = new Rect(Pos.x, Pos.y, rectWindow.width, rectWindow.height);
	
		this.rectClose = new Rect(167, 0,32,32);
		this.rectCacuEnter = new Rect(18, 201, 160, 25);
		// The keypad is set up for the trade's popup (its only caller); DrawStack reads butstyle and the rects.
		if(iPopupType == (int)ePopupType.eTrade)
			InitStack(arrO);

		StartBump(this.rectWindow);
	}
	
	/// <summary>
	/// Appends a digit in base ten and clamps to iMaxNums; -1 clears. Example: max 250, value 25,
	/// pressing 7 gives 257, stored as 250.
	/// </summary>
	private void CacuNums(int i) {
		if(i == -1) {
			iCacuNums = 0;
			return ;		
		}
		iCacuNums *= 10;
		iCacuNums += i;
		if(iCacuNums > iMaxNums)
			iCacuNums = iMaxNums;
	}
	
	private void DrawStack() {
		GUIStyle valabel = new GUIStyle(rightLabel);
	    valabel.font = butstyle[0].font;
		GUI.BeginGroup(rectCacuWindow, cacuTexture);
		
		// The yellow draw at the same rect covers the black one; elsewhere the black copy is
		// offset by one pixel as a shadow.
		GUI.color = Color.black;
		GUI.Label(rectCacuValRect, iCacuNums.ToString(), valabel);
		GUI.color = Color.yellow;
		GUI.Label(rectCacuValRect, iCacuNums.ToString(), valabel);
	
		// Digits 0 to 9 use their own index for rect, style and label; the click sound picks one
		// of five numbered clips at random.
		for(int i = 0;i < 10;i++) {
			GUI.color = Color.black;
			GUI.Label(new Rect(rectCacuBut[i].x+1, rectCacuBut[i].y+1, rectCacuBut[i].width, rectCacuBut[i].height),i.ToString(), butstyle[i]);
			GUI.color = new Color(0.78f, 1f, 1f);
			if(GUI.Button(rectCacuBut[i], i.ToString(), butstyle[i])) {
				SoundUtil.Playsound("Mouse_Click0"+ (UnityEngine.Random.Range(0,5)+1).ToString() );
				CacuNums(i);
			}
		}
		GUI.color = Color.black;
		GUI.Label(new Rect(rectCacuBut[10].x+1, rectCacuBut[10].y+1, rectCacuBut[10].width, rectCacuBut[10].height),"c", butstyle[10]);
		GUI.color = new Color(0.78f, 1f, 1f);
		if(GUI.Button(rectCacuBut[10], "c", butstyle[10])) {
			CacuNums(-1);
		}
		// The bottom-right button has no label and its click is ignored.
		GUI.Button(rectCacuBut[11], "",  butstyle[11]);
		GUI.EndGroup();
	}

    public override void DrawPopup()
	{
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		GUI.depth = depth;	
		// The caller's skin is saved and restored at the end so this popup's skin does not carry
		// over into other GUI code.
		GUISkin svSkin = GUI.skin;
		GUI.skin = skin;
		
		GUIStyle centerlabel = new GUIStyle(GUI.skin.GetStyle("label"));
		centerlabel.font = butstyle[0].font;
		
		GUI.BeginGroup(rectWindow, dlgBack);
		GUI.color = Color.black;
		GUI.Label(new Rect(rectTitle.x+1, rectTitle.y+1, rectTitle.width, rectTitle.height) , TextManager.GetStr("ADD TAROS"), centerlabel);
		GUI.Label(new Rect(rectInfo.x+1, rectInfo.y+1, rectInfo.width, rectInfo.height), TextManager.GetStr("Amount to Add"), centerLabel);
		GUI.color = new Color(0.78f, 1f, 1f);
		
		GUI.Label(rectTitle, TextManager.GetStr("ADD TAROS"), centerlabel);


		GUI.Label(rectInfo, TextManager.GetStr("Amount to Add"), centerLabel);
		
		GUI.DrawTexture(rectTarosIcon, script.TarosIcon);	
		
		DrawStack();

		if(GUI.Button(rectClose, "", close))
		{
			PopupControll.HidePopup(this);
		}
	
		switch(this.popupType)
		{
		case (int)ePopupType.eTrade:
			GUI.color = Color.black;
			GUI.Label(new Rect(rectCacuEnter.x+1, rectCacuEnter.y+1, rectCacuEnter.width, rectCacuEnter.height), TextManager.GetStr("ADD TO TRADE"));
			GUI.color = new Color(0.78f, 1f, 1f);
			if(GUI.Button(rectCacuEnter, TextManager.GetStr("ADD TO TRADE")))
			{
				// The entered amount, possibly 0, is sent as the only payload object, and the
				// popup then closes.
				CnEvent tradeEvent = new CnEvent(2, 3, 4);
				Logger.Log("iCacuNums " + iCacuNums.ToString());
				CnEvent.SendEvent(tradeEvent, new object[] { iCacuNums });
				PopupControll.HidePopup(this);
				SoundUtil.ButtonSound();
			}
			break;
		}
		
		GUI.EndGroup();
		
		// rectWindow is replaced each frame with what ApplyBottomBump returns, pairing with
		// StartBump from ShowPopup.
		rectWindow = ApplyBottomBump(rectWindow);
		GUI.skin = svSkin;		
	}
}
