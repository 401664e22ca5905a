/*
 * Drives a legacy Unity particle emitter by hand, emitting timed batches whose start position and
 * velocity are computed per particle from an emitter shape, random spreads and a base velocity.
 * Update first drags live particles along with a followed transform. It then advances the timer
 * and, when the timer wraps, calls EmitParticlesHandler, which calls ConfigureParticleSettings
 * before each Emit to fill the shared position and velocity fields. Start caches the renderer that
 * gates emission. Enabling and disabling add and remove totalParticleCount from the static
 * EffectController count.
 */
using UnityEngine;

public class ParticleEmitterController : MonoBehaviour 
{
	public enum EmitterType
	{
		GEN_POINT,
		GEN_INVPOINT,
		GEN_PLANE,
		GEN_XPLANEDONUT,
		GEN_ZPLANEDONUT,
		GEN_YPLANEDONUT,
		GEN_INV_XPLANEDONUT,
		GEN_INV_ZPLANEDONUT,
		GEN_INV_YPLANEDONUT,
		GEN_INV_XPLANEDONUT2,
		GEN_INV_ZPLANEDONUT2,
		GEN_INV_YPLANEDONUT2,
		GEN_TRAIL,
		// Names the callers use for the plane emitter.
		Plane = GEN_PLANE,
		eEmitter_Square = GEN_PLANE
	};	

	public enum BillboardType
	{
		NORMAL_BB,
		YZ_BB,
		XY_BB,
		X_BB,
		Y_BB,
		Z_BB,
		YZ_BB2,
		XZ_BB2,
		XY_BB2,
		X_BB2,
		Y_BB2,
		Z_BB2,
	};	
	private enum D3DBLENDOP	
	{
		ADD			= 1,
		SUBTRACT	= 2,
		D3DBLENDOP_REVSUBTRACT		= 3,
		MIN			= 4,
		MAX			= 5,
		D3DBLENDOP_FORCE_DWORD      = 0x7fffffff, /* force 32-bit size enum */
	}
		
	/// <summary>
	/// Values start at 1, matching the blend numbers Particle reads and clamps to 1..10; MaxSize
	/// lies outside that range.
	/// </summary>
	public enum D3DBLEND	
	{
		Zero	    = 1,
		One			= 2,
		Srccolor	= 3,
		Invsrccolor = 4,
		Srcalpha	= 5,
		Invsrcalpha = 6,
		Destalpha	= 7,
		Invdestalpha = 8,
		Destcolor	= 9,
		Invdestcolor = 10,
		MaxSize		= 11,
	}
		
	/// <summary>
	/// World position of the followed object as of the previous StickToTranform call.
	/// </summary>
	private Vector3 lastEmitterPosition;	
	private ParticleRenderer particleRenderer;		
	/// <summary>
	/// Starts at 2 so the first timed Update emits at once.
	/// </summary>
	private float timer = 2;
	
	public int priority = 0;

	public string particleName;
	[HideInInspector]public Vector3 velocity = Vector3.zero;
	[HideInInspector]public Vector3 position = Vector3.zero;	
	
	public EmitterType m_iGenType = EmitterType.GEN_POINT;	
	
	public float numberPerGeneration;
	public float generationsPerSecond;
	public float randomPosition = 0;	
	public float randomAngle = 0;
	public float randomVelocity = 0;
	public float randomTime = 0;
	public float lifeTime = 0;
	public Vector3 initVelocity = Vector3.zero;		
	public Vector3 plane = Vector3.zero;		
	public bool emit = true;
	public float totalParticleCount = 0;		
	
	public float initialSize = 0;	
	public Rect[] textureKeys;
	
	public bool bTimer;
	public bool stickTransform = false;
    public Transform stickObject;

    /// <summary>
    /// Adds to a counter shared by every emitter; totalParticleCount must stay unchanged while
    /// enabled, or OnDisable removes a different amount than was added.
    /// </summary>
    void OnEnable()
    {
        EffectController.currentParticleCount += totalParticleCount;
    }

    void OnDisable()
    {
        EffectController.currentParticleCount -= totalParticleCount;
    }

	/// <summary>
	/// Moves every live particle by however far the followed object moved since the last call, so
	/// particles travel with it instead of staying where they were emitted.
	/// </summary>
	void StickToTranform()
	{
		if(!stickTransform)
			return;
		
		if(particleEmitter != null)
		{
			UnityEngine.Particle[] particles = particleEmitter.particles;
            Vector3 offset = ((stickObject != null) ? stickObject.position : transform.position) - lastEmitterPosition;
            for (int i = 0; i < particles.Length; i++)
			{
				particles[i].position += offset;
			}
			// The particles property hands back an array copy, so the moves only take effect once
			// the array is assigned back.
			particleEmitter.particles = particles;
		}
		lastEmitterPosition = (stickObject != null) ? stickObject.position : transform.position;
	}
	
	void Update()
	{		
		StickToTranform();
		
		if(!bTimer)
			return;

		// The timer counts generations, growing by generationsPerSecond per second, and a batch
		// fires when it would reach 1. The reset drops the overshoot: at 10 per second and 0.016 s
		// frames it adds 0.16 a frame and fires every seventh frame, not every 6.25.
		if(timer + (Time.deltaTime * generationsPerSecond) < 1)
		{
			timer += Time.deltaTime * generationsPerSecond;
			return;
		}
		else
		{
			timer = 0;		
			if(emit && particleRenderer)
				EmitParticlesHandler();
		}
	}
	
	void EmitParticlesHandler()
	{
		// i is compared with a float count, so a fractional count rounds up: 2.5 emits three
		// particles. The offset is added to the world position unrotated, while velocity is turned
		// into world space.
		for(int i = 0; i < numberPerGeneration; ++i)
		{
			ConfigureParticleSettings();
			
			if(particleEmitter)
				particleEmitter.Emit(transform.position + position,transform.TransformDirection(velocity),initialSize,lifeTime,Color.white);	
		}
	}
	
	/// <summary>
	/// Keys returns a copy, so the curves are rebuilt from scaled keys; both curves scale only when
	/// the width curve has keys, otherwise initialSize does. Example: scale 2 turns a width key of
	/// 0.5 into 1.
	/// </summary>
	public void ConformToScale(float scale)
	{
		if((	GetComponent(typeof(ParticleRenderer)) as ParticleRenderer) && 
			(GetComponent(typeof(ParticleRenderer)) as ParticleRenderer).widthCurve.length > 0)
		{
			Keyframe[] keyframe = (GetComponent(typeof(ParticleRenderer)) as ParticleRenderer).widthCurve.keys;
            for (int i = 0; i < keyframe.Length; ++i)
                keyframe[i].value *= scale;
            (GetComponent(typeof(ParticleRenderer)) as ParticleRenderer).widthCurve = new AnimationCurve(keyframe);

            keyframe = (GetComponent(typeof(ParticleRenderer)) as ParticleRenderer).heightCurve.keys;
            for (int i = 0; i < keyframe.Length; ++i)
                keyframe[i].value *= scale;
            (GetComponent(typeof(ParticleRenderer)) as ParticleRenderer).heightCurve = new AnimationCurve(keyframe);
		}
		else
        {
			initialSize *= scale;
        }
    }
	
	void Start()
	{
		// Make sure it's set to the right spot
		lastEmitterPosition = transform.position;
		// Without a ParticleRenderer, Update never emits.
		particleRenderer = GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
		
		if(renderer)
			renderer.enabled = true;
	}
	
	public void SetupUVTiles()
	{
		// Only replaces uvTiles when there is at least one rect and a ParticleRenderer.
		if (textureKeys.Length != 0 && (GetComponent(typeof(ParticleRenderer)) as ParticleRenderer) != null)
			(GetComponent(typeof(ParticleRenderer)) as ParticleRenderer).uvTiles = textureKeys;		
	}
	
	void ConfigureParticleSettings()
	{
		// Both energies equal lifeTime, matching the energy passed to Emit, so every particle
		// lives exactly that long.
		if(particleEmitter != null)
		{
			particleEmitter.minEnergy = lifeTime;
			particleEmitter.maxEnergy = lifeTime;
		}

		position = Vector3.zero;

		// A uniform box centred on the emitter, each axis in [-plane/2, plane/2]; plane (4, 0, 2)
		// spreads 2 either way on x, 1 on z, and stays flat in y.
		if(m_iGenType == EmitterType.GEN_PLANE)
		{
			position.x = (Random.value - 0.5f) * plane.x; 
			position.y = (Random.value - 0.5f) * plane.y;
			position.z = (Random.value - 0.5f) * plane.z; 	
		}
		else if(m_iGenType == EmitterType.GEN_POINT || m_iGenType == EmitterType.GEN_TRAIL)
		{
            // A random direction times a distance in [0, randomPosition], filling a ball.
            position = Random.onUnitSphere;
            float dist = Random.value * randomPosition;
	        position *= dist;			
		}
		else if(m_iGenType == EmitterType.GEN_INVPOINT)
		{
			// Always on the sphere surface of radius randomPosition.
			position = Random.onUnitSphere;
			position *= randomPosition;								
		}
		else if(m_iGenType == EmitterType.GEN_XPLANEDONUT 
				|| m_iGenType == EmitterType.GEN_INV_XPLANEDONUT 
				|| m_iGenType == EmitterType.GEN_INV_XPLANEDONUT2)
		{
			// Donut shapes take a unit direction in a plane, normalising the circle sample, with
			// the magnitude check avoiding a divide by zero at the origin. The radius is plane.x
			// plus a random share of plane.z - plane.x, so plane.x 1 and plane.z 3 give a radius
			// in [1, 3]. The X variant rings in YZ, Y in XZ and Z in XY.
			float distZ = (plane.z - plane.x) * Random.value;
	        Vector2 distXY = Random.insideUnitCircle;
	        float magnitude = Mathf.Sqrt(distXY.x*distXY.x + distXY.y*distXY.y);
	        
	        if(magnitude > 0)
	        {
				distXY.x /= magnitude;
				distXY.y /= magnitude;
			}
	        
	        Vector3 distance = new Vector3(0.0f, distXY.x, distXY.y);
			position = (distance * plane.x) + (distance * distZ);					
		}
		else if(m_iGenType == EmitterType.GEN_YPLANEDONUT 
				|| m_iGenType == EmitterType.GEN_INV_YPLANEDONUT 
				|| m_iGenType == EmitterType.GEN_INV_YPLANEDONUT2)
		{
	        Vector2 distXZ = Random.insideUnitCircle;
	        float magnitude = Mathf.Sqrt(distXZ.x*distXZ.x + distXZ.y*distXZ.y);
	        
	        if(magnitude > 0)
	        {
				distXZ.x /= magnitude;
				distXZ.y /= magnitude;
			}
			
	        float distY = (plane.z - plane.x) * Random.value;
	        
	        Vector3 distance = new Vector3(distXZ.x, 0.0f, distXZ.y);
			position = (distance * plane.x) + (distance * distY);			
		}
		else if(m_iGenType == EmitterType.GEN_ZPLANEDONUT 
				|| m_iGenType == EmitterType.GEN_INV_ZPLANEDONUT 
				|| m_iGenType == EmitterType.GEN_INV_ZPLANEDONUT2)
		{
	        float distX = (plane.z - plane.x) * Random.value;
	        Vector2 distXY = Random.insideUnitCircle;
			float magnitude = Mathf.Sqrt(distXY.x*distXY.x + distXY.y*distXY.y);

	        if(magnitude > 0)
	        {
				distXY.x /= magnitude;
				distXY.y /= magnitude;
			}
			
		
	        Vector3 distance = new Vector3(distXY.x, distXY.y, 0.0f);
			position = (distance * plane.x) + (distance * distX);		
		}
		
		// Inverse shapes aim velocity at the centre, the 2 variants away from it, and all others
		// start from zero; a zero position normalises to a zero vector.
		if(m_iGenType == EmitterType.GEN_INVPOINT 
			|| m_iGenType == EmitterType.GEN_INV_XPLANEDONUT
			|| m_iGenType == EmitterType.GEN_INV_YPLANEDONUT
			|| m_iGenType == EmitterType.GEN_INV_ZPLANEDONUT)
		{
			velocity = (-position).normalized;
		}
		else if(m_iGenType == EmitterType.GEN_INV_XPLANEDONUT2
				|| m_iGenType == EmitterType.GEN_INV_YPLANEDONUT2
				|| m_iGenType == EmitterType.GEN_INV_ZPLANEDONUT2)
		{
			velocity = (position).normalized;
		}
		else
			velocity = Vector3.zero;
		
		Vector3 tempInitV = Vector3.one;
		
        // Each Euler angle is uniform in ±randomAngle·π radians, so randomAngle 1 allows up to
        // ±180 degrees of rotation applied to initVelocity.
        tempInitV.x = (Random.value * 2 - 1) * randomAngle * Mathf.PI;
		tempInitV.y = (Random.value * 2 - 1) * randomAngle * Mathf.PI;
		tempInitV.z = (Random.value * 2 - 1) * randomAngle * Mathf.PI;
		
		tempInitV = Quaternion.Euler(tempInitV.x * Mathf.Rad2Deg, tempInitV.y * Mathf.Rad2Deg, tempInitV.z * Mathf.Rad2Deg) * initVelocity;
		
		// Per axis, a rotated component is added directly only when initVelocity on that axis is
		// at least 0.01 in size; otherwise it is multiplied by that tiny component. For
		// initVelocity (0, 5, 0) this suppresses the x and z scatter, and only y gains speed.
		if(Mathf.Abs (initVelocity.x) < 0.01f)
		{
			velocity = new Vector3(velocity.x + tempInitV.x*initVelocity.x, velocity.y,velocity.z);
		}
		else
		{
			velocity = new Vector3(velocity.x + tempInitV.x, velocity.y,velocity.z);
		}
		if(Mathf.Abs (initVelocity.y) < 0.01f)
		{
			velocity = new Vector3(velocity.x, velocity.y + tempInitV.y * initVelocity.y,velocity.z);			
		}
		else
		{
			velocity = new Vector3(velocity.x, velocity.y + tempInitV.y,velocity.z);			
		}
		if(Mathf.Abs (initVelocity.z) < 0.01f)
		{
			velocity = new Vector3(velocity.x, velocity.y,velocity.z + tempInitV.z * initVelocity.z);
		}
		else
		{
			velocity = new Vector3(velocity.x, velocity.y,velocity.z + tempInitV.z);
		}
		
		// The speed factor is uniform in [0, 2(1 - randomVelocity)]: 0 gives 0..2, 0.5 gives 0..1,
		// and 1 stops the particle.
		velocity *= Random.value * 2 * (1.0f - randomVelocity);		
	}		
}
