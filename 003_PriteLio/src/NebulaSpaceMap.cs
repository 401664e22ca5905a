/*
 * Draws a globe minimap and a larger navigation globe for body 0 or 1 while the player is in a
 * space position. Player gates every draw, picks the active body and loads that player's saved
 * preferences. Frame must set the shared up/north/east basis and viewZoom before Globe renders the
 * body material into a render texture, and before Project, Unproject and Heading place icons.
 * Markers then draws each icon through a GL pass, and any hovered label is collected in the static
 * hover string. Release frees the GPU objects once the player leaves space.
 */
using UnityEngine;

/// Provider-independent atlas controller. Markers use spherical dot/cross-product projection, not Unity Y-rotations.
public static class NebulaSpaceMap {
 static Texture2D atlas,globe,shipIcon;
 static Color[] atlasPixels;
 static GameObject atlasOwner;
 static int atlasBody,selectedBody=-1;
 /// <summary>
 /// Only up is read here; with north and east it forms the view basis that Frame rewrites before
 /// each projection.
 /// </summary>
 static Vector3 up,forward,right;
 // Shared geography, body-specific render owner.
 static Texture2D[] atlases;static Color[][] bodyPixels;static GameObject[] owners;
 /// <summary>
 /// zoom is the world map's user zoom, kept between 1 and 4; viewZoom is the scale of whichever
 /// view was framed last. worldSeen starts 10 s in the past, so the first DrawWorld call resets the
 /// view.
 /// </summary>
 static Texture2D jetIcon;static Color[] globePixels;static int activeBody=-1,globeBody,preferencePlayer;static float span,globeSpan,nextGlobe,worldSeen=-10f,zoom=1f,viewZoom=1f;
 static Vector2 center;static Vector3 north,east,lastRasterUp;
 /// <summary>
 /// maps is indexed by body, globes by slot: 0 is the minimap and 1 the world map.
 /// </summary>
 static Material[] maps=new Material[2];static RenderTexture[] globes=new RenderTexture[2];
 /// <summary>
 /// Each waypoint is stored as (body+1, u, v) in Geographic coordinates; an x of 0 marks a free
 /// slot.
 /// </summary>
 static Vector3[] waypoints=new Vector3[6];static bool showJets=true,showPoints=true,showBases=true;
 /// <summary>
 /// Gives one colour per waypoint slot, so all six slots have an entry.
 /// </summary>
 static Color[] colors={Color.cyan,Color.yellow,new Color(1,.4f,.7f),new Color(0.4f,1,0.3f),new Color(1,.6f,.2f),new Color(.6f,.5f,1)};
 static Texture2D pinIcon;
 /// <summary>
 /// miniBody is -1 until a minimap frame runs, which makes the first heading snap instead of blend;
 /// worldUp and worldNorth hold the world globe's orientation between frames.
 /// </summary>
 static int miniBody=-1;static Vector3 miniNorth;static Vector3 worldUp,worldNorth;
 /// <summary>
 /// Cleared before markers are drawn and set by Mark when the mouse is over a labelled icon.
 /// </summary>
 static string hover="";

 /// Equirectangular projection. normal is body-local; longitude 0 is +Z.
 public static Vector2 Geographic(Vector3 normal){normal.Normalize();
  return new Vector2(Mathf.Repeat(Mathf.Atan2(normal.x,normal.z)/(Mathf.PI*2f),1f),Mathf.Acos(Mathf.Clamp(normal.y,-1f,1f))/Mathf.PI);}

 static Transform Player(){
  // Leaving space releases the cached materials and render textures, so they are rebuilt on
  // return.
  if(!GameFrame.IsReadyForPlay())return null;Transform player=UserContainer.GetPlayer();
  if(player==null||!Zone160DongRootSupport.IsSpacePosition(player.position)){Release();return null;}
  // The previous activeBody is passed in so the body choice can depend on it; preferences reload
  // only when the player id changes.
  activeBody=NebulaPlanetKinematics.SelectBody(player.position,activeBody);LoadPreferences();return player;
 }
 /// <summary>
 /// Caches the body's owner object, its atlas texture and a CPU copy of the pixels, which Sample
 /// reads. Setting globeBody to -1 marks any globe built from an older atlas as stale.
 /// </summary>
 static bool Load(int body){
  if(owners[body]!=null&&atlases[body]!=null)return true;
  owners[body]=GameObject.Find("NS_GeographicMap_"+body);
  if(owners[body]==null||owners[body].renderer==null)return false;
  atlases[body]=owners[body].renderer.sharedMaterial.mainTexture as Texture2D;
  if(atlases[body]==null)return false;
  bodyPixels[body]=atlases[body].GetPixels();globeBody=-1;return true;
 }
 /// <summary>
 /// Draws a 16x16 marker centred on a normalized point in area. GUI.color is restored in finally
 /// even if drawing throws.
 /// </summary>
 static void Icon(Rect area,Vector2 point,bool ship,string label){Color old=GUI.color;try{GUI.color=ship?new Color(1,.8f,0.15f,1):Color.cyan;Rect r=new Rect(area.x+point.x*area.width-8,area.y+point.y*area.height-8,16,16);
  // The ship texture is built once as a 17x17 white mask on clear pixels, so GUI.color tints it.
  if(ship){if(shipIcon==null){shipIcon=new Texture2D(17,17,TextureFormat.ARGB32,false);Color[] cr=new Color[289];for(int y=0;y<17;y++)for(int x=0;x<17;x++)if(Mathf.Abs(x-8)<=1&&y>=2||(y>=5&&y<=9&&Mathf.Abs(x-8)<=12-y)||(y<=3&&Mathf.Abs(x-8)<=4))cr[y*17+x]=Color.white;shipIcon.SetPixels(cr);shipIcon.Apply();}GUI.DrawTexture(r,shipIcon);}else GUI.Label(r,"+");
  if(label.Length>0)GUI.Label(new Rect(r.x+18,r.y-3,240,24),label);}finally{GUI.color=old;}}
 public static bool DrawMini(priteLioNanocom hud){
  // Layout and input events stop here and return true; everything below only draws on Repaint.
  Transform player=Player();if(player==null)return false;hud.dongName=activeBody==0?"KND Moon Base":"Mars";
  if(Event.current.type!=EventType.Repaint)return true;
  Rect r=hud.minimapRect;r.x+=Screen.width-hud.WindowRect.width;
  // rad is the outward surface normal under the player. head is the player's forward with its
  // radial part removed, so it lies along the ground.
  Vector3 rad=(player.position-NebulaSpaceDefinition.Center(activeBody)).normalized;
  Vector3 head=player.forward-rad*Vector3.Dot(player.forward,rad);
  // The previous north is first projected onto the new tangent plane so that it stays
  // perpendicular to rad.
  miniNorth=Tangent(miniNorth,rad);
  // 1-exp(-dt*12) gives a blend that does not depend on frame rate. When the body changes, the
  // heading snaps. A nearly vertical forward keeps the old heading.
  if(head.sqrMagnitude>.01f)miniNorth=miniBody==activeBody?Vector3.Slerp(miniNorth,head.normalized,1f-Mathf.Exp(-Time.deltaTime*12f)):head.normalized;
  // Sets the scale to 2.5 at a ratio of 4 or less and 1 at 8 or more; a ratio of 6 gives 1.75.
  miniBody=activeBody;Frame(rad,miniNorth,Mathf.Lerp(2.5f,1f,Mathf.Clamp01((hud.fMiniMapRatio-4f)/4f)));hover="";
  if(Globe(r,activeBody,0))Markers(r,activeBody,player,hud.mapIcons);else GUI.Label(r,"Loading globe...");
  // Projects world +Y onto the tangent plane and places "N" at 0.41 of the rect from its centre in
  // that direction.
  Vector3 n=Tangent(Vector3.up,up);Vector2 nd=new Vector2(Vector3.Dot(n,east),-Vector3.Dot(n,north))*.41f;GUI.Label(new Rect(r.x+(.5f+nd.x)*r.width-5,r.y+(.5f+nd.y)*r.height-8,18,18),"N");
  if(hover.Length>0)GUI.Label(new Rect(Mathf.Max(0,r.xMax-250),r.yMax+8,250,24),hover);return true;}
 public static bool DrawWorld(WorldMapMode map,Rect window){Transform player=Player();if(player==null)return false;
  // Resets the view to the player when the map has not been drawn for more than 0.5 s of real
  // time, as happens when it is reopened.
  if(Time.realtimeSinceStartup-worldSeen>.5f){selectedBody=activeBody;zoom=1;Focus(player.position-NebulaSpaceDefinition.Center(activeBody));}worldSeen=Time.realtimeSinceStartup;
  // The globe square uses whatever room is left after the 350 px side panel and 182 px of header
  // and footer.
  bool close=false;GUISkin oldSkin=GUI.skin;if(map.pMenuSkin!=null)GUI.skin=map.pMenuSkin;float side=Mathf.Min(window.width-350,window.height-182);Rect e=new Rect(28,100,side,side);bool hasTexture=false;
  GUI.BeginGroup(window);try{GUI.Box(new Rect(0,0,window.width,window.height),"");
   GUI.Label(new Rect(28,18,window.width-80,28),(selectedBody==0?"KND MOON BASE":"MARS")+" / PLANET NAVIGATION");
   if(GUI.Button(new Rect(28,54,112,28),"MOON")){selectedBody=0;zoom=1;Focus(NebulaSpaceDefinition.DockNormal(0));}
   if(GUI.Button(new Rect(150,54,112,28),"MARS")){selectedBody=1;zoom=1;Focus(NebulaSpaceDefinition.DockNormal(1));}
   if(GUI.Button(new Rect(272,54,125,28),"MY VIEW")){selectedBody=activeBody;zoom=1.6f;Focus(player.position-NebulaSpaceDefinition.Center(activeBody));}
   if(GUI.Button(new Rect(412,54,36,28),"+"))zoom=Mathf.Min(4,zoom*1.25f);
   if(GUI.Button(new Rect(458,54,36,28),"-"))zoom=Mathf.Max(1,zoom/1.25f);
   // Frames the view before input handling so that Unproject and the drag axes use the orientation
   // the user sees.
   close=GUI.Button(map.close_butRect,"",GUI.skin.GetStyle("CloseButton"));Frame(worldUp,worldNorth,zoom);
   // mv is the mouse position normalized to the globe square. Inside the group, mousePosition is
   // group-relative, which matches e.
   Event ev=Event.current;Vector2 mv=new Vector2((ev.mousePosition.x-e.x)/side,(ev.mousePosition.y-e.y)/side);Vector2 cd=mv-new Vector2(.5f,.5f);
   // A squared distance below 0.25 keeps input to the disc inscribed in the square.
   if(cd.sqrMagnitude<.25f){
    // Each scroll step multiplies zoom by 1.12^-delta. For example, a delta of 3 divides zoom by
    // about 1.40, and the result is clamped to 1–4.
    if(ev.type==EventType.ScrollWheel){zoom=Mathf.Clamp(zoom*Mathf.Pow(1.12f,-ev.delta.y),1,4);ev.Use();}
    else if(ev.type==EventType.MouseDrag&&ev.button==0){Quaternion turn=Quaternion.AngleAxis(-ev.delta.x*160/side/zoom,north)*Quaternion.AngleAxis(-ev.delta.y*160/side/zoom,east);worldUp=(turn*worldUp).normalized;worldNorth=Tangent(turn*worldNorth,worldUp);ev.Use();}
    else if(ev.type==EventType.MouseDown&&ev.button==1){EditWaypoint(Geographic(Unproject(mv)));ev.Use();}
   }Frame(worldUp,worldNorth,zoom);hover="";
   // Framed again so the drawn globe reflects this event's zoom and rotation.
   hasTexture=Globe(e,selectedBody,1);
   float x=e.xMax+28,w=window.width-x-28,y=106;GUI.Label(new Rect(x,y,w,34),"FLEET & LANDING SITES");y+=42;
   for(int i=0;i<2;i++){Vector3 jet;int body;bool occupied;bool found=ProvidenceClient.GetJet(i,out jet,out body,out occupied);
    // A jet is reported in flight when it is more than 60 m beyond the body's radius.
    string state=!found?"waiting for server":(body==0?"Moon":"Mars")+(occupied?" / occupied":" / available");if(found&&Vector3.Distance(jet,NebulaSpaceDefinition.Center(body))>NebulaSpaceDefinition.Radius(body)+60)state+=" / in flight";
    GUI.Label(new Rect(x,y,w,26),"PROVIDENCE JET "+(i+1)+" / "+state);y+=28;
    if(found){float d=Vector3.Distance(player.position,jet);if(GUI.Button(new Rect(x,y,w,28),"LOCATE JET "+(i+1)+"   /   "+d.ToString("0")+" m")){selectedBody=body;zoom=1.6f;Focus(jet-NebulaSpaceDefinition.Center(body));}}y+=42;
   }if(GUI.Button(new Rect(x,y,w,28),"LOCATE HOME DOCK")){zoom=1.6f;Focus(NebulaSpaceDefinition.DockNormal(selectedBody));}y+=38;
   GUI.Label(new Rect(x,y,w,60),"Yellow jet: available   Cyan jet: occupied\nBlue pin: home dock, not a spare jet\nRim arrow: target beyond this view");
   // Preferences are written only when a toggle actually changes.
   y+=68;bool oldJets=showJets,oldPts=showPoints,oldBases=showBases;showJets=GUI.Toggle(new Rect(x,y,120,25),showJets,"JETS");showBases=GUI.Toggle(new Rect(x+135,y,w-135,25),showBases,"DOCKS");y+=32;showPoints=GUI.Toggle(new Rect(x,y,w,25),showPoints,"WAYPOINTS");y+=32;if(oldJets!=showJets||oldPts!=showPoints||oldBases!=showBases)SavePreferences();
   GUI.Label(new Rect(28,window.height-64,window.width-56,45),"Drag the globe to rotate. Scroll or +/- to zoom. MY VIEW finds you.\nRight-click the globe to add/remove up to six saved waypoints. Your arrow shows heading; the faint cone shows the camera.");
  }finally{GUI.EndGroup();GUI.skin=oldSkin;}
  // Markers are drawn after EndGroup with e moved into window coordinates. The GL pass places
  // vertices by GUI.matrix, which does not include the group offset.
  try{if(map.pMenuSkin!=null)GUI.skin=map.pMenuSkin;e.x+=window.x;e.y+=window.y;if(hasTexture)Markers(e,selectedBody,player,map.mapIcons);if(hover.Length>0)GUI.Label(new Rect(e.xMax+28,window.y+486,window.width-side-84,40),hover);}
  finally{GUI.skin=oldSkin;}
  // Sets worldSeen to -10 so that the view resets on the next open.
  if(close){worldSeen=-10;((Component)map).SendMessage("Exit");}return true;}

 /// <summary>
 /// Draws a marker on a flat equirectangular chart. Within 2% of the seam, a copy is drawn at the
 /// opposite edge so the icon shows on both sides.
 /// </summary>
 static void MapMarker(Rect chart,Vector3 normal,bool ship,string label){
  Vector2 point=Geographic(normal);Icon(chart,point,ship,label);
  if(point.x<.02f)Icon(chart,new Vector2(point.x+1,point.y),ship,"");
  if(point.x>.98f)Icon(chart,new Vector2(point.x-1,point.y),ship,"");}

 /// <summary>
 /// Inverse of Geographic: u=0.25 and v=0.5 give (1,0,0).
 /// </summary>
 static Vector3 Direction(Vector2 uv){float lon=uv.x*Mathf.PI*2,lat=uv.y*Mathf.PI;
  Vector3 n=new Vector3(Mathf.Sin(lon)*Mathf.Sin(lat),Mathf.Cos(lat),Mathf.Cos(lon)*Mathf.Sin(lat));return n;}
 /// <summary>
 /// Keys are scoped by player id, so each character keeps its own settings.
 /// </summary>
 static string Key(string name){return "NebulaMap."+preferencePlayer+"."+name;}
 static void LoadPreferences(){Transform player=UserContainer.GetPlayer();if(player==null)return;
  // With no Status component, id 1 is used.
  Status self=player.GetComponent(typeof(Status))as Status;int id=self==null?1:self.iID;if(preferencePlayer==id)return;preferencePlayer=id;
  showJets=PlayerPrefs.GetInt(Key("jets"),1)!=0;showPoints=PlayerPrefs.GetInt(Key("points"),1)!=0;showBases=PlayerPrefs.GetInt(Key("bases"),1)!=0;
  // An out-of-range body or coordinate clears that slot rather than loading a bad waypoint.
  for(int i=0;i<6;i++){int b=PlayerPrefs.GetInt(Key("b"+i),0);float u=PlayerPrefs.GetFloat(Key("u"+i),0),v=PlayerPrefs.GetFloat(Key("v"+i),0);waypoints[i]=b>=1&&b<=2&&u>=0&&u<=1&&v>=0&&v<=1?new Vector3(b,u,v):Vector3.zero;}}
 static void SavePreferences(){PlayerPrefs.SetInt(Key("jets"),showJets?1:0);PlayerPrefs.SetInt(Key("points"),showPoints?1:0);PlayerPrefs.SetInt(Key("bases"),showBases?1:0);
  for(int i=0;i<6;i++){PlayerPrefs.SetInt(Key("b"+i),(int)waypoints[i].x);PlayerPrefs.SetFloat(Key("u"+i),waypoints[i].y);PlayerPrefs.SetFloat(Key("v"+i),waypoints[i].z);}}
 /// <summary>
 /// Bilinearly samples the cached atlas pixels. v is flipped because texture row 0 is the bottom.
 /// </summary>
 static Color Sample(int body,Vector3 direction){
  Vector2 uv=Geographic(direction);Texture2D atlas=atlases[body];
  // The -0.5 aligns to texel centres. Rows are clamped, while columns wrap below.
  float px=uv.x*atlas.width-.5f,py=Mathf.Clamp((1-uv.y)*atlas.height-.5f,0,atlas.height-1);
  // Example with width 512 and u=0: px=-0.5, x0=-1, x1=511 and x2=0, so the last and first columns
  // blend equally.
  int x0=Mathf.FloorToInt(px),y0=(int)py,x1=(x0+atlas.width)%atlas.width,x2=(x1+1)%atlas.width,y1=Mathf.Min(y0+1,atlas.height-1);
  Color[] p=bodyPixels[body];return Color.Lerp(Color.Lerp(p[y0*atlas.width+x1],p[y0*atlas.width+x2],px-x0),
   Color.Lerp(p[y1*atlas.width+x1],p[y1*atlas.width+x2],px-x0),py-y0);}
 /// <summary>
 /// Returns null when the array is null or too short.
 /// </summary>
 static Texture IconTexture(Texture[] icons,int index){return icons!=null&&index<icons.Length?icons[index]:null;}
 static Texture JetIcon(){if(jetIcon==null){jetIcon=new Texture2D(17,17,TextureFormat.ARGB32,false);Color[] p=new Color[289];
  for(int y=0;y<17;y++)for(int x=0;x<17;x++)if(Mathf.Abs(x-8)<=1&&y>=2||(y>=5&&y<=9&&Mathf.Abs(x-8)<=12-y)||(y<=3&&Mathf.Abs(x-8)<=4))p[y*17+x]=Color.white;
  jetIcon.SetPixels(p);jetIcon.Apply();}return jetIcon;}
 /// <summary>
 /// Rotates the GUI matrix about the icon centre and restores it and the colour afterwards. The
 /// label shows only while hovered.
 /// </summary>
 static void Mark(Rect area,Vector2 point,Texture icon,Color tint,string label,float angle){if(icon==null)return;
  Vector2 p=new Vector2(area.x+point.x*area.width,area.y+point.y*area.height);Rect r=new Rect(p.x-9,p.y-9,18,18);
  Color oldColor=GUI.color;Matrix4x4 transform=GUI.matrix;GUI.color=tint;GUIUtility.RotateAroundPivot(angle,p);GUI.DrawTexture(r,icon);
  GUI.matrix=transform;GUI.color=oldColor;
  if(label.Length>0&&r.Contains(Event.current.mousePosition))GUI.Label(new Rect(p.x+13,p.y-14,240,32),label);}

 /// <summary>
 /// Uses an orthographic projection onto the view plane. Y is negated because GUI y grows downward.
 /// </summary>
 static Vector2 Project(Vector3 direction,out bool edge){direction.Normalize();
  Vector2 q=new Vector2(Vector3.Dot(direction,east),-Vector3.Dot(direction,north))*viewZoom;
  // A direction counts as an edge when it is on the far hemisphere or beyond a radius of about
  // 0.92. Edge points are pulled onto a 0.92 rim, and one directly opposite up goes to the bottom.
  edge=Vector3.Dot(direction,up)<0||q.sqrMagnitude>.85f;
  // Example at zoom 1: east gives q=(1,0), which is an edge and maps to (0.96, 0.5). A direction
  // with east and north components of 0.5 gives (0.75, 0.25).
  if(edge)q=q.sqrMagnitude<.00001f?new Vector2(0,.92f):q*(.92f/q.magnitude);
  return new Vector2(.5f,.5f)+q*.5f;}
 /// <summary>
 /// Gives degrees clockwise from north. Forward equal to east gives 90, and forward equal to north
 /// gives 0.
 /// </summary>
 static float Heading(Vector3 forward){return Mathf.Atan2(Vector3.Dot(forward,east),Vector3.Dot(forward,north))*Mathf.Rad2Deg;}
 /// <summary>
 /// Wraps the longitude offset into [-0.5, 0.5). Example: centre 0.9 and u 0.1 give -0.8, then 0.2.
 /// </summary>
 static Vector2 ChartPoint(Vector2 uv){float u=uv.x-center.x;u-=Mathf.Floor(u+.5f);return new Vector2(.5f+u*zoom,.5f+(uv.y-center.y)*zoom);}
 static void ChartMark(Rect chart,Vector3 direction,Texture icon,Color color,string label){Vector2 p=ChartPoint(Geographic(direction));
  // Points outside the unit chart are skipped.
  if(p.x>=0&&p.x<=1&&p.y>=0&&p.y<=1)Mark(chart,p,icon,color,label,0);}
 /// <summary>
 /// A right-click near an existing waypoint on this body removes it. Otherwise the click fills the
 /// first free slot, and nothing happens when all six are used.
 /// </summary>
 static void EditWaypoint(Vector2 uv){int erase=-1;for(int i=0;i<6;i++){if(waypoints[i].x==0&&erase<0)erase=i;
   // The longitude distance is measured across the seam. For example, 0.99 and 0.01 are 0.02
   // apart.
   if((int)waypoints[i].x!=selectedBody+1)continue;float d=Mathf.Abs(waypoints[i].y-uv.x);d=Mathf.Min(d,1-d);
   // The tolerance shrinks with zoom. At zoom 2 it is 0.0125 in u and 0.02 in v.
   if(d<.025f/zoom&&Mathf.Abs(waypoints[i].z-uv.y)<.04f/zoom){waypoints[i]=Vector3.zero;SavePreferences();return;}}
  if(erase>=0){waypoints[erase]=new Vector3(selectedBody+1,uv.x,uv.y);SavePreferences();}}
 public static void Release(){for(int i=0;i<2;i++){if(maps[i]!=null)UnityEngine.Object.Destroy(maps[i]);maps[i]=null;
   if(globes[i]!=null){globes[i].Release();UnityEngine.Object.Destroy(globes[i]);}globes[i]=null;}
  // Resetting miniBody makes the next minimap heading snap. Resetting worldSeen forces the world
  // view to reset.
  miniBody=-1;worldSeen=-10;}

 /// <summary>
 /// Removes the radial part of direction. When the result is nearly zero, it falls back to world
 /// up, or to world forward near the ±Y poles, so a unit perpendicular always comes back.
 /// </summary>
 static Vector3 Tangent(Vector3 direction,Vector3 radial){Vector3 d=direction-radial*Vector3.Dot(direction,radial);
  if(d.sqrMagnitude<.0001f){Vector3 axis=Mathf.Abs(radial.y)<.9f?Vector3.up:Vector3.forward;d=axis-radial*Vector3.Dot(axis,radial);}return d.normalized;}
 /// <summary>
 /// east is the cross product of north and up, which completes the basis.
 /// </summary>
 static void Frame(Vector3 radial,Vector3 heading,float scale){up=radial.normalized;north=Tangent(heading,up);east=Vector3.Cross(north,up).normalized;viewZoom=scale;}
 static bool Globe(Rect rect,int body,int slot){
  // Clones the owner's material per body, so shader settings for one view do not touch the scene's
  // material. It returns false until the owner exists, and callers then show a loading label.
  if(maps[body]==null){GameObject owner=GameObject.Find("NS_GeographicMap_"+body);if(owner==null||owner.renderer==null)return false;maps[body]=new Material(owner.renderer.sharedMaterial);}
  // On non-Repaint events it reports success without drawing, so Markers still runs its hover
  // checks.
  if(Event.current.type!=EventType.Repaint)return true;
  // The minimap renders at 256 px and the world map at 768 px.
  if(globes[slot]==null){int size=slot==0?256:768;globes[slot]=new RenderTexture(size,size,0);globes[slot].filterMode=FilterMode.Bilinear;if(!globes[slot].Create())return false;}
  Material m=maps[body];m.SetVector("_ViewUp",up);m.SetVector("_ViewEast",east);m.SetVector("_ViewNorth",north);m.SetFloat("_Zoom",viewZoom);
  // The active render target and GL matrix are restored in finally.
  RenderTexture old=RenderTexture.active;GL.PushMatrix();try{RenderTexture.active=globes[slot];GL.Clear(false,true,Color.clear);GL.LoadOrtho();
   // Pass 0 fills a unit quad with the globe as seen through the view vectors set above.
   if(m.SetPass(0)){GL.Begin(GL.QUADS);GL.TexCoord2(0,0);GL.Vertex3(0,0,0);GL.TexCoord2(1,0);GL.Vertex3(1,0,0);GL.TexCoord2(1,1);GL.Vertex3(1,1,0);GL.TexCoord2(0,1);GL.Vertex3(0,1,0);GL.End();}
  }finally{RenderTexture.active=old;GL.PopMatrix();}
  GUI.DrawTexture(rect,globes[slot]);return true;}
 static Texture Icon(Texture[] icons,int index){return icons!=null&&index<icons.Length?icons[index]:null;}
 static Texture PinIcon(){if(pinIcon==null){pinIcon=new Texture2D(17,17,TextureFormat.ARGB32,false);Color[] p=new Color[289];
  for(int y=0;y<17;y++)for(int x=0;x<17;x++)if(Mathf.Abs(Mathf.Abs(x-8)+Mathf.Abs(y-10)-5)<1||(x==8&&y>=1&&y<=4))p[y*17+x]=Color.white;
  pinIcon.SetPixels(p);pinIcon.Apply();}return pinIcon;}
 /// <summary>
 /// Inverse of Project for the near hemisphere: the depth along up is sqrt(1-|q|²). Points outside
 /// the disc clamp to the rim, and the centre returns up.
 /// </summary>
 static Vector3 Unproject(Vector2 uv){Vector2 q=(uv-new Vector2(.5f,.5f))*2f/viewZoom;return (up*Mathf.Sqrt(Mathf.Max(0,1-q.sqrMagnitude))+east*q.x-north*q.y).normalized;}
 /// <summary>
 /// Draws an icon with pass 1 of the body material. Off-view targets are swapped for the arrow
 /// texture.
 /// </summary>
 static void Mark(Material mat,Rect area,Vector3 direction,Vector3 forward,Texture icon,Texture arrow,Color tint,string label){
  bool edge;Vector2 point=Project(direction,out edge);if(edge&&arrow!=null)icon=arrow;if(icon==null)return;
  float size=area.width>250?23:17;Vector2 center=new Vector2(area.x+point.x*area.width,area.y+point.y*area.height);
  // An arrow points outward from the centre; other icons turn by the heading of forward.
  Rect r=new Rect(center.x-size/2,center.y-size/2,size,size);float heading=edge?Mathf.Atan2(point.x-.5f,.5f-point.y)*Mathf.Rad2Deg:Heading(forward);
  if(Event.current.type==EventType.Repaint){Quaternion rot=Quaternion.Euler(0,0,heading);
   // Uses a pixel matrix with y downward, which is why the texture v is flipped below.
   mat.SetTexture("_IconTex",icon);GL.PushMatrix();try{GL.LoadPixelMatrix(0,Screen.width,Screen.height,0);
    if(mat.SetPass(1)){GL.Begin(GL.QUADS);GL.Color(tint);
     // Corners go through GUI.matrix so icons follow any GUI scaling.
     for(int corner=0;corner<4;corner++){float x=corner==1||corner==2?1:0,y=corner<2?0:1;GL.TexCoord2(x,1-y);GL.Vertex(GUI.matrix.MultiplyPoint3x4((Vector3)center+rot*new Vector3((x-.5f)*size,(y-.5f)*size,0)));}
     GL.End();}
   }finally{GL.PopMatrix();}
  }if(label.Length>0&&r.Contains(Event.current.mousePosition))hover=label+(edge?" (beyond view)":"");}
 /// <summary>
 /// Draws in order: camera cone, player, dock, jets, waypoints. Later icons are drawn over earlier
 /// ones.
 /// </summary>
 static void Markers(Rect rect,int body,Transform player,Texture[] icons){Vector3 center=NebulaSpaceDefinition.Center(body);Material mat=maps[body];
  if(activeBody==body){Vector3 rad=(player.position-center).normalized;
   if(Camera.main!=null)Mark(mat,rect,rad,Camera.main.transform.forward,Icon(icons,1),null,new Color(1,1,1,.3f),"");
   Mark(mat,rect,rad,player.forward,ProvidenceClient.IsPiloting?JetIcon():Icon(icons,0),Icon(icons,3),Color.white,"YOU");}
  // Passing north as forward gives a heading of 0, so the pin stays upright.
  if(showBases)Mark(mat,rect,NebulaSpaceDefinition.DockNormal(body),north,PinIcon(),Icon(icons,3),new Color(.4f,.8f,1,.65f),"HOME DOCK (not a jet)");
  // The local jet is skipped.
  if(showJets)for(int i=0;i<2;i++){Vector3 jet;int jb;bool occupied;if(ProvidenceClient.IsLocalJet(i))continue;
   if(ProvidenceClient.GetJet(i,out jet,out jb,out occupied)&&jb==body)Mark(mat,rect,jet-center,ProvidenceClient.JetForward(i),JetIcon(),Icon(icons,3),occupied?Color.cyan:Color.yellow,"JET "+(i+1)+(occupied?" / occupied":" / available"));}
  if(showPoints)for(int i=0;i<6;i++)if((int)waypoints[i].x==body+1)Mark(mat,rect,Direction(new Vector2(waypoints[i].y,waypoints[i].z)),north,PinIcon(),Icon(icons,3),colors[i],"WAYPOINT "+(i+1));}
 /// <summary>
 /// Orients the view with world +Y as north, and the caller's next Frame call applies it.
 /// </summary>
 static void Focus(Vector3 radial){worldUp=radial.normalized;worldNorth=Tangent(Vector3.up,worldUp);}
}
