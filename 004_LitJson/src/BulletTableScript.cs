/*
 * Holds serialized rows of bullet effect data (particles, sounds, model scales and timers) in a
 * ScriptableObject array.
 */
using UnityEngine;

[System.Serializable]
public class BulletElement
{
    public string m_iParticle;
    public int m_iParticleScript;
    public string m_iParticleSucc;
    public int m_iSuccScript;
    public int m_iCancelScript;
    public string m_strShootSound;
    public string m_strSuccSound;
    public float m_fBulletModelScale;
    public float m_fSuccModelScale;
    public float m_fCancelModelScale;
    public float m_fMaxTimer;
    public float m_fHideTime;
    public float m_fCurveHeight;
    public int m_iFireScript;
    public float m_fFireModelScale;
    public string m_strFireLink;
    public string m_strSuccLink;


    /// <summary>
    /// Sets only these three strings to empty. Every other string field keeps whatever the
    /// serialized data or the default gives it.
    /// </summary>
    public BulletElement()
    {
        m_iParticle = "";
        m_iParticleSucc = "";
        m_strShootSound = "";
    }
}

public class BulletTableScript : ScriptableObject
{
    public BulletElement[] m_pBulletData;
}
