/*
 * Pushes the rigidbody along z or x with a constant force on every physics step and keeps its
 * height at or below 10. When it hits an object named "Wallprefab" or "BoxGeneration", it flips
 * the sign of speed to send it back.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class movestraight : MonoBehaviour
{
    public float speed;
    private Vector3 forward;
    private Vector3 right;
    public Vector3 direction;
    public bool Zdir;

    public movestraight()
    {
        speed = 10;
        forward = Vector3.forward;
        right = Vector3.right;
        Zdir = true;
    }

    public void Start()
    {
        // Start overwrites any direction set in the inspector.
        if (Zdir)
            direction = forward;
        else
            direction = right;
    }

    public void Update()
    {
        // Any height of 10 or more is snapped back to exactly 10.
        if (!(transform.position.y < 10))
        {
            float _y_1 = 10;
            Vector3 _position_2 = transform.position;
            _position_2.y = _y_1;
            transform.position = _position_2;
        }
    }

    public void FixedUpdate()
    {
        rigidbody.AddForce(direction * speed);
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (RuntimeServices.EqualityOperator(collision.gameObject.name, "Wallprefab") ||
            RuntimeServices.EqualityOperator(collision.gameObject.name, "BoxGeneration"))
        {
            // The sign flip persists: speed 10 becomes -10 after one hit and 10 again after the
            // next. The extra push applies the new sign at once.
            speed = -1 * speed;
            rigidbody.AddForce(direction * speed);
        }
    }

    public void Main()
    {
    }
}
