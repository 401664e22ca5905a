/*
 * Holds one queued system message box: its button type, text, icons and delete count, the object
 * and method names its two buttons call, and the cursor-lock state to restore afterwards.
 */
using UnityEngine;

public class cnSystemMessageElement
{
	public enum Type
	{		
		eMsg_None = 0,
		eMsg_Ok=1,
		eMsg_OkCancel=2,
		eMsg_YesNo=3,
		eMsg_CurposRsrrt=4,
		eMsg_YesNoCancel=5,
		eMsg_ExitCharacterCreation=6,
		eMsg_DeleteMission = 7  ,
		eMsg_TutSkip = 8,
		/// <summary>
		/// The values from here on are implicit, so LeaveGroup is 9, FaileOk 10 and CombiConfirm
		/// 15.
		/// </summary>
		eMsg_LeaveGroup,
		eMsg_FaileOk,
		eMsg_FaileOkCancel,
		eMsg_DeleteItem,
		eMsg_CancelWarp,
		eMsg_CombiFail,
		eMsg_CombiConfirm,
		Max,
	};
	
	public int			IconIndex;
	public Texture		IconTexture;
	public Texture		IconTexture2;
	public Texture		IconTexture3;
	public bool			bIconCombi2;
	public bool			bIconCombi3;
	public int			iDeleteNums;
	public string		OutString;
	public GameObject	pTargetGame;
	public string[]		CallFuncName = new string[2];
	public int			ButtonType;
	public bool			bShowCursor;
}
