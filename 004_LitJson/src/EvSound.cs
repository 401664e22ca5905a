/*
 * Serializable record pairing a sound file name with a position.
 */
using UnityEngine;
using System;

[Serializable]
public class EvSound
{
    public string FileName;
    public Vector3 Position;
}
