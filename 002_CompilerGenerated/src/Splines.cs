/*
 * Enumerations of orientation, wrap and end-point modes for spline settings.
 */
using System;
using UnityEngine;

[Serializable]
public enum eOrientationMode
{
    NODE,
    TANGENT,
}

[Serializable]
public enum eWrapMode
{
    ONCE,
    LOOP,
}

[Serializable]
public enum eEndPointsMode
{
    AUTO,
    AUTOCLOSED,
    EXPLICIT,
}
