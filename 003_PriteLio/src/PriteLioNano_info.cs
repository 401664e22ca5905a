/*
 * Draws a small top-left panel for the avatar's current nano: its skill icon, name, an HP bar and
 * a cooldown overlay on the icon. SetAvatar caches the avatar's NanoContainer and status
 * components. Update then reads the current nano each frame, clamps its HP ratio, and refreshes
 * the name, icon and active-skill flag only when the nano or its skill changes. OnOwnGUI is public
 * and draws nothing until a container with a current nano exists.
 */
using UnityEngine;

public class PriteLioNano_info : MonoBehaviour
{
	public Texture	backTexture;

	public Texture	barTexture;

	public GUISkin	pMenuSkin;
	public Texture 	pImage;
	public Rect 	WindowRect 			= new Rect(	0,		0,	154,29);
	public Rect		RenderRect 			= new Rect(101,		42,	154,29);
	public Rect 	nano_info_picRect	= new Rect(125,		2, 	26, 26);
	public Rect		nano_namo_textRect	= new Rect(20,		0, 	100, 20);
	public string	nano_namo_textString= "nano name";
	public Rect	 	nano_hpRect			= new Rect(18, 		19, 104, 4);
	public float 	nano_hpValue		= 0.5f;

	public Transform myuser;
	
	/// <summary>
	/// A value of -1 means no nano is tracked. Together with iNanoSkillID, it lets Update skip the
	/// table lookups while the same nano keeps the same skill.
	/// </summary>
	private int			iNanoID 		= -1;
	private int			iNanoSkillID 	= -1;
	
	// cool time
	private NanoContainer container;
	private cnOwnAvatarStatus ownstatus;
	private cnAvatarStatus avstatus;
	private bool bActiveSkill;
	public Texture[] CoolTime = new Texture[7];
	public Texture CoolTime_00 = null;
	private Rect progress;
	
	void SetAvatar(Transform tr)
	{
		myuser = tr;
		
		container 	= myuser.GetComponent(typeof(NanoContainer)) as NanoContainer;
		ownstatus 	= myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		avstatus 	= myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
	}


	void Update ()
	{
		if (container && container.m_pCurNano)
		{
			Status status = container.m_pCurNano.GetComponent(typeof(Status)) as Status;
			// The ratio is clamped to 0..1. For example, 30 of 200 HP gives 0.15, which also
			// passes the threshold check below.
			nano_hpValue = Mathf.Max(0, Mathf.Min(1.0f, (float)status.iCurHP/(float)status.iMaxHP));
			
			if(nano_hpValue <= 0.15f)
			{
				cnFirstUseSysManager.CheckCondition(1);
			}
			
			// Refreshes when a different nano is out, or when the same nano's skill in aNanoBank
			// differs from the one last loaded.
			if (iNanoID != status.iID || (iNanoID == status.iID && iNanoSkillID != ownstatus.aNanoBank[iNanoID].iSkillID))
			{
				iNanoID = status.iID;
				NanoMoveController nmc = container.m_pCurNano.GetComponent(typeof(NanoMoveController)) as NanoMoveController;
				nano_namo_textString = nmc.m_pStringData.m_strName;
			
				iNanoSkillID = ownstatus.aNanoBank[iNanoID].iSkillID;
				
				SkillElement sele = (SkillElement)TableContainer.GetTableData(12, 0, ownstatus.aNanoBank[iNanoID].iSkillID);
				// Only skills whose drain type is 1 get the cooldown overlay in DoWindow.
				bActiveSkill = sele.m_iBatteryDrainType == 1;
				
				// 나노 스킬 아이콘에 새로 바뀐 스킬 아이콘을 셋팅한다.
				IconElement		pInfoIcon	= (IconElement)TableContainer.GetTableData(12, 2, sele.m_iIcon);
				
				pImage = AvatarUtil.GetIconTexture(pInfoIcon, 0);
			}
		}
		else
		{
			// Clearing the id forces a full refresh when any nano appears again, even the same
			// one.
			iNanoID = -1;
		}
	}
	
	public void OnOwnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopLeft);

		if (container == null)
			return;

		if (container && container.m_pCurNano == null) 
			return;

		GUI.skin = pMenuSkin;
		GUI.depth = 11;
		DoWindow(RenderRect);
	}

	private void DoWindow (Rect nRect)
	{
		if (avstatus == null) return;
		
		GUI.BeginGroup(nRect);

		// background
		GUI.DrawTexture(WindowRect,backTexture);

		// nano image
		GUI.Label( nano_info_picRect,pImage);
		
		if (bActiveSkill && GameCondition.IsCoolTime(6 + avstatus.iCurActiveNanoSlot))
		{
			// Cool Time
			float tCoolTime = GameCondition.GetCoolTime(6 + avstatus.iCurActiveNanoSlot);
			// The stored value is subtracted from Time.time, and that result is then subtracted
			// from the maximum, so tCoolTime ends up as the seconds left.
			tCoolTime = Time.time - tCoolTime;
			
			float tCoolTimeMax = GameCondition.GetCoolTimeMax(6 + avstatus.iCurActiveNanoSlot);
			tCoolTime = tCoolTimeMax - tCoolTime;
			
			// tMotion picks one of seven steps by time left, minus one. Example with a 10 s
			// maximum and 6 s left: floor(4.2) = 4, so tMotion is 3, AngleMax is 216 and Angle is
			// 216 - 135 = 81, so CoolTime[4] is drawn turned 36 degrees over CoolTime[3].
			int tMotion = Mathf.Min(7, Mathf.FloorToInt(tCoolTime * 7 / tCoolTimeMax)) - 1;
			
			
			float AngleMax = tCoolTime*360/tCoolTimeMax;
			float Angle = AngleMax -tMotion * 45;
			
			Rect rec = nano_info_picRect;
			rec.x -= 1;
			
			if (AngleMax > 45 && tMotion >= 0)
			{
				Vector2 tempVector = new Vector2(rec.x + rec.width * 0.5f, rec.y + rec.height * 0.5f);
				
				GUIUtility.RotateAroundPivot(Angle - 45, Cached.GlobalUIScaler.GetScaledPoint(tempVector,false));
				GUI.DrawTexture(rec, CoolTime[Mathf.Min(6, tMotion + 1)]);

				// Rotating back by the same angle around the same pivot keeps later drawing
				// upright. The pivot goes through GetScaledPoint to match the UI scale applied in
				// OnOwnGUI.
				GUIUtility.RotateAroundPivot(-(Angle - 45) , Cached.GlobalUIScaler.GetScaledPoint(tempVector,false));
				GUI.DrawTexture(rec, CoolTime[Mathf.Max(1, tMotion)]);
				
			}
			else
			{
				int tCount;
				
				Vector2 tempVector = new Vector2(rec.x + rec.width * 0.5f, rec.y + rec.height * 0.5f);

				// This branch is reached when little time is left. With a 10 s maximum and 1 s
				// left, tMotion is -1 and Angle is 36 + 45 = 81, so 16 copies of CoolTime_00 are
				// drawn, turned 0 to 75 degrees.
				tCount = Mathf.FloorToInt(Angle /5.0f);
				
				for (int i = 0 ; i < tCount ;i++)
				{
					GUIUtility.RotateAroundPivot(i*5, Cached.GlobalUIScaler.GetScaledPoint(tempVector,false));
					GUI.DrawTexture(rec, CoolTime_00);
					GUIUtility.RotateAroundPivot(-i*5, Cached.GlobalUIScaler.GetScaledPoint(tempVector,false));
				}
			}
		}
		
		// nano name
		GUI.Label( nano_namo_textRect,nano_namo_textString);
		
		// nano hp
		progress = nano_hpRect;
		// The bar shrinks towards its left edge with HP; for example, 104 px at 0.5 gives 52 px.
		progress.width = progress.width * nano_hpValue;
		GUI.DrawTexture(progress,	barTexture);

		GUI.EndGroup();
	}
}
