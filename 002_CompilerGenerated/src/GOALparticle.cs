using UnityEngine;
using System.Collections;

[System.Serializable]
public class GOALparticle : MonoBehaviour
{
	
	/// <summary>
	/// The two-second wait comes after emission is off, so it delays nothing.
	/// </summary>
	public IEnumerator Start ()
	{
	    GetComponent<ParticleSystem>().enableEmission=(false);
	    yield return new WaitForSeconds (2);
	}
	
	/// <summary>
	/// Starts a new endless coroutine every physics step, so running copies build up without end.
	/// </summary>
	public void FixedUpdate ()
	{
	StartCoroutine (GoalParticleEmitter ());
	}

	public	IEnumerator GoalParticleEmitter () {
		while (true) {
		// Switching the space each frame is done before emission is turned on.
		GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.Local;
        GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.World;
		GetComponent<ParticleSystem>().enableEmission=(true);
    		yield return true;
			}
	}
}
