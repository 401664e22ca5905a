/*
 * Loads the bullet table from JSON, spawns projectile objects from it, attaches damage results to
 * bullets already in flight, and draws floating damage numbers. A single instance is stored in
 * ms_bulletContainer by Awake, so the static helpers only work after Awake has run. GetTableData
 * and AddBullet also need LoadAssets to have filled the table first. Events enter through
 * ReceiveEvent, which picks a handler by FuncNumber. BulletList holds targeted, non-Oni bullets so
 * that SetBulletDamage can find them later. FPointList numbers are advanced in LateUpdate and
 * drawn in OnGUI.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletContainer : MonoBehaviour
{
    public static string OwnName = "BulletManager";

    public enum FuncType : int
    {
        GetTableData = 0,
        SetBulletDamage,
        Add,
        AddFloatingPt,
        LoadBulletParticle,
        Max
    }

    public delegate void ManagerFunc(CnEvent myEvent);

    private List<FloatingPoint> FPointList = new List<FloatingPoint>();

    /// <summary>
    /// Handler table indexed by FuncType. With five slots, a FuncNumber outside 0 to 4 throws an
    /// index exception.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
    /// <summary>
    /// Bullet GameObjects that had a target when spawned. Destroyed entries are pruned lazily in
    /// SetBulletDamage.
    /// </summary>
    private ArrayList BulletList = new ArrayList();

    public static BulletContainer ms_bulletContainer;
    public GUISkin pFontSkin;

    public BulletTableScript table = null;
    public Transform pBulletPrefab = null;

    public void LoadAssets()
    {
        try
        {
            TextAsset bulletTableAsset = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFREffect/bullettable.txt"), typeof(TextAsset), false, false, true) as TextAsset;

            if (bulletTableAsset == null)
            {
                Logger.LogError("Failed to load bullettable.txt!");
                return;
            }

            // Only the "m_pBulletData" array is read. Any exception is logged and leaves the table
            // as it was before.
            JsonData root = JsonMapper.ToObject(bulletTableAsset.text);
            List<BulletElement> bullets = JsonMapper.ToObject<List<BulletElement>>((root["m_pBulletData"]).ToJson());

            if (table == null)
            {
                table = (BulletTableScript)ScriptableObject.CreateInstance("BulletTableScript");
            }

            // Replaces the whole data array, so each row's index is its bullet type.
            table.m_pBulletData = bullets.ToArray();

            Logger.Log(string.Format("BulletTable Loaded! ({0} entries)", table.m_pBulletData.Length));
        }
        catch (Exception ex)
        {
            Logger.LogError("BULLET LOAD ERR: " + ex);
        }
    }

    private void Awake()
    {
        ms_bulletContainer = this;
        transform.name = OwnName;

        // Each slot must match its FuncType value, because ReceiveEvent indexes this array with
        // the raw event number.
        arrayCallFunc[(int)FuncType.GetTableData] = ReceiveBulletTableData;
        arrayCallFunc[(int)FuncType.SetBulletDamage] = ReceiveBulletDamage;
        arrayCallFunc[(int)FuncType.Add] = ReceiveAdd;
        arrayCallFunc[(int)FuncType.AddFloatingPt] = ReceiveFloatingPoint;
        arrayCallFunc[(int)FuncType.LoadBulletParticle] = LoadParticle;
    }

    private void LoadParticle(CnEvent myEvent)
    {
        int bulletType = (int)myEvent[0];

        // myEvent[0] is a bullet type index into the loaded table.
        BulletElement data = table.m_pBulletData[bulletType];

        EffectController.PreloadEffect(data.m_iFireScript);
        EffectController.PreloadEffect(data.m_iParticleScript);
        EffectController.PreloadEffect(data.m_iSuccScript);
    }

    void Update()
    {
    }

    public static BulletElement GetTableData(int index)
    {
        return ms_bulletContainer.table.m_pBulletData[index];
    }

    public static void SetDamage(BulletGenData data)
    {
        ms_bulletContainer.SetBulletDamage(data);
    }

    public void ReceiveEvent(CnEvent myEvent)
    {
        arrayCallFunc[myEvent.FuncNumber](myEvent);
    }

    private void ReceiveBulletTableData(CnEvent myEvent)
    {
        int index = (int)myEvent[0];
        // The event works as both input and output: slot 0 goes in as an index and comes back as
        // the table row.
        myEvent[0] = table.m_pBulletData[index];
    }

    public void ReceiveBulletDamage(CnEvent myEvent)
    {
        BulletGenData Data = (BulletGenData)myEvent[0];
        SetBulletDamage(Data);
    }

    public void ReceiveAdd(CnEvent myEvent)
    {
        BulletGenData Data = (BulletGenData)myEvent[0];
        AddBullet(Data);
    }

    private void ReceiveFloatingPoint(CnEvent myEvent)
    {
        if (cnOption.displayOption.bFloatNumber)
        {
            // Expected event slots are the source transform, the damage type and the value.
            Transform src = (Transform)myEvent[0];
            int type = (int)myEvent[1];
            int value = (int)myEvent[2];

            FloatingPoint fp = new FloatingPoint();

            // Kept only if Create succeeds.
            if (fp.Create(src, type, value))
                FPointList.Add(fp);
        }
    }

    public void SetBulletDamage(BulletGenData Data)
    {
        if (Data.pDstObject)
        {
            NpcMoveController pNpc = Data.pDstObject.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
            Status Stat = Data.pDstObject.GetComponent(typeof(Status)) as Status;

            // A kill message is posted when the target's HP is already at or below 0; otherwise a
            // wound message is posted.
            if (pNpc && Stat)
            {
                if (Stat.iCurHP <= 0)
                    PriteLioChat.AddEventString(7, TextManager.GetStr("You have defeated %s.", new string[] { pNpc.pStringTable.m_strName }));
                else
                    PriteLioChat.AddEventString(7, TextManager.GetStr("You wound the %s for %s points of damage.", new string[] { pNpc.pStringTable.m_strName, Data.m_iDamageValue.ToString() }));
            }
        }

        for (int i = 0; i < BulletList.Count; i++)
        {
            // Unity objects that have been destroyed compare equal to null. Removing the entry and
            // stepping i back keeps the scan on the next element.
            if ((GameObject)BulletList[i] == null)
            {
                BulletList.RemoveAt(i); i--; continue;
            }

            BulletMoveScript pScript = (((GameObject)BulletList[i]).GetComponent(typeof(BulletMoveScript)) as BulletMoveScript);

            if (pScript != null && pScript.enabled)
            {
                // Only the first enabled bullet with this exact source and target gets the damage.
                if (pScript.pSrcObject == Data.pSrcObject && pScript.pTargetObject == Data.pDstObject)
                {
                    BulletDamageData pDData = ((GameObject)BulletList[i]).GetComponent(typeof(BulletDamageData)) as BulletDamageData;

                    if (pDData == null)
                    {
                        pDData = (((GameObject)BulletList[i]).AddComponent(typeof(BulletDamageData)) as BulletDamageData);
                    }

                    pDData.enabled = true;
                    pDData.m_iDamageType = Data.m_iDamageType;
                    pDData.m_iDamageValue = Data.m_iDamageValue;

                    pScript.m_iDamageType = Data.m_iDamageType;
                    pScript.m_iDamageValue = Data.m_iDamageValue;
                    pScript.m_iPriority = Data.m_iPriority;
                    // Returns early, so no number or death motion runs here for a bullet still in
                    // flight; the values wait on the bullet.
                    return;
                }
            }
        }

        // No bullet matched, so the number is shown at once.
        if (cnOption.displayOption.bFloatNumber)
        {
            FloatingPoint fp = new FloatingPoint();
            fp.Create(Data.pDstObject, Data.m_iDamageType, Data.m_iDamageValue);
            FPointList.Add(fp);
        }

        if (Data.pDstObject != null)
        {
            var dStatus = Data.pDstObject.GetComponent(typeof(Status)) as Status;

            // The death motion runs only for a Status whose iType is 3 and whose HP is at or below
            // 0.
            if (dStatus.iType == 3 && dStatus.iCurHP <= 0)
            {
                DeadMotion pScript = Data.pDstObject.GetComponent(typeof(DeadMotion)) as DeadMotion;

                if (pScript)
                {
                    pScript.Dead(Data.pSrcObject);
                }
            }
        }
    }

    public Transform AddBullet(int iBulletType, Transform pSrcObject, Transform pDstObject, Vector3 kTargetPos, int iDamageEvent, int iSrcStyle, int iTargetStyle, bool bDamageNumber, int iDamageType, int iDamageValue, bool bOni, int priority)
    {
        return AddBullet(new BulletGenData
        {
            iBulletType = iBulletType,
            pSrcObject = pSrcObject,
            pDstObject = pDstObject,
            kTargetPos = kTargetPos,
            m_iDamageEvent = iDamageEvent,
            m_iSrcStyle = iSrcStyle,
            m_iTargetStyle = iTargetStyle,
            m_bDamageNumber = bDamageNumber,
            m_iDamageType = iDamageType,
            m_iDamageValue = iDamageValue,
            m_bOniFlag = bOni,
            m_iPriority = priority
        });
    }

    public static void Add(BulletGenData Data)
    {
        ms_bulletContainer.AddBullet(Data);
    }

    public static void Remove(GameObject go)
    {
        ms_bulletContainer.BulletList.Remove(go);
    }

    public Transform AddBullet(BulletGenData Data)
    {
        // Data.iBulletType must be a valid row index into the loaded table.
        BulletElement pTable = table.m_pBulletData[Data.iBulletType]; ;
        Transform pSource = AvatarUtil.FindObjectByName(Data.pSrcObject, pTable.m_strFireLink);
        Vector3 kPos = new Vector3();

        // Spawn point: the named fire-link transform if found. Otherwise it is the source position
        // raised by the CharacterController centre or by half the NPC height. With neither a link
        // nor a source, no bullet is made.
        if (pSource == null)
        {
            if (!Data.pSrcObject)
            {
                return null;
            }

            kPos = Data.pSrcObject.position;

            CharacterController Con = Data.pSrcObject.GetComponent(typeof(CharacterController)) as CharacterController;

            if (Con != null)
            {
                kPos += Con.center;
            }
            else
            {
                NpcMoveController Cont = Data.pSrcObject.GetComponent(typeof(NpcMoveController)) as NpcMoveController;

                if (Cont)
                {
                    kPos.y += Cont.fHeight * 0.5f;
                }
            }
        }
        else
        {
            kPos = pSource.position;
        }

        Transform pRoot;

        // A non-empty particle name spawns that prefab. Each direct child gets an
        // FFRParticleSystem configured from a text file of the same name. An empty name uses
        // pBulletPrefab instead.
        if (pTable.m_iParticle.Length > 0)
        {
            GameObject pPrefab = AssetLoader.LoadCustom("FFREffect/Prefabs/" + pTable.m_iParticle + ".prefab", typeof(GameObject), true, true) as GameObject;

            GameObject pFab = Instantiate(pPrefab) as GameObject;

            foreach (Transform child in pFab.transform)
            {
                FFRParticleSystem ffr = CnComponentManager.AddCnComponent<FFRParticleSystem>(child.gameObject);
                FFRParticleReader.ApplySettingsFromResource("FFREffect/ParticleData/" + child.name + ".txt", ffr);
            }

            pFab.transform.position = kPos;
            pFab.transform.rotation = Quaternion.identity;
            pRoot = pFab.transform;
        }
        else
        {
            pRoot = Instantiate(pBulletPrefab, kPos, Quaternion.identity) as Transform;
        }

        if (pTable.m_strShootSound.Length > 0)
        {
            SoundUtil.PlaySoundAtPoint(pTable.m_strShootSound, kPos, "SFXSound", false, cnOption.soundOption.GetSFXVolume(), true, new Vector2());
        }

        // Both movement components are ensured to exist, and exactly one of them is left enabled
        // below.
        BulletMoveScript pScript = ((pRoot).GetComponent(typeof(BulletMoveScript)) as BulletMoveScript);

        if (pScript == null)
        {
            pScript = (pRoot.gameObject.AddComponent(typeof(BulletMoveScript)) as BulletMoveScript);
        }

        pScript.m_iDamageType = Data.m_iDamageType;
        pScript.m_iDamageValue = Data.m_iDamageValue;
        pScript.m_iPriority = Data.m_iPriority;

        OniMoveScript kOniScript = ((pRoot).GetComponent(typeof(OniMoveScript)) as OniMoveScript);

        if (kOniScript == null)
        {
            kOniScript = (pRoot.gameObject.AddComponent(typeof(OniMoveScript)) as OniMoveScript);
        }

        if (Data.m_bOniFlag)
        {
            if (pScript != null)
            {
                pScript.enabled = false;
            }

            if (kOniScript != null)
            {
                // Any source style of 0 or more sends the Oni bullet in reverse at speed 4. The
                // default of -1 does not.
                if (Data.m_iSrcStyle >= 0)
                {
                    kOniScript.bReverse = true;
                    kOniScript.fSpeed = 4.0f;
                }

                kOniScript.enabled = true;
                kOniScript.pTargetObject = Data.pDstObject;
                kOniScript.vTargetPos = Data.kTargetPos;
                kOniScript.pTable = pTable;
                kOniScript.InitVelocity();
            }
        }
        else
        {
            if (pScript != null)
            {
                pScript.enabled = true;
                pScript.m_iSrcStyle = Data.m_iSrcStyle;
                pScript.m_iTargetStyle = Data.m_iTargetStyle;
                pScript.pSrcObject = Data.pSrcObject;
                pScript.pTable = pTable;

                // A null target leaves any target already on the script in place.
                if (Data.pDstObject != null)
                {
                    pScript.pTargetObject = Data.pDstObject;
                }

                pScript.vTargetPos = Data.kTargetPos;
                pScript.m_iDamageType = Data.m_iDamageType;
                pScript.m_iDamageValue = Data.m_iDamageValue;
            }

            if (kOniScript != null)
            {
                kOniScript.enabled = false;
            }

            if (Data.m_bDamageNumber)
            {
                BulletDamageData pDScript = (pRoot.GetComponent(typeof(BulletDamageData)) as BulletDamageData);

                pDScript.enabled = true;
                pDScript.m_iDamageType = Data.m_iDamageType;
                pDScript.m_iDamageValue = Data.m_iDamageValue;
            }

            if (Data.m_iDamageEvent != 0 && Data.pSrcObject != null && Data.pDstObject != null)
            {
                BulletRPSData pRPS = (pRoot.GetComponent(typeof(BulletRPSData)) as BulletRPSData);
                pRPS.enabled = true;
                pRPS.m_iDamageEvent = Data.m_iDamageEvent;
                Status pMineStat = (Data.pSrcObject.GetComponent(typeof(Status)) as Status);
                // The styles come from each object's Status, not from Data.m_iSrcStyle or
                // m_iTargetStyle.
                pRPS.m_iSrcStyle = pMineStat.iStyle;
                Status pTargetStat = (Data.pDstObject.GetComponent(typeof(Status)) as Status);
                pRPS.m_iTargetStyle = pTargetStat.iStyle;
            }

            // Only non-Oni bullets with a target are tracked, so SetBulletDamage can never attach
            // damage to Oni bullets or untargeted shots.
            if (Data.pDstObject != null)
            {
                BulletList.Add(pRoot.gameObject);
            }
        }

        return pRoot;
    }

    void LateUpdate()
    {
        for (int i = 0; i < FPointList.Count; i++)
        {
            // A false return from Update means the number is finished. Stepping i back after
            // removal avoids skipping the next one.
            if (FPointList[i].Update() == false)
            {
                FPointList.RemoveAt(i);
                i--;
                continue;
            }
        }
    }

    void OnGUI()
    {
        Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);
        GUI.enabled = true;
        GUI.depth = 12;
        GUI.color = Color.white;

        // Numbers draw only on Repaint, under the centre-anchored scale. The scale is reset before
        // the NPC and user GUI calls, so those draw unscaled.
        if (Event.current.type == EventType.Repaint)
        {
            GUI.skin = pFontSkin;
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            for (int i = 0; i < FPointList.Count; ++i)
                FPointList[i].Draw();

            Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);
            NpcContainer.OnOwnGUI();
            UserContainer.OnOwnGUI();
        }

        GUI.enabled = true;
        GUI.color = Color.white;
    }
}
