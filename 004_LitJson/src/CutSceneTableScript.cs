/*
 * Holds cutscene text tables: each CutSceneElement groups the text lines for one event code, and
 * CutSceneTableScript looks lines up by event and line number or appends new ones. GetText relies
 * on GetEventElement to find the event before it searches that event's lines.
 */
using UnityEngine;

[System.Serializable]
public class CutSceneElement : BaseTableElement
{
	public int m_iEvent;
	public CutSceneTableElement[] m_TextElement;
	public int m_iElementCnt;
};

[System.Serializable]
public class CutSceneTableElement : BaseTableElement
{
	public int m_iLine;
	public string m_strText;
};


[System.Serializable]
public class CutSceneTableScript : BaseTableObject 
{	
	public CutSceneElement[] m_SceneData;
	
	public string GetText( int eventCode , int LineNum)
	{
		string rtnValue = "";
		
		CutSceneElement selEle = GetEventElement(eventCode);
		if( selEle == null )
			return rtnValue;
	
		// The search runs only when m_iElementCnt is above zero. It scans the whole m_TextElement
		// array and returns the first entry whose m_iLine matches.
		for( int i = 0 ; i < selEle.m_iElementCnt ; i++ )
		{
			if( eventCode == selEle.m_iEvent )
			{	
				for( int j = 0 ; j < selEle.m_TextElement.Length; j++)
				{
					if( selEle.m_TextElement[j].m_iLine == LineNum)
					{
						return selEle.m_TextElement[j].m_strText;
					}
				}
			}
		}
		
		return rtnValue;
	}
	
	public CutSceneElement GetEventElement( int EventNum )
	{
		// Any exception during the scan, such as an unset m_SceneData, gives null, as does finding
		// no match.
		try 
		{
			for( int i = 0 ; i < m_SceneData.Length ; i++ )
			{
				if( m_SceneData[i].m_iEvent == EventNum )
				{
					return m_SceneData[i];
				}
			}
		}
		catch (System.Exception) 
		{
			return null;
		}
	
		return null;
	}
	
	public bool AddSceneTableElement(int eventNum, CutSceneTableElement ele)
	{
		for( int i = 0 ; i < m_SceneData.Length ; i++ )
		{
			if( m_SceneData[i].m_iEvent == eventNum)
			{
				// Writes into the next free slot, so m_TextElement must already have room at index
				// m_iElementCnt; an out-of-range index is not caught here.
				m_SceneData[i].m_TextElement[m_SceneData[i].m_iElementCnt] = ele;
				m_SceneData[i].m_iElementCnt ++;	
				return true;
			}
		}
		
		return false;
	}	 
};
