using System;
using UnityEngine;

[Serializable]
public class raycasttest : MonoBehaviour
{
    public void Update()
    {
        // Bit shift the index of the layer (8) to get a bit mask
        int layerMask = 1 << 8;

        // Casts from the main camera through the mouse, only against layer 8.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, Mathf.Infinity, layerMask))
            print("Hit something");
    }

    public void Main()
    {
    }
}
