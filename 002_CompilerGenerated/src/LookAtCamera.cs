/*
 * Each frame turns this object to point at the main camera or, with lookAgainst, to face opposite
 * the camera's forward; it does nothing without a main camera.
 */
using System;
using UnityEngine;

[Serializable]
public class LookAtCamera : MonoBehaviour
{
    public bool lookAgainst;

    public void Update()
    {
        if (!this.lookAgainst)
        {
            if (Camera.main)
            {
                this.transform.LookAt(Camera.main.transform);
            }
        }
        else if (Camera.main)
        {
            this.transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward);
        }
    }

    public void Main()
    {
    }
}
