/*
 * Plays a looping sprite-sheet animation by stepping the main texture's offset across a
 * uvAnimationTileX by uvAnimationTileY grid at framesPerSecond, starting from the top-left tile.
 */
using System;
using UnityEngine;

[Serializable]
public class animatedtexture : MonoBehaviour
{
    public int uvAnimationTileX = 4;

    public int uvAnimationTileY = 4;

    public float framesPerSecond = 10.0f;

    public virtual void Update()
    {
        int num = (int)(Time.time * this.framesPerSecond);

        num = num % (this.uvAnimationTileX * this.uvAnimationTileY);

        Vector2 vector = new Vector2(1.0f / this.uvAnimationTileX, 1.0f / this.uvAnimationTileY);

        int num2 = num % this.uvAnimationTileX;

        int num3 = num / this.uvAnimationTileX;

        // Rows count down from the top: with 4x4 tiles, frame 5 gives column 1, row 1, offset
        // (0.25, 0.5).
        Vector2 offset = new Vector2(num2 * vector.x, 1.0f - vector.y - (num3 * vector.y));

        this.renderer.material.SetTextureOffset("_MainTex", offset);

        this.renderer.material.SetTextureScale("_MainTex", vector);
    }

    public virtual void Main()
    {
    }
}
