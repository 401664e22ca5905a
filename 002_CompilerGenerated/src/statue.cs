/*
 * Spawns copies of ejectObject at the child named pointOfEjection, capped by how many objects
 * tagged explosiveBox exist. Start begins a recount every 3 seconds, and eject checks against the
 * latest count.
 */
using UnityEngine;

public class statue : MonoBehaviour
{
    public GameObject ejectObject;

    public int maximumExplosivesInLevel = 9;

    private Transform mouth;

    private int ejectedAmount = 0;

    public int explosivesInLevel = 0;

    public virtual void Start()
    {
        mouth = transform.Find("pointOfEjection");
        InvokeRepeating("checkExplosivesInLevel", 0, 3);
    }

    public virtual void checkExplosivesInLevel()
    {
        GameObject[] explosiveBoxes;
        explosiveBoxes = GameObject.FindGameObjectsWithTag("explosiveBox");
        explosivesInLevel = explosiveBoxes.Length;
    }

    public virtual void eject()
    {
        Quaternion rotation;
        // Refuses once the count has reached the cap: with the default 9, a count of 8 still
        // allows one more. The count is refreshed only every 3 seconds, so several ejects in
        // between all see the same value.
        if (explosivesInLevel + 1 > maximumExplosivesInLevel)
            return;

        rotation = Quaternion.identity;
        Instantiate(ejectObject, mouth.position, rotation);
        ejectedAmount++;
        audio.Play();
    }

    public virtual void Main()
    {
    }
}
