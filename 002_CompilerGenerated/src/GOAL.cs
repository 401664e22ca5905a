/*
 * Finds three named children at start, turns off both animation particle emitters, and lowers the
 * sonar emitter's maximum emission to 1 when a colliding body leaves.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class GOAL : MonoBehaviour
{
    Transform sonar;
    Transform GOALanimation;
    Transform GOALanimationlight;


    public void Start()
    {
        // Each child named below must exist, since Find returns null when none matches.
        sonar = transform.Find("GOALsonar");

        GOALanimation = transform.Find("GOALanimation");
        // Emission starts switched off here.
        GOALanimation.particleEmitter.emit = false;

        GOALanimationlight = transform.Find("GOALanimationlight");
        GOALanimationlight.particleEmitter.emit = false;
    }


    public void Update()
    {

    }


    public IEnumerator OnTriggerEnter(Collider other)
    {
        yield break;
    }


    public void OnCollisionExit(Collision collision)
    {
        sonar.particleEmitter.maxEmission = 1;
    }


    public void Main()
    {

    }
}
