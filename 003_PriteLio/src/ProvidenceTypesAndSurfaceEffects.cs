/*
 * Declares the Providence structs with a fixed binary layout and builds procedural particle
 * effects around the two bodies chosen by NebulaPlanetKinematics.SelectBody. NebulaSurfaceEffects
 * keeps all its state in static fields: materials copied lazily from a scene preset, one dust
 * record per footstep source, two exhaust slots and one sand emitter. Footsteps arrive through
 * FootUpdate each frame and FootSound on step sounds, jets through TickJet and sand through
 * TickSand. Sweep drops stale dust, and Release destroys everything so the next call rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

public class ProvidenceJetState
{
	public Transform model;

	public ProvidenceSnapshot state;

	public float received;

	public List<ProvidenceSnapshot> poses = new List<ProvidenceSnapshot>(8);
}

/// <summary>
/// Sequential layout with Pack 4 fixes the field order, and every field is a 4-byte int, uint or
/// float, so there is no padding: this struct is 16 bytes, ProvidenceInput 40 and
/// ProvidenceSnapshot 112.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ProvidenceControl
{
	public int version;
	public int ship;
	public int action;
	public uint generation;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ProvidenceInput
{
	public int version;
	public int ship;
	public uint generation;
	public uint sequence;
	public int throttle;
	public int yaw;
	public int pitch;
	public int roll;
	public int lift;
	public int strafe;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ProvidenceSnapshot
{
	public int version;
	public int ship;
	public int pilot;
	public uint generation;
	public uint sequence;
	public uint tick;
	public int mode;
	public int body;
	public int result;
	public float x;
	public float y;
	public float z;
	public float qx;
	public float qy;
	public float qz;
	public float qw;
	public float vx;
	public float vy;
	public float vz;
	public float exitX;
	public float exitY;
	public float exitZ;
	public int passenger1;
	public int passenger2;
	public int passenger3;
	public int passenger4;
	public int passenger5;
	public float throttle;
}

public class NebulaFootDustState
{
	public Transform avatar;
	public GameObject host;
	public FFRParticleSystem particles;
	public Vector3 last;
	public float touched;
	public float stride;
	public float burstUntil;
	public float movingUntil;
	public int body = -1;
}

public static class NebulaSurfaceEffects
{
	private static Texture2D dustSprite;
	private static Texture2D exhaustSprite;
	private static Material dustMaterial;
	private static Material exhaustMaterial;
	private static float nextSweep;
	private static GameObject sandRoot;
	private static FFRParticleSystem surfaceGrains;
	private static Texture2D grainSprite;
	private static Material grainMaterial;
	/// <summary>
	/// Builds a five-key gradient that fades in from transparent, holds the colour, drops to 45%
	/// alpha, then fades out; for alpha 0.7 the keys are 0, 0.7, 0.7, 0.315 and 0.
	/// </summary>
	private static FFRParticleColorGradient Colors(Color color)
	{
		FFRParticleColorGradient gradient=new FFRParticleColorGradient();
		Color clear=color;
		clear.a=0;
		gradient.color1=clear;
		gradient.color2=color;
		gradient.color3=color;
		color.a*=0.45F;
		gradient.color4=color;
		gradient.color5=clear;
		return gradient;
	}
	/// <summary>
	/// Returns false and creates nothing until a scene object named NS_MarsDustMaterial with a
	/// renderer exists. Both materials are new copies of its shared material, so setting their
	/// textures leaves the preset untouched.
	/// </summary>
	private static bool Materials()
	{
		if(dustMaterial!=null)return true;
		GameObject preset=GameObject.Find("NS_MarsDustMaterial");
		if(preset==null||preset.renderer==null)return false;
		dustSprite=Sprite(false);exhaustSprite=Sprite(true);
		dustMaterial=new Material(preset.renderer.sharedMaterial);dustMaterial.mainTexture=dustSprite;
		exhaustMaterial=new Material(preset.renderer.sharedMaterial);exhaustMaterial.mainTexture=exhaustSprite;
		return true;
	}
	/// <summary>
	/// Fills a 64x64 white texture whose alpha alone carries the shape, with pixel centres mapped
	/// to -1..1. Dust is a squared radial falloff scaled between 0.3 and 1 by a sine ripple. The
	/// plume takes the brightest of 17 spiralling blobs, each one wider and dimmer than the last,
	/// over a faint flattened glow capped at 0.28.
	/// </summary>
	private static Texture2D Sprite(bool plume)
	{
		Texture2D texture=new Texture2D(64,64,TextureFormat.RGBA32,false);texture.wrapMode=TextureWrapMode.Clamp;texture.filterMode=FilterMode.Bilinear;
		Color[] pixels=new Color[4096];
		for(int y=0;y<64;y++)for(int x=0;x<64;x++){
			float u=(x+0.5F)/64F*2-1,v=(y+0.5F)/64F*2-1,alpha=0;
			if(!plume){
				float radial=u*u+v*v;
				alpha=Mathf.Pow(Mathf.Clamp01(1-radial),2)*(0.65F+0.35F*Mathf.Sin(u*14+Mathf.Sin(v*11)));
			}else{
				for(int i=0;i<17;i++){
					float angle=i*2.3999631F,offset=0.1F+i*0.042F;
					float dx=u-Mathf.Cos(angle)*offset,dy=v-Mathf.Sin(angle)*offset*0.55F;
					float radius=Mathf.Clamp01(1-(dx*dx+dy*dy)/(0.015F+i*0.001F));
					alpha=Mathf.Max(alpha,radius*radius*(1-i*0.025F));
				}
				alpha=Mathf.Max(alpha,Mathf.Pow(Mathf.Clamp01(1-u*u-v*v*2),3)*0.28F);
			}
			pixels[y*64+x]=new Color(1,1,1,alpha);
		}
		texture.SetPixels(pixels);texture.Apply();return texture;
	}
	private static FFRParticleSystem Create(GameObject host,Material material,int maximum)
	{
		FFRParticleSystem p=CnComponentManager.AddCnComponent<FFRParticleSystem>(host,Enums.GUIType.None);
		p.particleMaterial=material;p.maxParticles=maximum;p.startBurstCount=0;p.emitOnStart=false;p.emit=false;
		p.billboard=p.alwaysFaceCamera=true;p.simulateInWorldSpace=true;p.forceInWorldSpace=true;p.flipbookColumns=p.flipbookRows=1;
		p.useVelocityOverride=true;p.velocitySpread=18;p.damping=0.5f;p.animateSizeOverLifetime=true;
		p.useRandomStartRotation=true;p.randomStartRotationRange=new Vector3(0,0,360);
		return p;
	}
	public static bool FootUpdate(cnAvatarFootsteps source){return Footstep(source,false);}
	public static bool FootSound(cnAvatarFootsteps source){return Footstep(source,true);}
	private static Dictionary<cnAvatarFootsteps,NebulaFootDustState> feet=new Dictionary<cnAvatarFootsteps,NebulaFootDustState>();
	private static List<cnAvatarFootsteps> expired=new List<cnAvatarFootsteps>();
	private static MeshCollider[] surfaces=new MeshCollider[2];
	private static FFRParticleSystem[,] exhaust=new FFRParticleSystem[2,2];
	private static GameObject[] exhaustRoots=new GameObject[2];
	private static FieldInfo particleMesh=typeof(FFRParticleSystem).GetField("particleMesh",BindingFlags.Instance|BindingFlags.NonPublic);

	private static bool Footstep(cnAvatarFootsteps source,bool sound)
	{
		if(source==null||source.Transform==null)return false;
		Transform candidate=source.Transform;cnAvatarThirdPersonMove move=candidate.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
		// The move component may sit on an ancestor of the footsteps transform, so the search
		// climbs the parents until it finds one or reaches the root.
		while(move==null&&candidate.parent!=null){candidate=candidate.parent;move=candidate.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;}
		if(move==null)return false;Transform avatar=move.transform;
		if(!Zone160DongRootSupport.IsSpacePosition(avatar.position)){
			NebulaFootDustState withdrawn;
			if(feet.TryGetValue(source,out withdrawn)){Destroy(withdrawn.particles,withdrawn.host);feet.Remove(source);}
			return false;
		}
		// Legacy ParticleEmitters under FootstepEff are switched off on every call in space, so
		// only the radial dust shows there.
		foreach(GameObject effect in source.FootstepEff)if(effect!=null){Component[] emitters=effect.GetComponentsInChildren(typeof(ParticleEmitter));foreach(ParticleEmitter proprietary in emitters)proprietary.emit=false;}
		// Beyond 35 units from the player the record is not touched, so Sweep removes it after 2
		// seconds.
		Transform player=UserContainer.GetPlayer();if(player==null||Vector3.Distance(player.position,avatar.position)>35F)return true;
		int body=NebulaPlanetKinematics.SelectBody(avatar.position);
		if(surfaces[body]==null){GameObject surface=GameObject.Find(NebulaSpaceDefinition.Surface(body));if(surface!=null)surfaces[body]=surface.GetComponent(typeof(MeshCollider)) as MeshCollider;}
		Vector3 out_=(avatar.position-NebulaSpaceDefinition.Center(body)).normalized;RaycastHit hit=new RaycastHit();
		// The ray starts 0.4 above the avatar along the outward normal and runs 0.9 inward, so
		// grounded means the surface lies between 0.4 above and 0.5 below the avatar position.
		bool grounded=surfaces[body]!=null&&surfaces[body].Raycast(new Ray(avatar.position+out_*0.4F,-out_),out hit,0.9F);
		NebulaFootDustState dust;
		// A record is created only when grounded, with fewer than 16 records and the materials
		// ready; otherwise the call returns true and does nothing.
		if(!feet.TryGetValue(source,out dust)){if(!grounded||feet.Count>=16||!Materials())return true;dust=new NebulaFootDustState();dust.avatar=avatar;dust.last=avatar.position;
			dust.host=new GameObject("NS_RadialFootDust_Runtime");dust.particles=Create(dust.host,dustMaterial,24);
			FFRParticleSystem p=dust.particles;p.ellipsoid=new Vector3(0.18F,0.015F,0.08F);p.minLifetime=0.45F;p.maxLifetime=0.9F;p.minSpeed=0.5F;p.maxSpeed=1;p.startSize=0.16f;p.duringSize=0.56f;p.endSize=0.78f;p.velocityDirection=new Vector3(0,0.7F,-1);p.emissionRate=30;
			feet.Add(source,dust);
			foreach(GameObject effect in source.FootstepEff)if(effect!=null){Component[] emitters=effect.GetComponentsInChildren(typeof(ParticleEmitter));foreach(ParticleEmitter proprietary in emitters)proprietary.ClearParticles();}
		}
		dust.touched=Time.realtimeSinceStartup;
		// Dust needs the ray hit, a grounded move state, no water and no vehicle, and the local
		// player piloting a ship never kicks any up.
		bool eligible=grounded&&move.bGround&&move.ani!=null&&!move.ani.bWater&&move.ani.iVehicle==0;
		if(avatar==player&&ProvidenceClient.IsPiloting)eligible=false;
		if(dust.body!=body){dust.body=body;dust.particles.colorGradient=Colors(body==1?new Color(1,0.56F,0.24F,0.7F):new Color(0.72F,0.79F,0.9F,0.58F));}
		if(sound){
			if(eligible){
				// A step sound opens a 0.12 s burst window. Random.Range on ints excludes its
				// upper bound, so with MaxVarients 3 the variant is 1, 2 or 3.
				dust.burstUntil=Time.realtimeSinceStartup+0.12F;
				Models.TextureSoundInfo texture=source.GetRelatedTexInfo(body==1?"Tile_Ground":"Default");
				SoundUtil.PlaySoundAtPoint(avatar,string.Format("FFRSound^Footsteps^{0}0{1}.wav",texture.SoundType,UnityEngine.Random.Range(1,texture.MaxVarients+1)),avatar.position,"SFXSound",false,cnOption.soundOption.GetSFXVolume());
			}
		}else{
			Vector3 movement=avatar.position-dust.last;dust.last=avatar.position;
			// Motion along the outward normal is removed, and deltaTime is floored at 0.001. For
			// example, 0.05 units sideways in 0.02 s gives 2.5 units per second, which falls
			// inside the 0.25 to 20 window.
			float planarSpeed=(movement-out_*Vector3.Dot(movement,out_)).magnitude/Mathf.Max(Time.deltaTime,0.001F);
			if(eligible&&planarSpeed>0.25F&&planarSpeed<20F){dust.movingUntil=Time.realtimeSinceStartup+0.1F;
				dust.stride+=(movement-out_*Vector3.Dot(movement,out_)).magnitude;
				// Every 0.5 units of planar travel starts a 0.12 s burst, so the dust pulses with
				// distance even without step sounds.
				if(dust.stride>0.5F){dust.stride=0;dust.burstUntil=Time.realtimeSinceStartup+0.12F;}
			}
			// Emission runs while either window is open, at a rate of 30 inside a burst and 8 in
			// the trailing moving window.
			dust.particles.emit=eligible&&Time.realtimeSinceStartup<Mathf.Max(dust.movingUntil,dust.burstUntil);
			dust.particles.emissionRate=Time.realtimeSinceStartup<dust.burstUntil?30:8;
			if(grounded)dust.host.transform.position=hit.point+out_*0.06F;
			Vector3 forward=avatar.forward-out_*Vector3.Dot(avatar.forward,out_);
			// The facing is flattened onto the tangent plane; when the avatar faces almost along
			// the normal, the previous rotation is kept.
			if(forward.sqrMagnitude>0.001F)dust.host.transform.rotation=Quaternion.LookRotation(forward,out_);
			dust.particles.constantForce=-out_*(body==1?1F:0.35F);
		}
		return true;
	}
	/// <summary>
	/// index picks one of two exhaust slots, each built once under the jet first passed for it. A
	/// mode of 0 stops emission; otherwise the rate is 15 + 35 * clamp(speed / 90), so a speed of
	/// 45 gives 32.5.
	/// </summary>
	public static void TickJet(int index,Transform jet,float speed,int mode)
	{
		if(jet==null||!Materials())return;
		if(exhaustRoots[index]==null){
			GameObject host=new GameObject("NS_JetExhaust_"+index);host.transform.parent=jet;host.transform.localPosition=Vector3.zero;host.transform.localRotation=Quaternion.identity;exhaustRoots[index]=host;
			for(int i=0;i<2;i++){
				GameObject nozzle=new GameObject("Nozzle_"+i);nozzle.transform.parent=host.transform;nozzle.transform.localPosition=new Vector3(i==0?-2:2,0.6f,-5.4f);nozzle.transform.localRotation=Quaternion.identity;
				FFRParticleSystem p=Create(nozzle,exhaustMaterial,72);p.ellipsoid=new Vector3(0.16f,0.16f,0.05f);p.velocityDirection=Vector3.back;p.minSpeed=10;p.maxSpeed=17;p.minLifetime=0.5f;p.maxLifetime=1.1f;p.startSize=0.4f;p.duringSize=1.15f;p.endSize=1.8f;p.velocitySpread=6;
				FFRParticleColorGradient gradient=Colors(new Color(0.35F,0.6F,1F,0.45f));gradient.color1=new Color(1,0.65F,0.2F,0.55f);gradient.color3=new Color(0.5f,0.53f,0.6f,0.23f);gradient.color4=new Color(0.35f,0.38f,0.44f,0.1f);p.colorGradient=gradient;exhaust[index,i]=p;
			}
		}
		for(int i=0;i<2;i++){exhaust[index,i].emit=mode!=0;exhaust[index,i].emissionRate=15+35*Mathf.Clamp01(speed/90f);}
	}
	public static void Sweep()
	{
		// Runs at most once per real second. Keys are gathered first because removing entries
		// while enumerating a Dictionary throws.
		if(Time.realtimeSinceStartup<nextSweep)return;nextSweep=Time.realtimeSinceStartup+1;
		expired.Clear();foreach(var item in feet)if(item.Value.avatar==null||Time.realtimeSinceStartup-item.Value.touched>2)expired.Add(item.Key);
		foreach(cnAvatarFootsteps key in expired){NebulaFootDustState dust=feet[key];Destroy(dust.particles,dust.host);feet.Remove(key);}
	}
	private static void Destroy(FFRParticleSystem fx,GameObject host)
	{
		// Unity does not free a Mesh created at runtime together with its GameObject, so the
		// particle mesh is destroyed explicitly before the host.
		if(fx!=null&&particleMesh!=null){Mesh mesh=particleMesh.GetValue(fx) as Mesh;if(mesh!=null)UnityEngine.Object.Destroy(mesh);}
		if(host!=null)UnityEngine.Object.Destroy(host);
	}
	public static void Release()
	{
		Destroy(surfaceGrains,sandRoot);surfaceGrains=null;sandRoot=null;if(grainSprite!=null)UnityEngine.Object.Destroy(grainSprite);grainSprite=null;if(grainMaterial!=null)UnityEngine.Object.Destroy(grainMaterial);grainMaterial=null;
		foreach(NebulaFootDustState dust in feet.Values)Destroy(dust.particles,dust.host);feet.Clear();surfaces=new MeshCollider[2];
		for(int body=0;body<2;body++){for(int nozzle=0;nozzle<2;nozzle++){Destroy(exhaust[body,nozzle],null);exhaust[body,nozzle]=null;}if(exhaustRoots[body]!=null)UnityEngine.Object.Destroy(exhaustRoots[body]);exhaustRoots[body]=null;}
		if(dustMaterial!=null)UnityEngine.Object.Destroy(dustMaterial);if(exhaustMaterial!=null)UnityEngine.Object.Destroy(exhaustMaterial);if(dustSprite!=null)UnityEngine.Object.Destroy(dustSprite);if(exhaustSprite!=null)UnityEngine.Object.Destroy(exhaustSprite);dustMaterial=null;exhaustMaterial=null;dustSprite=null;exhaustSprite=null;
	}
	public static void TickSand(Camera camera)
	{
		Transform player=UserContainer.GetPlayer();
		// Sand runs only while the player is in body 1 and within 360 units of its centre;
		// anywhere else emission stops, but the system is kept for reuse.
		bool eupheus=player!=null&&camera!=null&&NebulaPlanetKinematics.SelectBody(player.position)==1&&Vector3.Distance(player.position,NebulaSpaceDefinition.Center(1))<360;
		if(!eupheus){if(surfaceGrains!=null)surfaceGrains.emit=false;return;}
		if(!Materials())return;
		if(surfaceGrains==null){
			grainSprite=new Texture2D(16,16,TextureFormat.RGBA32,false);grainSprite.wrapMode=TextureWrapMode.Clamp;
			for(int y=0;y<16;y++)for(int x=0;x<16;x++){
				// Alpha falls with distance from the sheared line u + 0.3v and faster with |v|,
				// leaving a thin diagonal streak.
				float u=(x-7.5f)/7.5f,v=(y-7.5f)/7.5f,skew=u+v*0.3f,alpha=Mathf.Clamp01(1-Mathf.Abs(skew)*1.5f-Mathf.Abs(v)*2.5f);
				grainSprite.SetPixel(x,y,new Color(1,1,1,alpha));
			}
			grainSprite.Apply();
			grainMaterial=new Material(dustMaterial);grainMaterial.mainTexture=grainSprite;
			sandRoot=new GameObject("NS_SurfaceSaltation_Runtime");surfaceGrains=Create(sandRoot,grainMaterial,96);
			surfaceGrains.ellipsoid=new Vector3(14,0.08F,14);surfaceGrains.minLifetime=0.35F;surfaceGrains.maxLifetime=0.8F;surfaceGrains.minSpeed=1.8F;surfaceGrains.maxSpeed=3.2F;surfaceGrains.velocitySpread=8;surfaceGrains.startSize=0.045F;surfaceGrains.duringSize=0.09F;surfaceGrains.endSize=0.025F;surfaceGrains.colorGradient=Colors(new Color(1,0.65F,0.32F,0.7F));
		}
		Vector3 direction=(player.position-NebulaSpaceDefinition.Center(1)).normalized;float terrain=NebulaSpaceDefinition.Radius(1)+NebulaSpaceDefinition.MarsHeight(direction.x,direction.y,direction.z);
		// Altitude is the distance from the centre minus the terrain radius plus MarsHeight in
		// that direction, and grains blow only from 1 unit below to 5 units above the ground.
		float altitude=Vector3.Distance(player.position,NebulaSpaceDefinition.Center(1))-terrain;
		surfaceGrains.emit=altitude<5&&altitude>-1;
		// A fixed vector projected onto the tangent plane gives a steady wind; where that vector
		// is parallel to the normal, the projection vanishes and Vector3.right is used instead.
		Vector3 tangent=Vector3.Cross(direction,Vector3.Cross(new Vector3(0.73f,0.18f,0.66f),direction)).normalized;if(tangent.sqrMagnitude<0.5F)tangent=Vector3.Cross(direction,Vector3.right).normalized;
		sandRoot.transform.position=NebulaSpaceDefinition.Center(1)+direction*(terrain+0.22F);sandRoot.transform.rotation=Quaternion.LookRotation(tangent,direction);
		surfaceGrains.velocityDirection=new Vector3(0,0.22F,1);surfaceGrains.constantForce=tangent*0.35F-direction*1.6F;
		// The rate swings between 34 and 85 as 0.7 + 0.3 * sin ranges over 0.4 to 1.
		surfaceGrains.emissionRate=85*(0.7F+0.3F*Mathf.Sin(Time.time*0.65F));
	}
}
