/*
 * MonoBehaviour that only exposes a GUISkin field, assignable in the Inspector.
 */
using UnityEngine;

public class ObjectTracker : MonoBehaviour
{
    public GUISkin skin;
}
