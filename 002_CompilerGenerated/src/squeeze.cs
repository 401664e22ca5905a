/*
 * Stretches the z scale back and forth between 0 and 2 over time.
 */
using System;
using UnityEngine;

[Serializable]
public class squeeze : MonoBehaviour
{
    public void Update()
    {
        // PingPong takes four seconds per cycle here. At 3 seconds the scale is 1 and shrinking.
        float _z_1 = Mathf.PingPong(Time.time * 1, (float)2);
        Vector3 _localScale_2 = transform.localScale;
        _localScale_2.z = _z_1;
        transform.localScale = _localScale_2;
    }

    public void Main()
    {
    }
}
