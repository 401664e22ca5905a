using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player avatar's own record: name, body style, the items it wears, its attributes, and the
/// model that is dressed from them. Sits on the own avatar, on other players and on the
/// selection and creation previews.
/// </summary>
public class cnAvatarStatus : MonoBehaviour
{
	public enum MoveType
	{
		None,
		Default = None,
		Run = None,
		Dash,
		Skill,
		BroomStick,
		EpZipline,
		EpRope,
		EpLauncher,
		EpSlope
	}

	/// <summary>Equipment slot numbers as the server sends them (12 slots).</summary>
	public enum EquipSlot
	{
		WEAPON,
		UPPERBODY,
		LOWERBODY,
		FOOT,
		HEAD,
		FACE,
		BACK,
		NONE2,
		VEHICLE,
		MAX = 12
	}

	public const int EQUIP_SLOTS = 12;

	public int iID;
	public long iPC_UID;
	public string szFirstName = "";
	public string szLastName = "";
	public int iNameCheck;
	public int iClass;
	public int iGender = 1;
	public int iSkinFaceStyle;
	public int iHairStyle;
	public int iHairColor;
	public int iSkinColor;
	public int iEyeColor;
	public int iHeightType;
	public int iShapeType;

	/// <summary>The item ids the model is dressed in.</summary>
	public int[] iEquipSlot = new int[EQUIP_SLOTS];
	/// <summary>The item ids and options the avatar really wears (the server's word).</summary>
	public int[] iEquipAttri = new int[EQUIP_SLOTS];
	public int[] iEquipOpt = new int[EQUIP_SLOTS];
	public List<int> iEnchantLevels = new List<int>();

	public AvatarAttrib BaseAttrib;
	public AvatarAttrib BaseCopy;
	public AvatarAttrib CurAttrib;
	public int iViewAnge;
	public int iViewDistance;
	public int iAniStyle;
	public int iBulletNum;
	public int iCurActiveNanoSlot = -1;
	public int iVehicleType;
	public GameObject VehicleObj;

	public Transform Model;
	public ActorSkinCombiner actorSkin;
	public UserContainer container;
	public bool bHighQualitySkin;

	public bool bLoadComplete;
	public bool bPartsMissing;
	public float fLookLoadStart;
	public int iLookLoadRetries;
	public int iPartHealRetries;

	private sP_FE2CL_REP_PLAYER_STATS stats;

	/// <summary>Base attributes come from the avatar status table; BaseCopy keeps them unbuffed.</summary>
	private void LoadBaseAttrib()
	{
		AvatarElement a = TableContainer.GetTableData((int)eTYPE.eType_AvatarGrow, 0, 1) as AvatarElement;
		if (a == null)
			return;
		BaseAttrib.iPower = a.m_iPower;
		BaseAttrib.iAccuracy = a.m_iAccuracy;
		BaseAttrib.iProtection = a.m_iProtection;
		BaseAttrib.iDodge = a.m_iDodge;
		BaseAttrib.iRunSpeed = a.m_iRunSpeed;
		BaseAttrib.iSwimSpeed = a.m_iSwimSpeed;
		BaseAttrib.iJumpHeight = a.m_iJumpHeight;
		BaseAttrib.iJumpDistance = a.m_iJumpDistance;
		BaseAttrib.iAttackRange = a.m_iAtkRange;
		BaseAttrib.iAttackAngle = a.m_iAtkAngle;
		BaseAttrib.iEffectArea = a.m_iEffectArea;
		BaseAttrib.iTargetMode = a.m_iTargetMode;
		BaseAttrib.iTargetNumber = a.m_iTargetNumber;
		BaseAttrib.iInitialTime = a.m_iInitialTime;
		BaseAttrib.iDeliverTime = a.m_iDeliverTime;
		BaseAttrib.iDelayTime = a.m_iDelayTime;
		BaseAttrib.iDurationTime = a.m_iDurationTime;
		iViewAnge = a.m_iViewAngle;
		iViewDistance = a.m_iViewDistance;
		BaseCopy = BaseAttrib;
		CurAttrib = BaseAttrib;
	}

	public void SetModel(Transform trans)
	{
		Model = trans;
		actorSkin = trans != null ? trans.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner : null;
		if (actorSkin != null)
			actorSkin.highQuality = bHighQualitySkin;
	}

	/// <summary>
	/// The model: one set on the avatar or already a child of it, else (a bare preview object) a copy of the
	/// gender's avatar model, made its child as the user container does for a player.
	/// </summary>
	private void FindModel()
	{
		if (Model != null)
			return;
		ActorSkinCombiner skin = GetComponentInChildren(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
		if (skin != null)
		{
			SetModel(skin.transform);
			return;
		}
		GameObject model = (GameObject)Instantiate(AvatarAnimationChanger.AvatarModels[iGender], transform.position, transform.rotation);
		model.transform.parent = transform;
		SetModel(model.transform);
	}

	private void ApplyStyle(sPCStyle style)
	{
		iPC_UID = style.iPC_UID;
		iNameCheck = style.iNameCheck;
		iClass = style.iClass;
		iGender = style.iGender;
		iSkinFaceStyle = style.iFaceStyle;
		iHairStyle = style.iHairStyle;
		iHairColor = style.iHairColor;
		iSkinColor = style.iSkinColor;
		iEyeColor = style.iEyeColor;
		iHeightType = style.iHeight;
		iShapeType = style.iBody;
		szFirstName = style.szFirstName;
		szLastName = style.szLastName;
	}

	public sPCStyle GetStyle()
	{
		sPCStyle style = new sPCStyle();
		style.iPC_UID = iPC_UID;
		style.iNameCheck = (sbyte)iNameCheck;
		style.iClass = (sbyte)iClass;
		style.iGender = (sbyte)iGender;
		style.iFaceStyle = (sbyte)iSkinFaceStyle;
		style.iHairStyle = (sbyte)iHairStyle;
		style.iHairColor = iHairColor;
		style.iSkinColor = (sbyte)iSkinColor;
		style.iEyeColor = iEyeColor;
		style.iHeight = (sbyte)iHeightType;
		style.iBody = (sbyte)iShapeType;
		style.szFirstName = szFirstName;
		style.szLastName = szLastName;
		return style;
	}

	private void SetEquip(sItemBase[] items)
	{
		if (items == null)
			return;
		for (int i = 0; i < items.Length && i < EQUIP_SLOTS; i++)
		{
			iEquipSlot[i] = items[i].iID;
			iEquipAttri[i] = items[i].iID;
			iEquipOpt[i] = items[i].iOpt;
		}
		UpdateAniStyle();
	}

	/// <summary>Another player seen in the world: dressed later, nearest first, by the container.</summary>
	public void SetAppearanceData(sPCAppearanceData data)
	{
		LoadBaseAttrib();
		iID = data.iID;
		ApplyStyle(data.PCStyle);
		SetEquip(data.ItemEquip);
		QueueLook();
	}

	/// <summary>The own avatar on entering the world.</summary>
	public void SetLoadData(sPCLoadData2CL data)
	{
		LoadBaseAttrib();
		ApplyStyle(data.PCStyle);
		SetEquip(data.aEquip);
		iCurActiveNanoSlot = data.iActiveNanoSlotNum;
		UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
		QueueLook();
	}

	private void QueueLook()
	{
		iLookLoadRetries = 0;
		iPartHealRetries = 0;
		ResetLookLoadState();
		if (container != null)
			container.AddLoadList(this);
		else
			StartCoroutine(SetLook());
	}

	public void ResetLookLoadState()
	{
		bLoadComplete = false;
		bPartsMissing = false;
		fLookLoadStart = Time.time;
	}

	/// <summary>Selection, creation and try-on previews: style given, dressed at once.</summary>
	public void SetLook(sPCStyle style)
	{
		ApplyStyle(style);
		UpdateAniStyle();
		SetAvatarLook(true);
	}

	/// <summary>Dresses the model again from the current style and items; rebuild regenerates the skin.</summary>
	public void SetAvatarLook(bool rebuild)
	{
		FindModel();
		if (actorSkin == null)
			return;
		IEnumerator e = DressModel(false);
		while (e.MoveNext())
		{
		}
		if (rebuild)
			Generate();
	}

	/// <summary>The coroutine the user container runs for a player in the world.</summary>
	public IEnumerator SetLook()
	{
		fLookLoadStart = Time.time;
		FindModel();
		if (actorSkin == null)
		{
			bPartsMissing = true;
			bLoadComplete = true;
			yield break;
		}
		yield return StartCoroutine(DressModel(true));
		Generate();
		bLoadComplete = true;
		UserMoveController uc = GetComponent(typeof(UserMoveController)) as UserMoveController;
		if (uc != null)
			uc.OnModelLoadComplete();
	}

	private void Generate()
	{
		DyeManager.ApplyToAvatar(this);
		actorSkin.highQuality = bHighQualitySkin;
		actorSkin.Generate();
		actorSkin.oldHeight = -1f;
		actorSkin.oldShape = -1f;
		actorSkin.SetNewShape();
		ReflectiveManager.AutoApply(this);
	}

	/// <summary>Clothes index of the skin for the body equip slots (shoes 0, pants 1, shirt 2, back 7).</summary>
	private static readonly int[] ClothesOfSlot = { -1, 2, 1, 0, -1, -1, 7, -1, -1, -1, -1, -1 };
	/// <summary>Attach index of the skin for the worn accessories (hat, glasses, back, face and hat extras).</summary>
	private static readonly int[] AttachOfSlot = { -1, -1, -1, -1, 0, 1, 4, -1, -1, 6, 7, 8 };
	private const int FACE_CLOTHES = 3;
	private const int HAIR_CLOTHES = 4;

	/// <summary>
	/// Fills the skin combiner: face and hair from the style, then each worn body item and
	/// accessory, with the body colours and shape. Loads wait a frame each when waitLoads.
	/// </summary>
	private IEnumerator DressModel(bool waitLoads)
	{
		ActorSkinCombiner skin = actorSkin;
		bool female = iGender == 2;
		skin.female = female;
		skin.mMainTexture = UserContainer.GetMainSpec();
		skin.mSubTexture = UserContainer.GetSubSpec();
		skin.clothes = new GameObject[8];
		skin.primaryTextures = new Texture[8];
		skin.secondaryTextures = new Texture[8];
		skin.EnsureAttachArraySizes();
		Texture bodySkin = AssetLoader.Load("texture/" + (female ? "f_skin.dds" : "m_skin.dds"), typeof(Texture)) as Texture;
		bool missing = false;

		missing |= !Wear(skin, InventoryManagerScript.sItemType.eItemType_SkinFace, iSkinFaceStyle, FACE_CLOTHES, -1, null);
		if (waitLoads) yield return null;
		missing |= !Wear(skin, InventoryManagerScript.sItemType.eItemType_Hair, iHairStyle, HAIR_CLOTHES, -1, null);
		if (waitLoads) yield return null;
		for (int slot = 1; slot < EQUIP_SLOTS; slot++)
		{
			if (ClothesOfSlot[slot] < 0 && AttachOfSlot[slot] < 0)
				continue;
			int item = iEquipSlot[slot];
			if (item <= 0 || HideManager.IsHideable(slot) && HideManager.IsHidden(slot) && IsLocal())
			{
				if (AttachOfSlot[slot] >= 0)
					skin.AttachObject[AttachOfSlot[slot]] = null;
				continue;
			}
			missing |= !Wear(skin, (InventoryManagerScript.sItemType)DyeManager.DyeItemTypeOf(slot), item, ClothesOfSlot[slot], AttachOfSlot[slot], bodySkin);
			if (waitLoads) yield return null;
		}
		if (iSkinColor > 0)
			skin.skinColor = UserContainer.SkinColorFromIndex(iSkinColor);
		if (iHairColor != 0)
			skin.hairColor = UserContainer.HairColorFromPacked(iHairColor);
		if (iEyeColor != 0)
			skin.eyeOverlayColor = UserContainer.EyeColorFromPacked(iEyeColor);
		skin.height = 1f - (float)iHeightType / 4f;
		skin.shape = (float)iShapeType / 2f;
		bPartsMissing = missing;
	}

	/// <summary>Puts one item's mesh and textures in a clothes or attach slot; false when a part did not load.</summary>
	private bool Wear(ActorSkinCombiner skin, InventoryManagerScript.sItemType type, int itemId, int clothes, int attach, Texture bodySkin)
	{
		// Faces have a table of their own, which the item types do not name (the creation screen reads it by number).
		BaseTableObject table = type == InventoryManagerScript.sItemType.eItemType_SkinFace ? TableContainer.GetTable((int)TableContainer.TableObject.FaceItemTable) : TableContainer.GetItemTable(type);
		if (table == null || itemId <= 0)
			return true;
		ItemElement item = table.GetAt(0, itemId) as ItemElement;
		MeshNameElement mesh = item != null ? table.GetAt(3, item.m_iMesh) as MeshNameElement : null;
		if (mesh == null)
			return false;
		bool female = iGender == 2;
		string meshName = female ? mesh.m_pstrFMeshModelString : mesh.m_pstrMMeshModelString;
		string texName = female ? mesh.m_pstrFTextureString : mesh.m_pstrMTextureString;
		if (string.IsNullOrEmpty(meshName) || meshName == "null")
			return true;
		GameObject part = AssetLoader.Load("wear/" + meshName + ".nif", typeof(GameObject)) as GameObject;
		Texture tex = AssetLoader.Load("texture/" + texName + ".dds", typeof(Texture)) as Texture;
		if (clothes >= 0)
		{
			skin.clothes[clothes] = part;
			skin.primaryTextures[clothes] = tex;
			skin.secondaryTextures[clothes] = bodySkin;
		}
		if (attach >= 0)
		{
			skin.AttachObject[attach] = part;
			skin.Mains[attach] = tex;
			skin.Subs[attach] = bodySkin;
		}
		return part != null;
	}

	private bool IsLocal()
	{
		return GetComponent(typeof(cnOwnAvatarStatus)) != null;
	}

	/// <summary>Shows one slot again as the avatar wears it (after a hide switch or a failed live dye).</summary>
	public void RefreshEquipSlotVisual(int equipSlot)
	{
		SetAvatarLook(true);
	}

	/// <summary>Character creation: one part of the look changed (skin tone, hair, face or a starting outfit piece).</summary>
	public void SetAvatarLookType(int lookType, int value, int apply)
	{
		switch (lookType)
		{
			case 0: iSkinColor = value; break;
			case 1: iHairStyle = value; break;
			case 2: iSkinFaceStyle = value; break;
			case 3: iEquipSlot[(int)EquipSlot.UPPERBODY] = value; break;
			case 4: iEquipSlot[(int)EquipSlot.LOWERBODY] = value; break;
			case 5: iEquipSlot[(int)EquipSlot.FOOT] = value; break;
		}
		if (apply != 0)
			SetAvatarLook(false);
	}

	/// <summary>The recustomize reply: the style the server stored, applied to the live avatar.</summary>
	public void ApplyNewStyle(int faceStyle, int hairStyle, int hairColor, int eyeColor, int skinColor, int height, int body, bool queue)
	{
		iSkinFaceStyle = faceStyle;
		iHairStyle = hairStyle;
		iHairColor = hairColor;
		iEyeColor = eyeColor;
		iSkinColor = skinColor;
		iHeightType = height;
		iShapeType = body;
		if (queue)
			QueueLook();
		else
			SetAvatarLook(true);
	}

	public void RecomposeEyeColor(int packed)
	{
		iEyeColor = packed;
		if (actorSkin != null)
			actorSkin.ApplyEyeColorLive(UserContainer.EyeColorFromPacked(packed));
	}

	/// <summary>The character selection portrait: only the style changes, the items were set by the caller.</summary>
	public void SetGuiLook(sPCStyle style)
	{
		SetLook(style);
	}

	/// <summary>Another player changed an item; the model is dressed again.</summary>
	public void EquipItem(int slot, sItemBase item)
	{
		if (slot < 0 || slot >= EQUIP_SLOTS)
			return;
		iEquipSlot[slot] = item.iID;
		iEquipAttri[slot] = item.iID;
		iEquipOpt[slot] = item.iOpt;
		if (slot == (int)EquipSlot.WEAPON)
			UpdateAniStyle();
		if (slot != (int)EquipSlot.WEAPON && slot != (int)EquipSlot.VEHICLE)
		{
			if (container != null)
				QueueLook();
			else
				SetAvatarLook(true);
		}
	}

	/// <summary>Stand and run animations follow the weapon held: none, pistol, rifle or rocket.</summary>
	private void UpdateAniStyle()
	{
		iAniStyle = (int)eUserAniSta.eAniSta_hand;
		iBulletNum = 0;
		if (iEquipSlot[0] <= 0)
			return;
		ItemElement weapon = TableContainer.GetItemTable(InventoryManagerScript.sItemType.eItemType_Hand)?.GetAt(0, iEquipSlot[0]) as ItemElement;
		if (weapon == null)
			return;
		iBulletNum = weapon.m_iTargetNumber;
		switch (weapon.m_iEquipType)
		{
			case 3:
			case 11:
				iAniStyle = (int)eUserAniSta.eAniSta_rocket;
				break;
			case 2:
			case 4:
			case 7:
			case 8:
			case 9:
				iAniStyle = (int)eUserAniSta.eAniSta_rifle;
				break;
			default:
				iAniStyle = (int)eUserAniSta.eAniSta_pistol;
				break;
		}
	}

	/// <summary>
	/// Current attributes: the base (with its speed buffs), what the worn items add, the weapon's
	/// attack shape, and the damage and defence the server last reported.
	/// </summary>
	public void UpdateAttribute(sP_FE2CL_REP_PLAYER_STATS newStats)
	{
		if (newStats.iID != 0)
			stats = newStats;
		AvatarAttrib cur = BaseAttrib;
		for (int slot = 0; slot < EQUIP_SLOTS; slot++)
		{
			if (iEquipAttri[slot] <= 0 || slot == (int)EquipSlot.VEHICLE)
				continue;
			InventoryManagerScript.sItemType type = slot == 0 ? InventoryManagerScript.sItemType.eItemType_Hand : (InventoryManagerScript.sItemType)DyeManager.DyeItemTypeOf(slot);
			ItemElement item = TableContainer.GetItemTable(type)?.GetAt(0, iEquipAttri[slot]) as ItemElement;
			if (item == null)
				continue;
			cur.iPower += item.m_iUp_power;
			cur.iAccuracy += item.m_iUp_accuracy;
			cur.iProtection += item.m_iUp_protection;
			cur.iDodge += item.m_iUp_dodge;
			cur.iSwimSpeed += item.m_iUp_swimSpeed;
			cur.iJumpDistance += item.m_iUp_jumpDistance;
			cur.iAttackRate += item.m_iUp_atkRate;
			cur.iPointRat += item.m_iPointRat;
			cur.iGroupRat += item.m_iGroupRat;
			cur.iDefenseRat += item.m_iDefenseRat;
			cur.iHealthRat += item.m_iHealthRat;
			if (slot == (int)EquipSlot.WEAPON)
			{
				cur.iAttackRange = item.m_iAtkRange;
				cur.iAttackAngle = item.m_iAtkAngle;
				cur.iEffectArea = item.m_iEffectArea;
				cur.iTargetMode = item.m_iTargetMode;
				cur.iTargetNumber = item.m_iTargetNumber;
				cur.iInitialTime = item.m_iInitalTime;
				cur.iDeliverTime = item.m_iDeliverTime;
				cur.iDelayTime = item.m_iDelayTime;
				cur.iDurationTime = item.m_iDurationTime;
				cur.iBatteryDrain = item.m_iBatteryDrain;
			}
		}
		if (stats.iID != 0)
		{
			cur.iPointRat = stats.iPointDamage;
			cur.iGroupRat = stats.iGroupDamage;
			cur.iDefenseRat = stats.iDefense;
		}
		CurAttrib = cur;
	}

	public void UpdateEnchantLevels(int[] levels)
	{
		iEnchantLevels.Clear();
		if (levels != null)
			iEnchantLevels.AddRange(levels);
	}

	/// <summary>Another player hit: a hit reaction, or the fall when the hit was the last.</summary>
	public void Damage(CnEvent myevent)
	{
		cnAvatarAnimation ani = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
		Status status = GetComponent(typeof(Status)) as Status;
		if (ani == null)
			return;
		if (status != null && status.iCurHP <= 0)
			ani.AvatarDead();
		else
			ani.DamageMotion();
	}

	/// <summary>Another player's nano used its skill: the nano plays it and its stamina follows.</summary>
	public void NanoSkillUseSucc(CnEvent myevent)
	{
		sP_FE2CL_NANO_SKILL_USE_SUCC succ = (sP_FE2CL_NANO_SKILL_USE_SUCC)myevent[0];
		NanoContainer nano = GetComponent(typeof(NanoContainer)) as NanoContainer;
		if (nano == null)
			return;
		nano.SkillAnimation();
		nano.SetCurrentStamina(succ.iNanoID, succ.iNanoStamina);
		if (succ.bNanoDeactive != 0)
		{
			iCurActiveNanoSlot = -1;
			sNanoInfo none = default(sNanoInfo);
			none.iNanoID = -1;
			nano.AddNano(none);
		}
	}

	/// <summary>Empties the record (an inspect preview reused for another player).</summary>
	public void Clear()
	{
		Array.Clear(iEquipSlot, 0, EQUIP_SLOTS);
		Array.Clear(iEquipAttri, 0, EQUIP_SLOTS);
		Array.Clear(iEquipOpt, 0, EQUIP_SLOTS);
		iEnchantLevels.Clear();
		szFirstName = "";
		szLastName = "";
		iAniStyle = 0;
		iCurActiveNanoSlot = -1;
		bLoadComplete = false;
	}
}
