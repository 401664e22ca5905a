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
	/// Starts the endless coroutine on the first physics step while active, so only one copy runs.
	/// </summary>
	public void FixedUpdate ()
	{
	if (emitterRoutine == null)
		emitterRoutine = StartCoroutine (GoalParticleEmitter ());
	}

	private Coroutine emitterRoutine;

	void OnDisable ()
	{
		if (emitterRoutine != null) {
			StopCoroutine (emitterRoutine);
			emitterRoutine = null;
		}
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
