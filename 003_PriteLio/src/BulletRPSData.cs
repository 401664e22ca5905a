using UnityEngine;

/// <summary>
/// Works out the colour matchup in Yellow 0 → Red 1 → Green 2 order and reports it to the target's
/// NanoContainer.
/// </summary>
public class BulletRPSData : MonoBehaviour 
{
	public int	m_iSrcStyle		= 0;
	public int	m_iTargetStyle	= 0;
	
	public int	m_iDamageEvent	= 0;
	
	public Transform  pParticlePrefab;
	
	void Start () 
	{
    }
    
	void Update () 
	{
    }
    
    public void Crash(CnEvent myEvent)
    {
		// A disabled component reports nothing, not even the computed event.
		if(!enabled) return;
		
    	// caculation damage event
    	if(m_iSrcStyle == m_iTargetStyle)
    	{
    		m_iDamageEvent	= (int)DamageEvent.Normal;
    	}
    	else if((m_iTargetStyle - m_iSrcStyle) == 1 ||
    			(m_iTargetStyle - m_iSrcStyle) == -2)
    	{// 상성우위, src:yellow, target:red or src:red, target:green or src:green, target:yellow
    		m_iDamageEvent	= (int)DamageEvent.Effective;
    	}
    	else
    	{// 상성열위, src:yellow, target:green or src:red target:yellow or src:green, target:red
    		m_iDamageEvent	= (int)DamageEvent.Inferiority;
    	}
		
		// m_iDamageEvent is still updated even when there is no target.
		if(myEvent[0] == null) return;
		
		// add turn
    	Transform transformTarget	= (Transform)myEvent[0];
    	if(transformTarget != null)
    	{
    		NanoContainer pNanoContainer = transformTarget.GetComponent(typeof(NanoContainer)) as NanoContainer;
	    	if(pNanoContainer)
	    	{
		    	pNanoContainer.RPSDamage(m_iDamageEvent);
		    }
		}
    }
}
