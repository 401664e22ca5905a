/*
 * Serializable table row describing one item: name and comment values, trade, sale and price
 * fields, stacking, icon, equip slot and type, attack and timing values, per-stat bonuses, mesh,
 * texture, effect and sound values, and requirement and rating fields. Every field is an int apart
 * from the two float style modifiers.
 */
using System;

[Serializable]
public class ItemElement : BaseTableElement
{
	public int m_iItemNumber;
	public int m_iItemName;	
	public int m_iComment;
	public int m_iTradeAble;
	public int m_iItemPrice;
	public int m_iItemSellPrice;
	public int m_iSellAble;
	public int m_iStackNumber;
	public int m_iIcon;
	public float m_fStyleMod_TrumpMonster;
	public float m_fStyleMod_Trumped;
	public int m_iEquipLoc;
	public int m_iEquipType;
	public int m_ibattery;
	public int m_iBatteryDrain;
	public int m_iMinReqLev;
	public int m_iMentor;
	public int m_iAtkRange;
	public int m_iAtkAngle;
	public int m_iAtkRate;
	public int m_iEffectArea;
	public int m_iTargetMode;
	public int m_iTargetNumber;
	public int m_iInitalTime;
	public int m_iDeliverTime;
	public int m_iDelayTime;
	public int m_iDurationTime;
	/// <summary>
	/// The m_iUp_ block holds one int per stat, from power through item find.
	/// </summary>
	public int m_iUp_power;
	public int m_iUp_accuracy;
	public int m_iUp_protection;
	public int m_iUp_dodge;
	public int m_iUp_runSpeed;
	public int m_iUp_swimSpeed;
	public int m_iUp_jumpHeight;
	public int m_iUp_jumpDistance;
	public int m_iUp_atkRate;
	public int m_iUp_effectArea;
	public int m_iUp_addFusionMatter;
	public int m_iUp_addCandy;
	public int m_iUp_addItemfind;
	public int m_iMesh;
	public int m_iTexture;
	public int m_iTexture2;
	public int m_iEffect1;
	public int m_iSound1;
	public int m_iReqSex;
	public int m_iRarity;
	public int m_iPointRat;
	public int m_iGroupRat;
	public int m_iDefenseRat;
	public int m_iHealthRat;	
	public int m_iEffect2;
	public int m_iSound2;	
	public int m_iCashAble;
}
