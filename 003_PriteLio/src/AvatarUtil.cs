/*
 * Static helpers shared by avatar, item and preview code: eight-way direction lookups, distance
 * sorting of objects that carry a Status component, and recursive hierarchy walks. They also map
 * item and icon table rows to icon names, textures and tooltip strings, queue bullets, and pick
 * and play NPC voice clips. Icon lookups run in two steps: GetEquipIconElement resolves an item to
 * an IconElement, and GetIconName, GetIconTexture or PreLoadIcon turn that element into an asset
 * path. Camera previews are drawn by DrawCamera, or by DrawCameraHQ, which renders into a
 * caller-owned RenderTexture. DrawCameraHQ falls back to DrawCamera whenever supersampling is off
 * or has failed.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class AvatarUtil
{
    /// <summary>
    /// Values 0 to 8 are the indexes used by g_DirToVertical and g_DirToHorizontal and the numbers
    /// stored in g_KeyToDirNum, with NONE as the centre cell.
    /// </summary>
    public enum DirNum
    {
        NONE,
        UP,
        LEFTUP,
        LEFT,
        LEFTDOWN,
        DOWN,
        RIGHTDOWN,
        RIGHT,
        RIGHTUP
    };

	// 프리뷰(UIRendererManager)를 몇 배 해상도로 렌더한 뒤 축소 출력할지.
	// 게임 화면은 정확히 그리기 때문에 캐릭터 외곽선이 계단/흐릿하게 보였음 —
	// 슈퍼샘플링으로 상점 프리뷰 모델을 선명하게 만든다. <=1이면 꺼짐(기본 렌더).
	public static float HQPreviewScale = 2f;

	/// <summary>
	/// Latched to true when a RenderTexture cannot be created or a supersampled render throws, so
	/// later frames go straight to DrawCamera; only SetHQPreviewScale clears it.
	/// </summary>
	private static bool hqPreviewFailed;

	/// <summary>
	/// Indexed as [y + 1, x + 1] with x and y each in -1..1, so the middle cell (0, 0) gives 0
	/// (NONE).
	/// </summary>
	static int[,] g_KeyToDirNum = new int[ , ]{
		{6,5,4},
		{7,0,3},
		{8,1,2}
		};

	/// <summary>
	/// Per-direction vertical component, indexed by the DirNum value; GetDirToVector negates it
	/// into the z axis.
	/// </summary>
	static float[] g_DirToVertical = new float[]{
	 0f,
	-1f,
	-1f,
	 0f,
	 1f,
	 1f,
	 1f,
	 0f,
	-1f
	};

	/// <summary>
	/// Per-direction horizontal component, indexed by the DirNum value; GetDirToVector negates it
	/// into the x axis.
	/// </summary>
	static float[] g_DirToHorizontal = new float[]{
	 0f,
	 0f,
	 1f,
	 1f,
	 1f,
	 0f,
	-1f,
	-1f,
	-1f
	};

	/// <summary>
	/// Any input is clamped to -1..1 before the lookup, so (5, -7) is treated as (1, -1) and reads
	/// row 0, column 2, giving 4. The centre (0, 0) gives 0.
	/// </summary>
	public static int GetDirNum(int x, int y)
	{
		int iX = Mathf.Max( -1, Mathf.Min( 1, x ) );
		int iY = Mathf.Max( -1, Mathf.Min( 1, y ) );
		iX += 1;
		iY += 1;
		return g_KeyToDirNum[ iY, iX ];
	}

	/// <summary>
	/// iDir must be 0..8. For example, GetDirNum(1, 0) gives 3, and 3 maps here to (-1, 0, 0);
	/// GetDirNum(0, 1) gives 1, which maps to (0, 0, 1).
	/// </summary>
	public static Vector3 GetDirToVector( int iDir )
	{
		return new Vector3( -g_DirToHorizontal[ iDir ], 0, -g_DirToVertical[ iDir ] );
	}

  /// <summary>
  /// Orders Transforms by the fDistance of their Status component in ascending order. Every element
  /// must be a Transform carrying a Status, or the cast or the field read throws.
  /// </summary>
  class DistanceCompare : IComparer
  {
    public int Compare( object x, object y )
    {
      Transform t0 = (Transform)x;
      Transform t1 = (Transform)y;

      Status s0 = t0.GetComponent( typeof( Status ) ) as Status;
      Status s1 = t1.GetComponent( typeof( Status ) ) as Status;

      return s0.fDistance.CompareTo( s1.fDistance );
    }
  }

  static DistanceCompare mycompare = new DistanceCompare();

  public static void SortAvatar(ArrayList sort)
  {
    // ArrayList.Sort with this comparer sorts the whole list in place, nearest first.
    sort.Sort(mycompare);
  }

		/// <summary>
		/// Exchange sort of only the first max entries, ascending by fDistance. Whenever a nearer
		/// entry is swapped into slot i, iStatus is updated so later comparisons in the inner loop
		/// use the new occupant.
		/// </summary>
		public static void SortAvatar(Transform []sort, int max)
		{
			for (int i=0; i<max-1; i++)
			{
				Status iStatus = sort[i].GetComponent (typeof(Status)) as Status;
				for (int j=i+1; j<max; j++)
				{
					Status jStatus = sort[j].GetComponent (typeof(Status)) as Status;
					if (iStatus.fDistance > jStatus.fDistance)
					{
						Transform temp = sort[i];
						sort[i] = sort[j];
						sort[j] = temp;
						iStatus = jStatus;
					}
				}
			}
		}

  /// <summary>
  /// Depth-first walk that sets the layer on the root and on every descendant.
  /// </summary>
  public static void SetChildLayer(Transform tr, int layer)
  {
    tr.gameObject.layer = layer;

    for (int i=0; i<tr.GetChildCount(); ++i)
    {
      SetChildLayer(tr.GetChild(i), layer);
    }
  }

  /// <summary>
  /// Same recursive walk as SetChildLayer, but it assigns the tag to the root and to every
  /// descendant.
  /// </summary>
  public static void SetChildTag(Transform tr, string tag)
  {
    tr.gameObject.tag = tag;

    for (int i = 0; i < tr.GetChildCount(); ++i)
    {
        SetChildTag(tr.GetChild(i), tag);
    }
  }

  /// <summary>
  /// Builds an icon asset name from a type prefix and the icon number formatted with at least two
  /// digits: 7 becomes "07" and 123 stays "123". A null element or an unlisted type logs a message
  /// and returns an empty string.
  /// </summary>
  public static string GetIconName(IconElement pIconTable)
  {
    if (pIconTable == null)
    {
      Debug.Log("GetIconTexture IconElement Null");
      return "";
    }

    string name = "";
    int num = pIconTable.m_iIconNumber;

    switch (pIconTable.m_iIconType)
    {
      //weapon
      case 0:
        name = "wpnicon_" + num.ToString("00");
        break;

      //nano
      case 1:
        name = "nanoicon_" + num.ToString("00");
        break;

      //skill
      case 2:
        name = "skillicon_" + num.ToString("00");
        break;

      //cosin
      case 3:
        name = "cosicon_" + num.ToString("00");
        break;

      //npc
      case 4:
        name = "npcicon_" + num.ToString("00");
        break;

      //nanoready
      case 5:
        name = "nanoready_" + num.ToString("00");
        break;

      //quest item
      case 6:
        name = "questitemicon_" + num.ToString("00");
        break;

      //general item
      case 7:
        name = "generalitemicon_" + num.ToString("00");
        break;

      //mob
      case 8:
        name = "mobicon_" + num.ToString("00");
        break;

      //fusion
      case 9:
        name = "fusionicon_" + num.ToString("00");
        break;

      //hnpc
      case 10:
        name = "hnpcicon_" + num.ToString("00");
        break;

      //transport
      case 11:
        name = "transport_" + num.ToString("00");
        break;
      case 12:
        name = "vehicle_" + num.ToString("00");
        break;

      default:
        Debug.Log("icon name not " + pIconTable.m_iIconType.ToString());
        return "";
    }

    return name;
  }

    /// <summary>
    /// A positive iconType overrides only the name prefix. The folder and loader are still chosen
    /// from the element's own m_iIconType in the second switch. A null element or an unrecognized
    /// type returns null.
    /// </summary>
    public static Texture2D GetIconTexture(IconElement pIconTable, int iconType = 0)
    {
        if (pIconTable == null)
        {
            Debug.Log("GetIconTexture IconElement Null");
            return null;
        }

        string name = "";
        int num = pIconTable.m_iIconNumber;

        switch (iconType > 0 ? iconType : pIconTable.m_iIconType)
        {
            //weapon
            case 0:
                name = "wpnicon_" + num.ToString("00");
                break;

            //nano
            case 1:
                name = "nanoicon_" + num.ToString("00");
                break;

            //skill
            case 2:
                name = "skillicon_" + num.ToString("00");
                break;

            //cosin
            case 3:
                name = "cosicon_" + num.ToString("00");
                break;

            //npc
            case 4:
                name = "npcicon_" + num.ToString("00");
                break;

            //nanoready
            case 5:
                name = "nanoready_" + num.ToString("00");
                break;

            //quest item
            case 6:
                name = "questitemicon_" + num.ToString("00");
                break;

            //general item
            case 7:
                name = "generalitemicon_" + num.ToString("00");
                break;

            //mob
            case 8:
                name = "mobicon_" + num.ToString("00");
                break;

            //fusion
            case 9:
                name = "fusionicon_" + num.ToString("00");
                break;

            //hnpc
            case 10:
                name = "hnpcicon_" + num.ToString("00");
                break;

            //transport
            case 11:
                name = "transport_" + num.ToString("00");
                break;

            //vehicle
            case 12:
                name = "vehicle_" + num.ToString("00");
                break;

            default:
                Logger.Log("icon name not " + pIconTable.m_iIconType.ToString());
                return null;
        }

        // Types 1 and 5 load from their own NanoIcons subfolders through AssetLoader.LoadCustom.
        // Every other type goes through Cached.AssetLoadHandler with a loader type of 0 or 1.
        switch (pIconTable.m_iIconType)
        {
            case 1:     // NANOICON
                return (AssetLoader.LoadCustom("FFRGui/NanoIcons/Normal/" + name + ".png", typeof(Texture2D), true, true) as Texture2D);
            case 5:     // NANOREADYICON
                return (AssetLoader.LoadCustom("FFRGui/NanoIcons/Locked/" + name + ".png", typeof(Texture2D), true, true) as Texture2D);
            default:
                // Loader type is 0 only for non-custom icons numbered below 3000. For example,
                // number 150 with m_pIsCustom 0 gives 0, while number 3001, or any custom icon,
                // gives 1.
                int type = (pIconTable.m_pIsCustom == 0 && num < 3000) ? 0 : 1;
                string path = string.Format("{0}{1}{2}", "Icons/", name, ".png");
                return Cached.AssetLoadHandler.LoadTexture2D(path, type);
		}
	}

    /// <summary>
    /// Uses the same prefix mapping as GetIconName but always queues the asset under "Icons/",
    /// including nano types that GetIconTexture loads from other folders.
    /// </summary>
    public static void PreLoadIcon(IconElement pIconTable)
    {
        int num = pIconTable.m_iIconNumber;
        string name = "";

        switch (pIconTable.m_iIconType)
        {
            //weapon
            case 0:
                name = "wpnicon_" + num.ToString("00");
                break;

            //nano
            case 1:
                name = "nanoicon_" + num.ToString("00");
                break;

            //skill
            case 2:
                name = "skillicon_" + num.ToString("00");
                break;

            //cosin
            case 3:
                name = "cosicon_" + num.ToString("00");
                break;

            //npc
            case 4:
                name = "npcicon_" + num.ToString("00");
                break;

            //nanoready
            case 5:
                name = "nanoready_" + num.ToString("00");
                break;

            //quest item
            case 6:
                name = "questitemicon_" + num.ToString("00");
                break;

            //general item
            case 7:
                name = "generalitemicon_" + num.ToString("00");
                break;

            //mob
            case 8:
                name = "mobicon_" + num.ToString("00");
                break;

            //fusion
            case 9:
                name = "fusionicon_" + num.ToString("00");
                break;

            //hnpc
            case 10:
                name = "hnpcicon_" + num.ToString("00");
                break;

            //transport
            case 11:
                name = "transport_" + num.ToString("00");
                break;
			case 12:
				name = "vehicle_"+num.ToString("00");
				break;
		}

		string path = "Icons/" + name + ".png";
		AssetLoader.RequestPreload(path, typeof(Texture));
	}

	/// <summary>
	/// Picks a source table, query index and icon number for the item type, then reads the
	/// IconElement from that table in a single final lookup. Types not matched by any branch are
	/// read from the general item table.
	/// </summary>
	public static IconElement GetEquipIconElement( int iItemType, int iID, int iOpt = 0 )
	{
		int iTypeNumber;
		int iQuery;
		int iIconNum;

		if( iItemType <= 6 || iItemType == 10 )
		{
			int iParts = 0;
			switch( iItemType )
			{
				case 0:	iParts = 25;	break;//cWeaponsTable
				case 1:	iParts = 23;	break;//cBackpackTable
				case 2:	iParts = 22;	break;//cBodyTable
				case 3:	iParts = 24;	break;//cEngineTable
				case 4:	iParts = 20;	break;//cLegsTable
				case 5:	iParts = 19;	break;//cHeadsTable
				case 6:	iParts = 17;	break;//cArmsTable
				case 10:iParts = 26;	break;//cAccessoryTable
			}
			
			// The upper 16 bits of iOpt hold a second item id. For example, iOpt 0x00050003 gives
			// uponid 5. When combining is on, that id replaces iID for the icon lookup.
			int uponid = ( iOpt>>16 )&0xffff;

			if( localized.combine == eCombine.eCombine_on )
			{
				if ( uponid > 0 )
					iID = uponid;
			}

			ItemElement ie = ( ItemElement )TableContainer.GetTableData( iParts, 0, iID );
			iTypeNumber = iParts;
			iQuery = 2;
			iIconNum = ie.m_iIcon;
		}
		else if( iItemType == 19 )	//nano
		{
			NanoElement ie = ( NanoElement )TableContainer.GetTableData( 9, 0, iID );
			iTypeNumber = 9;
			iQuery = 3;
			iIconNum = ie.m_iIcon1;
		}
		else if( iItemType == 8 )	//quest
		{
			// Quest items read their row but always return null without reaching the icon lookup.
			QuestItemElement ie = ( QuestItemElement )TableContainer.GetTableData( 29, 0, iID );
			iIconNum = ie.m_iIcon;
			return null;
		}
		else if( iItemType == 9 )	//chest
		{
			ChestItemElement ie = ( ChestItemElement )TableContainer.GetTableData( 28, 0, iID );
			iTypeNumber = 28;
			iQuery = 2;
			iIconNum = ie.m_iIcon;
		}
		else if( iItemType == 24 )	//fusion
		{
			NanoElement ie = ( NanoElement )TableContainer.GetTableData( 9, 0, iID );
			iTypeNumber = 9;
			iQuery = 6;
			iIconNum = ie.m_iIcon1;
		}
		else if( iItemType == 30 )	//hnpc
		{
			NpcTableElement ie = (NpcTableElement)TableContainer.GetTableData(10, 0, iID);
			iTypeNumber = 10; 
			iQuery = 3; 
			iIconNum = ie.m_iIcon1;
		}
		else if (iItemType == 27)
		{
			SkillElement ie = (SkillElement)TableContainer.GetTableData(12, 0, iID);
			iTypeNumber = 12;
			iQuery = 2;
			iIconNum = ie.m_iIcon;
	   }
		else if (iItemType == 138)
		{
            SkillBuffElement ie = (SkillBuffElement)TableContainer.GetTableData(12, 1, iID);
            iTypeNumber = 12;
            iQuery = 2;
            iIconNum = ie.m_iBuffIcon;
		}
		else
		{
			GeneralItemElement ie = ( GeneralItemElement )TableContainer.GetTableData( 27, 0, iID );
			iTypeNumber = 27;
			iQuery = 2;
			iIconNum = ie.m_iIcon;
		}
		return TableContainer.GetTableData( iTypeNumber, iQuery, iIconNum ) as IconElement;
	}

	/// <summary>
	/// Only type 10 is remapped, to slot 8. Every other type is used as its own slot number.
	/// </summary>
	public static int GetItemTypeToSlotNumber(int iItemType)
	{
		if (iItemType == 10)
			return 8;

		return iItemType;
	}

	/// <summary>
	/// Queues a bullet aimed at a Transform, without a damage number. Bullet type 0 is dropped. The
	/// source and target style come from their Status components when present; otherwise they are
	/// left at the BulletGenData defaults.
	/// </summary>
	public static void MakeBullet(Transform pSrc, Transform pTarget, int iBulletType, int priority)
	{
		if (pSrc == null || pTarget == null)
			return;
		if (iBulletType == 0) return;
		BulletGenData bullet = new BulletGenData();
		bullet.iBulletType = iBulletType;
		bullet.pSrcObject = pSrc;
		bullet.pDstObject = pTarget;
		bullet.m_bDamageNumber = false;
		bullet.m_iPriority = priority;
		if (pSrc)
		{
			Status src_status = pSrc.GetComponent(typeof(Status)) as Status;
			if (src_status)
				bullet.m_iSrcStyle = src_status.iStyle;
		}
		if (pTarget)
		{
			Status target_status = pTarget.GetComponent(typeof(Status)) as Status;
			if (target_status)
				bullet.m_iTargetStyle = target_status.iStyle;
		}
		BulletContainer.Add(bullet);
	}

	/// <summary>
	/// Position-targeted variant: no damage number, no style copy, and no check on bullet type 0.
	/// </summary>
	public static void MakeBullet(Transform pSrc, Vector3 kTarget, int iBulletType, int priority)
	{
		if (pSrc == null)
			return;

		BulletGenData bullet = new BulletGenData();
		bullet.iBulletType = iBulletType;
		bullet.pSrcObject = pSrc;
		bullet.kTargetPos = kTarget;
		bullet.m_bDamageNumber = false;
		bullet.m_iPriority = priority;
		BulletContainer.Add(bullet);
	}

	/// <summary>
	/// Same as the position variant above, plus a damage type.
	/// </summary>
	public static void MakeBullet(Transform pSrc, Vector3 kTarget, int iBulletType, int iDamageType, int priority)
	{
		if (pSrc == null)
			return;

		BulletGenData bullet = new BulletGenData();
		bullet.iBulletType = iBulletType;
		bullet.pSrcObject = pSrc;
		bullet.kTargetPos = kTarget;
		bullet.m_bDamageNumber = false;
		bullet.m_iPriority = priority;
		bullet.m_iDamageType = iDamageType;
		BulletContainer.Add(bullet);
	}

	/// <summary>
	/// The only overload that sets m_bDamageNumber, carrying both damage type and value. It neither
	/// skips type 0 nor copies styles.
	/// </summary>
	public static void MakeBullet(Transform pSrc, Transform pTarget, int iBulletType, int iDamageType, int iDamageValue, int priority)
	{
		if (pSrc == null|| pTarget == null)
			return;

			BulletGenData bullet = new BulletGenData();
			bullet.iBulletType = iBulletType;
			bullet.pSrcObject = pSrc;
			bullet.pDstObject = pTarget;
			bullet.m_bDamageNumber = true;
			bullet.m_iDamageType = iDamageType;
			bullet.m_iDamageValue = iDamageValue;
			bullet.m_iPriority = priority;
			BulletContainer.Add(bullet);
	}

	/// <summary>
	/// Depth-first, pre-order search with an exact, case-sensitive name match. The root itself is
	/// tested first, and the first match found is returned.
	/// </summary>
	public static Transform FindObjectByName(Transform pRoot, string name)
	{
		if (pRoot == null)
		{
			Logger.LogWarning("FindObjectByName pRoot == null " + name);
			return null;
		}
		
		if (pRoot.name == name)
			return pRoot;

		for (int i = 0; i < pRoot.childCount; ++i)
		{
			Transform pRet = FindObjectByName(pRoot.GetChild(i), name);
			if (pRet != null)
				return pRet;
		}
		
		return null;
	}

	/// <summary>
	/// Appends every node whose name starts with prefix, ignoring case, in pre-order. It does not
	/// clear result, so repeated calls accumulate. An empty prefix matches every node.
	/// </summary>
	public static void CollectObjectsByNamePrefix(Transform pRoot, string prefix, List<Transform> result)
	{
		if (pRoot == null)
		{
			return;
		}

		if (pRoot.name.ToLower().StartsWith(prefix.ToLower()))
		{
			result.Add(pRoot);
		}

		for (int i = 0; i < pRoot.childCount; ++i)
		{
			CollectObjectsByNamePrefix(pRoot.GetChild(i), prefix, result);
		}
	}

	/// <summary>
	/// npcName is either a plain clip base or "x|greetings|farewells|base". With the piped form,
	/// clip counts come from the fields, and the clip is an .ogg under the FFRSound^Npc^ path
	/// instead of a .wav under VO/. Names of one character or less, and disabled voice volume, play
	/// nothing.
	/// </summary>
	public static void CallVoicePlay( Transform tr, string npcName, eVoice type)
	{
		if (!cnOption.soundOption.bVOVolume)
			return;

		if (npcName.Length <= 1)
			return;

		bool bNMB = false;
		string str2;
		
		string [] breaklist = npcName.Split(new char[]{'|'});
		int greetingCount = 0, farewellCount = 0;

		// Random.Range with ints excludes its upper bound, so storing value + 1 makes the field an
		// inclusive count. For example, "x|2|3|npc_a" picks greeting 01 or 02 and farewell 01 to
		// 03.
		if (breaklist.Length > 2)
		{
			int value = 0;
			if (int.TryParse(breaklist[1], out value))
				greetingCount = value+1;

			value = 0;
			if (int.TryParse(breaklist[2], out value))
				farewellCount = value+1;

			bNMB = true;
		}

		// The last piped field is the clip base name; with no pipes this is the whole string.
		npcName = breaklist[breaklist.Length-1];
		
		string[] split = npcName.Split('_');
		string fileSplit = npcName;
		
		// With three or more underscore parts only the first two are kept, so "npc_a_b" gives
		// "npc_a" for the shared quest and comm clips.
		if (split.Length >= 3)
		{
			fileSplit = split[0] + "_" + split[1];
		}

		switch (type)
		{
			case eVoice.Tutorial:
				str2 = npcName + "_tut";
				break;
			case eVoice.NpcClick:
				// Without a piped count the upper bound is 3, so greeting 01 or 02 is chosen.
				str2 = npcName + "_greeting0" + Random.Range(1, greetingCount>0?greetingCount:3).ToString();
				break;
			case eVoice.NpcClick1:
				str2 = fileSplit + "_qgreeting";
				break;
			case eVoice.CloseNpcUI:
				str2 = (bNMB?npcName:fileSplit) + "_farewell0" + Random.Range(1, farewellCount>0?farewellCount:4).ToString();
				break;
			case eVoice.QuestAcce:
				str2 = fileSplit + "_goodluck0" + Random.Range(1, 4).ToString();
				break;
			case eVoice.QuestEnd:
				str2 = fileSplit + "_nicejob0" + Random.Range(1, 4).ToString();
				break;
			case eVoice.NanoComMessage:
				// Comm messages play immediately through SoundUtil.Playsound with the bare clip
				// name, skipping the path and positional playback below.
				str2 = fileSplit + "_CommOut0" + Random.Range(1, 4).ToString();
                SoundUtil.Playsound(str2);
				return;
			case eVoice.QuestStartEscort:
				str2 = npcName + "_laugh0" + Random.Range(1, 4).ToString();
				break;
			case eVoice.WarpOK:
				str2 = npcName + "_clickwarp0" + Random.Range(1, 4).ToString();
				break;
			case eVoice.MoveOK:
				str2 = npcName + "_clickmove0" + Random.Range(1, 4).ToString();
				break;
			case eVoice.RaceStart:
				str2 = npcName + "_clickstart0" + Random.Range(1, 4).ToString();
				break;
			case eVoice.RaceEnd:
				str2 = npcName + "_racefinished0" + Random.Range(1, 4).ToString();
				break;
			default:
				return;
		}
		
		string path = "VO/" +str2+ ".wav";

		if (bNMB)
		{
			path = "FFRSound^Npc^" +str2+ ".ogg";
		}

		// Prefers the NPC's own NpcMoveController coroutine. Without one, the clip plays at the
		// Transform's position, and with no Transform it plays at the main camera.
		if (tr)
		{
			NpcMoveController pMove = tr.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if (pMove)
			{
				pMove.StartCoroutine(pMove.PlayVO(path));
			}else{
				SoundUtil.PlaySoundAtPoint(path, tr.position, "VoiceSound", false, cnOption.soundOption.GetVOVolume());
			}
		}else{
			SoundUtil.PlaySoundAtPoint(path, Camera.main.transform.position, "VoiceSound", false, cnOption.soundOption.GetVOVolume());
		}
	}

	/// <summary>
	/// Replaces one placeholder per string, always the earliest remaining %d or %s. For example,
	/// "Lv %d %s" with {"5", "Bob"} first becomes "Lv 5 %s", then "Lv 5 Bob". Once no placeholder
	/// is left (d == s == -1), extra strings change nothing.
	/// </summary>
	public static string PrintF(string outstr, string[] strlist)
	{
		if (strlist != null)
		{
			foreach (string str in strlist)
			{
				int d = outstr.IndexOf("%d");
				int s = outstr.IndexOf("%s");

				if (d > s)
				{
					if (s >= 0)
					{
						string left = outstr.Substring(0, s);
						string ending = outstr.Substring(s+2, outstr.Length-(s+2));
						outstr = left + str + ending;
					}else if (d >= 0)
					{
						string left = outstr.Substring(0, d);
						string ending = outstr.Substring(d+2, outstr.Length-(d+2));
						outstr = left + str + ending;
					}
				}
				else if(s > d)
				{
					if (d >= 0)
					{
						string left = outstr.Substring(0, d);
						string ending = outstr.Substring(d+2, outstr.Length-(d+2));
						outstr = left + str + ending;
					}
					else if (s >= 0)
					{
						string left = outstr.Substring(0, s);
						string ending = outstr.Substring(s + 2, outstr.Length - (s + 2));
						outstr = left + str + ending;
					}
				}
			}
		}

		return outstr;
	}

	//10->AccessoryTable 행성도 입니다
	public static int ItemTypeToTableType(int itemType)
	{
		// Same part-table mapping used by GetEquipIconElement and GetItemString, plus 7 to 27. Any
		// other type returns -1.
		switch(itemType)
		{
		case 0:
			return 25;
		case 1:
			return 23;
		case 2:
			return 22;
		case 3:
			return 24;
		case 4:
			return 20;
		case 5:
			return 19;
		case 6:
			return 17;
		case 7:
			return 27;
		case 10:
			return 26;
		}
		return -1;
	}

	//가방, 창고tool tip용
	public static string[] GetItemString(int iItemType, int iID, int iOpt)
	{		
		// Twenty slots are allocated, but at most eight are filled; the rest stay null. If the
		// name row is missing, the whole array is returned empty of values.
		string[] strArray = new string[20];
		// Types from 7 upward, except 10, are read from the general item table here; type 10 goes
		// on to the equipment switch.
		if (iItemType >=7 && iItemType != 10)
		{
			// The table script is fetched by sending an event with the table number and reading
			// the reply from slot 0 of the event.
			CnEvent cnEvent = new CnEvent(1, 0);
			CnEvent.SendEvent(cnEvent,27);//general item
			GeneralItemTableScript tableScript = (GeneralItemTableScript)cnEvent[0];
		
			GeneralItemElement pItem = (GeneralItemElement)tableScript.GetAt(0, iID);
			StringTableElement ste = (StringTableElement)tableScript.GetAt(1, pItem.m_iItemName);
			strArray[0] = ste.m_strName;
			strArray[1] = ste.m_strComment + ste.m_strComment1 + ste.m_strComment2;			
			strArray[2] = string.Format("cost {0} ", pItem.m_iItemPrice );
			return strArray;
		}
			
		int iParts = 0;
		switch( iItemType )
		{
		case 0:	iParts = 25;	break;//cWeaponsTable
		case 1:	iParts = 23;	break;//cBackpackTable
		case 2:	iParts = 22;	break;//cBodyTable
		case 3:	iParts = 24;	break;//cEngineTable
		case 4:	iParts = 20;	break;//cLegsTable
		case 5:	iParts = 19;	break;//cHeadsTable
		case 6:	iParts = 17;	break;//cArmsTable
		case 10:iParts = 26;	break;//cAccessoryTable
		}
		
		CnEvent cn = new CnEvent(1, 0);
		CnEvent.SendEvent(cn, iParts );
		EquipmentItemTableScript ets = (EquipmentItemTableScript)cn[0];
		
		//정형
		int uponid = ( iOpt>>16 )&0xffff;

		// For a combined item, the name, description and a cost of 0 come from the upper item,
		// while the level and stat lines come from the base item iID.
		if( localized.combine == eCombine.eCombine_on && uponid >0)
		{
			ItemElement pUpEle = (ItemElement)ets.GetAt(0, uponid);
			ItemElement pDownEle = (ItemElement)ets.GetAt(0, iID);
			
			StringTableElement uppste = (StringTableElement)ets.GetAt(1, pUpEle.m_iItemName);
			if(uppste != null)
			{
				int j =0;
				strArray[j++] = uppste.m_strName;
				strArray[j++] = uppste.m_strComment + uppste.m_strComment1 + uppste.m_strComment2;
				strArray[j++] = string.Format("cost {0} ", 0 );
				strArray[j++] = string.Format("Minimum Level {0}", pDownEle.m_iMinReqLev);
				strArray[j++] = string.Format("UpPower {0}", pDownEle.m_iUp_power);
				strArray[j++] = string.Format("UpProtection {0}", pDownEle.m_iUp_protection);
				strArray[j++] = string.Format("UpDodge {0}", pDownEle.m_iUp_dodge);
				strArray[j++] = string.Format("UpAccuracy {0}", pDownEle.m_iUp_accuracy);
				return strArray;
			}			
			Logger.Log("null parts " + iParts + " iID " + iID);	
		}else{
			ItemElement pEle = (ItemElement)ets.GetAt(0, iID);
			StringTableElement ste = (StringTableElement)ets.GetAt(1, pEle.m_iItemName);
			if(ste != null)
			{
				int j =0;
				strArray[j++] = ste.m_strName;
				strArray[j++] = ste.m_strComment + ste.m_strComment1 + ste.m_strComment2;
				strArray[j++] = string.Format("cost {0} ", pEle.m_iItemPrice );
				strArray[j++] = string.Format("Minimum Level {0}", pEle.m_iMinReqLev);
				strArray[j++] = string.Format("UpPower {0}", pEle.m_iUp_power);
				strArray[j++] = string.Format("UpProtection {0}", pEle.m_iUp_protection);
				strArray[j++] = string.Format("UpDodge {0}", pEle.m_iUp_dodge);
				strArray[j++] = string.Format("UpAccuracy {0}", pEle.m_iUp_accuracy);
				return strArray;
			}
			Logger.Log("null parts " + iParts + " iID " + iID);
		}
		return strArray;	   
	}
	
	/// <summary>
	/// Renders only during the Repaint event, and only once the global UI scaler exists. Any
	/// exception is logged rather than rethrown, so a failed preview does not break the surrounding
	/// GUI pass.
	/// </summary>
	public static void DrawCamera(Rect position, Camera cam, GlobalUIScaler.GUIAnchor guiAnchor = GlobalUIScaler.GUIAnchor.Center)
	{
		if (cam == null)
			return;

		try
		{
			if (Event.current.type == EventType.Repaint)
			{
				if (Cached.GlobalUIScaler == null)
					return;

				// Unclip turns the GUI-local rect into screen space before it is converted for the
				// camera.
				Rect originPosition = GUIClip.Unclip(position);
				Rect rect;

				// At or below the reference resolution on either axis, the rect is flipped from
				// GUI coordinates (y down) to pixel coordinates (y up). For example, with a screen
				// height of 720 and a rect yMax of 500, the camera rect starts at y = 220. Larger
				// screens use the scaler's own mapping.
				if (Screen.width <= Cached.GlobalUIScaler.referenceWidth || Screen.height <= Cached.GlobalUIScaler.referenceHeight)
				{
					rect = new Rect(originPosition.xMin, Screen.height - originPosition.yMax, originPosition.width, originPosition.height);

					cam.pixelRect = rect;
					cam.Render();
				}
				else
				{
					rect = Cached.GlobalUIScaler.GetScaledRect(originPosition, guiAnchor);

					cam.pixelRect = rect;
					cam.Render();
				}
			}
		}
		catch (System.Exception e)
		{
			Logger.LogError("DrawCamera ERR: " + e);
		}
	}

	// 슈퍼샘플링 버전. 프리뷰 카메라를 HQPreviewScale 배 해상도 RenderTexture에
	// 투영 행렬을 그대로 둔 채(aspect/rect 조정) 그린 뒤 GPU 축소로 GUI에 출력한다.
	// → 게임 화면과 동일한 품질을 유지하면서 상점 프리뷰 외곽선이 계단/흐릿하게 보이는 문제 해소.
	// 어떤 단계든 실패하면 기존 DrawCamera로 폴백한다(렌더 실패가 UI를 깨뜨리지 않게).
	public static void DrawCameraHQ(Rect position, Camera cam, ref RenderTexture rt, GlobalUIScaler.GUIAnchor guiAnchor = GlobalUIScaler.GUIAnchor.Center)
	{
		// The caller owns rt and passes the same field every frame, so the texture is reused while
		// its size is unchanged. It is released on every fallback path through ReleaseRT.
		if (cam == null)
			return;

		// The 1.01 threshold keeps a scale of exactly 1, as set by SetHQPreviewScale, on the plain
		// path.
		if (HQPreviewScale <= 1.01f || hqPreviewFailed || !SystemInfo.supportsRenderTextures)
		{
			ReleaseRT(ref rt);
			DrawCamera(position, cam, guiAnchor);
			return;
		}

		try
		{
			if (Event.current.type != EventType.Repaint)
				return;

			if (Cached.GlobalUIScaler == null)
				return;

			Rect originPosition = GUIClip.Unclip(position);
			Rect rect;

			if (Screen.width <= Cached.GlobalUIScaler.referenceWidth || Screen.height <= Cached.GlobalUIScaler.referenceHeight)
			{
				rect = new Rect(originPosition.xMin, Screen.height - originPosition.yMax, originPosition.width, originPosition.height);
			}
			else
			{
				rect = Cached.GlobalUIScaler.GetScaledRect(originPosition, guiAnchor);
			}

			// Rects narrower or shorter than 4 pixels draw nothing at all, not even the fallback.
			if (rect.width < 4f || rect.height < 4f)
				return;

			// The scale is lowered so the larger side stays within 2048, but it never goes below
			// 1. For example, a 1200x800 rect at scale 2 would be 2400 wide, so the scale becomes
			// about 1.71 and the texture about 2048x1365.
			float scale = HQPreviewScale;
			float maxDim = Mathf.Max(rect.width, rect.height);
			if (maxDim * scale > 2048f)
				scale = Mathf.Max(1f, (2048f / maxDim));

			int w = Mathf.RoundToInt(rect.width * scale);
			int h = Mathf.RoundToInt(rect.height * scale);

			if (w < 8 || h < 8)
			{
				DrawCamera(position, cam, guiAnchor);
				return;
			}

			// A new texture is made only when none exists or the computed size changed. If
			// creation fails, the failure latch is set so later frames do not retry.
			if (rt == null || rt.width != w || rt.height != h)
			{
				ReleaseRT(ref rt);
				rt = new RenderTexture(w, h, 24);
				rt.filterMode = FilterMode.Bilinear;
				rt.wrapMode = TextureWrapMode.Clamp;
				rt.hideFlags = HideFlags.HideAndDontSave;
				rt.Create();

				if (!rt.IsCreated())
				{
					ReleaseRT(ref rt);
					hqPreviewFailed = true;
					DrawCamera(position, cam, guiAnchor);
					return;
				}
			}

			// Only the clear flags and background colour are saved and restored. The viewport rect
			// and target texture are left at full-rect and null afterwards.
			CameraClearFlags savedFlags = cam.clearFlags;
			Color savedColor = cam.backgroundColor;

			cam.clearFlags = CameraClearFlags.SolidColor;
			// Clearing to fully transparent black lets the GUI behind show through wherever the
			// model is not drawn.
			cam.backgroundColor = new Color(0f, 0f, 0f, 0f);
			cam.rect = new Rect(0f, 0f, 1f, 1f);
			// Setting the aspect from the on-screen rect keeps the projection proportions the same
			// as the plain path. ResetAspect afterwards returns the camera to automatic aspect.
			cam.aspect = rect.width / rect.height;
			cam.targetTexture = rt;
			cam.Render();
			cam.targetTexture = null;
			cam.ResetAspect();
			cam.clearFlags = savedFlags;
			cam.backgroundColor = savedColor;

			// Drawn at the GUI-space position, so the larger texture is scaled down with the
			// bilinear filtering set on rt.
			GUI.DrawTexture(position, rt);
		}
		catch (System.Exception e)
		{
			// Any exception latches the failure flag, detaches and frees the texture, and redraws
			// this frame through the plain path.
			hqPreviewFailed = true;

			if (cam != null) { cam.targetTexture = null; }

			ReleaseRT(ref rt);
			Logger.LogError("DrawCameraHQ ERR (falling back to plain preview): " + e);
			DrawCamera(position, cam, guiAnchor);
		}
	}

	/// <summary>
	/// Frees the GPU memory, destroys the texture object and clears the caller's reference. Errors
	/// from Release are swallowed so that Destroy and the null assignment still run.
	/// </summary>
	public static void ReleaseRT(ref RenderTexture rt)
	{
		if (rt == null)
			return;

		try { rt.Release(); } catch (System.Exception) { }
		Object.Destroy(rt);
		rt = null;
	}

	/// <summary>
	/// The scale is clamped to 1..4, and the failure latch is cleared so a new scale gets a fresh
	/// attempt. For example, 2 returns "GUI preview supersampling: 2.0x", and 0.5 or 1 returns
	/// "1.0x  (off)".
	/// </summary>
	public static string SetHQPreviewScale(float scale)
	{
		HQPreviewScale = Mathf.Clamp(scale, 1f, 4f);
		hqPreviewFailed = false;
		return "GUI preview supersampling: " + HQPreviewScale.ToString("0.0") + "x" + (HQPreviewScale <= 1.01f ? "  (off)" : "");
	}
}
