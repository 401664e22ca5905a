/*
 * Keeps an in-memory list of email nodes and serves requests for it through events. ReceiveEvent
 * uses the event's FuncNumber to pick a handler from a table that Awake fills, so events that
 * arrive before Awake find null entries. Nodes with iMode 1 wrap a mission element keyed by its
 * task ID, and nodes with iMode 2 carry a name and contents matched on both strings. Every handler
 * sets iReturn to 1, and some also write a result back into parameter one. RefreshEmailInfo
 * rebuilds the mode 1 and 2 mail from mission lists fetched by event and from the mission table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cnEmailSystemManager : MonoBehaviour
{
	public enum FuncType
	{
		AddEmail = 0,
		DelEmail,
		DelEmailByIndex,
		SearchEmail,
		GetEmailInfo,
		ClearEmail,
		ClearMisionEmail,
		RefreshEmailInfo,
		Max
	}
	public delegate void ManagerFunc(CnEvent myEvent);
	
	public List<sEmailNode> EmailNodeList = new List<sEmailNode>();
	
	public static string OwnName = "EmailManager";
	
	/// <summary>
	/// Holds one slot per FuncType below Max, indexed by the enum value.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
	
	void Awake()
	{
		arrayCallFunc[(int)FuncType.AddEmail] = ReceiveAddEmail;
		arrayCallFunc[(int)FuncType.DelEmail] = ReceiveDelEmail;
		arrayCallFunc[(int)FuncType.DelEmailByIndex] = ReceiveDelEmailByIndex;
		arrayCallFunc[(int)FuncType.SearchEmail] = ReceiveSearchEmail;
		arrayCallFunc[(int)FuncType.GetEmailInfo] = ReceiveGetEmailInfo;
		arrayCallFunc[(int)FuncType.ClearEmail] = ReceiveClearEmail;
		arrayCallFunc[(int)FuncType.ClearMisionEmail] = ReceiveClearMissionemail;
		arrayCallFunc[(int)FuncType.RefreshEmailInfo] = ReceiveRefreshEmailInfo;
	}
	
	public void ReceiveEvent(CnEvent myEvent)
	{
		// There is no range check, so a FuncNumber outside 0 to Max-1 throws
		// IndexOutOfRangeException.
		arrayCallFunc[myEvent.FuncNumber](myEvent);
	}
	
	/// <summary>
	/// Accepts only message types 4 or 6 and rejects a task ID already present, so an element of
	/// type 5 returns false.
	/// </summary>
	bool AddEmail(MissionElement ele)
	{
		if (ele == null) return false;
		int si = SearchMissionEmail(ele.m_iHTaskID);
		if (ele.m_iSTMessageType != 4 && 
			ele.m_iSTMessageType != 6)
		{
			return false;
		}
		if (si >= 0)
		{
			return false;				
		}
		
		sEmailNode tNode = new sEmailNode();
		tNode.iMode = 1;
		tNode.Mission = ele;
		EmailNodeList.Add(tNode);
		return true;
	}
	
	/// <summary>
	/// Skips the message-type filter. The duplicate check still goes through SearchMissionEmail,
	/// which only sees iMode 1 nodes.
	/// </summary>
	bool AddEmail(MissionElement ele, int iMode)
	{
		if (ele == null) return false;
		int si = SearchMissionEmail(ele.m_iHTaskID);
		if (0 <= si)
		{
			return false;
		}
		
		sEmailNode tNode = new sEmailNode();
		tNode.iMode = iMode;
		tNode.Mission = ele;
		EmailNodeList.Add(tNode);
		return true;
	}
	
	void AddEmail(string strName, string strContents)
	{
		// Null or empty strings skip the add without any signal.
		if (strName != null && 0 < strName.Length && 
		   strContents != null && 0 < strContents.Length)
		{
			sEmailNode tNode = new sEmailNode();
			tNode.iMode = 2;
			tNode.strName = strName;
			tNode.strContents = strContents;
			EmailNodeList.Add(tNode);
		}
	}
	
	void ReceiveAddEmail(CnEvent recEvent)
	{
		bool tSucc = true;
		// The add's own result is discarded, so tSucc is false only for an unknown iMode, and a
		// rejected add still reaches SetIncomingEmail(true).
		sEmailNode recNode = (sEmailNode)recEvent[(int)EventParam.One];
		switch(recNode.iMode)
		{
		case 1:
			AddEmail(recNode.Mission);
			break;
		case 2:
			AddEmail(recNode.strName, recNode.strContents);
			break;
		default:
			tSucc = false;
			break;
		}
		
		if (tSucc == true) SetIncomingEmail(true);
		recEvent.iReturn = 1;
	}
	
	void DelEmail(int iTaskID)
	{
		// Removes only the first matching node.
		sEmailNode findNode = EmailNodeList.Find(node => (1 == node.iMode && null != node.Mission && node.Mission.m_iHTaskID == iTaskID));
		if (findNode != null)
		{
			EmailNodeList.Remove(findNode);
		}
	}
	
	void DelEmail(string strName, string strCon)
	{
		sEmailNode findNode = EmailNodeList.Find(node => (2 == node.iMode && node.strName == strName && node.strContents == strCon));
		if (findNode != null)
		{
			EmailNodeList.Remove(findNode);
		}
	}
	
	void ReceiveDelEmail(CnEvent recEvent)
	{
		sEmailNode recNode = (sEmailNode)recEvent[(int)EventParam.One];
		switch(recNode.iMode)
		{
		case 1:
			DelEmail(recNode.Mission.m_iHTaskID);
			break;
		case 2:
			DelEmail(recNode.strName, recNode.strContents);
			break;
		}
		recEvent.iReturn = 1;
	}
	
	void ReceiveDelEmailByIndex(CnEvent recEvent)
	{
		// Parameter one must be a boxed int inside the list's range, or RemoveAt throws.
		EmailNodeList.RemoveAt((int)recEvent[(int)EventParam.One]);
		recEvent.iReturn = 1;
	}
	
	/// <summary>
	/// Returns the list position of the first iMode 1 node with this task ID, or -1 if there is
	/// none.
	/// </summary>
	int SearchMissionEmail(int iTaskID)
	{
		int si = 0;
		foreach(sEmailNode node in EmailNodeList)
		{
			if (node.iMode == 1 && 
				node.Mission.m_iHTaskID == iTaskID)
			{
				return si;
			}
			++si;
		}
		return -1;
	}
	
	int SearchEmail(string strName, string strContents)
	{
		int si = 0;
		foreach(sEmailNode node in EmailNodeList)
		{
			if (node.iMode == 2 && 
				node.strName == strName && 
				node.strContents == strContents)
			{
				return si;
			}
			++si;
		}
		return -1;
	}
	
	void ReceiveSearchEmail(CnEvent recEvent)
	{
		sEmailNode recNode = (sEmailNode)recEvent[(int)EventParam.One];
		switch(recNode.iMode)
		{
		case 1:
			// The found index replaces the node in parameter one. For any other iMode, the node is
			// left there unchanged.
			recEvent[(int)EventParam.One] = SearchMissionEmail(recNode.Mission.m_iHTaskID);
			break;
		case 2:
			recEvent[(int)EventParam.One] = SearchEmail(recNode.strName, recNode.strContents);
			break;
		}
		recEvent.iReturn = 1;
	}
	
	void ReceiveGetEmailInfo(CnEvent recEvent)
	{
		// Hands out the manager itself, so callers read EmailNodeList directly.
		recEvent[(int)EventParam.One] = this;
		recEvent.iReturn = 1;
	}
	
	void ReceiveClearEmail(CnEvent recEvent)
	{
		EmailNodeList.Clear();
		recEvent.iReturn = 1;
	}
	
	void ClearMissionEmail()
	{
		// Removes both mode 1 and mode 2 nodes, and any other iMode survives. ClearEmail, by
		// contrast, empties the whole list.
		EmailNodeList.RemoveAll(node => (node.iMode == 1 || node.iMode == 2));
	}
	
	void ReceiveClearMissionemail(CnEvent recEvent)
	{
		ClearMissionEmail();
		recEvent.iReturn = 1;
	}
	
	void ReceiveRefreshEmailInfo(CnEvent recEvent)
	{
		int iAddInd = 0;
		int iAddTut = 0;
		ClearMissionEmail();
        MissionTableScript msTable = (MissionTableScript)TableContainer.GetTable(7);
		
		// Two queries with sub-codes 0 and 1 each return an ArrayList of cnMissionNode in
		// parameter one.
		CnEvent gEvent = new CnEvent(12, 0);
		CnEvent.SendEvent(gEvent);
		ArrayList aProList = (ArrayList)gEvent[(int)EventParam.One];
		gEvent = new CnEvent(12, 1);
		CnEvent.SendEvent(gEvent);
		ArrayList aClearList = (ArrayList)gEvent[(int)EventParam.One];
		
		foreach(cnMissionNode node in aProList)
		{
			MissionElement tele = node.GetMe();
			AddEmail(tele);
			switch(tele.m_iHMissionType)
			{
			case 1:++iAddInd;break;
			case 2:++iAddTut;break;
			}
		}
		
		int si;
		iAddTut = 0;
		iAddInd = 0;
		MissionElement[] msData = msTable.m_pMissionData;
		int tlen = msData.Length;
		// A table mission goes on only if neither list holds its mission ID, which is the case
		// when the scan index reaches Count.
		for(si = 0; si < tlen; ++si)
		{
			MissionElement tele = msData[si];
			int itm = 0;
			foreach(cnMissionNode node in aProList)
			{
				if (node.GetMe().m_iHMissionID == tele.m_iHMissionID)
					break;
				++itm;
			}
			if (aProList.Count <= itm)
			{
				itm = 0;
				foreach(cnMissionNode node in aClearList)
				{
					if (node.GetMe().m_iHMissionID == tele.m_iHMissionID)
						break;
					++itm;
				}
				if (aClearList.Count <= itm)
				{
					// Types 1 and 2 may each gain at most one node in this loop, and all other
					// types are skipped.
					if (tele.m_iHMissionType == 1)
					{
						if (1 <= iAddInd) continue;
					}
					else if (tele.m_iHMissionType == 2)
					{
						if (1 <= iAddTut) continue;
					}
					else
					{
						continue;
					}
					int ayi = 0;
					// Reads indices 0 to 4, so m_iMentorEmailID needs at least five entries. Only
					// a positive sum goes on.
					for(int a = 0; a < 5; ++a)
					{
						ayi += tele.m_iMentorEmailID[a];
					}
					if (0 < ayi)
					{
						gEvent = new CnEvent(12, 12);
						CnEvent.SendEvent(gEvent, tele.m_iHTaskID);
						// The counter rises only if the query returns 0 and the mode 2 add
						// succeeds.
						if ((int)gEvent[(int)EventParam.One] == 0 && 
							AddEmail(tele, 2))
						{
							if (tele.m_iHMissionType == 1)
							{
								++iAddInd;
							}
							else if (tele.m_iHMissionType == 2)
							{
								++iAddTut;
							}
						}
					}
				}
			}
		}
		
		recEvent.iReturn = 1;
	}
	
	void SetIncomingEmail(bool bIncom)
	{
	}
}
