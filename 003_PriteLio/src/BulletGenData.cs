/*
 * Carries the settings for spawning one bullet and for reporting its damage. Source style -1
 * leaves Oni bullets unreversed, and priority defaults to 3.
 */
using UnityEngine;

public class BulletGenData
{
    public int iBulletType;
    public Transform pSrcObject;
    public Transform pDstObject;
    public Vector3 kTargetPos;
    public int m_iSrcStyle = -1;
    public int m_iTargetStyle = -1;
    public int m_iDamageEvent = 0;
    public bool m_bDamageNumber = false;
    public int m_iDamageType;
    public int m_iDamageValue;
    public bool m_bOniFlag = false;
    public int m_iPriority = 3;
}
