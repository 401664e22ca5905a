/*
 * Spawns a numbered particle prefab from Resources, using a fallback sample effect when that
 * number is not found, and places and scales itself at a root transform or a world position with
 * the spawned instance as its child. The timer starts in Start rather than in Create. Once
 * m_fMaxTime seconds have passed, Update finds a ParticleEmitter among the children once, stops it
 * emitting, and destroys the whole object when its remaining particles are gone.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
    /// <summary>
    /// Reference time taken in Start; Update measures elapsed seconds against m_fMaxTime from here.
    /// </summary>
    float fStartTime;

    // Cached reference to the ParticleEmitter, searched once after the
    // effect has timed out.
    private ParticleEmitter cachedEmitter;
    /// <summary>
    /// Makes the child search run only once, so a null result is not searched again every frame.
    /// </summary>
    private bool emitterSearched;

    void Start()
    {
        fStartTime = Time.time;
    }

    public float m_fMaxTime;
    public void Create(Transform pRoot, int iParticle,float fScale, float fMaxTime)
    {
        // The prefab path is built from the number, e.g. iParticle 3 gives "Effects/Effect3".
        Transform go = (Transform)Resources.Load("Effects/Effect"+iParticle.ToString(), typeof(Transform));
        if( go == null )
        {
            go = (Transform)Resources.Load("Effects/succSampleEffect", typeof(Transform));  
        }

        transform.position = pRoot.position;
        transform.rotation = pRoot.rotation;
        transform.localScale = new Vector3(fScale, fScale, fScale);
        ((Transform)Instantiate(go, pRoot.position, pRoot.rotation)).parent = transform;
        // Parenting to the root comes after placement, so the effect follows the root from its
        // starting pose.
        transform.parent = pRoot;

        m_fMaxTime = fMaxTime;
    }

    public void Create(Vector3 pos, int iParticle, float fScale, float fMaxTime)
    {
        Transform go = (Transform)Resources.Load("Effects/Effect"+iParticle.ToString(), typeof(Transform));
        if( go == null )
        {
            go = (Transform)Resources.Load("Effects/SuccSampleEffect", typeof(Transform));   
        }

        transform.position = pos;
        transform.localScale = new Vector3(fScale, fScale, fScale);
        ((Transform)Instantiate(go, pos, Quaternion.identity)).parent = transform;

        m_fMaxTime = fMaxTime;
    }
    public void Create(Transform pRoot, Vector3 pos, int iParticle, float fScale, float fMaxTime)
    {
        Transform go = (Transform)Resources.Load("Effects/Effect"+iParticle.ToString(), typeof(Transform));
        if( go == null )
        {
            go = (Transform)Resources.Load("Effects/SuccSampleEffect", typeof(Transform));   
        }

        transform.position = pRoot.position + pos;
        transform.rotation = pRoot.rotation;
        transform.localScale = new Vector3(fScale, fScale, fScale);
        ((Transform)Instantiate(go, pRoot.position + pos, pRoot.rotation)).parent = transform;
        transform.parent = pRoot;

        m_fMaxTime = fMaxTime;
    }

    void Update(){
        // If Create was never called, m_fMaxTime is 0 and the timeout is reached on the first
        // Update.
        if (Time.time - fStartTime <= m_fMaxTime)
            return;

        if (!emitterSearched)
        {
            emitterSearched = true;
            cachedEmitter = gameObject.GetComponentInChildren(typeof(ParticleEmitter))
                as ParticleEmitter;
        }

        var emitter = cachedEmitter;
        if (emitter != null)
        {
            emitter.emit = false;

            // Destruction waits until the particles already emitted have died out; with no emitter
            // found, nothing here destroys the object.
            if (emitter.particleCount == 0)
                Destroy(gameObject);
        }
    }
}
