/*
 * Wraps CnEvent requests to the table manager for GUI text and cut-scene lines, reusing two static
 * events whose slots every call overwrites.
 */
using UnityEngine;


public class TextManager
{
	private static CnEvent myEvent = new CnEvent( (int)CnManagerContainer.ManagerIndex.Table , (int)TableContainer.FuncType.GetText );    
	private static CnEvent cutSceneEvent = new CnEvent( (int)CnManagerContainer.ManagerIndex.Table , (int)TableContainer.FuncType.GetTable );

	public static string GetStr( string str )
	{			
		myEvent[0] = str;
		myEvent[1] = null;
		CnEvent.SendEvent( myEvent );
		
		// ReceiveText leaves the translated and, when arguments were given, formatted text in slot
		// 0.
		return (string)myEvent[0];
	}
	
	public static string GetStr(string str, params string[] stringlist)
	{			
		myEvent[0] = str;
		myEvent[1] = stringlist;
		CnEvent.SendEvent(myEvent);
		
		return (string)myEvent[0];
	}

	//Gets a Cut Scene Text
	public static string GetSceneText(int eventCode, int lineNum)
	{
		CnEvent.SendEvent( cutSceneEvent, (int)TableContainer.TableObject.CutSceneTable);

		// ReceiveTable leaves the requested table object in slot 0, and it must be a
		// CutSceneTableScript for this cast.
		return ((CutSceneTableScript)cutSceneEvent[0]).GetText(eventCode, lineNum);
	}

	
}
