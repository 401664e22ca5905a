/*
 * Keeps the scene's NPCs keyed by server id in two Hashtables kept in step: member maps the id to
 * the spawned Transform, and memberInfo maps it to an NpcInfo holding that NPC's cached
 * components. Add builds each NPC from a prefab and the NPC tables and queues its controller on
 * LoadNpcList, and the LoadNpcModel coroutine then loads one model at a time, nearest to the
 * player first. ReceiveEvent routes a CnEvent through arrayCallFunc, which Awake fills, so Awake
 * must run before any event or static helper is used. The query methods scan members for live NPCs
 * near a point or inside a view, attack or skill cone, and write each candidate's distance into
 * its Status. LateUpdate ranks nearby, visible NPCs into crowd tiers every 0.15 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Helpers;

public partial class NpcContainer : MonoBehaviour
{
	/// <summary>
	/// Rank limits for LateUpdateInner, applied to the distance-sorted list of visible NPCs: ranks
	/// 0-5 get tier 0, 6-15 tier 1, 16-39 tier 2, and 40 or more tier 3.
	/// </summary>
	const int NPC_LOD_FULL = 6;
	const int NPC_LOD_LIGHT = 16;
	const int NPC_LOD_STATIC = 40;
	/// <summary>
	/// Time.time before which LateUpdateInner skips its pass; each pass pushes it 0.15 s ahead.
	/// </summary>
	float nextNpcLodTime;
	
	/// <summary>
	/// Components fetched once in AddInner, so the per-frame loops in GetConeList, DrawAll and
	/// LateUpdateInner need no GetComponent calls. Each field holds whatever GetComponent returned,
	/// so any of them may be null.
	/// </summary>
	public class NpcInfo
	{
		public Transform tr;
		public NpcMoveController mc;
		public Status status;
		public PrintName printName;

		public NpcInfo(Transform t, NpcMoveController m, Status s, PrintName p)
		{
			tr = t;
			mc = m;
			status = s;
			printName = p;
		}
	}

	/// <summary>
	/// Values are CnEvent.FuncNumber codes and index arrayCallFunc, counting from Delete = 0 in
	/// declaration order, so inserting or reordering members changes the numbers senders use. Max
	/// is only the array size and has no handler.
	/// </summary>
	public enum FuncType
	{
		Delete = 0,
		Add,
		Search,
		SearchTableID,
		GetNearList,
		GetNearMob,
		GetNearListAniType,
		GetConeList,
		GetSkillConeList,
		RemoveAll,
		SendToElement,
		SetShadow,
		MakeIconType,
		DelIconType,
		GetTransportWarpID,
		Max
	}
	/// <summary>
	/// Handlers read their arguments from the event's indexed slots and, for queries, write the
	/// result back into the same event.
	/// </summary>
	public delegate void ManagerFunc( CnEvent myEvent );


	/// <summary>
	/// Spawned by AddInner for NPCs whose table entry has m_iHNpc equal to 0; pHNpcPrefab is used
	/// for every other value.
	/// </summary>
	public Transform				pNpcPrefab;
	public Transform				pUnkownNpcPrefab;
	public Transform				pHNpcPrefab;
	/// <summary>
	/// Filled by LoadAssets. LoadNpcModel indexes TableElement by the NPC's m_iHNpcNum, so
	/// LoadAssets must have succeeded before any such NPC is dequeued.
	/// </summary>
	public HNpcTableScript			pHNpcTables;

	/// <summary>
	/// Only AddInner inserts, and Delete and RemoveAll remove, always from memberInfo at the same
	/// time, so the two tables hold the same ids.
	/// </summary>
	public Hashtable				member = new Hashtable();
	public Hashtable				memberInfo = new Hashtable(); // 핫패스용 컴포넌트 캐시
	ManagerFunc[]					arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
	/// <summary>
	/// NpcMoveControllers still waiting for their model. AddInner appends, LoadNpcModel removes one
	/// at a time, and RemoveAll clears. Delete leaves the entry in place, and a destroyed
	/// controller then compares equal to null, which the loader skips.
	/// </summary>
	public ArrayList				LoadNpcList = new ArrayList();

	/// <summary>
	/// Fetched from TableContainer as table 10 on the first AddInner call and reused after that.
	/// </summary>
	private NpcTableScript			npcscripts;

	public static bool				bLog = false;
	
	/// <summary>
	/// Set in Awake; every static helper below dereferences it.
	/// </summary>
	public static NpcContainer			ms_npcContainer;
	public static string				OwnName="NpcManager";
	public static Dictionary<int, int>	EffectOverride = new Dictionary<int, int>();

	/// <summary>
	/// When true, and always in the editor, AddInner appends " : " and the NPC id to the displayed
	/// name.
	/// </summary>
	public static bool					bViewMOBId = false;

	/// <summary>
	/// Layer mask for the occlusion raycasts in GetConeList, built in Awake.
	/// </summary>
	[HideInInspector]
	private int							hitMask;
	
	public static void AddNpc( sNPCAppearanceData Data)
	{
		ms_npcContainer.Add(Data);
	}
	
	public static Transform SearchNpc( int id)
	{
		return ms_npcContainer.Search(id);
	}
	
	/// <summary>
	/// The ContainsKey test repeats the one inside Delete, so unknown ids are ignored either way.
	/// </summary>
	public static void DeleteNpc( int id)
	{
		if( ms_npcContainer.member.ContainsKey(id))
		{
			ms_npcContainer.Delete(id);
		}
	}
	
	/// <summary>
	/// Only hands removal to the NPC's AppearEffect, if it has one; member and memberInfo are not
	/// changed here.
	/// </summary>
	public static void DelayDeleteNpc( int id)
	{
		ms_npcContainer.DelayDelete(id);
	}
	
	/// <summary>
	/// Returns the container's own Hashtable rather than a copy, so callers see later changes.
	/// Enumerating it while Add or Delete runs makes the Hashtable enumerator throw.
	/// </summary>
	public Hashtable GetMember()
	{
		return member;
	}
	
	/// <summary>
	/// Reads the JSON text asset, converts the array under "TableElement" into HNpcTableElement
	/// objects and replaces pHNpcTables.TableElement, creating the ScriptableObject first when none
	/// is assigned. A missing file or any exception is logged and the previous elements stay in
	/// place.
	/// </summary>
	public void LoadAssets()
	{
		try {
			var pHNpcJSONFile = AssetLoader.Load( CustomResourceHandler.GetResourcePath("FFRShared/all_hnpc.txt"), typeof(TextAsset), false, false, true ) as TextAsset;
			if (pHNpcJSONFile == null) {
				Logger.LogError("Failed to load all_hnpc.txt!");
				return;
			}

			var tableJsons = JsonMapper.ToObject(pHNpcJSONFile.text);
			var hnpclist = JsonMapper.ToObject<List<HNpcTableElement>>(tableJsons["TableElement"].ToJson());
			if(pHNpcTables == null) {
				pHNpcTables = ScriptableObject.CreateInstance("HNpcTableScript") as HNpcTableScript;
			}
			pHNpcTables.TableElement = hnpclist.ToArray();
			Logger.Log(string.Format("pHNpcs Loaded! ({0} entries)", pHNpcTables.TableElement.Length));
		} catch (System.Exception e) {
			Logger.LogError("PHNPC LOAD ERR: " + e);
		}
	}
	
	void Awake()
	{
		ms_npcContainer = this;
		// Bits 8, 9, 10 and 14 (256 + 512 + 1024 + 16384 = 18176) are set and then inverted, so
		// the raycasts hit every layer except those four.
		hitMask = (1<<8)|(1<<9)|(1<<10)|(1<<14);
		hitMask = ~hitMask;

		// Init private var.
		this.transform.name = OwnName;
		
		// One handler for each FuncType below Max. This runs in Awake so the table is full before
		// any ReceiveEvent call.
		arrayCallFunc[(int)FuncType.Delete] = ReceiveDelete;
		arrayCallFunc[(int)FuncType.Add] = ReceiveAdd;
		arrayCallFunc[(int)FuncType.Search] = ReceiveSearch;
		arrayCallFunc[(int)FuncType.SearchTableID] = ReceiveSearchTableID;
		arrayCallFunc[(int)FuncType.GetNearList] = ReceiveNearListAnyTeam;
		arrayCallFunc[(int)FuncType.GetNearMob] = ReceiveNearListMobTeam;
		arrayCallFunc[(int)FuncType.GetNearListAniType] = ReceiveNearListAnyTeamAnyType;
		arrayCallFunc[(int)FuncType.GetConeList] = ReceiveConeList;
		arrayCallFunc[(int)FuncType.GetSkillConeList] = ReceiveSkillConeList;
		arrayCallFunc[(int)FuncType.SendToElement] = SendToElement;
		arrayCallFunc[(int)FuncType.RemoveAll] = RemoveAll;
		arrayCallFunc[(int)FuncType.SetShadow] = SetShadow;
		arrayCallFunc[(int)FuncType.MakeIconType] = ReceiveMarkIconType;
		arrayCallFunc[(int)FuncType.DelIconType] = ReceiveDelIconType;
		arrayCallFunc[(int)FuncType.GetTransportWarpID] = ReceiveTransportWarpID;
	}

	// Use this for initialization
	void Start ()
	{
		// 로딩용 코루틴 돌리기
		StartCoroutine("LoadNpcModel");
	}

	/// <summary>
	/// Ignores the event's contents. It applies the current NPC-shadow graphics option to each
	/// member that has both a DamageMotion and a controller and whose NPC type is below 100.
	/// Components are looked up per member instead of read from memberInfo.
	/// </summary>
	public void SetShadow( CnEvent myEvent )
	{
		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var dMotion = tr.GetComponent(typeof(DamageMotion)) as DamageMotion;
			var mc = tr.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if( dMotion != null && mc != null && mc.pTable.m_iNpcType < 100)
			{
				dMotion.VisibleShadow((cnOption.graphicOption.GetNpcShadows()));
			}
		}
	}

	/// <summary>
	/// No bounds check: a FuncNumber outside 0 to Max-1 throws an index error, and an unassigned
	/// slot throws a null reference.
	/// </summary>
	public void ReceiveEvent( CnEvent myEvent )
	{
		arrayCallFunc[myEvent.FuncNumber](myEvent);
	}

	/// <summary>
	/// Every value in ValueList is read as an NPC id; Delete ignores unknown ids.
	/// </summary>
	public void ReceiveDelete( CnEvent myEvent )
	{
		foreach( int key in myEvent.ValueList )
		{
			Delete( key );
		}
	}

	public void ReceiveAdd( CnEvent myEvent )
	{
		var data = (sNPCAppearanceData)myEvent[0];
		Add( data );
	}

	/// <summary>
	/// Replaces the id in slot 0 with the matching Transform, or with null when the id is unknown.
	/// </summary>
	public void ReceiveSearch( CnEvent myEvent )
	{
		int id = (int)myEvent[0];
		myEvent[0] = Search( id );
	}

	/// <summary>
	/// Arguments are read before Clear so the event can take the results: slot 0 holds the centre
	/// and slot 1 the radius, and matching Transforms are then appended to ValueList.
	/// </summary>
	public void ReceiveNearListAnyTeam( CnEvent myEvent )
	{
		var kVec = (Vector3)myEvent[0];
		var fNear = (float)myEvent[1];
		 myEvent.Clear();
		GetNearListAnyTeam(ref myEvent.ValueList, kVec, fNear);
	}

	public void ReceiveNearListMobTeam( CnEvent myEvent )
	{
		var kVec = (Vector3)myEvent[0];
		var fNear = (float)myEvent[1];
		 myEvent.Clear();
		GetNearListMobTeam(ref myEvent.ValueList, kVec, fNear);
	}

	public void ReceiveNearListAnyTeamAnyType( CnEvent myEvent )
	{
		var kVec = (Vector3)myEvent[0];
		var fNear = (float)myEvent[1];
		 myEvent.Clear();
		GetNearListAnyTeamAnyType(ref myEvent.ValueList, kVec, fNear);
	}

	/// <summary>
	/// The caller supplies the two result lists in slots 0 and 1, which are filled in place, and
	/// the viewer Transform in slot 2.
	/// </summary>
	void ReceiveConeList( CnEvent myEvent )
	{
		var n1 = (ArrayList)myEvent[0];
		var n2 = (ArrayList)myEvent[1];
		var target = (Transform)myEvent[2];
		GetConeList(ref n1, ref n2, target);
	}

	/// <summary>
	/// Slots hold the result list, the half-angle in degrees, the distance in client units and the
	/// caster Transform.
	/// </summary>
	void ReceiveSkillConeList( CnEvent myEvent )
	{
		var arNear = (ArrayList)myEvent[0];
		var angle = (float)myEvent[1];
		var distance = (float)myEvent[2];
		var target = (Transform)myEvent[3];
		GetSkillConeList(ref arNear, angle, distance, target);
	}

	void ReceiveSearchTableID( CnEvent myEvent )
	{
		int iTableID = (int)myEvent[0];
		myEvent[0] = SearchTableID(iTableID);
	}
	
	/// <summary>
	/// Linear scan returning the first member whose Status.iTableID matches, or null. Hashtable
	/// order is unspecified, so when several NPCs share a table id, which one comes back is
	/// arbitrary.
	/// </summary>
	public Transform SearchTableID( int iTableID )
	{
		foreach( DictionaryEntry iter in member )
		{
			var tr = (Transform)iter.Value;
			var state = tr.GetComponent(typeof(Status)) as	Status;
			if( state == null )
				continue;
			if( state.iTableID == iTableID )
			{
				return tr;
			}
		}
		
		return null;
	}

	// The warp location the transport NPC in argument 0 stands at (the transportation table's location whose NPC is
	// its table number), 0 when it stands at none.
	void ReceiveTransportWarpID( CnEvent myEvent )
	{
		var tr = (Transform)myEvent[0];
		var state = tr.GetComponent(typeof(Status)) as Status;
		var table = (TransportationTableScript)TableContainer.GetTable((int)TableContainer.TableObject.TransportationTable);
		myEvent[0] = 0;
		foreach( TransportLocationElement location in table.m_pTransportationWarpLocation )
		{
			// The loop does not stop at a match, so if several locations name the same NPC, the
			// last one in table order wins.
			if( location.m_iNPCID == state.iTableID )
				myEvent[0] = location.m_iLocationID;
		}
	}

	/// <summary>
	/// Creates a game icon from the table's m_iEffect on every member whose NPC type equals slot 0.
	/// </summary>
	void ReceiveMarkIconType( CnEvent myEvent )
	{
		var iType = (int)myEvent[0];
		foreach( DictionaryEntry iter in member )
		{
			var tr = (Transform)iter.Value;
			var mc = tr.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if( mc.pTable.m_iNpcType == iType )
			{
				mc.MakeGameIcon((int)mc.pTable.m_iEffect);
			}
		}
	}

	/// <summary>
	/// Destroys the game icon of every member whose NPC type equals slot 0.
	/// </summary>
	void ReceiveDelIconType( CnEvent myEvent )
	{
		var iType = (int)myEvent[0];
		foreach( DictionaryEntry iter in member )
		{
			var tr = (Transform)iter.Value;
			var mc = tr.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if( mc.pTable.m_iNpcType == iType )
			{
				UnityEngine.Object.Destroy( mc.pEffectGameIcon );
			}
		}
	}

	/// <summary>
	/// Both tables drop the id before the object is destroyed, so no lookup returns a Transform
	/// that is about to go. Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	public void Delete( int ID )
	{
		if( member.ContainsKey( ID) )
		{
			var tr = (Transform)member[ID];
			member.Remove( ID );
			memberInfo.Remove( ID );
			Destroy( tr.gameObject );
		}
	}

	/// <summary>
	/// Does nothing when the id is unknown or the object has no AppearEffect.
	/// </summary>
	public void DelayDelete( int ID )
	{
		if( member.ContainsKey( ID ) )
		{
			var app = ((Transform)member[ID]).GetComponent(typeof(AppearEffect)) as AppearEffect;
			if( app )
			{
				app.Delete();
			}
		}
	}

	/// <summary>
	/// Destroys every spawned NPC and empties both tables and the load queue, so no pending model
	/// load survives.
	/// </summary>
	public void RemoveAll( CnEvent myEvent )
	{
		foreach(DictionaryEntry kvp in member)
		{
			Destroy( ((Transform)kvp.Value).gameObject );
		}
		
		member.Clear();
		memberInfo.Clear();
		LoadNpcList.Clear();
	}
	
	public Transform Search( int iID )
	{
		if( member.ContainsKey( iID ) )
		{
			return (Transform)member[iID];
		}
		
		return null;
	}
	
	/// <summary>
	/// Fills n1 with NPCs in the viewer's sight cone and n2 with NPCs in its attack cone. The eye
	/// point is raised by half the CharacterController height, else by half the NPC height, else by
	/// 0.8. Forward is the camera's forward flattened to the horizontal plane, and the cone sizes
	/// come from the viewer's cnAvatarStatus; without that component nothing is filled.
	/// </summary>
	public void GetConeList( SearchList n1, SearchList n2, Transform obj )
	{
		Vector3 vPos = obj.position;
		var cc = obj.GetComponent(typeof(CharacterController)) as CharacterController;
		if( cc != null )
		{
			vPos.y += cc.height*0.5f;
		}
		else
		{
			var nmc = obj.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( nmc )
			{
				vPos.y += nmc.fHeight*0.5f;
			}
			else
			{
				vPos.y += 0.8f;
			}
		}
		
		var vForward = new Vector3(0,0,1);
		var kCamera = Cached.MainCamera;
		if( kCamera == null ) kCamera = Camera.main;
		vForward = Matrix4x4.TRS( Vector3.zero, kCamera.transform.rotation, Vector3.one ).MultiplyVector(vForward);
		vForward.y = 0;
		vForward.Normalize();

		var status = obj.GetComponent( typeof(cnAvatarStatus)) as cnAvatarStatus;
		if( status == null )
			return;

		// 캐시된 컴포넌트로 Find/GetComponent 제거 (Alt 핫패스)
		foreach( NpcInfo info in memberInfo.Values )
		{
			var tr = info.tr;
			var state = info.status;
			if( state == null )
				continue;
			var sn = info.printName;
			// Icons are reset before any filtering, so NPCs that are dead, excluded or out of
			// range also lose their combat and skill icons.
			sn.SetCombatIcon(-1);
			sn.SetSkillIcon(false);
			if( !state.IsLive() || state.CheckSpecialState(4) || state.CheckSpecialState(2) ) continue;
			var mc = info.mc;
			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > (int)eNPCTYPE.eNT_GUIDE_GUIDE || mc.pTable.m_iNpcType == 25 ) continue;
			Vector3 vTarget = tr.position;
			// Clamps the eye height into the NPC's vertical span from tr.y to tr.y + fHeight. For
			// an NPC at y = 0 with height 2, an eye at 1.5 aims at 1.5, an eye at 3 aims at 2, and
			// an eye at -1 aims at 0.
			if( tr.position.y < vPos.y && vPos.y < tr.position.y + mc.fHeight )
			{
				vTarget.y = vPos.y;
			}
			else if( tr.position.y > vPos.y )
			{
				vTarget.y = tr.position.y;
			}
			else if( tr.position.y + mc.fHeight < vPos.y )
			{
				vTarget.y = tr.position.y + mc.fHeight;
			}
			vTarget -= vPos;
			
			Vector3 vDir = vTarget;
			vDir.Normalize();
			// Unsigned angle in radians, from 0 to pi, between the aim direction and the forward
			// vector. The test below compares it with the configured angle, so the cone spans that
			// angle on each side of forward.
			var angle = Mathf.Acos( Vector3.Dot(vDir, vForward ));
			state.SetDistance( vTarget.magnitude );
			// An NPC closer than its own radius counts as seen, whatever the angle and without a
			// raycast.
			if( vTarget.sqrMagnitude < mc.fRadius*mc.fRadius )
			{
				n1.Add( tr );
			}
			else
			if( angle <= CoordUtil.DegreeToRad(status.iViewAnge) )
			{
				// Reach is the NPC's size plus the converted view distance. For radius 0.5 and
				// height 3 the size term is max(0.5, 1.5) = 1.5.
				var ViewDis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + CoordUtil.Distance_SToC(status.iViewDistance);
				if( vTarget.sqrMagnitude < ViewDis*ViewDis)
				{
					// The ray is shortened by the NPC radius so it ends at the NPC's edge. A hit
					// skips the rest of the loop body for this NPC, including the attack test.
					if( Physics.Raycast( vPos, vDir, vTarget.magnitude - mc.fRadius, hitMask))
						continue;
					n1.Add( tr );
				}
			}
			if( vTarget.sqrMagnitude < mc.fRadius*mc.fRadius )
			{
				n2.Add( tr );
			}
			else
			if( angle <= CoordUtil.DegreeToRad(status.CurAttrib.iAttackAngle) )
			{
				var AttackDis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + CoordUtil.Distance_SToC(status.CurAttrib.iAttackRange);
				if( vTarget.sqrMagnitude < AttackDis*AttackDis)
				{
					if( Physics.Raycast( vPos, vDir, vTarget.magnitude - mc.fRadius, hitMask))
						continue;
					n2.Add( tr );
				}
			}
		}
		n1.Sort();
		n2.Sort();
	}
	
	/// <summary>
	/// Same search as the SearchList overload, with the type cutoff written as 110 and results
	/// sorted by AvatarUtil.SortAvatar.
	/// </summary>
	public void GetConeList( ref ArrayList n1, ref ArrayList n2, Transform obj )
	{
		Vector3 vPos = obj.position;
		var cc = obj.GetComponent(typeof(CharacterController)) as CharacterController;
		if( cc != null )
		{
			vPos.y += cc.height*0.5f;
		}
		else
		{
			var nmc = obj.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( nmc )
			{
				vPos.y += nmc.fHeight*0.5f;
			}
			else
			{
				vPos.y += 0.8f;
			}
		}

		var vForward = new Vector3(0,0,1);
		var kCamera = Cached.MainCamera;
		if( kCamera == null ) kCamera = Camera.main;
		vForward = Matrix4x4.TRS( Vector3.zero, kCamera.transform.rotation, Vector3.one ).MultiplyVector(vForward);
		vForward.y = 0;
		vForward.Normalize();

		var status = obj.GetComponent( typeof(cnAvatarStatus)) as cnAvatarStatus;
		if( status == null )
			return;

		// 캐시된 컴포넌트로 Find/GetComponent 제거 (Alt 핫패스)
		foreach( NpcInfo info in memberInfo.Values )
		{
			var tr = info.tr;
			var state = info.status;
			if( state == null )
				continue;
			var sn = info.printName;
			sn.SetCombatIcon(-1);
			sn.SetSkillIcon(false);
			if( !state.IsLive() || state.CheckSpecialState(4) || state.CheckSpecialState(2) ) continue;
			var mc = info.mc;
			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > 110 || mc.pTable.m_iNpcType == 25 ) continue;
			
			Vector3 vTarget = tr.position;
			if( tr.position.y < vPos.y && vPos.y < tr.position.y + mc.fHeight )
			{
				vTarget.y = vPos.y;
			}
			else if( tr.position.y > vPos.y )
			{
				vTarget.y = tr.position.y;
			}
			else if( tr.position.y + mc.fHeight < vPos.y )
			{
				vTarget.y = tr.position.y + mc.fHeight;
			}
			vTarget -= vPos;

			Vector3 vDir = vTarget;
			vDir.Normalize();
			// Scaling the angle by 1.1 narrows the effective cone: with a 60 degree setting, only
			// NPCs within about 54.5 degrees pass.
			var angle = (Mathf.Acos( Vector3.Dot(vDir, vForward ))) * 1.1f;
			state.SetDistance( vTarget.magnitude );
			if( vTarget.sqrMagnitude < mc.fRadius*mc.fRadius )
			{
				n1.Add( tr );
			}
			else
			if( angle <= CoordUtil.DegreeToRad(status.iViewAnge) )
			{
				var ViewDis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + CoordUtil.Distance_SToC(status.iViewDistance);
				if( vTarget.sqrMagnitude < ViewDis*ViewDis)
				{
					if( Physics.Raycast( vPos, vDir, vTarget.magnitude - mc.fRadius, hitMask))
						continue;
					n1.Add( tr );
				}
			}
			if( vTarget.sqrMagnitude < mc.fRadius*mc.fRadius )
			{
				n2.Add( tr );
			}
			else
			if( angle <= CoordUtil.DegreeToRad(status.CurAttrib.iAttackAngle) )
			{
				var AttackDis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + CoordUtil.Distance_SToC(status.CurAttrib.iAttackRange);
				if( vTarget.sqrMagnitude < AttackDis*AttackDis)
				{
					if( Physics.Raycast( vPos, vDir, vTarget.magnitude - mc.fRadius, hitMask))
						continue;
					n2.Add( tr );
				}
			}
		}
		AvatarUtil.SortAvatar(n1);
		AvatarUtil.SortAvatar(n2);
	}

	/// <summary>
	/// Collects live NPCs inside a cone around the caster's own facing, not the camera's, leaving
	/// out team 1 NPCs. There is no raycast and no inside-radius shortcut. Components are looked up
	/// per member.
	/// </summary>
	public void GetSkillConeList( SearchList n1, float angle, float distance, Transform obj )
	{
		Vector3 vPos = obj.position;
		var cc = obj.GetComponent(typeof(CharacterController)) as CharacterController;
		if( cc != null )
		{
			vPos.y += cc.height*0.5f;
		}
		else
		{
			var nmc = obj.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( nmc )
			{
				vPos.y += nmc.fHeight*0.5f;
			}
			else
			{
				vPos.y += 0.8f;
			}
		}

		var vForward = new Vector3(0,0,1);
		vForward = Matrix4x4.TRS( Vector3.zero, obj.rotation, Vector3.one ).MultiplyVector(vForward);
		vForward.y = 0;
		vForward.Normalize();

		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( !status.IsLive() || status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > 110 || mc.pTable.m_iNpcType == 25 ) continue;
			if( mc.pTable.m_iTeam == 1 ) continue;
			
			Vector3 vTarget = tr.position;
			if( tr.position.y < vPos.y && vPos.y < tr.position.y + mc.fHeight )
			{
				vTarget.y = vPos.y;
			}
			else if( tr.position.y > vPos.y )
			{
				vTarget.y = tr.position.y;
			}
			else if( tr.position.y + mc.fHeight < vPos.y )
			{
				vTarget.y = tr.position.y + mc.fHeight;
			}
			vTarget -= vPos;

			Vector3 vDir = vTarget;
			vDir.Normalize();
			var curangle = Mathf.Acos( Vector3.Dot(vDir, vForward ));
			status.SetDistance( vTarget.magnitude );
			// Degrees are converted with 3.14 in place of pi, so 45 degrees becomes about 0.785
			// radians.
			if( curangle <= angle/180*3.14f )
			{
				// distance is added without conversion, so it is expected in client units.
				var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + distance;
				if( vTarget.sqrMagnitude < Dis * Dis )
				{
					n1.Add( tr );
				}
			}
		}
		n1.Sort();
	}
	
	/// <summary>
	/// Same search as the SearchList overload, with results sorted by AvatarUtil.SortAvatar.
	/// </summary>
	public void GetSkillConeList( ref ArrayList n1, float angle, float distance, Transform obj )
	{
		Vector3 vPos = obj.position;
		var cc = obj.GetComponent(typeof(CharacterController)) as CharacterController;
		if( cc != null )
		{
			vPos.y += cc.height*0.5f;
		}
		else
		{
			var nmc = obj.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( nmc )
			{
				vPos.y += nmc.fHeight*0.5f;
			}
			else
			{
				vPos.y += 0.8f;
			}
		}

		var vForward = new Vector3(0,0,1);
		vForward = Matrix4x4.TRS( Vector3.zero, obj.rotation, Vector3.one ).MultiplyVector(vForward);
		vForward.y = 0;
		vForward.Normalize();
		var dis = distance*distance;

		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( !status.IsLive() || status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;

			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > 110 || mc.pTable.m_iNpcType == 25 ) continue;
			if( mc.pTable.m_iTeam == 1 ) continue;

			Vector3 vTarget = tr.position;
			if( tr.position.y < vPos.y && vPos.y < tr.position.y + mc.fHeight )
			{
				vTarget.y = vPos.y;
			}
			else if( tr.position.y > vPos.y )
			{
				vTarget.y = tr.position.y;
			}
			else if( tr.position.y + mc.fHeight < vPos.y )
			{
				vTarget.y = tr.position.y + mc.fHeight;
			}
			vTarget -= vPos;

			Vector3 vDir = vTarget;
			vDir.Normalize();
			var curangle = Mathf.Acos( Vector3.Dot(vDir, vForward ));
			status.SetDistance( vTarget.magnitude );
			if( curangle <= angle/180*3.14f )
			{
				var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + distance;
				if( vTarget.sqrMagnitude < Dis * Dis )
				{
					n1.Add( tr );
				}
			}
		}
		AvatarUtil.SortAvatar(n1);
	}

	/// <summary>
	/// Adds every live NPC whose pivot is strictly within fNear plus max(radius, half height) of
	/// kPt. For example, radius 0.5, height 3 and fNear 2 give a reach of 3.5. Results are sorted
	/// with AvatarUtil.SortAvatar.
	/// </summary>
	public void GetNearListAnyTeam( ref ArrayList nearlist, Vector3 kPt , float fNear)
	{
		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( !status.IsLive() || status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > 110 || mc.pTable.m_iNpcType == 25 ) continue;
			Vector3 vDir = tr.position-kPt;
			var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + fNear;
			status.SetDistance( vDir.magnitude );
			if( vDir.sqrMagnitude < Dis*Dis )
			{
				nearlist.Add( tr );
			}
		}
		AvatarUtil.SortAvatar(nearlist);
	}
	
	/// <summary>
	/// Same rule as the ArrayList overload; results are sorted with SearchList.Sort.
	/// </summary>
	public void GetNearListAnyTeam( SearchList nearlist, Vector3 kPt , float fNear)
	{
		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( !status.IsLive() || status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > 110 || mc.pTable.m_iNpcType == 25 ) continue;
			Vector3 vDir = tr.position-kPt;
			var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + fNear;
			status.SetDistance( vDir.magnitude );
			if( vDir.sqrMagnitude < Dis*Dis )
			{
				nearlist.Add( tr );
			}
		}
		nearlist.Sort();
	}

	/// <summary>
	/// Like GetNearListAnyTeam, but skips team 1 NPCs and measures to the NPC's mid-height instead
	/// of its pivot.
	/// </summary>
	public void GetNearListMobTeam( ref ArrayList nearlist, Vector3 kPt , float fNear)
	{
		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( !status.IsLive() || status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > 110 || mc.pTable.m_iNpcType == 25 ) continue;
			if( mc.pTable.m_iTeam == 1 ) continue;
			Vector3 vDir = tr.position-kPt;
			// Shifting the offset up by half the height measures to the NPC's vertical centre, so
			// an NPC 4 units tall standing level with kPt is measured 2 units higher.
			vDir.y += mc.fHeight*0.5f;
			var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + fNear;
			status.SetDistance( vDir.magnitude );
			if( vDir.magnitude < Dis )
			{
				nearlist.Add( tr );
			}
		}
		AvatarUtil.SortAvatar(nearlist);
	}
	
	/// <summary>
	/// Same rule as the ArrayList overload; results are sorted with SearchList.Sort.
	/// </summary>
	public void GetNearListMobTeam( SearchList nearlist, Vector3 kPt , float fNear)
	{
		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( !status.IsLive() || status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			if( mc == null)
				continue;
			if( mc.pTable.m_iNpcType > 110 || mc.pTable.m_iNpcType == 25 ) continue;
			if( mc.pTable.m_iTeam == 1 ) continue;
			Vector3 vDir = tr.position-kPt;
			vDir.y += mc.fHeight*0.5f;
			var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + fNear;
			status.SetDistance( vDir.magnitude );
			if( vDir.magnitude < Dis )
			{
				nearlist.Add( tr );
			}
		}
		nearlist.Sort();
	}
	
	/// <summary>
	/// Keeps dead NPCs and every NPC type, excluding only special states 4 and 2, and leaves
	/// results unsorted in table enumeration order.
	/// </summary>
	public void GetNearListAnyTeamAnyType( SearchList nearlist, Vector3 kPt , float fNear)
	{
		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			Vector3 vDir = tr.position-kPt;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + fNear;
			status.SetDistance( vDir.magnitude );
			if( vDir.sqrMagnitude < Dis*Dis )
			{
				nearlist.Add( tr );
			}
		}
	}
	
	/// <summary>
	/// Same rule as the SearchList overload, appending to the ArrayList.
	/// </summary>
	public void GetNearListAnyTeamAnyType( ref ArrayList nearlist, Vector3 kPt , float fNear)
	{
		foreach( DictionaryEntry kvp in member )
		{
			var tr = (Transform)kvp.Value;
			var	status = tr.GetComponent(typeof(Status)) as Status;
			if( status == null )
				continue;
			if( status.CheckSpecialState(4) || status.CheckSpecialState(2) ) continue;
			Vector3 vDir = tr.position-kPt;
			var mc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
			var Dis = Mathf.Max(mc.fRadius, mc.fHeight*0.5f) + fNear;
			status.SetDistance( vDir.magnitude );
			if( vDir.sqrMagnitude < Dis*Dis )
			{
				nearlist.Add( tr );
			}
		}
	}

	/// <summary>
	/// Endless coroutine started in Start that loads one queued model at a time. While the queue is
	/// empty it yields each frame. Otherwise it takes the controller nearest the player, or the
	/// queue head when there is no player, starts its setup coroutine, and waits frame by frame
	/// until bLoadComplete is set, the object is destroyed, or 15 s pass.
	/// </summary>
	IEnumerator LoadNpcModel()
	{
		float fLoadTime = 0;
		bool bRun = true;
		while( true )
		{
			if (LoadNpcList.Count <= 0)
			{
				yield return 0;
			}
			else
			{
				var player = UserContainer.GetPlayer();
				NpcMoveController nc = (NpcMoveController)LoadNpcList[0];
				NpcMoveController ncPlayer = null;
				if( player )
				{
					int iNCIndex = 0; ncPlayer = null;
					// The starting distance is large enough that any real entry beats it. The
					// strict comparison keeps the earliest index on ties.
					float fDistance = 1000000;
					for(int i = 0; i < LoadNpcList.Count; i++ )
					{
						var ncTemp = (NpcMoveController)LoadNpcList[i];
						if( ncTemp == null )
							continue;
						float dis = (ncTemp.transform.position - player.position).magnitude;
						if( fDistance > dis )
						{
							fDistance = dis;
							ncPlayer = ncTemp;
							iNCIndex = i;
						}
					}
					if( ncPlayer )
					{
						LoadNpcList.RemoveAt(iNCIndex);
						nc = ncPlayer;
					}
				}
				// Reached when there is no player or every entry was null. The head is popped, and
				// if it was a destroyed controller the loop moves straight to the next entry
				// without yielding.
				if( ncPlayer == null )
					LoadNpcList.RemoveAt(0);
				if( nc )
				{
					fLoadTime = Time.time;
					if (nc.pTable.m_iHNpc == 0)
					{
						nc.StartCoroutine( nc.SetupNPC(nc.pMeshTable, nc.pTable) );
						bRun = true;
						while( nc && nc.gameObject && nc.bLoadComplete == false && bRun)
						{
							// The timer restarts while the game is not ready for play, so the 15 s
							// limit counts only ready time.
							if( !GameFrame.IsReadyForPlay() )
								fLoadTime = Time.time;
							if( Time.time - fLoadTime > 15 )
							{
								Logger.Log( "NpcModel Load time out " + nc.pTable.m_iMesh.ToString() + "time " + Time.time.ToString() + " fLoadTime " + fLoadTime.ToString() );
								bRun = false;
							}
							yield return 0;
						}
					}
					else
					{
						Logger.Log( "nc.pTable.m_iHNpcNum " + nc.pTable.m_iHNpcNum.ToString() );
						// Humanoid NPCs dress from the HNpc table entry instead of running
						// SetupNPC.
						var hitable = pHNpcTables.TableElement[nc.pTable.m_iHNpcNum];
						nc.StartCoroutine( nc.WearItems(hitable) );
						bRun = true;
						while( nc && nc.gameObject && nc.bLoadComplete == false && bRun)
						{
							if( !GameFrame.IsReadyForPlay() )
								fLoadTime = Time.time;
							if( Time.time - fLoadTime > 15 )
							{
								Logger.Log( "HNpcModel Load time out " + nc.pTable.m_iHNpcNum.ToString() + "time " + Time.time.ToString() + " fLoadTime " + fLoadTime.ToString() );
								bRun = false;
							}
							yield return 0;
						}

						nc = null;
					}
				}
			}
		}
	}


	// NPC 객체 추가
	public void Add( sNPCAppearanceData Data )
	{
		// Tags profiler activity for the spawn; finally clears the tag even if AddInner throws.
		DongProfiler.Activity = "npc-spawn";
		try {
			AddInner( Data );
		} finally {
			DongProfiler.Activity = null;
		}
	}

	void AddInner( sNPCAppearanceData Data )
	{
		// Removing any NPC with the same id first lets a repeated spawn replace the old one. Spawn
		// data with HP of 0 or less therefore only removes.
		Delete( Data.iNPC_ID );
		if( Data.iHP <= 0 )
			return;

		if( npcscripts == null)
            npcscripts = (NpcTableScript)TableContainer.GetTable(10);
        // Table sections used here are 0 for NPC entries, 1 for names, 2 for meshes, 3 for icons
        // and 4 for barker strings. An unknown NPC type is logged and nothing is spawned.
        var npcele = (NpcTableElement)npcscripts.GetAt(0,Data.iNPCType);
		if( npcele == null)
		{
			Logger.Log("npc table load error :" + Data.iNPCType);
			return;
		}
		var meshName = (MeshNameElement)npcscripts.GetAt( 2, npcele.m_iMesh );
		var npcName = (StringTableElement)npcscripts.GetAt( 1, npcele.m_iNpcName);
		var barkerStr = (StringTableElement)null;

		Vector3 kPosition = Vector3.zero;
		CoordUtil.ServerToClient( ref Data.iX, ref Data.iY, ref Data.iZ, ref kPosition );
		if( npcele.m_iBarkerNumber > 0 )
		{
			barkerStr = (StringTableElement)npcscripts.GetAt( 4, npcele.m_iBarkerNumber );
		}
		// NPCs with a type below 100 are spawned 1 unit above the converted server position.
		if( npcele.m_iNpcType < 100 )
		{
			kPosition.y += 1;
		}
		Transform tr;
        if (npcele.m_iHNpc != 0)
        {
            // The server angle is turned by 180 degrees about Y; SetForceAngle below uses the same
            // offset.
            tr = (Transform)Instantiate(pHNpcPrefab, kPosition, Quaternion.Euler(0, Data.iAngle+180, 0));
        }
        else
        {
            tr = (Transform)Instantiate(pNpcPrefab, kPosition, Quaternion.Euler(0, Data.iAngle + 180, 0));
        }
		var nc = tr.GetComponent( typeof(NpcMoveController)) as NpcMoveController;
		nc.ServerStartPos = kPosition;
		if( nc != null )
		{
			nc.fCustomScale = Data.fCustomScale;
			nc.iCustomMaxHP = Data.iCustomMaxHP;
			nc.Goto( kPosition, 4f );
			nc.pTable = npcele;
			nc.pStringTable = npcName;
			nc.pIconTable = (IconElement)npcscripts.GetAt( 3, npcele.m_iIcon1 );
			nc.pBarkerTable = barkerStr;
			nc.pMeshTable = meshName;
			nc.SetForceAngle( Data.iAngle+180 );
			// Table sizes are stored in hundredths: m_iRadius 50 gives a radius of 0.5.
			nc.fRadius = npcele.m_iRadius*0.01f;
			nc.fHeight = npcele.m_iHeight*0.01f;
			nc.SetStartAngle();
		}
		
		var hStatus = tr.GetComponent( typeof(Status)) as Status;
		if( hStatus != null )
		{
			hStatus.iType = 3; // npc
			hStatus.iTableID = Data.iNPCType;
			hStatus.iTeam = npcele.m_iTeam; // 몬스터 팀
			hStatus.iCurHP = Data.iHP;
			// A custom maximum above 0 wins. Otherwise team 2 NPCs get 2.5 times the table HP,
			// truncated (1000 becomes 2500), and other teams get the table HP.
			if (nc.iCustomMaxHP > 0)
				hStatus.iMaxHP = nc.iCustomMaxHP;
			else
				hStatus.iMaxHP = (npcele.m_iTeam == 2)? (int)(npcele.m_iHP*2.5f) : npcele.m_iHP;
			hStatus.iStyle = (int)npcele.m_iNpcStyle;
			hStatus.iLevel = (Data.iCustomLevel > 0) ? Data.iCustomLevel : npcele.m_iNpcLevel;
			hStatus.iID = Data.iNPC_ID;
			hStatus.iBarkerType = Data.iBarkerType;
		}
		
		var ptMotion = tr.GetComponent(typeof(DamageMotion)) as DamageMotion;
		ptMotion.SetShadow();

		// 캐릭터 이름 붙이기
		var pPrint = tr.GetComponent(typeof(PrintName)) as PrintName;
		if( pPrint != null )
		{
			if( Application.isEditor || NpcContainer.bViewMOBId ) // DEBUG MODE OR
			{
				if( (int)npcele.m_iTeam != 1 ) // 몬스터팀
					pPrint.SetName(npcName.m_strName + " : " + hStatus.iID, 4);
				else
					pPrint.SetName(npcName.m_strName + " : " + hStatus.iID, 3);
			}
			else
			{
				if( (int)npcele.m_iTeam != 1 ) // 몬스터팀
					pPrint.SetName(npcName.m_strName, 4);
				else
					pPrint.SetName(npcName.m_strName, 3);
			}

			// Names are hidden for every type of 100 or more and for the listed special types.
			if( (int)npcele.m_iNpcType >= 100 || (int)npcele.m_iNpcType == 17 // Closed NPC
				|| (int)npcele.m_iNpcType == 7 // Boom Box
				|| (int)npcele.m_iNpcType == 9 //Trap
				|| (int)npcele.m_iNpcType == 8 //Trap at Siege sevage
				|| (int)npcele.m_iNpcType == 25 //jumping beatle person
			)
			{
				pPrint.bDrawName = false;
			}
			else
			{
				pPrint.bDrawName = true;
			}
		}
		// Hashtable.Add throws on a duplicate key; the Delete at the start of AddInner keeps the
		// id free.
		LoadNpcList.Add(nc);
		member.Add( Data.iNPC_ID, tr );
		memberInfo.Add( Data.iNPC_ID, new NpcInfo(tr, nc, hStatus, pPrint) );
	}

	/// <summary>
	/// Forwards the event to the target NPC's controller. An unknown id clears the event; a found
	/// NPC without a controller leaves the event unchanged.
	/// </summary>
	public void SendToElement( CnEvent myEvent )
	{
		int id = (int)myEvent[0];
		var element = Search( id );
		if( element != null )
		{
			var nmc = element.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if( nmc )
			{
				nmc.ReceiveEvent( myEvent );
				return;
			}
		}
		else
			myEvent.Clear();
	}

	// UnDoc
	public static void OnOwnGUI()
	{
		// DrawAll reads Event.current, so this must be called from a GUI callback.
		ms_npcContainer.DrawAll();
	}

	/// <summary>
	/// Works only during Repaint. It skips NPCs whose squared distance from the player exceeds
	/// 2812.5, about 53 units, or that the main camera cannot see, then draws the name and barker
	/// text of the rest.
	/// </summary>
	void DrawAll()
	{
		if( Event.current.type != EventType.Repaint ) return;
		var player = UserContainer.GetPlayer();
		foreach( NpcInfo info in memberInfo.Values ) {
			var tr = info.tr;
			if( DistanceHelper.GetSqrMagnitude(player, tr) > 5625.0f/2f )
				continue;
			if( !CameraHelper.IsVisibleToMainCamera(tr) ) continue;
			var p = info.printName;
			if( p == null ) continue;
			p.DrawAll();
			p.DrawBarker();
		}
	}

	/// <summary>
	/// Reused by every LateUpdateInner pass so no list is allocated per pass.
	/// </summary>
	List<NpcMoveController> lodList = new List<NpcMoveController>();

	/// <summary>
	/// Orders controllers by ascending lodDist, the squared distance to the player, so the nearest
	/// come first.
	/// </summary>
	int CompareLodDist(NpcMoveController a, NpcMoveController b) {
		if (a.lodDist < b.lodDist) return -1;
		if (a.lodDist > b.lodDist) return 1;
		return 0;
	}

	/// <summary>
	/// With profiling on, the change in managed heap size across the pass is charged to this
	/// container. GetTotalMemory(false) does not force a collection.
	/// </summary>
	void LateUpdate()
	{
		if (!DongProfiler.Enabled) { LateUpdateInner(); return; }
		long before = System.GC.GetTotalMemory(false);
		LateUpdateInner();
		DongProfiler.Charge("late:NpcContainer", System.GC.GetTotalMemory(false) - before);
	}
	
	/// <summary>
	/// The next pass time is set before the tutorial and player checks, so a skipped pass still
	/// waits 0.15 s, and the tiers keep their previous values. NPCs beyond a squared distance of
	/// 5625 get tier 0 and those the camera cannot see get tier 1. The rest are sorted by distance
	/// and tiered by rank: with 50 visible, 6 get tier 0, 10 tier 1, 24 tier 2 and 10 tier 3.
	/// </summary>
	void LateUpdateInner()
	{
		if( Time.time < nextNpcLodTime )
			return;
		nextNpcLodTime = Time.time + 0.15f;

		if( cntutorialscript.bTutorial )
			return;
		var player = UserContainer.GetPlayer();
		if( player == null )
			return;
		var pos = player.position;

		lodList.Clear();
		foreach( NpcInfo info in memberInfo.Values )
		{
			var tr = info.tr;
			if( tr == null ) continue;
			var mc = info.mc;
			if( mc == null )
				continue;
			var d = (tr.position - pos).sqrMagnitude;
			if (d > 5625f) { // 75m 
				mc.crowdTier = 0;
			} else if (!CameraHelper.IsVisibleToMainCamera(tr)) {
				mc.crowdTier = 1;
			} else {
				mc.lodDist = d;
				lodList.Add(mc);
			}
		}
		lodList.Sort(CompareLodDist);
		for (int i = 0; i < lodList.Count; i++) {
			lodList[i].crowdTier = (i < NPC_LOD_FULL) ? 0
				: (i < NPC_LOD_LIGHT) ? 1
				: (i < NPC_LOD_STATIC) ? 2
				: 3;
		}
	}

}
