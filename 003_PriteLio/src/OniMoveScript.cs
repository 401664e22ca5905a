/*
 * Moves a spawned object toward a target with an attached particle effect, then destroys it.
 * InitVelocity sets a random start velocity and loads the effect. Update steers the object each
 * frame and switches to a destroy phase on arrival, on timeout or at too great a distance,
 * removing the object half a second later. Without a call to InitVelocity, fMoveSpeed stays 0.
 */
using System;
using UnityEngine;

public class OniMoveScript : MonoBehaviour
{
	public BulletElement pTable;

	public float fSpeed = 2f;

	public Transform pTargetObject;

	public Vector3 vTargetPos;

	public bool bReverse;

	private Vector3 vVelocity;

	private float m_fStartTime;

	private bool bDestroy;

	private float fMoveSpeed;

	public void InitVelocity()
	{
		// Horizontal components fall in -10 to 10, and unless reversed there is also an upward
		// push of 5 to 10.
		vVelocity.x = UnityEngine.Random.Range(0f, 20f) - 10f;
		vVelocity.z = UnityEngine.Random.Range(0f, 20f) - 10f;
		if (!bReverse)
		{
			vVelocity.y = UnityEngine.Random.Range(0f, 5f) + 5f;
		}
		else
		{
			vVelocity.y = 0f;
		}
		fMoveSpeed = 1f;
		
		StartCoroutine(EffectLoad());
	}

	System.Collections.IEnumerator EffectLoad() 
	{
		UnityEngine.AsyncOperation handler = EffectController.PreloadEffect((int)pTable.m_iParticleScript);
		if(handler != null)
		{
			while(!handler.isDone) yield return 0;
		}
		
		GameObject tempEffect = EffectController.InstantiateEffect((int)pTable.m_iParticleScript, this.transform.position, this.transform.rotation, false);
		if (this.gameObject != null && tempEffect)
		{
			(tempEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(pTable.m_fBulletModelScale);
			(tempEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).TrailTimes = 1f;
			// Parenting makes the effect follow this object and be destroyed along with it.
			tempEffect.transform.parent = this.transform;
		}
	}

	public Vector3 GetTargetPosition()
	{
		// With no target object, the stored vTargetPos is returned unchanged. CharacterController
		// targets add their center, and NPCs add half their height.
		if (pTargetObject != null)
		{
			vTargetPos = pTargetObject.position;
			CharacterController characterController = pTargetObject.GetComponent(typeof(CharacterController)) as CharacterController;
			if (characterController != null)
			{
				vTargetPos += characterController.center;
			}
			else
			{
				NpcMoveController npcMoveController = pTargetObject.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
				if ((bool)npcMoveController)
				{
					vTargetPos.y += npcMoveController.fHeight * 0.5f;
				}
			}
		}
		return vTargetPos;
	}

	private void Start()
	{
		m_fStartTime = Time.time;
		bDestroy = false;
	}

	private void Update()
	{
		if (bDestroy)
		{
			if (Time.time - m_fStartTime > 0.5f)
			{
				UnityEngine.Object.Destroy(this.gameObject);
			}
			return;
		}
		Vector3 vector = GetTargetPosition() - base.transform.position;
		// Arrival means being within one frame's step or within 0.3 units. At a deltaTime of 0.02
		// and fMoveSpeed 1, the step term is 0.02 × 1.1 = 0.022, so the 0.3 check usually decides.
		if (vector.magnitude <= Time.deltaTime * (fMoveSpeed + Time.deltaTime * 5f) || vector.magnitude < 0.3f)
		{
			base.transform.position = GetTargetPosition();
			bDestroy = true;
			m_fStartTime = Time.time;
			ParticleEmitter particleEmitter = this.gameObject.GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
			if (particleEmitter != null)
			{
				particleEmitter.emit = false;
			}
		}
		else if (vector.magnitude > 50f || Time.time - m_fStartTime > 5f)
		{
			bDestroy = true;
			m_fStartTime = Time.time;
			ParticleEmitter particleEmitter2 = this.gameObject.GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
			if (particleEmitter2 != null)
			{
				particleEmitter2.emit = false;
			}
		}
		else if (bReverse)
		{
			// Velocity decays by 2 × deltaTime per frame and is pulled along the full 3D offset
			// scaled by fSpeed, with no gravity.
			vVelocity *= 1f - Time.deltaTime * 2f;
			vVelocity += vector * Time.deltaTime * fSpeed;
			Vector3 position = base.transform.position;
			position += vVelocity * Time.deltaTime;
			base.transform.position = position;
		}
		else
		{
			vector.y = 0f;
			fMoveSpeed += Time.deltaTime * 5f;
			vVelocity.x *= 1f - Time.deltaTime * 2f;
			vVelocity.z *= 1f - Time.deltaTime * 2f;
			vVelocity += vector * Time.deltaTime * fSpeed;
			vVelocity.y += -9.8f * Time.deltaTime;
			float y = vVelocity.y;
			Vector3 vector2 = vVelocity;
			vector2.y = 0f;
			// Horizontal speed is the growing fMoveSpeed along the velocity's horizontal
			// direction, while the vertical part keeps the gravity-driven y.
			vector2.Normalize();
			vector2 *= fMoveSpeed;
			vector2.y = y;
			Vector3 position2 = base.transform.position;
			position2 += vector2 * Time.deltaTime;
			// Dropping below the target height clamps the object to that height and reverses y
			// velocity at half strength, so -4 becomes 2.
			if (position2.y < vTargetPos.y)
			{
				position2.y = vTargetPos.y;
				vVelocity.y *= -0.5f;
			}
			base.transform.position = position2;
		}
	}
}
