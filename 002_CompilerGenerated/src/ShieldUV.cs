/*
 * Scrolls the material's main texture vertically by speed offset units per second, keeping the
 * horizontal offset.
 */
using System;
using UnityEngine;

[Serializable]
public class ShieldUV : MonoBehaviour
{
    public float speed;

    public void Update()
    {
        float num = this.renderer.material.mainTextureOffset.y + UnityEngine.Time.deltaTime * this.speed;
        Vector2 vector = this.renderer.material.mainTextureOffset;
        vector.y = num;
        this.renderer.material.mainTextureOffset = vector;
    }

    public void Main()
    {
    }
}
