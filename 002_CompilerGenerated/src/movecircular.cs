/*
 * Moves the object around the target on an ellipse in the horizontal plane while holding its
 * height at barHeight. Start sets the starting angle, and each Update advances the angle and
 * writes the x, y and z positions one axis at a time.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class movecircular : MonoBehaviour
{
    public Transform target;
    public float circleRadius;
    public float rotationTime;
    public float ellipse;
    public float barHeight;
    public float startDegree;
    private object deg;
    private object rad;
    private object speedScale;

    public movecircular()
    {
        circleRadius = 10;
        rotationTime = 2;
        ellipse = 1;
        barHeight = 0;
        startDegree = 0;
    }

    public void Start()
    {
        // The angle is kept boxed in an object field, so Update's arithmetic goes through runtime
        // operator dispatch.
        deg = startDegree;
        speedScale = 0.001f * 2 * 3.1415927f / rotationTime;
    }

    public void Update()
    {
        // The angle grows by rotationTime degrees per frame, so the speed depends on frame rate.
        // With rotationTime 2, a full lap takes 180 frames.
        deg = RuntimeServices.InvokeBinaryOperator("op_Addition", deg, 1f * rotationTime);
        rad = RuntimeServices.InvokeBinaryOperator("op_Multiply", deg, 0.017453292f);
        if (target != (null))
        {
            // Sine drives x and cosine drives z. With startDegree 0, the first frame sits almost
            // at target.x and target.z plus circleRadius times ellipse.
            float _x_1 = (target.position.x + Mathf.Sin(RuntimeServices.UnboxSingle(rad)) * circleRadius);
            Vector3 _position_2 = transform.position;
            _position_2.x = _x_1;
            transform.position = _position_2;
            float _y_3 = barHeight;
            Vector3 _position_4 = transform.position;
            _position_4.y = _y_3;
            transform.position = _position_4;
            // The ellipse factor scales only the z radius. For example, ellipse 0.5 with a radius
            // of 10 gives a z half-axis of 5.
            float _z_5 = (target.position.z + Mathf.Cos(RuntimeServices.UnboxSingle(rad)) * circleRadius * ellipse);
            Vector3 _position_6 = transform.position;
            _position_6.z = _z_5;
            transform.position = _position_6;
        }
    }

    public void Main()
    {
    }
}
