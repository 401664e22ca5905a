/*
 * Pushes this parented object toward the main camera by layerhieght each LateUpdate. It does this
 * by offsetting from the stored local position or, with scalehack, by briefly parenting it under a
 * scaled camera. It acts only when parented and farther than layerhieght, or when layerhieght is
 * negative.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleLayer : MonoBehaviour
{
    public float layerhieght;

    public bool scalehack;

    private Vector3 position;

    private Transform theParent;

    public void LateUpdate()
    {
        GameObject gameObject = Camera.main.gameObject;
        Vector3 vector = gameObject.transform.position - this.transform.position;
        float magnitude = vector.magnitude;
        if (this.transform.parent && (magnitude > this.layerhieght || this.layerhieght < 0f))
        {
            if (this.scalehack)
            {
                this.transform.localScale = Vector3.one;
                this.transform.localPosition = Vector3.zero;
                this.theParent = this.transform.parent;
                this.transform.parent = Camera.main.transform;
                // Setting Transform.parent keeps the world pose, so scaling the camera while this
                // is its child shrinks the object toward it; distance 10 and layerhieght 2 give a
                // factor of 0.8.
                Camera.main.transform.localScale = Vector3.one * (1f / magnitude * (magnitude - this.layerhieght));
                this.transform.parent = this.theParent;
                Camera.main.transform.localScale = Vector3.one;
            }
            else
            {
                this.transform.position = this.transform.parent.TransformPoint(this.position) + vector.normalized * this.layerhieght;
            }
        }
    }

    public void Main()
    {
        // Rest offset from the parent that the camera-ward push is added to.
        this.position = this.transform.localPosition;
    }
}
