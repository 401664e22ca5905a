/*
 * Fills the companion priteLioHelp component's title lists and page element list from help tables
 * fetched through CnEvent round trips. Each request is built in the event's slots and sent, and
 * its result is read back from slot 0. The three InitMode entry points load the section names, set
 * the current section and page, then call BigTitleSelected before SmallTitleSelected, because the
 * page lookup reads the section start row chosen by the first call. PrevSection and NextSection
 * step through pages with wraparound. Every page change resets the view's scroll state and
 * rebuilds its element list and total height.
 */
using System;
using UnityEngine;
using Helpers;

/// <summary>
/// Drives the help browser: tracks the selected big title (section) and small title (page),
/// rebuilds the title lists in priteLioHelp and steps between pages with wraparound.
/// </summary>
public class cnHelpMode : MonoBehaviour
{
	/// <summary>
	/// Section index into the help data table; stepping keeps it between 1 and iBigTitleMax - 1, so
	/// section 0 is never reached that way.
	/// </summary>
	public int iSelectedBigTitle;
	/// <summary>
	/// Page index relative to the section's first row: the help string row is the section's
	/// m_iTitleStartString plus this value, e.g. start 12 and value 3 give row 15.
	/// </summary>
	public int iSelectedSmallTitle;

	/// <summary>
	/// Page count of the current section, set by BigTitleSelected from the number of rows sharing
	/// the section's name; NextSection wraps when the page index reaches it.
	/// </summary>
	public int iSmallTitleMax;
	/// <summary>
	/// Number of help data rows, copied from guiHelp.iNumBigTitle by the InitMode methods;
	/// NextSection wraps to section 1 when the index reaches it.
	/// </summary>
	public int iBigTitleMax;

	/// <summary>
	/// Fetched again at the start of each InitMode method, so those calls do not depend on Start
	/// having run first.
	/// </summary>
	public priteLioHelp guiHelp;

	public enum FuncType
	{
		InitMode = (int) 0,
		InitMode2 = (int) 1,
		ReceivePacket = (int) 2,
		ReceiveEvent = (int) 3,
		Max = (int) 4
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	/// <summary>
	/// Indexed by CnEvent.ElementFuncNumber in ReceiveEvent and filled by FuncType in Start; the
	/// ReceiveEvent slot stays null, as ReceiveEvent would only call itself again.
	/// </summary>
	cnHelpMode.ManagerFunc[] arrayCallFunc = new cnHelpMode.ManagerFunc[4];
	
	void	Start()
	{
		guiHelp = GetComponent(typeof(priteLioHelp)) as priteLioHelp;
		// Registers the handlers ReceiveEvent dispatches to; InitMode3 gets no slot, so it can
		// only be called directly.
		arrayCallFunc[(int)FuncType.InitMode] = InitMode;
		arrayCallFunc[(int)FuncType.InitMode2] = InitMode2;
		arrayCallFunc[(int)FuncType.ReceivePacket] = ReceivePacket;
	}



	public void UpdateHelp()
	{
        // While Cached.AnyInputActive is true, no key is checked at all.
        if (Cached.AnyInputActive)
        {
            return;
        }

        if (ConfigurableInput.GetKeyDown (ConfigurableInput.Key.Cancel) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Menu) ) // esc
		{
            // When Cancel and Menu go down in the same frame, Menu is the key passed on.
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Menu))
            {
                EndMode(ConfigurableInput.Key.Menu);
            }
            else
            {
                EndMode(ConfigurableInput.Key.Cancel);
            }
		}
	}

	public void OnHelpGUI()
	{
		// Unity's object test is false for a missing component, so drawing is skipped until
		// guiHelp has been found.
		if (guiHelp)
		{
			guiHelp.OnHelpGUI();
		}
	}

	//MANAGER의_필수_함수__________________________________________________________
	public string getSmallTitleFromId(int id)
	{
		// Reads the comment text of the given help string row with no bounds check, so an id
		// outside the table throws.
		return TableContainer.ms_tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString[id].m_strComment;
	}	
		
	public void ReceivePacket(CnEvent myEvent)
	{
	}
	public void ReceiveEvent(CnEvent myEvent)
	{ 
		// ElementFuncNumber must be below 4 or the array index throws; the unfilled ReceiveEvent
		// slot throws on the call.
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}
	//_____________________________________________________________________________
		
	//Cnhelp에서_필요한_내용들________________________________________
	public void InitMode(CnEvent myEvent)
	{
	    // Each entry point re-fetches the component and stores this instance back on it, so the
	    // view can call back into this object.
	    guiHelp = GetComponent(typeof(priteLioHelp)) as priteLioHelp;
	    guiHelp.helpMode = GetComponent(typeof(cnHelpMode)) as cnHelpMode;
	    CnEvent	myEvent2 = new CnEvent(1,0);
	    CnEvent.SendEvent(myEvent2, 33); //총 개수
	    // The requested table comes back in slot 0 of the same event.
	    HelpTableScript HelpTable = (HelpTableScript)myEvent2[0];

		// Height of the section list is one button per help data row plus 100, e.g. 8 rows of 30
		// pixels give 340.
		guiHelp.iBigTitleHeight = HelpTable.m_pHelpData.Length * (int)guiHelp.rectBigTitleButton.height + 100;

		guiHelp.iNumBigTitle = HelpTable.m_pHelpData.Length;
		// The loop starts at 1, so slot 0 of the name array is never filled and section 0 has no
		// listed name.
		guiHelp.arrBigTitile = new string[guiHelp.iNumBigTitle];
		myEvent2 = new CnEvent(1,1);
		for (int count=1; count<guiHelp.iNumBigTitle; count++)
		{
			myEvent2[0] = 33;
			myEvent2[1] = 4;
			myEvent2[2] = HelpTable.m_pHelpData[count].m_iTitleStartString;
			CnEvent.SendEvent(myEvent2);
			StringTableElement StringData=(StringTableElement)myEvent2[0];		
			// Each section name is the string row at the section's start, prefixed with two
			// spaces.
			guiHelp.arrBigTitile[count]  = "  " + StringData.m_strName;
		}

		// Both indexes arrive in the incoming event, with the page already relative to the
		// section.
		iSelectedBigTitle = (int)myEvent[0];
		iSelectedSmallTitle = (int)myEvent[1];

		iBigTitleMax = guiHelp.iNumBigTitle;

		// BigTitleSelected must run first: it sets the section and page count that the page load
		// then relies on.
		BigTitleSelected(iSelectedBigTitle);
		SmallTitleSelected(iSelectedSmallTitle);

		myEvent2 = new CnEvent(2, 2);
		CnEvent.SendEvent(myEvent2);   // 현재 UI 순서 요구

		// The two follow-up events are sent only when the reply in slot 0 is 5.
		if ((int)myEvent2[0] == 5)
		{
			myEvent2 = new CnEvent(2, 4, 1);
			myEvent2[0] = 5;
			CnEvent.SendEvent(myEvent2);  // main helppanel upper 에서 OFF(검정) 변경

			myEvent2 = new CnEvent(2, 4, 23); //if title change
			myEvent2[0] = 5;
			myEvent2[1] = false;
			CnEvent.SendEvent(myEvent2);
		}
	}
	public void	InitMode2(CnEvent myEvent)
	{	
	    guiHelp = GetComponent(typeof(priteLioHelp)) as priteLioHelp;
	    guiHelp.helpMode = GetComponent(typeof(cnHelpMode)) as cnHelpMode;
	    CnEvent	myEvent2 = new CnEvent(1,0);
        CnEvent.SendEvent(myEvent2, 33); //총 개수
	    HelpTableScript HelpTable = (HelpTableScript)myEvent2[0];

		guiHelp.iBigTitleHeight = HelpTable.m_pHelpData.Length * (int)guiHelp.rectBigTitleButton.height + 100;

		guiHelp.iNumBigTitle = HelpTable.m_pHelpData.Length;
		guiHelp.arrBigTitile = new string[guiHelp.iNumBigTitle];
		myEvent2 = new CnEvent(1,1);
		for (int count=1; count<guiHelp.iNumBigTitle; count++)
		{
			myEvent2[0] = 33;
			myEvent2[1] = 4;
			myEvent2[2] = HelpTable.m_pHelpData[count].m_iTitleStartString;
			CnEvent.SendEvent(myEvent2);
			StringTableElement StringData=(StringTableElement)myEvent2[0];		
			guiHelp.arrBigTitile[count]  = "  " + StringData.m_strName;
		}

		iSelectedBigTitle = (int)myEvent[0];
		int absoluteSmallTitle = (int)myEvent[1];
		// The incoming page is an absolute help string row and is made relative to the section,
		// e.g. section start 12 and row 15 give page 3.
		iSelectedSmallTitle = absoluteSmallTitle - HelpTable.m_pHelpData[iSelectedBigTitle].m_iTitleStartString;

		iBigTitleMax = guiHelp.iNumBigTitle;

		BigTitleSelected(iSelectedBigTitle);
		SmallTitleSelected(iSelectedSmallTitle);
		
		myEvent2 = new CnEvent(2, 2);
		CnEvent.SendEvent(myEvent2);   // 현재 UI 순서 요구
		if ((int)myEvent2[0] == 5)
		{
			myEvent2 = new CnEvent(2, 4, 1);
			myEvent2[0] = 5;
			CnEvent.SendEvent(myEvent2); // main helppanel upper 에서 OFF(검정) 변경

			myEvent2 = new CnEvent(2, 4, 23); //if title change
			myEvent2[0] = 5;
			myEvent2[1] = false;
			CnEvent.SendEvent(myEvent2);
		}
	}
	/// <summary>
	/// The id in myEvent[0] selects a first-use table row whose m_iHelpMain and m_iHelpSub give the
	/// section and the absolute page row.
	/// </summary>
	public void InitMode3(CnEvent myEvent) //검색해서 들어옴
	{
	    guiHelp = GetComponent(typeof(priteLioHelp)) as priteLioHelp;
	    guiHelp.helpMode = GetComponent(typeof(cnHelpMode)) as cnHelpMode;

		CnEvent myEvent2 = new CnEvent(1,1);

		myEvent2[0] = 31;//first use table
		myEvent2[1] = 0;
		myEvent2[2] = (int)myEvent[0];
		CnEvent.SendEvent(myEvent2);
		FirstUseTableElement FirstUseTable = (FirstUseTableElement)myEvent2[0];
		iSelectedBigTitle = FirstUseTable.m_iHelpMain;
		int absoluteSmallTitle = FirstUseTable.m_iHelpSub;

		myEvent2.Clear();
	    myEvent2 = new CnEvent(1,0);
        CnEvent.SendEvent(myEvent2, 33); //총 개수
	    HelpTableScript HelpTable = (HelpTableScript)myEvent2[0];
	    
		guiHelp.iBigTitleHeight = HelpTable.m_pHelpData.Length * (int)guiHelp.rectBigTitleButton.height + 100;

		guiHelp.iNumBigTitle = HelpTable.m_pHelpData.Length;
		guiHelp.arrBigTitile = new string[guiHelp.iNumBigTitle];
		myEvent2 = new CnEvent(1,1);
		for (int count=1; count<guiHelp.iNumBigTitle; count++)
		{
			myEvent2[0] = 33;
			myEvent2[1] = 4;
			myEvent2[2] = HelpTable.m_pHelpData[count].m_iTitleStartString;
			CnEvent.SendEvent(myEvent2);
			StringTableElement StringData=(StringTableElement)myEvent2[0];	
			guiHelp.arrBigTitile[count]  = "  " + StringData.m_strName;
		}
		// Computed only after the help table is fetched, since the section's start row comes from
		// it.
		iSelectedSmallTitle = absoluteSmallTitle - HelpTable.m_pHelpData[iSelectedBigTitle].m_iTitleStartString;

		iBigTitleMax = guiHelp.iNumBigTitle;

		BigTitleSelected(iSelectedBigTitle);
		SmallTitleSelected(iSelectedSmallTitle);

		myEvent2 = new CnEvent(2, 2);
		CnEvent.SendEvent(myEvent2);   // 현재 UI 순서 요구
		if ((int)myEvent2[0] == 5)
		{
			myEvent2 = new CnEvent(2, 4, 1);
			myEvent2[0] = 5;
			CnEvent.SendEvent(myEvent2); // main helppanel upper 에서 OFF(검정) 변경

			myEvent2 = new CnEvent(2, 4, 23); //if title change
			myEvent2[0] = 5;
			myEvent2[1] = false;
			CnEvent.SendEvent(myEvent2);
		}
	}
	
	public void EndMode(ConfigurableInput.Key keyVal)
	{ 
		// The key value travels with the event, so the receiver can tell Cancel from Menu.
		CnEvent myEvent = new CnEvent(2, 22);
		CnEvent.SendEvent(myEvent, (int)keyVal);
	}
	
	int	getTotalNum(string iTitle) // big title에 속하는 small title 개수 구하기
	{
		// Linear scan over every help string row; a row counts toward a section when its m_strName
		// is equal, wherever it sits in the table.
		int	getNum = 0;
		for (int count=0; count<TableContainer.ms_tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString.Length; count++)
		{
			if(iTitle == TableContainer.ms_tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString[count].m_strName)
			{
				getNum++;
			}
		}
		
		return getNum;
	}
	
	
	public void BigTitleSelected(int iBigTitle)//선택되었음 
	{
		// Slot 0 of the reply holds the section's help data row, whose start row supplies the
		// section name.
		CnEvent myEvent = new CnEvent(1,1);
		myEvent[0] = 33;
		myEvent[1] = 0;
		myEvent[2] = iBigTitle;
		CnEvent.SendEvent(myEvent);
		HelpTableElement HelpData=(HelpTableElement)myEvent[0];	
		
		string sBigTitle = TableContainer.ms_tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString[HelpData.m_iTitleStartString].m_strName;
		int	 iTotalNum = getTotalNum(sBigTitle); // smallTitle 전체 개수 구하기
		
		// A fresh array is made on each selection, sized to the matching row count; zero matches
		// give an empty list.
		guiHelp.arrSmallTitle = new string[iTotalNum]; // small title 메모리  할당
		iSmallTitleMax = iTotalNum;// 전체 개수
		iSelectedBigTitle = iBigTitle; //크게제목 선택되어있는 것을 업데이트
		guiHelp.scrollpos = Vector2.zero; //제목이바뀌면 스크롤이 맨위로 올라가게끔
		
		int	 iCountNum=0;
		// List position j holds the j-th row with the section's name in table order; the int
		// SmallTitleSelected reads row start + j, so the two agree when those rows run
		// contiguously from the start row.
		for (int count=0; count<TableContainer.ms_tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString.Length; count++) // strName(title 값에 해당될 때, shalltitle값
		{
			if(sBigTitle == TableContainer.ms_tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString[count].m_strName)
			{
				myEvent[0] = 33;//string table
				myEvent[1] = 4; // sm shalltitle 가져오기
				myEvent[2] = count; // 인덱스
				CnEvent.SendEvent(myEvent);
				StringTableElement StringData=(StringTableElement)myEvent[0];
				guiHelp.arrSmallTitle[iCountNum]  = "  " + StringData.m_strComment;
				iCountNum++;
			}
		}
	}
	
	//다른 cs에서 string만을 이용해 page의 Id를 얻어옴
	public int GetSmallTitlePageId(string smallTitle)
	{
		// Replace drops every pair of spaces, not just the leading pad, e.g. "  Shop" becomes
		// "Shop" and "a    b" becomes "ab".
		smallTitle = smallTitle.Replace("  ", "");

		StringTableElement[] table = TableContainer.ms_tableContainer.m_pDefaultTables.m_pHelpTable.m_pHelpString; 

		// The first row whose comment matches wins; a miss returns 0, the same value as a match on
		// row 0.
		for (int i = 0; i < table.Length; i++) 
		{
			if (table[i].m_strComment == smallTitle)
			{
				table = null;
				return i;
			}
		}

		table = null;

		//그런 타이틀이 없다.
		return 0;
	}
	
	
	public void SmallTitleSelected(string iSmallTitle)//선택되었음 
	{
		// This holds the absolute row for now; the subtraction after the page lookup makes it
		// relative.
		iSelectedSmallTitle = GetSmallTitlePageId(iSmallTitle);
		// The section row is fetched before the page, so its start row is at hand for that
		// subtraction.
		CnEvent myEvent = new CnEvent(1,1);
		myEvent[0] = 33;
		myEvent[1] = 0;
		myEvent[2] = iSelectedBigTitle;
		CnEvent.SendEvent(myEvent);
		HelpTableElement HelpData=(HelpTableElement)myEvent[0];	
		
		myEvent[0] = 33;
		myEvent[1] = 1;
		myEvent[2] = iSelectedSmallTitle;
		CnEvent.SendEvent(myEvent);
		// The page row found is absolute; the page kept is relative to the section, as the int overload reads it.
		iSelectedSmallTitle -= HelpData.m_iTitleStartString;
		HelpPageTableElement HelpPageData=(HelpPageTableElement)myEvent[0];	
		
		// The content range is inclusive, e.g. start 40 and end 44 give 5 rows.
		int iEndContent = HelpPageData.m_iEndContent - HelpPageData.m_iStartContent + 1;
		
		// Reset before the loop, because the height is summed across rows and the list is appended
		// to.
		guiHelp.iScrollHeight = 0;
		guiHelp.scrollpos2 = Vector2.zero;
		guiHelp.arrHelpPageElement.Clear();
		
		GUIStyle TempStyle;

		for (int count=0; count<iEndContent; count++)
		{
			myEvent[0] = 33;
			myEvent[1] = 2;
			myEvent[2] = HelpPageData.m_iStartContent+count;
			CnEvent.SendEvent(myEvent);
			HelpPageDescTableElement TempHDescTable= (HelpPageDescTableElement)myEvent[0];	
			
			sHelpPageElement TempElement = new sHelpPageElement();
			
			myEvent[0] = 33;//image stringtable
			myEvent[1] = 3;//stringtable
			myEvent[2] = TempHDescTable.m_iString;
			CnEvent.SendEvent(myEvent);
			StringTableElement StringData=(StringTableElement)myEvent[0];
			
			// Type 3 and type 4 rows add a fixed 22 to the height; the two differ only in style
			// name.
			if (TempHDescTable.m_iType == 3)//3.굵은 제목
			{
				TempElement.iType = 3;	
				TempElement.strDescOrFilename = "  " + StringData.m_strName;
				TempElement.strStylename = "Title";
				guiHelp.iScrollHeight += 22;				
			}
			else if (TempHDescTable.m_iType == 4)//4.그냥 제목
			{
				TempElement.iType = 4;	
				TempElement.strDescOrFilename = "  " + StringData.m_strName;
				TempElement.strStylename = "Title2";
				guiHelp.iScrollHeight += 22;
			}
			else if (TempHDescTable.m_iType == 1) //1.텍스트
			{
				TempElement.iType = 1;	 
				TempElement.strDescOrFilename = StringData.m_strName;
				// Sizes other than 1 and 4 leave the style name unset before the FindStyle lookup.
				if (TempHDescTable.m_iSize == 1)
				{
					TempElement.strStylename = "HelpTextLeftSmall";
				} 
				else if (TempHDescTable.m_iSize == 4)
				{
					TempElement.strStylename = "HelpTextMiddleSmall";
				}
				
				TempStyle = new GUIStyle(guiHelp.skinCurSkin.FindStyle(TempElement.strStylename));
	
				// The text's height is measured at a fixed width of 795 with a copy of the skin
				// style, then added to the total.
				TempElement.iUIHeight = (int)TempStyle.CalcHeight(new GUIContent(TempElement.strDescOrFilename), 795);
				guiHelp.iScrollHeight += (int)TempElement.iUIHeight;

			}
			else if (TempHDescTable.m_iType == 2)
			{
				TempElement.iType = 2;	
				TempElement.strDescOrFilename = StringData.m_strComment;
				// Type 2 rows use the string's comment as a file name under Help/ and add a fixed
				// 262.
				TempElement.texScreenShot=(Texture)AssetLoader.Load("Help/" + TempElement.strDescOrFilename, typeof(Texture), true, false, true);
				guiHelp.iScrollHeight += 262;
			}
			
			// Every row, including types no branch handles, adds 25 and joins the list, e.g. a
			// title plus an image give 22 + 25 + 262 + 25 = 334.
			guiHelp.iScrollHeight += 25;
			guiHelp.arrHelpPageElement.Add(TempElement);
		}
	}

	public void SmallTitleSelected(int iSmallTitle)//선택되었음 
	{
		// Unlike the string overload, this index arrives already relative and is stored as is.
		iSelectedSmallTitle = iSmallTitle;
		CnEvent myEvent = new CnEvent(1,1);
		myEvent[0] = 33;
		myEvent[1] = 0;
		myEvent[2] = iSelectedBigTitle;
		CnEvent.SendEvent(myEvent);
		HelpTableElement HelpData=(HelpTableElement)myEvent[0];	
		
		myEvent[0] = 33;
		myEvent[1] = 1;
		// The page row is the section start plus the relative index.
		myEvent[2] = HelpData.m_iTitleStartString+iSelectedSmallTitle;
		CnEvent.SendEvent(myEvent);
		HelpPageTableElement HelpPageData=(HelpPageTableElement)myEvent[0];	
		
		int iEndContent = HelpPageData.m_iEndContent - HelpPageData.m_iStartContent + 1;
		
		guiHelp.iScrollHeight = 0;
		guiHelp.scrollpos2 = Vector2.zero;
		guiHelp.arrHelpPageElement.Clear();
		
		GUIStyle TempStyle;

		for (int count=0; count<iEndContent; count++)
		{
			myEvent[0] = 33;
			myEvent[1] = 2;
			myEvent[2] = HelpPageData.m_iStartContent+count;
			CnEvent.SendEvent(myEvent);
			HelpPageDescTableElement TempHDescTable= (HelpPageDescTableElement)myEvent[0];	
			
			sHelpPageElement TempElement = new sHelpPageElement();
			
			myEvent[0] = 33;//image stringtable
			myEvent[1] = 3;//stringtable
			myEvent[2] = TempHDescTable.m_iString;
			CnEvent.SendEvent(myEvent);
			StringTableElement StringData=(StringTableElement)myEvent[0];
			
			if (TempHDescTable.m_iType == 3)//3.굵은 제목
			{
				TempElement.iType = 3;	
				TempElement.strDescOrFilename = "  " + StringData.m_strName;
				TempElement.strStylename = "Title";
				guiHelp.iScrollHeight += 22;				
			}
			else if (TempHDescTable.m_iType == 4)//4.그냥 제목
			{
				TempElement.iType = 4;	
				TempElement.strDescOrFilename = "  " + StringData.m_strName;
				TempElement.strStylename = "Title2";
				guiHelp.iScrollHeight += 22;
			}
			else if (TempHDescTable.m_iType == 1) //1.텍스트
			{
				TempElement.iType = 1;	 
				TempElement.strDescOrFilename = StringData.m_strName;
				if (TempHDescTable.m_iSize == 1)
				{
					TempElement.strStylename = "HelpTextLeftSmall";
				} 
				else if (TempHDescTable.m_iSize == 4)
				{
					TempElement.strStylename = "HelpTextMiddleSmall";
				}
				
				TempStyle = new GUIStyle(guiHelp.skinCurSkin.FindStyle(TempElement.strStylename));
	
				// Measured heights are cast to int, so fractional parts are dropped before
				// summing.
				TempElement.iUIHeight = (int)TempStyle.CalcHeight(new GUIContent(TempElement.strDescOrFilename), 795);
				guiHelp.iScrollHeight += (int)TempElement.iUIHeight;

			}
			else if (TempHDescTable.m_iType == 2)
			{
				TempElement.iType = 2;	
				TempElement.strDescOrFilename = StringData.m_strComment;
				TempElement.texScreenShot=(Texture)AssetLoader.Load("Help/" + TempElement.strDescOrFilename, typeof(Texture), true, false, true);
				guiHelp.iScrollHeight += 262;
			}
			
			guiHelp.iScrollHeight += 25;
			guiHelp.arrHelpPageElement.Add(TempElement);
		}
				
	}	
				
	public void PrevSection() //전체 제목에서 이미 전 것이 있는 상태일때, 근데 페이지도 바뀜 ㅡㅡ;
	{
		// Stepping back from page 0 moves to the previous section's last page.
		iSelectedSmallTitle--;

		if (iSelectedSmallTitle<0)
		{
			iSelectedBigTitle--;

			// Section 0 is skipped: moving back onto it wraps to the last section, e.g. with
			// iBigTitleMax 6, section 1 page 0 goes to section 5.
			if (iSelectedBigTitle==0)
			{ 
				iSelectedBigTitle = iBigTitleMax-1;

			CnEvent myEvent = new CnEvent(1,1);
			myEvent[0] = 33;
			myEvent[1] = 0;
			myEvent[2] = iSelectedBigTitle;
			CnEvent.SendEvent(myEvent);
			HelpTableElement HelpData=(HelpTableElement)myEvent[0];
				iSmallTitleMax = HelpData.m_iSubEndString - HelpData.m_iTitleStartString +1;
			}

			// BigTitleSelected resets iSmallTitleMax from the name count before the last page
			// index is taken from it.
			BigTitleSelected(iSelectedBigTitle);
			iSelectedSmallTitle = iSmallTitleMax-1;
		}
		
		SmallTitleSelected(iSelectedSmallTitle);
	}
	
	public void NextSection() //전체 제목에서 이미 그 다음 것이 있는 상태일때, 근데 페이지도 바뀜 ㅡㅡ;
	{
		iSelectedSmallTitle++;

		// Reaching the page count moves to page 0 of the next section.
		if (iSelectedSmallTitle==iSmallTitleMax)
		{
			iSelectedBigTitle++;
			
			// Wraps to 1, not 0, as PrevSection does, e.g. with iBigTitleMax 6 the last page of
			// section 5 goes to section 1 page 0.
			if (iSelectedBigTitle==iBigTitleMax)
			{
				iSelectedBigTitle = 1;
			}
			
			iSelectedSmallTitle = 0;
			BigTitleSelected(iSelectedBigTitle);
		}
		
		SmallTitleSelected(iSelectedSmallTitle);
	}
}
