/*
 * Holds a serialized list of particle effects, each with an effect index, a local offset, a
 * rotation and a scale, and spawns them as children when the object starts. Start is a coroutine
 * that handles one entry at a time. For each entry it waits while Combiner's shared per-frame time
 * is over its limit and waits for EffectController's preload to finish. It then instantiates the
 * effect and rescales it by this object's x scale.
 */
using UnityEngine;
using System.Collections;

public class EPElementController : MonoBehaviour
{
	[System.Serializable]
	public class EPParticle
    {
		public int particleIndex;
		public Vector3 position;
		public Quaternion rotation;
        public float scale;

        public EPParticle(int _particleIndex, Vector3 _position, Quaternion _rotation, float _scale)
        {
            particleIndex = _particleIndex;
            position = _position;
            rotation = _rotation;
            scale = _scale;

        }
	}

	public EPParticle[] particleElements;

    /// <summary>
    /// Grows the array by one and copies the existing entries, so each call allocates a new array;
    /// particleElements must already be non-null.
    /// </summary>
    public void AddParticle(int _particleIndex, Vector3 _position, Quaternion _rotation, float _scale)
    {
        EPParticle[] array = new EPParticle[particleElements.Length + 1];
        for (int i = 0; i < particleElements.Length; i++)
        {
            array[i] = particleElements[i];
        }
        array[array.Length - 1] = new EPParticle(_particleIndex, _position, _rotation, _scale);
        particleElements = array;
    }

    IEnumerator Start()
    {
        int num = particleElements.Length;
        for (int i = 0; i < num; i++)
        {
            // Wait until combiner work is not so much (FPS issued)
            while ( Combiner.ms_CombineMeshesTime > Combiner.kMaximumCombinerTimePerFrame ) {
                yield return 0;
            }

            AsyncOperation req = EffectController.PreloadEffect(particleElements[i].particleIndex);
            if (req != null)
            {
                while (!req.isDone)
                {
                    yield return 0;
                }
            }

            // The stored offset is multiplied by localScale.x only, so placement uses a uniform
            // scale even when this object's scale is not uniform.
            GameObject go = EffectController.InstantiateEffect(particleElements[i].particleIndex, transform.position + particleElements[i].position * transform.localScale.x, particleElements[i].rotation, false, null);
            if (go)
            {
                if (particleElements[i].scale != 1.0f)
                    (go.GetComponent( typeof( EffectEmitterController ) ) as EffectEmitterController).SetParticleScale(particleElements[i].scale * transform.localScale.x);
                go.transform.parent = transform;
            }
        }
	}

}
