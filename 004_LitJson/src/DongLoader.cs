using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Loads Dongs
/// </summary>
public class DongLoader : MonoBehaviour
{
	/// <summary>
	/// Set only while an asset garbage collect is in flight, so other code can see that a collect
	/// is running.
	/// </summary>
	public static bool InAssetGC = false;
	static bool isLoaded = false;
	private int GCCount = 0;
	public static float GridSize { get{return m_GridSize;} }
	public static int DongCountX { get{ return m_DongCountX; } }
	public static int DongCountY { get{ return m_DongCountY; } }

	/// <summary>
	/// Colours are stored per dong and only count in GetPositionColor once m_DidSetupColors is set.
	/// Out-of-range cells are ignored without error.
	/// </summary>
	public static void SetDongColors( int x, int y, Color fogIn, Color skyIn, Color lightIn,float fogDepthIn )
	{
		if(x>=0 && y>=0 && x<m_DongCountX && y<m_DongCountY){
			Dong d = m_Dongs[x+m_DongCountX*y];
			d.m_Fog=fogIn;
			d.m_Sky=skyIn;
			d.m_Light=lightIn;
			// The stored fog depth is the given value scaled by 1.8, so an input of 10 is stored
			// as 18.
			d.m_FogDepth=fogDepthIn*1.8f;
			d.m_DidSetupColors=true;
		}
	}
	/// <summary>
	/// This runs through the singleton, so Awake must have run first. PerformGarbageCollect2 does
	/// nothing while any unload is in progress.
	/// </summary>
	public static void GabageCollect(){
		ms_Singleton.StartCoroutine(ms_Singleton.PerformGarbageCollect2());
	}
	/// <summary>
	/// Repair state that GameFrame's update drives: a dong that cannot be loaded counts an attempt
	/// and asks for a repair; setting Mode (1 loaded normally, 0 repair failed) ends the cycle.
	/// </summary>
	public static int Attempts = 0;
	public static float RepairTime = 0;
	static bool ms_RepairPending = false;
	static int ms_Mode = 1;
	public static int Mode { get { return ms_Mode; } set { ms_Mode = value; ms_RepairPending = false; Attempts = 0; } }
	public static bool ShouldRepair() { return ms_RepairPending; }
    public static bool IsLoading { get { return ms_IsLoading; } }
    public static bool IsUnloading { get { return m_IsUnloading != 0; } }

	/// <summary>
	/// 檢查是否已經指定好的洞的顏色
	/// </summary>
	/// <param name="x">Dong x of the dong check for colors setup</param>
	/// <param name="y">Dong y of the dong check for colors setup</param>
	/// <returns>True when the dong has colors setup</returns>
	private static bool HasDongColors( int x , int y )
	{
		// Cells outside the grid count as having no colours, so blending near the world edge uses
		// only the inner cells.
		return x>=0 && y>=0 && x<m_DongCountX && y<m_DongCountY && m_Dongs[x+m_DongCountX*y].m_DidSetupColors;
	}

	/// <summary>
	/// Get the fog, sky, and rim color of a certain position
	/// </summary>
	/// <param name="pos">World position</param>
	/// <param name="fogOut">Current fogcolor</param>
	/// <param name="skyOut">Current skycolor</param>
	/// <param name="lightOut">Current rimcolor</param>
	public static void GetPositionColor( Vector3 pos , out Color fogOut , out Color skyOut ,out Color lightOut , out float fogDepthOut )
	{
		// The 0.5 shift puts the sample points at dong centres. At x = 768, fx = 1.0, which is
		// exactly the centre of dong 1.
		float fx = pos.x / m_GridSize - 0.5f;
		float fy = pos.z / m_GridSize - 0.5f;
		
		int x0 = (int)Mathf.Floor( fx );
		int x1 = x0+1;
		int y0 = (int)Mathf.Floor( fy );
		int y1 = y0+1;
			
		// The fraction is remapped from 0.25..0.75 to 0..1 and clamped. Each dong keeps its own
		// colour flat around its centre and blends only in the middle half between centres. A
		// fraction of 0.5 gives 0.5; 0.2 gives 0.
		float wx = Mathf.Clamp01( (fx-x0 - 0.25f)*2f );
		float wy = Mathf.Clamp01( (fy-y0 - 0.25f)*2f );
		
		fogDepthOut=0;
		fogOut  = Color.black;
		skyOut  = Color.black;
		lightOut= Color.black;

        float summedWeight = 0f;

		if( HasDongColors(x0,y0) )
		{
			float w00   = (1f-wx) * (1f-wy);
			Dong o       = m_Dongs[ x0+m_DongCountX*y0];
			fogOut      += w00 * o.m_Fog;
			skyOut      += w00 * o.m_Sky;
			lightOut    += w00 * o.m_Light;
			fogDepthOut+=w00 * o.m_FogDepth;
            summedWeight+=w00;
		}
		
		if( HasDongColors(x1,y0) )
		{
			float w10   = wx * (1f-wy);
			Dong o       = m_Dongs[ x1+m_DongCountX*y0];
			fogOut      += w10 * o.m_Fog;
			skyOut      += w10 * o.m_Sky;
			lightOut    += w10 * o.m_Light;
			fogDepthOut+=w10 * o.m_FogDepth;
            summedWeight+=w10;
		}		

		if( HasDongColors(x0,y1) )
		{
			float w01   = (1f-wx) * wy;
			Dong o       = m_Dongs[ x0+m_DongCountX*y1];
			fogOut      += w01 * o.m_Fog;
			skyOut      += w01 * o.m_Sky;
			lightOut    += w01 * o.m_Light;
			fogDepthOut+=w01 * o.m_FogDepth;
            summedWeight+=w01;
		}

		if( HasDongColors(x1,y1) )
		{
			float w11   = wx * wy;
			Dong o       = m_Dongs[ x1+m_DongCountX*y1];
			fogOut      += w11 * o.m_Fog;
			skyOut      += w11 * o.m_Sky;
			lightOut    += w11 * o.m_Light;
			fogDepthOut+=w11 * o.m_FogDepth;
            summedWeight+=w11;
		}

        // Renormalising keeps colours at full strength when some neighbours lack colours. If only
        // w00 = 0.25 is present, its colour is divided by 0.25 and returned unchanged.
        if ( summedWeight > 0f )
        {
			float sumRecip = 1f/summedWeight;
		    fogOut      	*= sumRecip;
		    skyOut      	*= sumRecip;
		    lightOut    	*= sumRecip;
			fogDepthOut 	*= sumRecip;

            // Once any colour is found, fog depth is never below 0.5.
            fogDepthOut = Mathf.Max( 0.5f, fogDepthOut );
        }
		else
		{
			fogDepthOut=0f;
            skyOut      = Color.white;
            lightOut    = Color.white;
		}
	}
	
	
	public static string GetCurrentMap( Vector3 pos ){
		try
		{
			// This uses integer division, so x = 1100 gives dong 2. Any exception is logged and an
			// empty string is returned.
			return GetPrefix("Map_",(int)pos.x/(int)m_GridSize, (int)pos.z/(int)m_GridSize);
		}
		catch ( System.Exception e)
        {
            Logger.LogError("GetCurrentMap ERR: " + e);
        }
		return "";
	}
	
	/// <summary>
	/// Pads single-digit coordinates to two digits, so (3, 12) gives "Map_03_12". Scene, terrain
	/// and object names built elsewhere must match this format.
	/// </summary>
	public static string GetPrefix( string prefix, int x, int y )
	{
		string name = prefix;	
		if( x < 10 ){
			name +="0";
		}
		
		name += x.ToString();
		name += "_";
		if( y < 10 ){
			name += "0";
		}
		name += y.ToString();


		return name;
	}
	public static string GetPrefix( int x, int y )
	{
		return GetPrefix("Map_",x,y);

	}
	/// <summary>
	/// Preload a certain dong in a synchronous way
	/// </summary>
	/// <param name="x">X of dong</param>
	/// <param name="y">Y of dong</param>
	/// <returns>Nothing</returns>
	private IEnumerator PreloadDong(int x, int y) 
	{
		ms_IsLoading = true;
		// The grid is m_DongCountX wide (32: the free zone and the custom tiles from 16 on, ExpandedGridSupport).
		Dong dong=m_Dongs[m_DongCountX*y+x];

		string dongLevelName = GetPrefix( x,y);
		Logger.Log("Begin Loading" + x.ToString() + " x " + y.ToString());
		DongProfiler.BeginLoad( dongLevelName );
		MapOverlay.MarkResolving( dongLevelName );
		DongProfiler.Begin( "scene-load" );

        if( AssetLoader.UseWWW()){

			if( AssetLoader.kThreadedLoading ){
				// The extra frame count passed here is m_LateAwakeDelay.
				AsynchronousOperation lAsyncOperation =Application.LoadLevelAdditiveAsynchronous(dongLevelName ,0, m_LateAwakeDelay);
				while(lAsyncOperation.isDone==false) yield return 0;
			}else{
				///Manual Loading
				Application.LoadLevelAdditive(dongLevelName);
			}
			yield return 0;
			dong.m_Loaded=true;
		}else{
			Logger.Log("Application.LoadLevelAdditive " + dongLevelName );
			Application.LoadLevelAdditive(dongLevelName);
			yield return 0;
			dong.m_Loaded=true;
			
		}
		// LoadEnvSound polls until loading, the overlay and mesh combining have finished, so it is
		// started here and not awaited.
		StartCoroutine( LoadEnvSound(x, y) );

		//Reset state
		ms_IsLoading=false;
		
		//Assing terrain
		GameObject go = GameObject.Find( GetPrefix(x, y) + "/" + GetPrefix("Terrain_",x,y) );
		if( go )
		{
			dong.m_Terrain = (Terrain)go.GetComponent(typeof(Terrain));
		}
		
		DongProfiler.Begin( "terrain-stitch" );
		//Setup neighbors
		for(int j=Mathf.Max(y-1,0);j<Mathf.Min(y+2,m_DongCountY);j++)
		{
			for(int i=Mathf.Max(x-1,0);i<Mathf.Min(x+2,m_DongCountX);i++)
			{				
				Dong d = m_Dongs[j*m_DongCountX+i];
				if( d.m_Terrain )
				{
					Terrain left= GetLoadedTerrain(i-1,j);
					Terrain right= GetLoadedTerrain(i+1,j);
					Terrain above= GetLoadedTerrain(i,j+1);
					Terrain below= GetLoadedTerrain(i,j-1);
					// Unity's SetNeighbors argument order is left, top, right, bottom. Here
					// "above" is the cell at y + 1.
					d.m_Terrain.SetNeighbors(left,above,right,below );
					// One terrain is stitched per frame to spread the cost.
					yield return 0;
				}
			}
		}
		
		DongProfiler.Begin( "overlay" );
		yield return StartCoroutine( MapOverlay.ApplyForDong( x, y ) );
		DongProfiler.End();

		Logger.Log("End Loading" + x.ToString() + " x " + y.ToString ());
	
	}

	/// <summary>
	/// Preload a certain dong in a synchronous way
	/// </summary>
	/// <param name="x">X of dong</param>
	/// <param name="y">Y of dong</param>
	/// <returns>Nothing</returns>
	private IEnumerator PreloadDongLocal(int x, int y) 
	{
		// The localised folder string becomes part of the scene and terrain names. If no localised
		// bundle exists for the map, the code falls back to the plain "Map_" names with "_".
		string str=string.Copy(localized.attachFolderNameStr[(int)localized.local]);
		ms_IsLoading = true;
		Dong dong=m_Dongs[m_DongCountX*y+x];
		string dongLevelName = GetPrefix("Map"+str, x,y);
		
		if( AssetLoader.UseWWW()){
            if (AssetLoader.GetLocalMapWWWName(GetPrefix(x,y))== null)
            {
                dongLevelName=GetPrefix(x, y );
                str="_";
            }
		}
		
		Debug.Log("Begin Loading " + dongLevelName );
		if( AssetLoader.UseWWW()){
		//Load dong asynchronous
			if( AssetLoader.kThreadedLoading ){
				AsynchronousOperation lAsyncOperation =Application.LoadLevelAdditiveAsynchronous(dongLevelName ,0, m_LateAwakeDelay);
				while(lAsyncOperation.isDone==false) yield return 0;
			}else{
				///Manual Loading
				Application.LoadLevelAdditive(dongLevelName);
			}
			yield return 0;
			dong.m_Loaded=true;
		}else{
			Logger.Log("Application.LoadLevelAdditive " + dongLevelName );
			Application.LoadLevelAdditive(dongLevelName);
			yield return 0;
			dong.m_Loaded=true;
			
		}
		StartCoroutine( LoadEnvSound(x, y) );

		//Reset state
		ms_IsLoading=false;
		
		//Assing terrain
		GameObject go = GameObject.Find( GetPrefix("Map"+ str,x,y) + "/" + GetPrefix("Terrain"+ str,x,y) );
		if( go )
		{
			dong.m_Terrain = (Terrain)go.GetComponent(typeof(Terrain));
		}
		
		//Setup neighbors
		for(int j=Mathf.Max(y-1,0);j<Mathf.Min(y+2,m_DongCountY);j++)
		{
			for(int i=Mathf.Max(x-1,0);i<Mathf.Min(x+2,m_DongCountX);i++)
			{				
				Dong d = m_Dongs[j*m_DongCountX+i];
				if( d.m_Terrain )
				{
					Terrain left= GetLoadedTerrain(i-1,j);
					Terrain right= GetLoadedTerrain(i+1,j);
					Terrain above= GetLoadedTerrain(i,j+1);
					Terrain below= GetLoadedTerrain(i,j-1);
					d.m_Terrain.SetNeighbors(left,above,right,below );
					yield return 0;
				}
			}
		}
		
		yield return StartCoroutine( MapOverlay.ApplyForDong( x, y ) );

		Logger.Log("End Loading" + x.ToString() + " x " + y.ToString ());
	
	}
	
	private IEnumerator LoadEnvSound(int x, int y) 
	{
		string waitPrefix = GetPrefix(x, y);
		// Waits at most 3600 frames, which is about a minute at 60 fps, then loads the sounds even
		// if the overlay or combining is still busy.
		int guard = 0;
		while (guard < 3600
			&& (ms_IsLoading || !MapOverlay.IsOverlayResolved(waitPrefix)
				|| Combiner.iCombineCount > 0))
		{
			guard++;
			yield return 0;
		}

		string path="EvSound/"+localized.attachStr[(int)localized.local]+"Sound_" + x.ToString("00") +"_" + y.ToString("00")  +".asset";
		AssetLoader.ResultHolder resultHolder2=new AssetLoader.ResultHolder();
		yield return AssetLoader.RequestLoad(path, typeof(EnviroSoundScript), resultHolder2);
		// A missing sound asset for this dong is not an error; the coroutine just ends.
		if(!resultHolder2.result)yield break;
		EnviroSoundScript res=(EnviroSoundScript)resultHolder2.result;

		GameObject newParent=new GameObject("EvSoundRoot");								

		// If the dong root is gone, because it was unloaded or renamed while waiting, the new
		// holder is destroyed and nothing is placed.
		GameObject ap=GameObject.Find(GetPrefix(x,y) );			


		if(ap==null)
		{
			Debug.Log("Dong Object Sound SFX Load Error : " + x.ToString() + "x" + y.ToString());
			Destroy(newParent);
			yield break;									
		}
		newParent.transform.parent=ap.transform;

		AssetLoader.ResultHolder resultHolder=new AssetLoader.ResultHolder();
		foreach(EvSound ev in res.EvSoundArray ){
			resultHolder.result=null;
		// Heap growth around each clip load is charged to the "envsound" profiler bucket.
		long clipHeap = System.GC.GetTotalMemory(false);
		yield return AssetLoader.RequestLoad("Enviro Sound/"+ev.FileName, typeof(AudioClip), resultHolder);
		DongProfiler.Charge( "envsound", System.GC.GetTotalMemory(false) - clipHeap );
			if( resultHolder.result ){							
	
				// The parent can be destroyed during the yield when the dong unloads. The
				// remaining clips are then skipped.
				if(newParent==null) break; //stage ended
				
				//Create the Game Object
				GameObject g = new GameObject("EnviroSound " + ev.FileName);
				g.tag="EnviroSound";
				g.AddComponent(typeof(AudioSource));
				g.audio.playOnAwake = false;
				g.audio.loop = true;
				g.AddComponent(typeof(SoundLoopManager));				
				g.transform.position = ev.Position;
				g.audio.volume= cnOption.soundOption.GetAmbientVolume();
				g.audio.rolloffFactor = 0.4f;							
											
				//Set the clip
				g.audio.clip= (AudioClip)resultHolder.result;
				g.transform.parent=newParent.transform;
				g.audio.rolloffFactor = 0.4f;
			}			
		}
	}

	/// <summary>
	/// Checks wether we must initiate a dong load
	/// This assumes that you can only add one dong load at a time!
	/// </summary>
	/// <returns>True when a load got initiated,, false when no load was initiated </returns>
	/// <param name="x">X location of the Dong were going to check</param>
	/// <param name="y">Y location of the Dong were going to check</param>
	private bool TryPreloadDong( int x, int y )
	{
		if( ms_IsLoading )
		{
			Debug.Log("TryPreloadDong ms_IsLoading " + ms_IsLoading );
			return false;
		}
		Dong dong=m_Dongs[m_DongCountX*y+x];
		if( dong.m_IsLoadable==false)
		{
			Debug.Log("TryPreloadDong m_IsLoadable " + dong.m_IsLoadable );
			return false;
		}

		//The next one will take a several frames to load, so we gotta wait possibly
		if( AssetLoader.UseWWW() ){
			//Check if the dong has been loaded yet
			if( AssetLoader.IsFullLoaded()==false ) {
				Debug.Log("AssetLoader.IsFullLoaded() faile " + GetPrefix("Map_",x,y));
				return false;
			}
			// The overlay's shared bundles may not have arrived yet; wait for them
			if (MapOverlay.EditorMode && !MapOverlay.EditorSharedReady())
				return false;

			//Check if dongs around have been loaded
			for(int j=Mathf.Max(y-1,0);j<Mathf.Min(y+2,m_DongCountY);j++)
			{
				for(int i=Mathf.Max(x-1,0);i<Mathf.Min(x+2,m_DongCountX);i++)
				{
					if( m_Dongs[j*m_DongCountX+i].m_IsLoadable && AssetLoader.IsWWWLoaded(GetPrefix(i,j)+".unity3d") == false ){
						return false;
					}
					// Editor mode also needs each loadable dong's resource bundle
					if (MapOverlay.EditorMode && m_Dongs[j*m_DongCountX+i].m_IsLoadable) {
						// A resource bundle only blocks loading if the version table lists it.
						// Dongs without one load freely.
						string resBundle = GetPrefix(i, j).Replace("Map", "DongResources")
							+ ".resourceFile";
						if (AssetLoader.bundleVersions != null
							&& AssetLoader.bundleVersions.ContainsKey(resBundle)
							&& !AssetLoader.IsWWWLoaded(resBundle))
							return false;
					}
				}
			}
		}else{
			if(Application.CanStreamedLevelBeLoaded(GetPrefix(x,y)) == false)
			{Debug.LogError("Can't load " + GetPrefix(x,y));Attempts++;ms_RepairPending=true;return false;}
		}
		
		//Preload dong asynchronous
		Logger.Log("Start load coroutine2 " + x + " " + y);
		UnityEngine.Coroutine dongCoroutine = null;
		dongCoroutine = StartCoroutine( PreloadDong(x,y));
		// Fade shaders wait on the returned coroutine, so they are applied only after the load,
		// stitching and overlay are done.
		if( !MapOverlay.EditorMode )
            StartCoroutine( SetupDongFadeShaders( dongCoroutine, x, y ) );
        return true;
	}
	
	/// <summary>
	/// Unloads a Dong in a certain place
	/// </summary>
	/// <param name="x">X to unload</param>
	/// <param name="y">Y to unload</param>
	/// <returns>Nothing</returns>
    private IEnumerator UnloadDong(int x,int y)
    {
		// This is a counter rather than a flag, because several unloads may overlap. Loads, GC and
		// readiness all wait for it to reach zero.
		m_IsUnloading++;
		Dong dong=m_Dongs[m_DongCountX*y+x];
		//Reset Dong
		dong.m_Loaded=false;
		dong.m_Terrain=null;
		
		//Find all combined meshes 
		GameObject go = GameObject.Find( GetPrefix(x,y));
        if (go != null)
        {
            // The rename makes later lookups by the plain name miss this dying root. A reload of
            // the same dong then finds its own new root.
            go.name = GetPrefix(x, y) + "_unloading";
            var doomed = new System.Collections.Generic.List<Transform>();
            // Grandchildren are collected first and destroyed in batches of
            // kUnloadDestroysPerFrame, 16 per frame. This avoids one long frame.
            foreach (Transform d in go.transform)
                foreach (Transform e in d)
                    doomed.Add(e);
            int doomedInFrame = 0;
            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i] == null) continue;
                Destroy(doomed[i].gameObject);
                if (++doomedInFrame >= kUnloadDestroysPerFrame)
                {
                    doomedInFrame = 0;
                    yield return null;
                }
            }
            if (go != null) Destroy(go);
        }
        else
        {
            Debug.Log("Didn't find:" + GetPrefix(x, y));
        }
        yield return null;
		// Runs after at least one frame, so destroyed objects are really gone when the purge runs.
		LightmapShadows.PurgeDead();
		m_DongsUnloadedSinceLastAssetUnload++;
		m_IsUnloading--;
	}

	/// <summary>
	/// Calls the GC so resources can be cleaned from memory
	/// </summary>
	public IEnumerator PerformGarbageCollect()
	{
		if( AssetLoader.UseWWW() ){
			Logger.LogWarning("PerformGarbageCollect PerformGarbageCollect PerformGarbageCollect PerformGarbageCollect");
			m_IsUnloading++;
			InAssetGC=true;
			// The Unity asset collect counts as an unload, so loading and other GC wait while it
			// runs.
			AsynchronousOperation l =Resources.GarbageCollectAssets(-1);
			while( l.isDone==false)yield return 0;
			InAssetGC=false;
			m_DongsUnloadedSinceLastAssetUnload=0;	
			m_IsUnloading--;
		}
	}

	private IEnumerator PerformGarbageCollect2()
	{
        // Skips entirely while any unload is running. No retry is queued here.
        if (AssetLoader.UseWWW() && m_IsUnloading == 0)
        {
			InAssetGC=true;
            AsynchronousOperation l = Resources.GarbageCollectAssets(-1);
            while (l.isDone == false) yield return 0;
            InAssetGC=false;
            m_DongsUnloadedSinceLastAssetUnload = 0;
            m_WantAssetGC = false;
        }
	}
	
	/// <summary>
	/// Initializing
	/// </summary>
	private void Awake()
	{
		//Create dongs
		m_Dongs = new Dong[m_DongCountX*m_DongCountY];
		// Every cell gets a Dong object, so lookups by index never meet null after Awake.
		for(int i=0;i<m_Dongs.Length;i++)
		{
			m_Dongs[i] = new Dong();		
		}
		ms_Singleton = this;
		StartCoroutine( ProfilerEndOfFrame() );
	}

	private int m_lastFixedFrame=-1;
	private void LateUpdate() { DongProfiler.MarkLateUpdate(); }
	private void FixedUpdate(){
		// FixedUpdate can run several times in one frame. The profiler is marked only once per
		// frame.
		if( m_lastFixedFrame==Time.frameCount ) return;
		m_lastFixedFrame=Time.frameCount;
		DongProfiler.MarkFixedUpdate();
	}
	private IEnumerator ProfilerEndOfFrame()
	{
		var wait = new WaitForEndOfFrame();
		while(true){ yield return wait; DongProfiler.MarkEndOfFrame(); }
	}

	/// <summary>
	/// Returns whether the dongs around the start position have been loaded
	/// </summary>
	/// <returns>True when ready for play</returns>
	public static bool IsReadyForPlay()
	{
		// Readiness states: -1 means before LoadPosition, 0 means preloading around the start, 2
		// means waiting for unloads to drain, and 1 means playing.
		return m_IsReadyForPlay==1;
	}

	private static int[] ms_DongMinLevel;
	private static int ms_ContentLevelCap=-1;
	private static bool ms_LevelGatingActive=false;
	private const int DONG_EMPTY_LEVEL=999;
	private static Vector3 ms_LastAllowedPos;
	private static bool ms_HasLastAllowedPos=false;

	/// <summary>
	/// Installs the per-dong level bands (y*16+x -> dong level) and the player cap.
	/// Call before LoadPosition. A negative cap disables level gating.
	/// </summary>
	public static void SetContentLevels(int[] dongMinLevel, int cap)
	{
		ms_DongMinLevel=dongMinLevel;
		ms_ContentLevelCap=cap;
		// Gating needs both a non-negative cap and a level table. Otherwise every dong is allowed.
		ms_LevelGatingActive = cap>=0 && dongMinLevel!=null;
		// Loadable flags are refreshed right away only after LoadPosition has run. Before that,
		// LoadPosition itself does the refresh.
		if(ms_LevelGatingActive && m_IsReadyForPlay!=-1 && ms_Singleton!=null) RefreshLoadable();
	}

	public static int GetDongMinLevel(int x,int y)
	{
		if(ms_DongMinLevel==null) return -1;
		// Out-of-grid and no-table cases both return -1.
		if(x<0 || y<0 || x>15 || y>15) return -1;
		return ms_DongMinLevel[16*y+x];
	}

	public static int GetContentLevelCap()
	{
		if(!ms_LevelGatingActive) return -1;
		return ms_ContentLevelCap;
	}

	public static bool IsDongAllowed(int x,int y)
	{
		if(!ms_LevelGatingActive) return true;
		// Positions outside the grid are never blocked.
		if(x<0 || y<0 || x>15 || y>15) return true;
		int minLevel=ms_DongMinLevel[16*y+x];
		// A level of 0 or below, or the 999 empty marker, means the dong is ungated.
		if(minLevel<=0 || minLevel>=DONG_EMPTY_LEVEL) return true;
		return minLevel<=ms_ContentLevelCap;
	}

	public static bool IsPositionAllowed(Vector3 pos)
	{
		return IsDongAllowed(Mathf.FloorToInt(pos.x/m_GridSize),
			Mathf.FloorToInt(pos.z/m_GridSize));
	}

	/// <summary>
	/// Recomputes which dongs may be streamed, from manifest zone membership AND level
	/// gating.
	/// </summary>
	private static void RefreshLoadable()
	{
		for(int y=0;y<m_DongCountY;y++)
			for(int x=0;x<m_DongCountX;x++)
				m_Dongs[m_DongCountX*y+x].m_IsLoadable=
					CachingManifest.singleton.HasDongInZoneType(x,y,ms_ZoneType)
					&& IsDongAllowed(x,y);
	}

	/// <summary>
	/// Snaps the player back to the last allowed position when it lands outside the
	/// character's level ceiling, so the character stops at the boundary.
	/// </summary>
	private void ContentLevelBarrier()
	{
		if(!ms_LevelGatingActive) return;
		if(player==null)
			player=GameObject.FindGameObjectWithTag("Player");
		if(player==null) return;

		Vector3 cur=player.transform.position;
		if(IsPositionAllowed(cur))
		{
			ms_LastAllowedPos=cur;
			ms_HasLastAllowedPos=true;
			return;
		}
		// Until the player has once stood in an allowed dong there is no position to return to, so
		// nothing is moved.
		if(ms_HasLastAllowedPos)
			player.transform.position=ms_LastAllowedPos;
	}

	/// <summary>
	/// Loads the map data for a certain position
	/// </summary>
	/// <param name="position">Position to load first</param>
	public static void LoadPosition(Vector3 position)
	{
		Debug.Log("LoadPosition :" +position.ToString() );

		// A new position always starts without instance trim, and any hidden props are re-enabled.
		ClearInstanceTrim();

		//Load manifest of this position and go forth from there
		int gridX = Mathf.FloorToInt(position.x/m_GridSize);
		int gridY = Mathf.FloorToInt(position.z/m_GridSize);
		// The zone is checked in order tutorial, free, paid. Paid also enables free-zone
		// downloads.
		if( CachingManifest.singleton.IsTutorialZone(gridX,gridY) ){
			ms_ZoneType = ZoneType.TutorialZone;
		}else if( CachingManifest.singleton.IsFreeZone(gridX,gridY) ){
			AssetLoader.ms_LoadFreezone = true;
			ms_ZoneType = ZoneType.FreeZone;
		}else if( CachingManifest.singleton.IsPaidZone(gridX,gridY) ){
			AssetLoader.ms_LoadFreezone = true;
			AssetLoader.ms_LoadPayzone = true;
			ms_ZoneType = ZoneType.PaidZone;
		}else{
			Logger.LogError("Dong "+gridX+" x "+gridY+" not found in manifest");
		}
		
		//Now set up the loadable bit for each dong
		RefreshLoadable();

		// Moves readiness from -1 to 0, so Update starts the initial preload phase.
		m_IsReadyForPlay=0;
		// Fetch the shared bundles early, in parallel with the dong scenes, so the
		// per-dong overlay assembly finds them already cached
		ms_Singleton.StartCoroutine( MapOverlay.PreloadSharedBundles() );
		ResourceLocator.SetPosition(position);

		//Initialize for the first time
		ms_Singleton.UpdatePosition(position);

	}
	
	/// <summary>
	/// Get the squared distance between a position and a certain dong
	/// </summary>
	/// <param name="position">Position to measure distance from</param>
	/// <param name="x">X of dong</param>
	/// <param name="y">Y of dong</param>
	/// <returns></returns>
	private float GetSqrDistance(Vector3 position, int x, int y)
	{
		float left   = x*m_GridSize;
		float right  = (x+1)*m_GridSize;
		float bottom = y*m_GridSize;
		float top    = (y+1)*m_GridSize;

		float xd = 0f;
		float yd = 0f;
		
		if( position.x < left )
		{	
			xd = Mathf.Abs(left-position.x);
		}
		else if ( position.x > right ){
			xd = Mathf.Abs(right-position.x);
		}
		
		if( position.z < bottom )
		{
			yd = Mathf.Abs(bottom-position.z);
		}
		else if ( position.z > top ){
			yd = Mathf.Abs(top-position.z);
		}
	
		return xd*xd + yd*yd;
	}

	public static bool EnableInstanceTrim=true;
	private static bool ms_InstanceTrim=false;
	private static int ms_InstanceDongX=-1;
	private static int ms_InstanceDongY=-1;
	private static bool ms_InstanceTrimUnconfirmed=false;
	private static float ms_InstanceTrimExpiry=0f;
	private const float kInstanceTrimProbation=30f;
	/// <summary>
	/// Instance radii: preload 128 units, unload 256, and props are hidden beyond 160.
	/// </summary>
	private const float kInstancePreloadRadiusSqr=16384f;
	private const float kInstanceUnloadRadiusSqr=65536f;
	private const float kForeignPropDistanceSqr=25600f;
	private const float kForeignCullInterval=0.5f;

	/// <summary>
	/// Instance mode: the streaming radii shrink around the player's dong and props of
	/// other dongs are hidden by distance. Turning trim OFF restores the normal streaming
	/// window, so leaving an instance never needs a relog.
	/// </summary>
	public static void SetInstanceTrim(bool on, Vector3 playerPos, bool confirmed)
	{
		if(!on || !EnableInstanceTrim)
		{
			ClearInstanceTrim();
			return;
		}
		ms_InstanceTrim=true;
		ms_InstanceDongX=Mathf.FloorToInt(playerPos.x/m_GridSize);
		ms_InstanceDongY=Mathf.FloorToInt(playerPos.z/m_GridSize);
		// An unconfirmed trim is dropped by UpdatePosition after kInstanceTrimProbation seconds,
		// 30.
		ms_InstanceTrimUnconfirmed=!confirmed;
		ms_InstanceTrimExpiry=Time.time+kInstanceTrimProbation;
	}

	public static void ClearInstanceTrim()
	{
		ms_InstanceTrim=false;
		ms_InstanceTrimUnconfirmed=false;
		ms_InstanceDongX=-1;
		ms_InstanceDongY=-1;
		RestoreForeignProps();
		ms_ForeignProps.Clear();
		ms_ForeignKey=0;
	}

	public static bool IsInstanceTrimActive(){ return ms_InstanceTrim; }

	private static float PreloadRadiusSqr()
	{
		// The normal radii are 280 to load and 340 to unload. The gap stops a dong at the edge
		// from loading and unloading repeatedly.
		return ms_InstanceTrim ? kInstancePreloadRadiusSqr
			: m_LoadDistance*m_LoadDistance;
	}

	private static float UnloadRadiusSqr()
	{
		return ms_InstanceTrim ? kInstanceUnloadRadiusSqr
			: m_UnloadDistance*m_UnloadDistance;
	}

	// A hash of the loaded foreign dongs, not their count: a count cannot tell "B and C
	// loaded" apart from "A and B loaded", which is exactly the neighbor-change case that
	// needed refreshing.
	private static int ComputeForeignKey()
	{
		int key=17;
		for(int d=0; d<m_DongCountX*m_DongCountY; d++)
		{
			if(!m_Dongs[d].m_Loaded) continue;
			int px=d%m_DongCountX, py=d/m_DongCountX;
			if(px==ms_InstanceDongX && py==ms_InstanceDongY) continue;
			// The dong index goes in with +1 so that dong 0 still changes the key.
			key=key*31+(d+1);
		}
		return key;
	}

	private static void GatherForeignProps()
	{
		RestoreForeignProps();
		ms_ForeignProps.Clear();
		for(int y=0; y<m_DongCountY; y++)
		{
			for(int x=0; x<m_DongCountX; x++)
			{
				if(!m_Dongs[y*m_DongCountX+x].m_Loaded) continue;
				if(x==ms_InstanceDongX && y==ms_InstanceDongY) continue;
				GameObject go=GameObject.Find(GetPrefix(x,y));
				if(go==null) continue;
				foreach(Component c in go.GetComponentsInChildren(typeof(Renderer)))
				{
					Renderer r=c as Renderer;
					if(r==null) continue;
					// a Terrain component is the ground the player walks on; never hide it
					if(r.GetComponent(typeof(Terrain))!=null) continue;
					ForeignProp p=new ForeignProp();
					p.r=r;
					p.pos=r.bounds.center;
					p.hidden=false;
					ms_ForeignProps.Add(p);
				}
			}
		}
	}

	private static void RestoreForeignProps()
	{
		for(int i=0;i<ms_ForeignProps.Count;i++)
		{
			ForeignProp p=ms_ForeignProps[i];
			// Only renderers this code disabled are re-enabled. Ones that were already off stay
			// off.
			if(p.hidden && p.r!=null) p.r.enabled=true;
			p.hidden=false;
		}
	}

	private class ForeignProp { public Renderer r; public Vector3 pos; public bool hidden; }
	private static List<ForeignProp> ms_ForeignProps=new List<ForeignProp>();
	private static int ms_ForeignKey=0;
	private static float ms_NextForeignCull=0f;

	private void ForeignPropTick()
	{
		if(!ms_InstanceTrim)
		{
			if(ms_ForeignProps.Count>0)
			{
				RestoreForeignProps();
				ms_ForeignProps.Clear();
				ms_ForeignKey=0;
			}
			return;
		}
		// Props are not regathered while the set of objects is changing. The key check waits for a
		// stable scene.
		if(ms_IsLoading || m_IsUnloading!=0 || Combiner.iCombineCount>0) return;
		if(Time.time<ms_NextForeignCull) return;
		ms_NextForeignCull=Time.time+kForeignCullInterval;

		int key=ComputeForeignKey();
		if(key!=ms_ForeignKey){ GatherForeignProps(); ms_ForeignKey=key; }
		if(ms_ForeignProps.Count==0) return;

		Vector3 p=player!=null ? player.transform.position : m_PreloadPosition;
		for(int i=0;i<ms_ForeignProps.Count;i++)
		{
			ForeignProp fp=ms_ForeignProps[i];
			if(fp.r==null) continue;
			if((fp.pos-p).sqrMagnitude>kForeignPropDistanceSqr)
			{
				// Only renderers that are currently enabled are hidden and marked, so restore
				// never turns on something that was off.
				if(!fp.hidden && fp.r.enabled){ fp.r.enabled=false; fp.hidden=true; }
			}
			else if(fp.hidden)
			{
				fp.r.enabled=true;
				fp.hidden=false;
			}
		}
	}

	private float m_NextUpdateTime;

	/// <summary>
	/// Update the loading system, loads and unloads when needed
	/// </summary>
	private void Update () 
	{
		DongProfiler.MarkUpdate( m_lastFixedFrame==Time.frameCount );
		ContentLevelBarrier();
		DongProfiler.Tick();
		DongProfiler.MaybeEndLoad();
		Combiner.ms_CombineMeshesTime=0f;

		if(Time.time < m_NextUpdateTime){
			return;
		}	
		// The streaming logic runs about 15 times a second. Profiling and the level barrier still
		// run every frame.
		m_NextUpdateTime=Time.time+0.06666667f;

		ForeignPropTick();

		Vector3 pos = m_PreloadPosition;		
		int x = Mathf.FloorToInt(pos.x/m_GridSize);
		int y = Mathf.FloorToInt(pos.z/m_GridSize);

		if( m_IsReadyForPlay==1)
		{
			//Update position of player if we are ready to play
			if(player==null){
					player = GameObject.FindGameObjectWithTag("Player");
			}
			if(player != null ){
				
				pos = player.transform.position;
				x = Mathf.FloorToInt(pos.x/m_GridSize);
				y = Mathf.FloorToInt(pos.z/m_GridSize);
				ResourceLocator.SetPosition(pos);
				UpdatePosition(pos);
				// The custom zone's props root (FFCustomZone_16_00) comes in once its authored map is loaded.
				Zone160DongRootSupport.Tick(pos);

				//When we move from one Dong to another we need to free resources first
				//to create space for new ones.
				if( (pos - m_LastStillPos).sqrMagnitude > 0.25f )
				{
					m_LastStillPos = pos;
					m_StillSince = Time.time;
				}

				if( m_LastGridPositionX != x || m_LastGridPositionY != y )
				{
					//Arm the asset GC once enough dongs were unloaded
					if (m_DongsUnloadedSinceLastAssetUnload >= kDongsPerAssetGC)
						m_WantAssetGC = true;
				}
				// The GC cost is not moving: take it a moment after the player stops,
				// and never while a dong is in flight. The count gate remains the upper
				// bound, so a long walk with no stop still collects.
				bool stopGate  = (Time.time - m_StillSince) > 2f;
				// After 12 unloads without a collect, the GC runs even while the player keeps
				// moving.
				bool countGate = m_DongsUnloadedSinceLastAssetUnload >= 3 * kDongsPerAssetGC;
				if( m_WantAssetGC && !ms_IsLoading && m_IsUnloading == 0 && Combiner.iCombineCount == 0
					&& (stopGate || countGate) )
				{
					m_WantAssetGC = false;
					StartCoroutine( PerformGarbageCollect() );
				}
					
			}else{
				//Unload all the dongs...
				//Instead of letting it deteriorate in some places, we unload everything always
				//when there is no player/manifest inactive
				UnloadAllDongs();
				
				//When we stop at the spot all the resources of the dongs 
				//may still linger around. So it's important to call
				//the asset garbage collect!
				if( m_DongsUnloadedSinceLastAssetUnload != 0 && m_IsUnloading==0)
				{
					StartCoroutine( PerformGarbageCollect() );
				}
			}
		}else if( m_IsReadyForPlay==0 ){
			UpdatePosition(pos);
			//Check if dongs around have been loaded yet and if so hang on!
			bool cont=true;
			// Preloading counts as done only when no loadable, unloaded cell in the 3×3 block lies
			// within the preload radius.
			float DD=PreloadRadiusSqr();
			int jmax=Mathf.Min(y+2,m_DongCountY);
			int jmin=Mathf.Max(y-1,0);
			int imax=Mathf.Min(x+2,m_DongCountX);
			int imin=Mathf.Max(x-1,0);
			for(int j=jmin; j<jmax && cont; j++)
			{
				for(int i=imin; i<imax; i++)
				{
					Dong d = m_Dongs[j*m_DongCountX+i];
                    if (!d.m_Loaded && d.m_IsLoadable)
                    {
                        if (GetSqrDistance(pos, i, j) < DD)
                        { cont = false; break; }
                    }

				}
			}
			if( cont )
            {
				StartCoroutine( PerformGarbageCollect() );
				m_IsReadyForPlay=2;
			}
		}else if( m_IsReadyForPlay==2 ){
			// Play begins only after outstanding unloads, including the starting GC, have
			// finished.
			if(m_IsUnloading==0) m_IsReadyForPlay=1;
		}
		m_LastGridPositionX=x;
		m_LastGridPositionY=y;
	}

	/// <summary>
	/// dongs holds x,y pairs. Returns the nearest dong whose scene bundle is not yet downloaded, or
	/// null when all are.
	/// </summary>
	public static string GetBestWWWDownloadDong( int[] dongs){
		float MIND=float.PositiveInfinity;
		int best_x=-1;
		int best_y=-1;

		for(int i=0;i<dongs.Length;i+=2){
				int x=dongs[i];
				int y=dongs[i+1];
				float D=ms_Singleton.GetSqrDistance(m_PreloadPosition,x,y);
				if(D<MIND){					
					if(!AssetLoader.IsWWWLoaded(GetPrefix(x,y)+".unity3d")){
						MIND=D;
						best_x=x;
						best_y=y;
					}
				}
		}
		if(best_x==-1) return null;
		return GetPrefix(best_x,best_y); 
	}
	
	
	/// <summary>
	/// Completely unloads the whole dong system to start all over again
	/// </summary>
	public void UnloadAllDongs()
	{
		// At most one unload is started per call, and none while anything is loading or unloading.
		if( ms_IsLoading==false && m_IsUnloading==0)
		{
			for(int i=0;i<m_DongCountY;i++)
			{
				for(int j=0;j<m_DongCountX;j++)
				{
					if(m_Dongs[i*m_DongCountX+j].m_Loaded){
						StartCoroutine( UnloadDong(j,i));
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Takes care of initiating dong loads
	/// </summary>
	/// <param name="position">Position to check</param>
	public void UpdatePosition(Vector3 position)
	{
		m_PreloadPosition=position;

		// Track the player's dong while instance-trimmed, so exit expands around where the
		// character actually is, not wherever they happened to stand at entry.
		if(ms_InstanceTrim)
		{
			// Trim is only cleared on expiry if the server never confirmed the entry.
			if(ms_InstanceTrimUnconfirmed && Time.time>ms_InstanceTrimExpiry)
			{
				// Entry was never confirmed by the server: stop trimming. (SECURITY)
				Logger.Log("Instance trim expired unconfirmed, back to normal streaming");
				ClearInstanceTrim();
			}
			else
			{
				ms_InstanceDongX=Mathf.FloorToInt(position.x/m_GridSize);
				ms_InstanceDongY=Mathf.FloorToInt(position.z/m_GridSize);
			}
		}

		//If we're still loading, forget about it!!
		if(ms_IsLoading || m_IsUnloading!=0) return;
		
		//Check if we need to unload
		for(int i=0;i<m_DongCountY;i++)
		{
			for(int j=0;j<m_DongCountX;j++)
			{
				if( m_Dongs[i*m_DongCountX+j].m_Loaded && this.GetSqrDistance(position,j,i) > UnloadRadiusSqr() )
				{
					StartCoroutine( UnloadDong(j,i));
					return;
				}			
			}
		}

		//Did we player at least enter one of the map stages
		int px =Mathf.FloorToInt(position.x/m_GridSize);
		int py =Mathf.FloorToInt(position.z/m_GridSize);
		
		//Check if we need to load theres still preload space around us
		float D = PreloadRadiusSqr();
		int DX=-1;
		int DY=-1;
		int jmax=Mathf.Min(py+2,m_DongCountY);
		int jmin=Mathf.Max(py-1,0);
		int imax=Mathf.Min(px+2,m_DongCountX);
		int imin=Mathf.Max(px-1,0);
		for(int j=jmin; j<jmax; j++)
		{
			for(int i=imin; i<imax; i++)
			{
				Dong d = m_Dongs[j*m_DongCountX+i];
				if( !d.m_Loaded && d.m_IsLoadable)	
				{
					float tsqD = GetSqrDistance(position,i,j);
					if(tsqD < D){
						D=tsqD;
						DX=i;
						DY=j;
					}
				}
			}
		}
		//If we found one try to load it
		if(DX!=-1) TryPreloadDong(DX,DY);
	}
	
	private Terrain GetLoadedTerrain(int x, int y)
	{
		if(x>=0 && x<m_DongCountX && y>=0 && y<m_DongCountY )
		{
			Dong d = m_Dongs[y*m_DongCountX+x];
			if(d.m_Loaded==true) return d.m_Terrain;
		}
		return null;
	}
	
    public static DongLoader ms_Singleton = null;

    private static bool ms_IsLoading = false;
	
	//Count of dong unloads in progress
	private static int m_IsUnloading =0;
	
	//This delay buys the game an extra amount of frames needed 
	const int m_LateAwakeDelay = 15;
    //
    private static int m_LastGridPositionX = 0;
    private static int m_LastGridPositionY = 0;
	
	/// <summary>
	/// The unload distance must stay above the load distance, or dongs would load and unload
	/// repeatedly.
	/// </summary>
	private const float  m_LoadDistance   = 280f; //Should be even to m_UnloadDistance to prevent thrashing
	private const float  m_UnloadDistance = 340f; //DO NOT MAKE THIS SMALLER THAN LOADDISTANCE OR JUST KEEP 20 units!!
	private const float  m_GridSize    = 512;
	private const int m_DongCountX = 32;
	private const int m_DongCountY = 16;

	private static int m_DongsUnloadedSinceLastAssetUnload =0;
	private static bool  m_WantAssetGC=false;
	private static Vector3 m_LastStillPos=Vector3.zero;
	private static float m_StillSince=0f;
	// Objects destroyed per frame during the polite teardown; the walk only
	// stops on frames that destroy something.
	private const int kUnloadDestroysPerFrame = 16;
	// Unload-side asset GC cadence: every 4th dong still bounds memory.
	private const int kDongsPerAssetGC = 4;
    private static ZoneType ms_ZoneType=ZoneType.TutorialZone;
	
	/// <summary>
	/// Representation of a Dong
	/// </summary>
	public class Dong
	{
		public Dong()
		{
		}
		public bool m_Loaded;
		public bool m_DidSetupColors;
		public Terrain m_Terrain;
		public float m_FogDepth=0;
		public Color m_Fog=Color.black;
		public Color m_Sky=Color.black;
		public Color m_Light=Color.black;
		
		public bool m_IsLoadable=true;
		public string m_DongName="";
	}

	/// <summary>
	/// This is the z = 0 start before any position is set, in dong (13, 0).
	/// </summary>
	private static Vector3 m_PreloadPosition = new Vector3(6912f, 1792);
	private static Dong[] m_Dongs;
	private static int m_IsReadyForPlay=-1;
	
	static float fGabageTime=0;

	private GameObject player;

	private static Texture fogSlopeTex = null;
	private static Dictionary<string, Shader> s_fadeShaderCache = new Dictionary<string, Shader>();

private static Shader FindFadeShader(string name)
	{
		Shader shd;
		// A null result is cached too, so a missing fade shader is looked up only once.
		if (s_fadeShaderCache.TryGetValue(name, out shd))
			return shd;
		shd = Shader.Find(name);
		s_fadeShaderCache[name] = shd;
		return shd;
	}

	/// <summary>
	/// Only these render layers get fade shaders. Objects on other layers are left as they are.
	/// </summary>
	private static string FadeSuffixForLayer(int layer)
	{
		switch (layer)
		{
			case 0:  return "normal";
			case 12: return "small";
			case 15: return "huge";
			case 16: return "tiny";
			default: return null;
		}
	}

	private static void SetFadeShader(Transform t, string suffix)
	{
		Renderer rend = t.renderer;
		if (rend == null)
			return;
		Material mat = rend.sharedMaterial;
		if (mat == null || mat.shader == null)
			return;
		string baseName = mat.shader.name;
		// Only alpha-blended shaders of this family have fade variants.
		if (baseName.IndexOf("normal_blendSrcalphaInvsrcalpha") < 0)
			return;
		Shader fadeShader = FindFadeShader(baseName + "_fade_" + suffix);
		if (fadeShader == null || fogSlopeTex == null)
			return;
		// material, unlike sharedMaterial, gives this renderer its own copy, so the shader swap
		// does not touch other objects.
		Material newMat = rend.material;
		newMat.shader = fadeShader;
		newMat.SetTexture("_FogTex", fogSlopeTex);
	}

	private const float kFadeShaderTimePerFrame = 0.002f;

	public static IEnumerator SetupDongFadeShaders(UnityEngine.Coroutine c, int x, int y)
	{
		// Wait for the dong's load coroutine to finish
		yield return c;

		DongProfiler.Begin("fade-shaders");

		GameObject go = GameObject.Find(GetPrefix(x, y));
		if (go == null)
		{
			DongProfiler.End();
			yield break;
		}

		if (fogSlopeTex == null)
		{
			fogSlopeTex = AssetLoader.Load("TutorialAssets/fogslope.tif", typeof(Texture), true, false, true) as Texture;
			if (fogSlopeTex == null)
			{
				Logger.LogError("SetFadeShaders -- could not find fog slope texture!");
				// If the fog texture fails to load, the coroutine ends here without calling
				// DongProfiler.End.
				yield break;
			}
		}

		// Iteratively find fade-suffixed meshes and set shader per frame
		List<Transform> pending = new List<Transform>();
		List<string> suffixes = new List<string>();

		foreach (Transform layerT in go.transform)
		{
			string suffix = FadeSuffixForLayer(layerT.gameObject.layer);
			if (suffix == null) continue;
			foreach (Transform child in layerT)
			{
				pending.Add(child);
				suffixes.Add(suffix);
			}
		}

		float lastYield = Time.realtimeSinceStartup;

		// Walks the hierarchy depth-first with an explicit stack. Children inherit the suffix of
		// their top layer object.
		while (pending.Count > 0)
		{
			int last = pending.Count - 1;
			Transform t = pending[last];
			string suffix = suffixes[last];
			pending.RemoveAt(last);
			suffixes.RemoveAt(last);

			if (t == null) continue;

			SetFadeShader(t, suffix);

			foreach (Transform child in t)
			{
				pending.Add(child);
				suffixes.Add(suffix);
			}

			// The walk yields after about 2 ms of real time per frame.
			if (Time.realtimeSinceStartup - lastYield > kFadeShaderTimePerFrame)
			{
				yield return 0;
				lastYield = Time.realtimeSinceStartup;
			}
		}

		DongProfiler.End();
	}
}
