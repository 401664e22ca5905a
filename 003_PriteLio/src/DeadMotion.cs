/*
 * Runs a death sequence on a model. Dead starts a timer set negative by the length of the death
 * clip, so Update waits before it acts. When the killer is tagged Player, Dead raises a
 * quest-NPC-dead event. Once the timer passes zero, Update then spawns effect 372 plus Candy and
 * Blob bullets aimed at the killer. While the timer is between 0 and 10 the model sinks. The file
 * also defines a Debug class that forwards to Logger; code in the global namespace resolves Debug
 * to it rather than to UnityEngine.Debug.
 */
using System;
using UnityEngine;
using System.Collections;

public class DeadMotion : MonoBehaviour {
	
	Transform pModel;
	float fDeadTimer = 0;
	bool bDeadFlag = false;
	
	bool bGenFlag = false;
    
	Transform pFrom;

    /// <summary>
    /// Cast to int and used as bullet types for BulletContainer; DeathEffect has the same value as
    /// the literal that Update passes to LoadEffect.
    /// </summary>
    public enum Bullet
    {
        DeathEffect = 372,
        Candy       = 76,
        Blob        = 77,
    }

    public void SetModel( Transform tr )
    {
        pModel = tr;
    }

    /// <summary>
    /// Takes effect once: later calls, and calls made before SetModel, do nothing. The model needs
    /// a "death" clip. A 3-second clip starts the timer at -2, so sinking and spawning begin 2
    /// seconds later.
    /// </summary>
    public void Dead(Transform from)
    {
        if (!bDeadFlag && pModel)
        {
            this.enabled = true;
            fDeadTimer = -(pModel.animation["death"].length) + 1;
            bDeadFlag = true;
            if (from != null)
            {
                if (from.CompareTag("Player"))
                {
                    pFrom = from;
                    bGenFlag = true;					
                    // Only a Player killer raises the quest event, stores pFrom and arms the
                    // one-time effect and bullet spawn.
                    CnEvent.SendEvent(new CnEvent((int)ManagerType.Mission, (int)MissionManagerElement.ElementType.QuestNpcDead) { [0] = transform });
                }
            }

        }
    }

    void Start ()
    {
        fDeadTimer = 0;
        bDeadFlag = false;
    	this.enabled = false;
    }
    
    /// <summary>
    /// Waits for any pending preload, then spawns the effect at tr. Its particles are scaled to the
    /// character's diameter, taken from the CharacterController radius or, failing that, from
    /// NpcMoveController.fRadius, times 2.
    /// </summary>
    IEnumerator LoadEffect(int iNum, Transform tr)
    {
        var effectRequest = EffectController.PreloadEffect(iNum);
        if (effectRequest != null)
        {
            while (effectRequest.isDone == false)
            {
                yield return 0;
            }
        }

        GameObject eff = EffectController.InstantiateEffect(iNum, tr.position, tr.rotation);
        CharacterController Character = (CharacterController)GetComponent(typeof(CharacterController));
        if (Character && eff != null)
        {
            ((EffectEmitterController)eff.GetComponent(typeof(EffectEmitterController))).SetParticleScale(Character.radius * 2);
        }
        else
        {
            NpcMoveController moveController = (NpcMoveController)GetComponent(typeof(NpcMoveController));
            if (moveController && eff != null)
            {
                ((EffectEmitterController)eff.GetComponent(typeof(EffectEmitterController))).SetParticleScale(moveController.fRadius * 2);
            }
        }
    }

    void Update()
    {
        if (bDeadFlag == false)
            return;

        fDeadTimer += Time.deltaTime;
        // 잠시 지연(음수)
        if (fDeadTimer > 0 && fDeadTimer < 10)
        {
            // bGenFlag is cleared before anything else, so the effect and bullets are produced on
            // a single frame. If the container is missing, the early returns also skip that
            // frame's sinking.
            if (bGenFlag)
            {
                StartCoroutine(LoadEffect(372, this.transform));
                bGenFlag = false;
            	GameObject bulletobj = (GameObject)GlobalManager.GetManager((int)eManager.BulletContainer);
            	if ( bulletobj == null )
            		return;
            
            	BulletContainer pCon = (BulletContainer)bulletobj.GetComponent(typeof(BulletContainer));
				if ( pCon == null )
					return;
	
            	pCon.AddBullet(new BulletGenData(){iBulletType = (int)Bullet.Candy, pSrcObject = this.transform, pDstObject = pFrom, m_iPriority = 0, m_bOniFlag = true});
				pCon.AddBullet(new BulletGenData(){iBulletType = (int)Bullet.Blob, pSrcObject = this.transform, pDstObject = pFrom, m_iPriority = 0, m_bOniFlag = true});

                bGenFlag = false;
            }

            // Lowers the model one unit per second of elapsed time. After the timer reaches 10 the
            // model stops moving, but the component stays enabled.
            Vector3 vPos = pModel.position;
            vPos.y -= Time.deltaTime;
            pModel.position = vPos;
        }
    }
}

public class Debug
{
    public static void Log(string str)
    {
        Logger.Log(str);
    }
    
    public static void LogWarning(string str)
    {
        Logger.LogWarning(str);
    }
    
    public static void LogError(string str)
    {
        Logger.LogError(str);
    }

    public static void LogError(Exception ex)
    {
        Logger.LogError(ex);
    }

    /// <summary>
    /// Accepts the same parameters as the Unity call and does nothing.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
    {

    }
    
}
