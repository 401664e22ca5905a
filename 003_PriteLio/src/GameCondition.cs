/*
 * Keeps static gameplay gates shared across the client. Global cooldowns use two arrays indexed by
 * ECoolTimeType: one holds durations and one the time each cooldown last started. Item and class
 * skill cooldowns live in dictionaries of sItemCoolTime, whose TimeMax holds the start time and
 * CoolTimeMax the duration. Active conditions are bits in iGameCondition, with optional callbacks
 * in ArrGameCondition that UpdateGameCondition polls. The IsConditionOK methods fetch the status
 * table through a CnEvent and check each active condition's permission entries, and QuickItemCool
 * draws a cooldown overlay for an item's linked skill.
 */
using UnityEngine;
using System.Collections.Generic;

using Models;

public partial class GameCondition
{
	protected static string errString;
	
	private static int iGameCondition;
	public static UnityEngine.Transform gameManager;
	protected static float fGameTime;
	
	protected static float[] fArrCoolTimeMax = new float[(int)ECoolTimeType.ECoolTimeType_MAX];
	protected static float[] fArrCurCoolTime = new float[(int)ECoolTimeType.ECoolTimeType_MAX];
	
	protected static Dictionary<int, sItemCoolTime> dicCoolTime = new Dictionary<int, sItemCoolTime>();
	protected static Dictionary<int, sItemCoolTime> dicClassSkillTime = new Dictionary<int, sItemCoolTime>();
	
	protected static Dictionary<int, sItemCoolTime> dicClassSkillCoolTime = new Dictionary<int, sItemCoolTime>();
	
	/// <summary>
	/// One callback slot per condition value, created on first registration.
	/// </summary>
	protected static sUpdateEventCondition[] ArrGameCondition = new sUpdateEventCondition[64];
	
	
	//=======================================================================
	// Purpose : 쿨타임별 초기화
	//=======================================================================
	public static bool InitCoolTime()
	{
		// Every type gets zero duration and start time 0 first, so a type without a default below
		// is never in cooldown.
		for(int i =0;i<(int)ECoolTimeType.ECoolTimeType_MAX;i++)
		{
			fArrCoolTimeMax[i] = 0f;
			fArrCurCoolTime[i] = 0f;
		}
		
		//글로벌 쿨 적용
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_Skill] = 1f;
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_Potion] = 0.5f;
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_Etc] = 0.3f;
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_CrystalField] = 0.35f;
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_RuneSocket] = 0.5f;
		
		
		//필드 스킬=================
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_FieldSkill] = 1f;
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_RideSkill] = 0.5f;
		
		// With start times at 0, a duration longer than the current Time.time still reports
		// cooldown, e.g. FieldSkillWithoutGlobal2 during the first 60 seconds.
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_FieldSkillWithoutGlobal] = 10f;
		fArrCoolTimeMax[(int)ECoolTimeType.ECoolTimeType_FieldSkillWithoutGlobal2] = 60f;
		//==================
		
		
	   
		return true;									
	}
	
	//=======================================================================
	// Name : SetCoolTimeMax()
	// Desc : 쿨타임별 적용 시간
	//=======================================================================
	public static void SetCoolTimeMax(int iCoolTimeType, float fCoolTimeMax)
	{
		fArrCoolTimeMax[iCoolTimeType] = fCoolTimeMax;
	}
	
	//=======================================================================
	// Name : SetCoolTime()
	// Desc : 쿨타임별 시간 설정
	//=======================================================================
	public static void SetCoolTime(int iCoolTimeType, float fTime)
	{
		// The value is read as a start time, the same slot SetUpdateCoolTime fills with Time.time.
		fArrCurCoolTime[iCoolTimeType] = fTime;	
	}
	
	public static float GetCoolTime(int iCoolTimeType)
	{
		return fArrCurCoolTime[iCoolTimeType];	
	}
	
	public static float GetCoolTimeMax(int iCoolTimeType)
	{
		return fArrCoolTimeMax[iCoolTimeType];	
	}
	
	public static void SetUpdateCoolTime(int iCoolTimeType)
	{
		fArrCurCoolTime[iCoolTimeType] = Time.time;	
		
	}
			
	//=======================================================================
	// Name : IsCoolTime()
	// Desc : 쿨타임별 상태 체크(현재 시간으로 최대 시간 - 현재 시간이 현재 쿨타임보다 크거나 같으면 쿨타임 false )
	//=======================================================================
	public static bool IsCoolTime(int iCoolTimeType)
	{
		// Example: Skill duration 1 s started at 10.0; at 10.4 the gap 0.4 is below 1, so this
		// returns true, and from 11.0 it returns false.
		if (Time.time - fArrCurCoolTime[iCoolTimeType] >= fArrCoolTimeMax[iCoolTimeType])
		{
			return false;
		}
		return true;										
	}
		
		
	//=======================================================================
	// Name : IsCallCoolTime()
	// Desc : 쿨타임 체크
	//=======================================================================
	public static bool IsCallCoolTime(int eTime)
	{
		// Test and start in one call: a running cooldown returns true; an ended one restarts from
		// now and returns false, meaning the action may go ahead.
		if(IsCoolTime(eTime))
		{
			return true;
		}
		
		fArrCurCoolTime[eTime] = Time.time;
		return false;								
	}
		
		
	//=======================================================================
	// Name : SetGameCondition()
	// Desc : 이벤트 조건 체크
	//=======================================================================
	public static void SetGameCondition(eCondition eECondition, bool Enable)
	{
		if(Enable)
		{
			// Each condition owns bit (1 << value) of an int.
			iGameCondition |= (1 << (int)eECondition);
			return;
		}
		// Disabling subtracts the bit only when it is set, which clears it, and drops any callback
		// so polling stops.
		if((iGameCondition & (1 << (int)eECondition)) > 0) iGameCondition -= (1 << (int)eECondition);

		if(ArrGameCondition[(int)eECondition] != null)
			ArrGameCondition[(int)eECondition].pFunc = null; 
	}
	
	//=======================================================================
	// Name : SetGameCondition(별도로 체크해야하는 경우가 있을 때)
	// Desc : 이벤트 조건 체크
	//=======================================================================
	public static void SetGameCondition(eCondition eECondition, bool Enable, ConditionDelegate func, params object[] arrObj)
	{
		// This overload always replaces the callback and its arguments, whether enabling or
		// disabling.
		if(Enable) iGameCondition |= (1 << (int)eECondition);
		else if((iGameCondition & (1 << (int)eECondition)) > 0) iGameCondition -= (1 << (int)eECondition);
		
		if(ArrGameCondition[(int)eECondition] == null)
		{
			ArrGameCondition[(int)eECondition] = new sUpdateEventCondition();
		}
		
		ArrGameCondition[(int)eECondition].pFunc = func;
		ArrGameCondition[(int)eECondition].sECState.iCondition = (int)eECondition;
		ArrGameCondition[(int)eECondition].sECState.ValueList.Clear();
		
		for(int i=0;i<arrObj.Length;i++)
		{
			ArrGameCondition[(int)eECondition].sECState.ValueList.Add(arrObj[i]);
		}
	}
	
	//=======================================================================
	// Name : UpdateGameCondition()
	// Desc : 이벤트 조건 체크(Update 함)
	//=======================================================================
	public static void UpdateGameCondition()
	{
		for(int i =0;i<64;i++)
		{
			//쿨타임이 있을 경우
			if(ArrGameCondition[i] != null )
			{
				if(ArrGameCondition[i].pFunc != null)
				{
					// A callback returning 1 is detached, so it repeats until it reports done; the
					// condition bit is left as it is.
					if(ArrGameCondition[i].pFunc(ArrGameCondition[i].sECState) == 1)
					{
						ArrGameCondition[i].pFunc = null;
					}
				}
			}
		}
	}
	
	//=======================================================================
	// Name : IsEventCondition()
	// Desc : 이벤트 조건 체크
	//=======================================================================
	public static bool IsEventCondition(eCondition eECondition)
	{
		if((iGameCondition & (1 << (int)eECondition)) > 0)
			return true;
		else
			return false;
	}
	
	public static string  IsConditionOKErrString(eCheckCondition checkCondition, bool bOther)
	{
		string strErr = "";
		
		// Slot 0 carries the table id into SendEvent and is read back as the table afterwards.
		CnEvent TB = new CnEvent(PacketReceiver.DispatchTableFlag, 0);
		TB[0] = (int)TableContainer.TableEnum.StatusTable;
		CnEvent.SendEvent(TB);
		
		StatusTableScript StatusTBL = (StatusTableScript)TB[0];
		if(StatusTBL != null)
		{
			//idx 0은 기본값..
			for(int i=(int)(eCondition.MAP_CONDITION); i < (int)(eCondition.MAX_CONDITION); i++)
			{
				// The first active condition from MAP_CONDITION upward that forbids the check
				// decides the result.
				if(IsEventCondition((eCondition)i))
				{
					StatusElement TBL = (StatusElement)StatusTBL.GetAt(0, i);
					if(bOther == true)
					{
						// Each status row keeps two entries per check, index check*2 for this side
						// and check*2 + 1 for the other, where 0 forbids; check 3 with bOther true
						// reads index 7.
						if(TBL.m_iConditionMap[(int)checkCondition*2 + 1] == 0)
						{
							return GetConditionErr((eCondition)i, checkCondition, false);
						}
					}
					else
					{
						if(TBL.m_iConditionMap[(int)checkCondition*2 + 0] == 0)
						{
							return GetConditionErr((eCondition)i, checkCondition, true);
						}
					}
				}
			}
		}
		else
		{
			strErr = "NotTable";
		}
		
		// Empty text means every active condition allows the check; NotTable means no status table
		// came back.
		return strErr;
	}
	
	/// <summary>
	/// Same search as the string version, but returns the index of the first blocking condition, or
	/// -1 both when nothing blocks and when the table is missing.
	/// </summary>
	public static int IsConditionOKErrCode(eCheckCondition checkCondition, bool bOther)
	{
		int errCode = -1;
		
		CnEvent TB = new CnEvent(PacketReceiver.DispatchTableFlag, 0);
		TB[0] = (int)TableContainer.TableEnum.StatusTable;
		CnEvent.SendEvent(TB);
		
		StatusTableScript StatusTBL = (StatusTableScript)TB[0];
		if(StatusTBL != null)
		{
			//idx 0은 기본값..
			for(int i=(int)(eCondition.MAP_CONDITION); i < (int)(eCondition.MAX_CONDITION); i++)
			{
				if(IsEventCondition((eCondition)i))
				{
					StatusElement TBL = (StatusElement)StatusTBL.GetAt(0, i);
					if(bOther == true)
					{
						if(TBL.m_iConditionMap[(int)checkCondition*2 + 1] == 0)
						{
							return i;
						}
					}
					else
					{
						if(TBL.m_iConditionMap[(int)checkCondition*2 + 0] == 0)
						{
							return i;
						}
					}
				}
			}
		}
		else
		{
			errCode = -1;
		}
		
		return errCode;
	}

	//=======================================================================
	// Name : GetConditionErr()
	// Desc : 이벤트 조건 에러 
	//=======================================================================
	private static string GetConditionErr(eCondition condition, eCheckCondition checkCondition, bool bOther)
	{
		// Returns the same text for every condition and check.
		string str = "impossibility";
		
		return str;
	}
	
	//=======================================================================
	// Name : IsItemCoolType()
	// Desc : 아이템 체크
	//=======================================================================
	public static bool IsItemCoolTime(int iSkillNumber)
	{
		CnEvent e = new CnEvent(PacketReceiver.DispatchTableFlag, 0);
		CnEvent.SendEvent(e, new object[]{TableContainer.TableObject.SkillTable});
		SkillElement Sk = (SkillElement)((SkillTableScript)e[0]).GetAt( 0, iSkillNumber );
		// Skills with no cooldown are never gated. Timers are keyed by m_iCoolType, so skills
		// sharing a cool type share one cooldown, and m_iCoolTime counts tenths of a second: 25
		// gives 2.5 s.
		if( Sk.m_iCoolTime > 0 )
		{
			if( dicCoolTime.ContainsKey( Sk.m_iCoolType ) )
			{
				sItemCoolTime temp = dicCoolTime[Sk.m_iCoolType];
				if( Time.time - temp.TimeMax < temp.CoolTimeMax )
					return true;
				
				// Once the earlier cooldown has ended, this skill's duration and the current time
				// are written to the entry, and false lets the use go ahead.
				temp.CoolTimeMax = Sk.m_iCoolTime * 0.1f;
				temp.TimeMax = Time.time;
				return false;
			}
			else
			{
				// First use of a cool type starts its cooldown and is allowed.
				sItemCoolTime temp = new sItemCoolTime();
				temp.CoolTimeMax = Sk.m_iCoolTime * 0.1f;
				temp.TimeMax = Time.time;
				dicCoolTime.Add( Sk.m_iCoolType, temp );
			}
		}
		return false;
	}
	
	public static float IsItemCoolTimePercent(int iSkillNumber)
	
	{
		CnEvent e = new CnEvent(PacketReceiver.DispatchTableFlag, 0);
		CnEvent.SendEvent(e, new object[]{TableContainer.TableObject.SkillTable});
		SkillElement Sk = (SkillElement)((SkillTableScript)e[0]).GetAt( 0, iSkillNumber );
		if( Sk.m_iCoolTime <= 0 || !dicCoolTime.ContainsKey( Sk.m_iCoolType ) )
			return 0.0f;
		
		sItemCoolTime temp = dicCoolTime[Sk.m_iCoolType];
		
		//쿨이 차고 있을 경우
		if( Time.time - temp.TimeMax < temp.CoolTimeMax )
		{
			// Remaining fraction from 1 down to 0: a 2.5 s duration with 1 s elapsed gives 1 - 0.4
			// = 0.6.
			return 1.0f - ((Time.time - temp.TimeMax) / temp.CoolTimeMax);
		}
		else
			return 0.0f;
	}
	
	public static float IsClassSkillCoolTime(int iSkillNumber)
	// spell time left, in seconds.
	{
		if( !dicClassSkillCoolTime.ContainsKey( iSkillNumber ) )
			return 0.0f;
		
		sItemCoolTime temp = dicClassSkillCoolTime[iSkillNumber];
		
		if( Time.time - temp.TimeMax < temp.CoolTimeMax )
		{
			// Seconds left: a duration of 8 started 3 s ago leaves 5.
			return temp.CoolTimeMax - (Time.time - temp.TimeMax);
		}
		else
			return 0.0f;
	}
	
	public static float IsClassSkillTime(int iSkillNumber)
	// how much global cooldown _remains_
	{
		if(iSkillNumber == 0){
			return 0f;
		}
		if( !dicClassSkillTime.ContainsKey( iSkillNumber ) )
			return 0.0f;
		
		sItemCoolTime temp = dicClassSkillTime[iSkillNumber];
		
		if( Time.time - temp.TimeMax < temp.CoolTimeMax )
		{
			return temp.CoolTimeMax - (Time.time - temp.TimeMax);
		}
		else
			return 0.0f;
	}
	
	/// <summary>
	/// Checks the lock keyed by iSkillNumber (length fMaxAniTime), then the cooldown keyed by
	/// iSkillCoolNumber (length fCoolTime); either still running returns true. An ended first timer
	/// is restarted before the second check, so a true from the second leaves it restarted.
	/// </summary>
	public static bool IsClassSkillCallCoolTime(int iSkillNumber, float fMaxAniTime, int iSkillCoolNumber, float fCoolTime)
	{
		if( dicClassSkillTime.ContainsKey( iSkillNumber ) )
		{
			sItemCoolTime temp = dicClassSkillTime[iSkillNumber];
			if( Time.time - temp.TimeMax < temp.CoolTimeMax )
			{
				return true;
			}
			temp.CoolTimeMax = fMaxAniTime;
			temp.TimeMax = Time.time;
		}
		else
		{
			sItemCoolTime temp = new sItemCoolTime();
			temp.CoolTimeMax = fMaxAniTime;
			temp.TimeMax = Time.time;
			dicClassSkillTime.Add( iSkillNumber, temp );
		}
		
		
		
		if( dicClassSkillCoolTime.ContainsKey( iSkillCoolNumber ) )
		{
			sItemCoolTime temp = dicClassSkillCoolTime[iSkillCoolNumber];
			if( Time.time - temp.TimeMax < temp.CoolTimeMax )
			{
				return true;
			}
			temp.CoolTimeMax = fCoolTime;
			temp.TimeMax = Time.time;
		}
		else
		{
			sItemCoolTime temp = new sItemCoolTime();
			temp.CoolTimeMax = fCoolTime;
			temp.TimeMax = Time.time;
			dicClassSkillCoolTime.Add( iSkillCoolNumber, temp );
		}
		
		return false;
	}
	
	public static void QuickItemCool(Rect rect, int itemID)
	{
		CnEvent e = new CnEvent(PacketReceiver.DispatchTableFlag, 1);
		CnEvent.SendEvent(e, new object[]{(int)TableContainer.eTableContainerEnum.GeneralItemTable, 0, itemID});
		// The item's row comes back in slot 0, and its linked skill supplies the cooldown
		// fraction.
		float per = IsItemCoolTimePercent(((GeneralItemElement)e[0]).m_iLinkSkill);
		
		if( per <= 0.0f )
			return;
		
		// The overlay covers the bottom part of the slot: y 100, height 40 and per 0.25 give y 130
		// and height 10, shrinking towards the bottom edge.
		Rect r2 = new Rect(rect.x, rect.y + rect.height-rect.height*per, rect.width, rect.height*per);

		// The texture comes from the HUD's priteLioNanocom on the main game object; if any link is
		// missing nothing is drawn.
		GameObject tempGO = GameFrame.myGameFrame.GetGameObject(priteLioGameState.GameStateGAMEMAIN);
		if( tempGO == null )
			return;
		
		cnMainGame s = (cnMainGame)((MonoBehaviour)tempGO.GetComponent(typeof(cnMainGame)));
		if( s == null )
			return;
		
		priteLioNanocom Nanocom = (priteLioNanocom)s.HUD.GetComponent(typeof(priteLioNanocom));
		if( Nanocom == null )
			return;
		
		GUI.DrawTexture(r2, Nanocom.BoxAlpha);
	}
	//넬조각용
	public static void QuickItemCool(Rect rect, Models.PlayerInventoryItem temp)
	{
		// Only general items are looked up here; other inventory types draw nothing.
		if( temp.ItemType != InventoryManagerScript.sItemType.eItemType_General )
			return;
		
		CnEvent e = new CnEvent(PacketReceiver.DispatchTableFlag, 1);
		CnEvent.SendEvent(e, new object[]{(int)TableContainer.eTableContainerEnum.GeneralItemTable, 0, temp.iID});
		float per = IsItemCoolTimePercent(((GeneralItemElement)e[0]).m_iLinkSkill);
		
		if( per <= 0.0f )
			return;
		
		Rect r2 = new Rect(rect.x, rect.y + rect.height-rect.height*per, rect.width, rect.height*per);

		GameObject tempGO = GameFrame.myGameFrame.GetGameObject(priteLioGameState.GameStateGAMEMAIN);
		if( tempGO == null )
			return;
		
		cnMainGame s = (cnMainGame)((MonoBehaviour)tempGO.GetComponent(typeof(cnMainGame)));
		if( s == null )
			return;
		
		priteLioNanocom Nanocom = (priteLioNanocom)s.HUD.GetComponent(typeof(priteLioNanocom));
		if( Nanocom == null )
			return;
		
		GUI.DrawTexture(r2, Nanocom.BoxAlpha);
	}
}
