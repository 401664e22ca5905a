/*
 * Drives one projectile from a source object to a target, then plays its impact effects, applies
 * damage and removes itself. LateUpdate runs a small state machine: the bullet waits out
 * pTable.m_fHideTime in Hide, snaps to its launch point and spawns its trail and muzzle effects in
 * Start, then homes in during Move until pTable.m_fMaxTimer has passed since launch. On arrival it
 * calls Crash, forwards the same event to any BulletRPSData and BulletDamageData on the object,
 * unregisters from BulletContainer and shrinks away. pTable and the source, target and style
 * fields need to be set before the first LateUpdate.
 */
using UnityEngine;
using System.Collections;

public class BulletMoveScript : MonoBehaviour 
{
	/// <summary>
	/// Table row for this bullet type; LateUpdate and Crash read timers, link bone names, effect
	/// ids, scales and the hit sound from it without a null check.
	/// </summary>
	public BulletElement		pTable			= null;
	
	public Transform			pSrcObject		= null;
	public Transform			pTargetObject	= null;
	public Vector3				vTargetPos		= Vector3.zero;
	
	/// <summary>
	/// Style indices 0, 1 and 2 (yellow, red, green per the comments in Crash) of shooter and
	/// target; Crash uses the pair to correct the hit effect scale.
	/// </summary>
	public int					m_iSrcStyle			= 0;
	public int					m_iTargetStyle		= 0;
	
	public int					m_iPriority;
	
	private GameObject			pParticle			= null;
	private GameObject			pFire				= null;
	
	public int					m_iDamageType;
	public int					m_iDamageValue		= 0;
	
	
	/// <summary>
	/// Bone on the target found by pTable.m_strSuccLink when the bullet launches; when found it
	/// takes priority over pTargetObject as the aim point.
	/// </summary>
	private Transform 			pTarget				= null;
	/// <summary>
	/// Reset when Hide ends, so m_fMaxTimer counts flight time only and not the hidden delay.
	/// </summary>
	private float				m_fStartTime		= 0.0f;			// move start time
	
	private Bullet_Status		Status;
	
	public bool					isValid				= true;			// if include target list 
	
	// Use this for initialization
	void Start() 
	{
		m_fStartTime	= Time.time;
		Status			= Bullet_Status.Hide;
    }
    
 	/// <summary>
 	/// Returns the hit-link bone, or null when none was found at launch.
 	/// </summary>
 	public Transform GetTargetTr()
 	{
 		if(pTarget != null)
 			return pTarget;
 		else
 			return null;
	}
 
    /// <summary>
    /// Aim point is the hit-link bone if found, else the target root raised to its middle by the
    /// CharacterController center or half the NPC height. The result is cached in vTargetPos, so
    /// when both transforms are null the last known point is returned and a bullet keeps flying
    /// toward where its target was.
    /// </summary>
    public Vector3 GetTargetPosition()
    {
    	if(pTarget != null)
		{
			vTargetPos = pTarget.position;
		}
		else if(pTargetObject != null)
		{
			vTargetPos = pTargetObject.position;
			
			// add height of character
			CharacterController cc	= pTargetObject.GetComponent(typeof(CharacterController)) as CharacterController;
			if(cc != null)
			{
				vTargetPos += cc.center;
			}
			else
			{
				NpcMoveController		nmc	= pTargetObject.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
				if(nmc)
				{// 패턴값으로 키를 계산하는 NPC도 있기 때문에 CharacterController와 같은 방식으로 계산한다.
					vTargetPos.y		+= (nmc.fHeight * 0.5f);
				}
			}
		}
		
		return vTargetPos;
    }
    
    /// <summary>
    /// Hit effect size is 1.3 times the table value, e.g. 1.0 gives 1.3 before the style correction
    /// in Crash.
    /// </summary>
    public float GetSuccScale()
    {
    	return (pTable.m_fSuccModelScale * 1.3f);
    }
    
    public void PreLoadParticle()
    {
    	// particle load
    	EffectController.PreloadEffect(pTable.m_iParticleScript);
    	
    	EffectController.PreloadEffect(pTable.m_iSuccScript);
    }

   	/// <summary>
   	/// Waits until the effect's asset bundle request, if any, finishes, then spawns the effect at a
   	/// fixed position and applies the scale.
   	/// </summary>
   	IEnumerator EffectLoad(int id, Vector3 vPos, Quaternion qR, float fScale, int priority)
   	{
    	AssetBundleRequest arout = EffectController.PreloadEffect(id);
		if(arout != null)
		{
			while(!arout.isDone)
			{
		 		yield return 0;
		 	}
		}	
		
		GameObject obj = EffectController.InstantiateEffect(id, vPos, qR, priority, false);
		if(obj)
		{
			EffectEmitterController emitter = obj.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
			emitter.SetParticleScale(fScale);
		}
	}
	
   	/// <summary>
   	/// Same as the positional overload, but the spawned effect is parented to pRoot so it follows
   	/// the bullet while it flies.
   	/// </summary>
   	IEnumerator EffectLoad(int id, Transform pRoot, float fScale, int priority)
   	{
    	AssetBundleRequest arout = EffectController.PreloadEffect(id);
		if(arout != null)
		{
			while(!arout.isDone)
			{
		 		yield return 0;
		 	}
		}	
		
		GameObject 	newEffectObj = EffectController.InstantiateEffect(id, pRoot.position, pRoot.rotation, priority, false);
		if(newEffectObj)
		{
			EffectEmitterController emitter = newEffectObj.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
			if(emitter != null)
			{
				emitter.SetParticleScale(fScale);
			}
			
			newEffectObj.transform.parent	= pRoot;
		}
	}
	
   	/// <summary>
   	/// Spawns the muzzle effect, sticks it to the source's fire bone so it moves with the shooter,
   	/// then after one second calls EmitEffect with false, the same call used before destroying
   	/// effects elsewhere in this class.
   	/// </summary>
   	IEnumerator FireEffectLoad(int id, Vector3 vPos, Quaternion qR, float fScale, int priority, Transform transformObject)
   	{
    	AssetBundleRequest arout = EffectController.PreloadEffect(id);
		if(arout != null)
		{
			while(!arout.isDone)
			{
		 		yield return 0;
		 	}
		}	
		
		GameObject 	newEffectObj = EffectController.InstantiateFireEffect(id, vPos, qR, priority, false);
		if(newEffectObj)
		{
			EffectEmitterController emitter = newEffectObj.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
			if(emitter)
			{
				emitter.SetParticleScale(fScale);
				emitter.stickObject = transformObject;
				emitter.stickTransform = true;
			}
			
			yield return new WaitForSeconds(1.0f);
			EffectController.EmitEffect(newEffectObj, false);
		}
	}
	
    /// <summary>
    /// The myEvent argument is not read here. With no target the method stops after the particle
    /// cleanup unless the damage type is Paralyzed; a Paralyzed bullet still shows its hit effect
    /// and sound but skips the damage step, which excludes that type.
    /// </summary>
    public void Crash(CnEvent myEvent)
    {
    	// stop particle
    	// yeah . from the way to destroy Particle Immediately
    	if(pParticle)
    	{
    		StartCoroutine(DestroyEffect(pParticle));
    	}
    	
    	// stop fire
    	if(pFire)
    	{
    		StartCoroutine(DestroyEffect(pFire));
    	}
    	
    	if(pTargetObject == null && m_iDamageType != (int)STATUSCONDITION_TYPE.Paralyzed)
    	{// Successed particle attack show ground
    		return;
    	}
    	
    	Vector3 vPosition = GetTargetPosition();
    	
	   	// particle
		if(pTable.m_fSuccModelScale > 0.0f)
		{
			// Example: table scale 1.0 gives 1.3; yellow (0) against red (1) multiplies by 1.2 for
			// 1.56, against green (2) by 0.7 for 0.91. Styles outside 0 to 2 leave 1.3 unchanged.
			float fScale = GetSuccScale();
			
			// Bugs List에 따르면 속성에 따라 Bullet Effect의 크기가 달라지는 것 같다.
			// 각 속성에 따른 크기 보정치를 넣어준다.
			switch(m_iSrcStyle)
			{
			case 0:// Yellow
				if(m_iTargetStyle == 0)// Yellow
				{
					fScale *= 1.0f;
				}
				else if(m_iTargetStyle == 1)// Red
				{
					fScale *= 1.2f;
				}
				else if(m_iTargetStyle == 2)// Green
				{
					fScale *= 0.7f;
				}
				break;
			case 1:// Red
				if(m_iTargetStyle == 0)// Yellow
				{
					fScale *= 0.7f;
				}
				else if(m_iTargetStyle == 1)// Red
				{
					fScale *= 1.0f;
				}
				else if(m_iTargetStyle == 2)// Green
				{
					fScale *= 1.2f;
				}
				break;
			case 2:// Green
				if(m_iTargetStyle == 0)// Yellow
				{
					fScale *= 1.2f;
				}
				else if(m_iTargetStyle == 1)// Red
				{
					fScale *= 0.7f;
				}
				else if(m_iTargetStyle == 2)// Green
				{
					fScale *= 1.0f;
				}
				break;
			}
			
			// invulnerable
			bool useSuccessEffect = true;
            if(pTargetObject)
            {
				NpcMoveController targetNPC = pTargetObject.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                // A target with bCorruptionReady set gets neither the prefab nor the scripted hit
                // effect.
                if(targetNPC && targetNPC.bCorruptionReady)
                {
                    useSuccessEffect = false;
                    fScale *= 0.3f;
                }	
			}
            
	    	if(useSuccessEffect)
            {
                if(pTable.m_iParticleSucc.Length > 0)
		    	{
                    Transform targetTransform = GetTargetTr();
                    
					// Loads the named prefab, gives each direct child an FFRParticleSystem
					// configured from a data file named after that child, then places it.
					GameObject effectGameObject = GameObject.Instantiate(AssetLoader.LoadCustom("FFREffect/Prefabs/" + pTable.m_iParticleSucc + ".prefab", typeof(GameObject), true, true) as GameObject) as GameObject;
                    foreach (Transform subT in effectGameObject.transform) {
                        FFRParticleSystem s = CnComponentManager.AddCnComponent<FFRParticleSystem>(subT.gameObject, Enums.GUIType.None);
                        FFRParticleReader.ApplySettingsFromResource("FFREffect/ParticleData/" + subT.name + ".txt", s);
                    }

                    if(targetTransform != null) {
                        // Puts the effect 1.25 units from the hit bone toward the main camera so
                        // it draws in front of the target rather than inside it.
                        Vector3 diff = (Camera.main.transform.position - targetTransform.position).normalized;
                        effectGameObject.transform.position = targetTransform.position + diff * 1.25f;
                    } else {
                        effectGameObject.transform.position = vPosition;
                    }

                    effectGameObject.transform.rotation = Quaternion.identity;

                    FFRParticleManager.DestroyParticleAfter(effectGameObject, 0.0f);
				}					
	    		// The scripted hit effect is spawned in addition to the prefab effect, at the aim
	    		// point with the bullet's rotation.
	    		StartCoroutine(EffectLoad(pTable.m_iSuccScript, vPosition, transform.rotation, fScale, m_iPriority));
			}
		}
    	
		// damage to target
		if(pTargetObject != null && m_iDamageType != (int)STATUSCONDITION_TYPE.Paralyzed)
		{
			// Damage event layout: index 0 damage type, 1 amount, 2 the shooter's transform. NPCs
			// take it through NpcMoveController; otherwise both avatar status components are
			// tried, and DamageMotion also receives it for a hit reaction.
			CnEvent cnevent			= new CnEvent();
			cnevent[0]				= (object)m_iDamageType;
			cnevent[1]				= (object)m_iDamageValue;
			cnevent[2]				= pSrcObject;

			NpcMoveController nmc	= pTargetObject.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if(nmc)
			{
				nmc.Damage(cnevent);
			}
			else
			{
				cnAvatarStatus		cas	= pTargetObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				if(cas)
				{
					cas.Damage(cnevent);
				}
				
				cnOwnAvatarStatus	coas= pTargetObject.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
				if(coas)
				{
					coas.Damage(cnevent);
				}
			}
			
			DamageMotion		dm	= pTargetObject.GetComponent(typeof(DamageMotion)) as DamageMotion;
			if(dm)
			{
				dm.Damage(cnevent);
			}
		}
		
		
		// play sound
		if(pTable.m_strSuccSound.Length > 0)
		{
			// Names containing three dots or a double quote are skipped. With a prefab hit effect
			// the name is used as given; otherwise it becomes a path under sound/ with a .wav
			// extension.
			if(pTable.m_strSuccSound.IndexOf("...") == -1 && pTable.m_strSuccSound.IndexOf("\"") == -1)
			{
				string strSoundName = "sound/" + pTable.m_strSuccSound + ".wav";
				if(pTable.m_iParticleSucc.Length > 0) strSoundName = pTable.m_strSuccSound;
					
				SoundUtil.PlaySoundAtPoint(strSoundName, transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume(), true, new Vector2(8.0f, 13.0f));
			}
		}
	}
	
	// get smaller
	IEnumerator DestroyBulletEff(GameObject effObject)
	{
		// Over one second every renderer under the object is scaled down linearly from its cached
		// original size, then set to zero and the object destroyed. Example: at timer 0.25 each
		// child is at 75 percent size; the first frame keeps full size because the ratio is taken
		// before the timer advances.
		EffectController.EmitEffect(effObject, false);
		
		float duration		= 1.0f;
		float timer			= 0.0f;
		
		Component[]		renderChilds	= effObject.GetComponentsInChildren(typeof(Renderer));
		Transform[]		childTransforms	= new Transform[renderChilds.Length];
		Vector3[]		originalScale	= new Vector3[renderChilds.Length];
		
		for(int i = 0; i < renderChilds.Length; ++i)
		{
			var temp			= (renderChilds[i] as Renderer);
			
			childTransforms[i]	= temp.transform;
			originalScale[i]	= temp.transform.localScale;
		}

		while (timer < duration)
		{
			float ratio		= timer / duration;
				
			for(int i = 0; i < childTransforms.Length; ++i)
			{
				childTransforms[i].localScale	= new Vector3(originalScale[i].x * (1.0f - ratio), originalScale[i].y * (1.0f - ratio), originalScale[i].z * (1.0f - ratio)); 
			}
			
			timer += Time.deltaTime;
			yield return 0;
		}
		
		// make invisible
		for(int i = 0; i < childTransforms.Length; ++i)
		{
			childTransforms[i].localScale	= Vector3.zero;
		}
		
		// destroy
		Destroy(effObject);
	}
	
	// destroy particle, wait 3second
	IEnumerator DestroyEffect(GameObject effObject)
	{
		EffectController.EmitEffect(effObject, false);
		yield return new WaitForSeconds(3.0f);
		Destroy(gameObject);
	}
	
	
	// Update is called once per frame
	void LateUpdate () 
	{
		switch(Status)
		{
		case Bullet_Status.Move:
			// Flight time is up: the bullet is treated as a hit regardless of the actual distance
			// to the target.
			if(Time.time - m_fStartTime >= pTable.m_fMaxTimer)
			{// move timer
				// Status stays Move while the bullet shrinks, so isValid is what keeps Crash from
				// running again on later frames.
				if(!isValid) return;
				
				// event
				CnEvent event2		= new CnEvent();
				// Index 0 carries the target transform; BulletRPSData reads it as a Transform to
				// find the target's NanoContainer.
				event2[0]			= pTargetObject;
				Crash(event2);
				
				// RPS
				BulletRPSData data	= GetComponent(typeof(BulletRPSData)) as BulletRPSData;
				if(data)
				{
					data.Crash(event2);
				}
				
				// Item
				BulletDamageData data2	= GetComponent(typeof(BulletDamageData)) as BulletDamageData;
				if(data2)
				{
					data2.Crash(event2);
				}
				
				// remove from container 
				BulletContainer.Remove(gameObject);
				isValid	= false;
				
				StartCoroutine(DestroyBulletEff(gameObject));				
			}
			else
			{	// move each frame
				float	fTime	= Time.time - m_fStartTime;
				
				// lerp
				float	fRate	= Time.deltaTime / (pTable.m_fMaxTimer - fTime);
				if(fRate > 1.0f) fRate = 1.0f;
				
				Vector3 vDst	= GetTargetPosition();
				Vector3	vDir	= vDst - transform.position;
			
				// Within 0.001 units the bullet holds still, avoiding a LookRotation on a
				// near-zero direction.
				if(vDir.magnitude > 0.001f)
				{
					// rotation
					vDir.Normalize();
					if(vDir != Vector3.zero)
					{
	               		transform.rotation = Quaternion.LookRotation(vDir, Vector3.up);
	           		}
	           				
					Vector3 vTemp = vDst - transform.position;
					transform.position	+= (vTemp * fRate);
				}
			}
		 	break;
		
		case Bullet_Status.Hide:
			if(Time.time - m_fStartTime > pTable.m_fHideTime)
			{
				m_fStartTime			= Time.time;
				Status					= Bullet_Status.Start;
			}
		 	break;
		
		// Runs for a single frame: switches to Move, then places the bullet at the source's fire
		// bone, or the source's middle when the bone is missing, or leaves it in place when there
		// is no source.
		case Bullet_Status.Start:
			{
				Status			= Bullet_Status.Move;
				
				// start fire
   				Vector3 			vPos	= transform.position;
				if(pSrcObject)
				{
					Transform rootBone	= AvatarUtil.FindObjectByName(pSrcObject, pTable.m_strFireLink);
					if(rootBone == null)
					{
						vPos	= pSrcObject.position;
				
						CharacterController cc = pSrcObject.GetComponent(typeof(CharacterController)) as CharacterController;
						if(cc != null)
						{
							vPos += cc.center;
						}
						else
						{
							NpcMoveController nmc = pSrcObject.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
							
							if(nmc)
							{
								vPos.y += nmc.fHeight * 0.5f;
							}
						}
					}
					else
					{
						vPos =	rootBone.position;
					}
				}
				
				transform.position		= vPos;
				
				if(pTargetObject != null)
				{
					// Resolved once at launch; GetTargetPosition prefers this bone from here on.
					pTarget	= AvatarUtil.FindObjectByName(pTargetObject.transform, pTable.m_strSuccLink);
				}
				
				// face to target
				Vector3 vDir				= GetTargetPosition() - vPos;
				vDir.Normalize();
				if(vDir != Vector3.zero)
				{
               		transform.rotation	= Quaternion.LookRotation(vDir, Vector3.up);
           		}
				
				// particle		
				StartCoroutine(EffectLoad(pTable.m_iParticleScript, transform, pTable.m_fBulletModelScale, m_iPriority));
				
				// A negative fire script id means no muzzle effect. With a fire bone the effect
				// sticks to it; without one it is left at the launch point.
				if(pTable.m_iFireScript >= 0)
				{
					Transform projectileSpawnTransform	= AvatarUtil.FindObjectByName(pSrcObject, pTable.m_strFireLink);
					
					if (projectileSpawnTransform == null) {
						StartCoroutine(EffectLoad(pTable.m_iFireScript, transform.position, transform.rotation, pTable.m_fFireModelScale, m_iPriority));
						break;
					}
					
					else {
						StartCoroutine(FireEffectLoad(pTable.m_iFireScript, projectileSpawnTransform.position, projectileSpawnTransform.rotation, pTable.m_fFireModelScale, m_iPriority, projectileSpawnTransform));
						break;
					}
				}
			}
		 	break;
		
		case Bullet_Status.End:
		 	break;
		}
	}
}
