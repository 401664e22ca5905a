/*
 * Animates part of a colCount by rowCount sprite sheet, looping totalCells frames from cell
 * (colNumber, rowNumber) and storing the current offset in the public offset field.
 */
using System;
using UnityEngine;

[Serializable]
public class animatedtextureext : MonoBehaviour
{
    public int colCount = 9;

    public int rowCount = 7;

    public int rowNumber = 0;

    public int colNumber = 0;

    public int totalCells = 4;

    public int fps = 10;

    public Vector2 offset;

    public virtual void Update()
    {

        SetSpriteAnimation(this.colCount, this.rowCount, this.rowNumber, this.colNumber, this.totalCells, this.fps);
    }

    public virtual void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        int num = (int) (Time.time * fps);

        num = num % totalCells;

        Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);

        int num2 = num % colCount;

        int num3 = num / colCount;

        // With the defaults (9x7 sheet, start 0,0, 4 cells), frame 2 gives column 2, row 0, so
        // offset is (2/9, 1 - 1/7), about (0.222, 0.857).
        this.offset = new Vector2((num2 + colNumber) * size.x, 1.0f - size.y - ((num3 + rowNumber) * size.y));

        this.renderer.material.SetTextureOffset("_MainTex", this.offset);

        this.renderer.material.SetTextureScale("_MainTex", size);
    }

    public virtual void Main()
    {
    }
}
