/*
 * Holds one floating combat number. Create picks the colour row from the target's Status type,
 * records a spawn position above the target, formats the text and stamps the start time. Update,
 * called each frame, returns false once the entry outlives its MaxTime or its anchor is behind the
 * camera; otherwise it projects the anchor to GUI coordinates and offsets it by the type's motion.
 * Draw renders the text there with GUI.Label, scaled around its centre for criticals. FontColor is
 * indexed [owner, type] and MaxTime by type.
 */
using UnityEngine;

public class FloatingPoint
{
	public enum Type
	{
		eDamage = 0,
		eDotDamage,
		eHeal,
		eSkillDamage,
		eCorruptDamageWin,
		eCorruptDamageLose,
		eMegaDamage,
		eCritical,
		
		eMAX
	}
	
	public enum Owner
	{
		eUSER = 0,
		eMOB,
		
		eMAX
	}
	
	private static Color[,] FontColor = new Color[,]{
		{	new Color(1.0f, 0.0f, 0.0f), 
			new Color(1.0f, 0.0f, 0.0f), 
			new Color(0.2f, 0.9f, 0.0f), 
			new Color(1.0f, 1.0f, 1.0f),
			new Color(0.2f, 0.9f, 0.0f),
			new Color(1.0f, 0.0f, 0.0f),
			new Color(1.0f, 0.5f, 0.5f),
			new Color(1.0f, 0.0f, 0.0f) },
			
		{	new Color(0.2f, 0.4f, 1.0f), 
			new Color(0.2f, 0.4f, 1.0f), 
			new Color(0.2f, 0.9f, 0.0f),
			new Color(0.0f, 0.8f, 1.0f),
			new Color(0.2f, 0.9f, 0.0f),
			new Color(1.0f, 0.0f, 0.0f),
			new Color(0.2f, 0.4f, 1.0f),
			new Color(1.0f, 0.6f, 0.0f) }
	};
	private static float[] MaxTime = new float[]{ 1.5f, 1.0f, 1.0f, 2.0f, 1.0f, 1.0f, 1.0f, 2.0f };
	
	private int iOwnerType;
	private int iDamageType;
	private string strValue;
	
	private float fStartTime;
	private Vector3 Position;
	
	private Vector3 kScreenPos;
	private Transform owner;
	
	// Critical animation constants
	private const float CRIT_BASE_SCALE = 1.6f;
	private const float CRIT_PUNCH_AMPLITUDE = 0.8f;
	private const float CRIT_PUNCH_FREQUENCY = 18f;
	private const float CRIT_PUNCH_DECAY = 6f;

	public bool Create( Transform TOwner, int iType, int iValue )
	{
		if( TOwner == null )
			return false;
		
		Status EnemyStatus = (Status)TOwner.GetComponent( typeof(Status) );
		if( EnemyStatus == null )
			return false;
		
		// Targets whose Status iType is Mob or Monster take the eUSER colour row and drift
		// direction; every other target takes eMOB.
		if( EnemyStatus.iType == (int)StatusScript.StatusType.Mob ||
			EnemyStatus.iType == (int)StatusScript.StatusType.Monster )
			iOwnerType = (int)Owner.eUSER;
		else
			iOwnerType = (int)Owner.eMOB;
		
		owner = TOwner;
		
		Vector3 p = TOwner.position;
		CharacterController ChCtrl = TOwner.GetComponent(typeof(CharacterController)) as CharacterController;
		if( ChCtrl != null ){
			p.y += ChCtrl.height;
		}else{
			NpcMoveController NpcCtrl = TOwner.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if( NpcCtrl ){
				p.y += NpcCtrl.fHeight;
			}
		}
		Position = p;
		
		iDamageType = iType;

		if( iDamageType == (int)Type.eHeal )
		{
			if( iValue <= 0 )
				return false;	
			strValue = "+" + iValue.ToString();
		}
		else if( iDamageType == (int)Type.eDotDamage )
		{
			// For damage over time, -2 and below show the localized Protected text, and other
			// values get a leading minus sign.
			if (iValue <= -2)
			{
				// Protected
				strValue = TextManager.GetStr("Protected");
			}
			else
			{
				strValue = "-" + iValue.ToString();
			}
		}
		else
		{
			// Other types treat -3, -2, -1 and 0 as markers for empty text, Protected, Miss and
			// Block, and print any other value as is.
			switch( iValue )
			{
			case -3:	strValue = "";						break;
			case -2:	strValue = TextManager.GetStr("Protected");	break;
			case -1:	strValue = TextManager.GetStr("Miss");	break;
			case 0:		strValue = "Block";					break;
			default:	strValue = iValue.ToString();		break;
			}
		}
		
		fStartTime = Time.time;
		return true;
	}
	
	public bool Update()
	{
		if( (Time.time - fStartTime) > MaxTime[iDamageType] || strValue == null )
			return false;

		Vector3 NowPos = Position;
		// While the target exists the text follows it, raised by 0.9 of the CharacterController
		// height, 0.8 of the NPC height, or 1 unit; the position saved in Create is used only once
		// the target is gone.
		if( owner != null )
		{
			NowPos = owner.position;
			
			float fC = 1.0f;
			NpcMoveController NpcCtrl = owner.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			CharacterController ChCtrl = owner.GetComponent(typeof(CharacterController)) as CharacterController;
			if( ChCtrl != null ){
				fC = ChCtrl.height;
				NowPos.y += fC * 0.9f;
			}else if( NpcCtrl != null ){
				NowPos.y += NpcCtrl.fHeight * 0.8f;
			}else{
				NowPos.y += 1.0f;
			}
		}
		
		Vector3 spos = Cached.MainCamera.WorldToScreenPoint(NowPos);
		if (spos.z < 0 )
			return false;
		spos = GUIAnchorUtility.FixScaledScreenPoint (spos);
		// Screen points count y up from the bottom while GUI rects count down from the top, hence
		// the flip.
		spos.y = Screen.height - spos.y;
		kScreenPos = spos;
		
		float fDelayTurn = Time.time - fStartTime;
		int dir = (iOwnerType == (int)Owner.eMOB) ? 1 : -1;
		switch(iDamageType)
		{
		// Damage over time rises 40 GUI pixels per second and heals sink at the same rate.
		case (int)Type.eDotDamage:				kScreenPos.y -= (fDelayTurn * 40f);						break;
		case (int)Type.eHeal:					kScreenPos.y += (fDelayTurn * 40f);						break;
		default:								
			// fVal goes from -2 to 1 over the lifetime, so the text arcs up then down. With
			// MaxTime 1, at 0.5 s fVal is -0.5 and y is 10 pixels up; at 1 s it is 40 below the
			// start, while x drifts 40 per second.
			float fVal = -2.0f + (3.0f * fDelayTurn / MaxTime[iDamageType]);
			kScreenPos.y += (fDelayTurn * fVal * 40f);
			kScreenPos.x += (fDelayTurn * dir * 40f);
			break;
		}
		
		return true;
	}
	
	public void Draw()
	{
		if( kScreenPos.z < 0.0f )
			return;
		
		Vector2 size = GUI.skin.label.CalcSize(new GUIContent(strValue));
		Rect r = new Rect(kScreenPos.x - size.x/2, kScreenPos.y - size.y/2, size.x, size.y);
		Cached.GlobalUIScaler.SetScaledRect (r);
		if ( iDamageType == (int)Type.eCritical ) {
			float elapsed = Time.time - fStartTime;
			// Scale starts at 1.6 * 1.8 = 2.88, oscillates with a cosine at 18 rad/s and settles
			// at CRIT_BASE_SCALE as the exponential decays.
			float dynamicScale = 1f + CRIT_PUNCH_AMPLITUDE * Mathf.Cos(elapsed * CRIT_PUNCH_FREQUENCY) * Mathf.Exp(-elapsed * CRIT_PUNCH_DECAY);
			float finalScale = CRIT_BASE_SCALE * dynamicScale;

			Vector3 pivot = new Vector3(
				r.x + r.width / 2f,
				r.y + r.height / 2f,
				0
			);
			// Translate to the pivot, scale, then translate back, so the label grows around its
			// rectangle's centre rather than the screen origin.
			GUI.matrix = GUI.matrix *
						 Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(finalScale, finalScale, 1.0f)) *
						 Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
		}

		GUI.depth = 1000;
		GUI.color = FontColor[iOwnerType, iDamageType];
		GUI.Label(r, strValue);
	}
}
