/*
 * Holds a position with its creation time and a flag marking a break in a line.
 */
using UnityEngine;

[System.Serializable]
public class Point
{
    public float timeCreated = 0.0f;
    public Vector3 position;
    public bool lineBreak = false;
    
    public Point()
    {
        this.ResetState();
    }
    
    internal void ResetState()
    {
        this.timeCreated = 0.0f;
        this.lineBreak = false;
    }
}
