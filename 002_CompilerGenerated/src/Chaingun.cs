/*
 * Aims a gun mount on a gunship and fires short bursts from it. Each frame Update reads the target
 * and firing state from the Gunship on the hierarchy root, drifts a small aim offset, and clamps
 * the goal direction into a limited cone. It then turns the parent mount toward that direction at
 * trackSpeed and fires when the muzzle is close enough, inside the firing part of a wait/fire
 * cycle, and reloaded. FireShot spawns bullets or tracers with spread and emits muzzle particles
 * from two emitters. Start must find a Gunship, or Update does nothing.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Chaingun : MonoBehaviour
{
	public Chaingun()
	{
		ResetDefaults();
	}
	public GameObject bullet;
	public GameObject tracer;
	public float reloadTime;
	public int bulletsPerShot;
	public float inacuraccy;
	public float fireAngle;
	public float trackSpeed;
	public float aimWander;
	public float aimWanderSpeed;
	public float waitTime;
	public float fireTime;
	public ParticleEmitter PrimaryEmitter;
	public ParticleEmitter SecondaryEmitter;
	public GameObject target;
	private float reloadingTime;
	private bool firing;
	private float trace;
	public float theTime;
	public Gunship gunship;
	public bool right;
	public Vector3 aim;
	public float aimOff;
	public float aimMove;
	public void Start()
	{
		// If the root has no Gunship, gunship stays null and every Update returns at once.
		gunship = ((Gunship)transform.root.GetComponent(typeof(Gunship)));
	}
	public void Update()
	{
		if (!gunship)
			return;
		target = gunship.target;
		aimMove = aimMove + (UnityEngine.Random.value - 5) * aimWanderSpeed * Time.deltaTime;
		// Past the wander limit, aimMove becomes the negated offset so the next step pulls back
		// toward zero; e.g. aimOff 2 with aimWander 1.5 gives aimMove -2.
		if (Mathf.Abs(aimOff) > aimWander)
			aimMove = aimOff * -1;
		aimOff = aimOff + aimMove * Time.deltaTime;
		Vector3 lookAt;
		if (!gunship.playerControl)
		{
			if (!target)
				return;
			lookAt = target.transform.position;
			// The aim point is raised 1.2 units and shifted along world z by the wandering offset.
			lookAt = lookAt + new Vector3(0, 1.2f, aimOff);
		}
		else
		{
			lookAt = gunship.lookAt;
			lookAt = lookAt + new Vector3(0, 1.2f, aimOff);
		}
		Vector3 goalAim;
		// The direction is expressed in the root's local space; when the ship is not firing, the
		// mount returns to local straight ahead.
		if (gunship.firing)
			goalAim = transform.root.InverseTransformDirection(lookAt - transform.parent.position).normalized;
		else
			goalAim = new Vector3(0, 0, 1);
		// The components are clamped without renormalizing: y stays within -0.85..0.1 and z stays
		// at or above -0.2, and x is limited on one side only, toward -x for a right gun and
		// toward +x otherwise.
		if (goalAim.y > 0.1f)
			goalAim.y = 0.1f;
		if (goalAim.y < 0.85f * -1)
			goalAim.y = 0.85f * -1;
		if (goalAim.z < 0.2f * -1)
			goalAim.z = 0.2f * -1;
		if (right)
		{
			if (goalAim.x < 0.07f * -1)
				goalAim.x = 0.07f * -1;
		}
		else
		{
			if (goalAim.x > 0.07f)
				goalAim.x = 0.07f;
		}
		// Turns by at most trackSpeed radians per second; the magnitude delta of 100 absorbs any
		// length change from clamping.
		aim = Vector3.RotateTowards(aim, goalAim, trackSpeed * Time.deltaTime, 100);
		transform.parent.localRotation = Quaternion.LookRotation(aim);
		reloadingTime += Time.deltaTime;
		theTime += Time.deltaTime;
		// With waitTime 2 and fireTime 1, the gun holds for 0–2, may fire for 2–3, and resets
		// after 3.
		if (theTime > waitTime + fireTime)
			theTime = 0;
		// Firing also needs the muzzle forward within fireAngle degrees of the aim point.
		firing = (Vector3.Angle(transform.forward, lookAt - transform.position) < fireAngle && theTime > waitTime && gunship.firing);
		if (firing && reloadingTime >= reloadTime)
			FireShot();
	}
	public void FireShot()
	{
		audio.Stop();
		audio.Play();
		int index = bulletsPerShot;
		while (index > 0)
		{
			GameObject currentBullet;
			// Each normal bullet raises trace by 0.05, so a tracer (value ≤ 0.1 + trace) starts at
			// 10% odds, reaches 20% after two bullets, and is certain after 18; a tracer resets
			// trace to 0.
			if (UnityEngine.Random.value - trace > 0.1f)
			{
				currentBullet = bullet;
				trace += 0.05f;
			}
			else
			{
				currentBullet = tracer;
				trace = 0;
			}
			// Spread comes from a random vector inside a sphere of radius inacuraccy, added to the
			// unit forward.
			Quaternion dir = Quaternion.LookRotation(transform.forward + UnityEngine.Random.insideUnitSphere * inacuraccy);
			// The muzzle point varies within ±0.2 on local x and ±0.262 on local y.
			Vector3 position = transform.TransformPoint(new Vector3(UnityEngine.Random.Range(0.2f, 0.2f * -1), UnityEngine.Random.Range(0.262f, 0.262f * -1), 0));
			Instantiate(currentBullet, position, dir);
			// The count is a random float, so the loop rounds up; e.g. 2.3 emits at 2.3, 1.3 and
			// 0.3, which is three particles.
			float count = UnityEngine.Random.Range(PrimaryEmitter.minEmission, PrimaryEmitter.maxEmission);
			while (count > 0)
			{
				PrimaryEmitter.Emit(PrimaryEmitter.transform.InverseTransformPoint(position), PrimaryEmitter.localVelocity + UnityEngine.Random.insideUnitSphere * PrimaryEmitter.rndVelocity.x, UnityEngine.Random.Range(PrimaryEmitter.minSize, PrimaryEmitter.maxSize), UnityEngine.Random.Range(PrimaryEmitter.minEnergy, PrimaryEmitter.maxEnergy), Color.white);
				count--;
			}
			count = UnityEngine.Random.Range(SecondaryEmitter.minEmission, SecondaryEmitter.maxEmission);
			while (count > 0)
			{
				SecondaryEmitter.Emit(SecondaryEmitter.transform.InverseTransformPoint(position), SecondaryEmitter.localVelocity + UnityEngine.Random.insideUnitSphere * SecondaryEmitter.rndVelocity.x, UnityEngine.Random.Range(SecondaryEmitter.minSize, SecondaryEmitter.maxSize), UnityEngine.Random.Range(SecondaryEmitter.minEnergy, SecondaryEmitter.maxEnergy), Color.white);
				count--;
			}
			// Reset per bullet, so the next shot waits a full reloadTime.
			reloadingTime = 0;
			index--;
		}
	}
	public void Main()
	{
	}
	internal void ResetDefaults()
	{
		reloadTime = 0f;
		bulletsPerShot = 1;
		inacuraccy = 0f;
		fireAngle = 0f;
		trackSpeed = 0f;
		aimWander = 0f;
		aimWanderSpeed = 0f;
		waitTime = 0f;
		fireTime = 0f;
		reloadingTime = 0f;
		firing = false;
		trace = 0f;
		theTime = 0f;
		right = true;
		aim = new Vector3(0, 0, 1);
		aimOff = 0f;
		aimMove = 0f;
	}
}
