/*
 * Destroys a particle GameObject in stages: wait, stop emission on every FFRParticleSystem found
 * under it, wait for live particles, then destroy it. DestroyParticleAfter runs that coroutine on
 * a shared MonoBehaviour and logs errors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class FFRParticleManager 
{
    public static IEnumerator destParticleAfter(GameObject ptcGameobject, float dTime) 
    {
        List<FFRParticleSystem> particles = CnComponentManager.GetCnComponentsInChildren<FFRParticleSystem>(ptcGameobject);
        if (particles == null)
        {
            Logger.LogError("destParticleAfter particles == null");
            yield break;
        }

        // The longest maxLifetime, at least 0.1 s, is the default first wait and the drain time
        // after emission stops; e.g. dTime 0 with lifetimes 1.5 and 3 waits 3 s, stops emission,
        // then waits 3 s more.
        float highestLifeTime = 0.1f;
        foreach (FFRParticleSystem ptc in particles)
        {
            if (highestLifeTime < ptc.maxLifetime)
            {
                highestLifeTime = ptc.maxLifetime;
            }
        }
        float waitTime = dTime > 0.0f ? dTime : highestLifeTime;
        yield return new WaitForSeconds(waitTime);

        foreach (FFRParticleSystem ptc in particles)
        {
            ptc.emissionRate = 0.0f;
        }

        yield return new WaitForSeconds(highestLifeTime);
        GameObject.Destroy(ptcGameobject);
	}

    public static void DestroyParticleAfter(GameObject ptcGameobject, float dTime)
    {
        try
        {
            Cached.MonoBehaviour.StartCoroutine(destParticleAfter(ptcGameobject, dTime));
        }
        catch (System.Exception ex)
        {
            Logger.LogError("DestroyParticleAfter EX: " + ex);
        }
    }
}
