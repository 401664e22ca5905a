/*
 * Orbits the target on an ellipse at a fixed height, adds a small random jitter to x and z, and
 * spins the object each frame. Unlike the other orbit script, it has no start-angle setting and no
 * check for a missing target.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class rotate : MonoBehaviour
{
    public Transform target;
    public float circleRadius;
    public float rotationTime;
    public float ellipse;
    public float barHeight;
    private object deg;
    private object rad;
    private object speedScale;

    public rotate()
    {
        circleRadius = 10;
        rotationTime = 2;
        ellipse = 1;
        barHeight = 0;
    }

    public void Start()
    {
        // The angle always starts at 0 degrees and is boxed in an object field, so later
        // arithmetic goes through runtime operator dispatch.
        deg = 0f;
        speedScale = 0.001f * 2 * 3.1415927f / rotationTime;
    }

    public void Update()
    {
        // Adding rotationTime degrees per frame ties the orbit speed to frame rate. The default of
        // 2 takes 180 frames per lap.
        deg = RuntimeServices.InvokeBinaryOperator("op_Addition", deg, 1f * rotationTime);
        rad = RuntimeServices.InvokeBinaryOperator("op_Multiply", deg, 0.017453292f);
        // Random.Range with integer arguments excludes the upper bound, so each jitter term is
        // either -1 or 0.
        float _x_1 = (target.position.x + Mathf.Sin(RuntimeServices.UnboxSingle(rad)) * circleRadius + UnityEngine.Random.Range(-1, 1));
        Vector3 _position_2 = transform.position;
        _position_2.x = _x_1;
        transform.position = _position_2;
        float _y_3 = barHeight;
        Vector3 _position_4 = transform.position;
        _position_4.y = _y_3;
        transform.position = _position_4;
        // The z radius is circleRadius times ellipse. The default ellipse of 1 gives a circle.
        float _z_5 = (target.position.z + Mathf.Cos(RuntimeServices.UnboxSingle(rad)) * circleRadius * ellipse + UnityEngine.Random.Range(-1, 1));
        Vector3 _position_6 = transform.position;
        _position_6.z = _z_5;
        transform.position = _position_6;
        // Adds 10 degrees to the y Euler angle each frame, a steady spin about the vertical
        // axis.
        float _y_7 = (transform.eulerAngles.y + 10);
        Vector3 _rotation_8 = transform.eulerAngles;
        _rotation_8.y = _y_7;
        transform.eulerAngles = _rotation_8;
    }

    public void Main()
    {
    }
}
