/*
 * Makes this object's collider ignore physics contacts with the colliders of all objects tagged
 * with the tag in tage, once Main runs.
 */
using System;
using UnityEngine;

[Serializable]
public class CollisionLayer : MonoBehaviour {
    public string tage = "warpable";

    public GameObject[] layerColliders;

    public void Main () {
        layerColliders = GameObject.FindGameObjectsWithTag(tage);
        foreach (var layer in layerColliders) {
            if (layer.collider && gameObject.collider != layer.collider)
                Physics.IgnoreCollision(collider, layer.collider);
        }
    }
}
