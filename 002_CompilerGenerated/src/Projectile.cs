/*
 * Moves a projectile by its own integration instead of physics. Start blends tuning values with
 * Difficulty-scaled versions and sets the launch velocity. Each Update applies seeking, drop,
 * thrust and random push, then raycasts the distance for this frame; a hit goes through Hit, or
 * through a splash on water. The raycast result in hit is shared between Update and Hit.
 * DetachChildren runs before each destruction so trails and particles outlive the projectile. The
 * line renderer gains a vertex per moved frame, and its texture scale follows the distance
 * travelled.
 */
using System;

using Boo.Lang.Runtime;

using UnityEngine;
using UnityScript.Lang;
using CompilerGenerated;

[Serializable]
public class Projectile : MonoBehaviour
{
	public Projectile()
	{
		ResetDefaults();
	}
	public bool fromPlayer;
	public float speed;
	public float acceleration;
	public float drop;
	public float randomForce;
	public bool randomOverLifeTime;
	public float randomFreq;
	public float seeking;
	public float proxRange;
	public float damage;
	public float ignoreArmorAndWeakPoints;
	public float force;
	public LineRenderer lineRenderer;
	public float lineStretch;
	public GameObject explosion;
	public float lifeTime;
	public bool onlyHitWorld;
	public Gun gun;
	public Player owner;
	private Vector3 velocity;
	private Vector3 randomPush;
	private Vector3 gravPush;
	private float timer;
	private RaycastHit hit;
	private int lineVerteces;
	private Vector3 origin;
	public Transform target;
	public Vector3 targetLocal;
	public void Start()
	{
		if (fromPlayer)
		{
			// Player shots average each base value with its difficulty-adjusted one; e.g. speed
			// 100 with Decrease giving 80 becomes 90, while seeking is weighted 25/75.
			speed = speed / (float)2 + Difficulty.Decrease(speed) / (float)2;
			randomForce = randomForce / (float)2 + Difficulty.Increase(randomForce) / (float)2;
			acceleration = acceleration / (float)2 + Difficulty.Decrease(acceleration) / (float)2;
			drop = drop / (float)2 + Difficulty.Decrease(drop) / (float)2;
			seeking = seeking * 0.25f + Difficulty.Decrease(seeking) * 0.75f;
		}
		else
		{
			// Enemy shots use Increase for speed, acceleration, drop and seeking, but Decrease for
			// randomForce.
			speed = speed / (float)2 + Difficulty.Increase(speed) / (float)2;
			randomForce = randomForce / (float)2 + Difficulty.Decrease(randomForce) / (float)2;
			acceleration = acceleration / (float)2 + Difficulty.Increase(acceleration) / (float)2;
			drop = drop / (float)2 + Difficulty.Increase(drop) / (float)2;
			seeking = seeking * 0.25f + Difficulty.Increase(seeking) * 0.75f;
		}
		origin = transform.position;
		velocity = transform.TransformDirection(Vector3.forward) * speed;
		if (lineRenderer)
		{
			// The first line vertex sits at the spawn point.
			lineVerteces++;
			lineRenderer.SetVertexCount(lineVerteces);
			lineRenderer.SetPosition(lineVerteces - 1, transform.position);
		}
		// The random force is either one kick at launch or a push that changes over lifetime
		// through the coroutine.
		if (!randomOverLifeTime)
			velocity += UnityEngine.Random.insideUnitSphere * randomForce;
		else
			StartCoroutine(UpdateRandom());
	}
	public System.Collections.IEnumerator UpdateRandom()
	{
		return new ProjectileRoutine(this).GetEnumerator();
	}
	public void Update()
	{
		if (seeking > 0 && target)
		{
			// targetLocal is a point in the target's local space; velocity turns toward it by up
			// to seeking radians per second and keeps its speed.
			Vector3 dir = target.TransformPoint(targetLocal) - transform.position;
			float dirMag = dir.magnitude;
			Vector3 offsetVelocity = dir.normalized * velocity.magnitude;
			velocity = Vector3.RotateTowards(velocity, offsetVelocity, seeking * Time.deltaTime, 100);
			// Within proxRange, a raycast toward the target point (distance + 1) detonates the
			// projectile even without contact.
			if (dirMag < proxRange)
			{
				if (Physics.Raycast(transform.position, dir, out hit, dirMag + 1))
				{
					DetachChildren();
					Hit();
					Destroy(gameObject);
					return;
				}
			}
		}
		// drop acts as downward acceleration on world y, and acceleration pushes along the current
		// facing, which follows velocity.
		velocity.y = velocity.y - drop * Time.deltaTime;
		velocity += transform.TransformDirection(Vector3.forward) * acceleration * Time.deltaTime;
		if (randomOverLifeTime)
			velocity += randomPush * Time.deltaTime;
		transform.rotation = Quaternion.LookRotation(velocity);
		float length = velocity.magnitude * Time.deltaTime;
		// The ray covers this frame's travel so fast shots don't skip past colliders; on a hit
		// frame the projectile isn't moved.
		if (length > 0f && Physics.Raycast(transform.position, velocity, out hit, length))
		{
			object obj = RuntimeServices.GetProperty(hit.collider, "gameObject");
			// With onlyHitWorld, only colliders whose root object is named "World" count, and
			// seeking shots ignore anything whose root has a Gunship; if a filter rejects the hit,
			// nothing happens this frame.
			if ((!onlyHitWorld) || (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(obj, "transform"), "root"), "gameObject"), "name"), "World")))
				if (!(seeking > 0) || (!RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.GetProperty(RuntimeServices.GetProperty(obj, "transform"), "root"), "GetComponent", new object[] {typeof(Gunship)}))))
					if (!RuntimeServices.ToBool(RuntimeServices.Invoke(obj, "GetComponent", new object[] {typeof(WaterOfDoom)})))
					{
						DetachChildren();
						Hit();
						Destroy(gameObject);
					}
					else
					{
						DetachChildren();
						WaterOfDoom.MiniSplash(hit.point);
						Destroy(gameObject);
					}
		}
		else
		{
			transform.position = transform.position + velocity * Time.deltaTime;
			if (lineRenderer)
			{
				lineVerteces++;
				lineRenderer.SetVertexCount(lineVerteces);
				lineRenderer.SetPosition(lineVerteces - 1, transform.position);
			}
		}
		if (lineRenderer)
		{
			// The texture tiles with distance from launch times lineStretch instead of stretching
			// once.
			float distance = Vector3.Distance(transform.position, origin) * lineStretch;
			Vector2 mainTextureScale = lineRenderer.material.mainTextureScale;
			mainTextureScale.x = distance;
			lineRenderer.material.mainTextureScale = mainTextureScale;
		}
		timer += Time.deltaTime;
		// With the default lifeTime of 0, the projectile is removed on its first Update.
		if (timer >= lifeTime)
		{
			DetachChildren();
			Destroy(gameObject);
		}
	}
	public void Hit()
	{
		// Snaps to the impact point so the explosion and the final line vertex lie on the surface.
		transform.position = hit.point;
		object obj = RuntimeServices.GetProperty(hit.collider, "gameObject");
		// A ShieldSoftBody gets the hit point and velocity in its own local space, and force / 15
		// as strength; e.g. force 30 gives 2.
		ShieldSoftBody shieldSB = (ShieldSoftBody)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(obj, "GetComponent", new object[] {typeof (ShieldSoftBody)}, typeof (MonoBehaviour)), typeof (ShieldSoftBody));
		if (shieldSB)
		{
			shieldSB.hitPos = (Vector3) UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(obj, "transform"), "InverseTransformPoint", new object[] {hit.point}, typeof (MonoBehaviour));
			shieldSB.hitVelocity = (Vector3) UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(obj, "transform"), "InverseTransformDirection", new object[] {transform.forward * force}, typeof (MonoBehaviour));
			shieldSB.hitForce = force / 15;
		}
		DamageAmount dam = new DamageAmount();
		dam.damage = damage;
		dam.ignoreArmorAndWeakPoints = ignoreArmorAndWeakPoints;
		// Damage and DamageForce are sent as messages that no receiver has to handle.
		UnityRuntimeServices.Invoke(obj, "SendMessage", new object[] {"Damage", dam, SendMessageOptions.DontRequireReceiver}, typeof (MonoBehaviour));
		UnityRuntimeServices.Invoke(obj, "SendMessage", new object[] {"DamageForce", hit.point, SendMessageOptions.DontRequireReceiver}, typeof (MonoBehaviour));
		if (explosion)
		{
			// The explosion's forward points along the surface normal.
			Quaternion rotation = Quaternion.LookRotation(hit.normal, transform.forward);
			Instantiate(explosion, hit.point, rotation);
		}
		if (lineRenderer)
		{
			lineVerteces++;
			lineRenderer.SetVertexCount(lineVerteces);
			lineRenderer.SetPosition(lineVerteces - 1, transform.position);
		}
		// The impulse combines the into-surface direction with the travel direction, at half of
		// force, and only for non-kinematic bodies.
		if ((hit.rigidbody) && (!hit.rigidbody.isKinematic))
			hit.rigidbody.AddForce((-hit.normal + velocity.normalized) * force * 0.5f, ForceMode.Impulse);
	}
	public void DetachChildren()
	{
		// Unparenting the line leaves the drawn trail in place after the projectile is destroyed.
		if (lineRenderer)
			lineRenderer.transform.parent = null;
		int index = 0;
		while (index < transform.childCount)
		{
			Transform child = transform.GetChild(index);
			object comp = child.GetComponent(typeof (TimeTrail));
			// Particle emitters, TimeTrail and Lightning children stop emitting, TrailRenderer
			// children are left alone, and any other child frees and stops its nested emitters
			// before being destroyed; Destroy is deferred, so indexing stays valid.
			if (child.particleEmitter)
				child.particleEmitter.emit = false;
			else
				if (RuntimeServices.ToBool(comp))
					RuntimeServices.SetProperty(comp, "emit", false);
				else
					if (RuntimeServices.ToBool(child.GetComponent(typeof (Lightning))))
						RuntimeServices.SetProperty(child.GetComponent(typeof (Lightning)), "emit", false);
					else
						if (!RuntimeServices.ToBool(child.GetComponent(typeof (TrailRenderer))))
						{
							foreach (ParticleEmitter particleEmitter in child.GetComponentsInChildren(typeof (ParticleEmitter)))
							{
								particleEmitter.transform.parent = null;
								particleEmitter.emit = false;
							}
							Destroy(child.gameObject);
						}
			index++;
		}
		// All remaining children are unparented so they survive the projectile's Destroy.
		transform.DetachChildren();
	}
	public void Main()
	{
		// Replaces randomFreq with its reciprocal; e.g. 4 becomes 0.25.
		randomFreq = 1 / randomFreq;
	}
	internal void ResetDefaults()
	{
		fromPlayer = false;
		speed = 0f;
		acceleration = 0f;
		drop = 0f;
		randomForce = 0f;
		randomOverLifeTime = false;
		randomFreq = 0f;
		seeking = 0f;
		proxRange = 0f;
		damage = 0f;
		ignoreArmorAndWeakPoints = 0f;
		force = 0f;
		lineStretch = 1f;
		lifeTime = 0f;
		onlyHitWorld = false;
		timer = 0f;
		lineVerteces = 0;
	}
	internal Vector3 SetRandomPush(Vector3 value)
	{
		// randomPush is what Update adds per second while randomOverLifeTime is set.
		return randomPush = value;
	}
}
