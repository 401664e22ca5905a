/*
 * Plain struct pairing a position and a normal with a triangle index and a Renderer.
 */
using UnityEngine;

public struct RasterizedPixel
{
    public Vector3 position;
    public Vector3 normal;
    public int triangle;
    public Renderer renderer;
}
