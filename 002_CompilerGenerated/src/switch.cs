/*
 * Toggles a lever when the player enters its trigger. Each flip broadcasts the new state as a bool
 * to up to two target objects and their children, then plays the matching lever sound through the
 * player's char_walker. A one-second lockout after the sound stops a single pass from flipping it
 * repeatedly.
 */
using System.Collections;
using UnityEngine;

public class @switch : MonoBehaviour
{
    public bool switchState = false;

    public GameObject sendMessageObject;

    public string broadCast = string.Empty;

    public GameObject sendMessageObjectSecundairy;

    public string broadCastSecundairy = string.Empty;

    private char_walker char_walker_comp;

    /// <summary>
    /// Set while doSwitch runs, so new trigger contacts are ignored until its final wait is over.
    /// </summary>
    private bool delayer = false;

    public virtual void Start()
    {
        // Needs an object named _PLAYER carrying a char_walker; it is looked up once here, before
        // any trigger contact.
        char_walker_comp = (char_walker)GameObject.Find("_PLAYER").GetComponent(typeof(char_walker));
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !delayer)
            StartCoroutine_Auto(doSwitch());
    }

    public virtual IEnumerator doSwitch()
    {
        delayer = true;
        if (switchState == true)
        {
            switchState = false;
            if (sendMessageObject != null)
                sendMessageObject.BroadcastMessage(broadCast, false);

            if (sendMessageObjectSecundairy != null)
                sendMessageObjectSecundairy.BroadcastMessage(broadCastSecundairy, false);

            // Waits for the off sound's coroutine to finish before the cooldown starts; the on
            // branch below does the same.
            yield return StartCoroutine_Auto(char_walker_comp.playmysound(char_walker_comp.leverSnd_switchoff, 1, false, float.MinValue, float.MinValue));
        }
        else
        {
            switchState = true;
            if (sendMessageObject != null)
                sendMessageObject.BroadcastMessage(broadCast, true);

            if (sendMessageObjectSecundairy != null)
                sendMessageObjectSecundairy.BroadcastMessage(broadCastSecundairy, true);

            yield return StartCoroutine_Auto(char_walker_comp.playmysound(char_walker_comp.leverSnd_switchon, 1, false, float.MinValue, float.MinValue));
        }

        yield return new WaitForSeconds(1);
        delayer = false;
    }

    public virtual void Main()
    {
    }
}
