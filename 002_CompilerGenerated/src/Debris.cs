/*
 * Governs a loose rigidbody piece. It damages any DamageCollider it strikes, scaled by its speed,
 * and Hit kicks it away from a point. Each physics step caps its total and upward speed and adds
 * extra downward pull. Start adds the public add* tuning values onto the base caps and down force,
 * so it must run before FixedUpdate relies on them.
 */
using System;
using UnityEngine;

[Serializable]
public class Debris : MonoBehaviour {
    float damagePerMeterPerSecond = 5f;
    float kickedForce = 5f;
    public float addMaxVelocity = 0f;
    public float addMaxYVelocity = 0f;
    public float addDownForce = 0f;

    float maxVelocity = 30f;
    float maxYVelocity = 10f;
    float downForce = 5f;

    public void OnCollisionEnter(Collision collision) {
        DamageCollider damageCollider = collision.collider.GetComponent<DamageCollider>();
        DamageAmount damageAmount = new DamageAmount() ;
		// Damage scales with impact speed; at the default 5, a piece moving at 4 m/s deals 20.
		damageAmount.damage = rigidbody.velocity.magnitude * damagePerMeterPerSecond ;
		damageAmount.ignoreArmorAndWeakPoints = 0 ;

        if (damageCollider) damageCollider.Damage(damageAmount);
    }

    public void Start () {
        maxVelocity += addMaxVelocity;
        maxYVelocity += addMaxYVelocity;
        downForce += addDownForce;
    }

    public void Hit(Vector3 pos, Vector3 velocity) {
        Vector3 push = transform.position - pos;
        // The impulse direction blends away-from-the-hit with the hitter's travel direction, each
        // normalized so kickedForce alone sets the strength.
        rigidbody.AddForce((push.normalized + velocity.normalized) * kickedForce, ForceMode.Impulse);
    }

    public void FixedUpdate () {
        // Rescales the whole vector, keeping its direction; the y cap below then limits only
        // rising speed.
        if (rigidbody.velocity.magnitude > maxVelocity)
            rigidbody.velocity = rigidbody.velocity.normalized * maxVelocity;
        if (rigidbody.velocity.y > maxYVelocity) {
            Vector3 velocity = rigidbody.velocity;
            velocity.y = maxYVelocity;
            rigidbody.velocity = velocity;
        }
        // Acceleration mode applies downForce regardless of mass, on top of normal gravity.
        rigidbody.AddForce(Vector3.down * downForce, ForceMode.Acceleration);
    }

    public void Main () {
        transform.parent = null;
    }
}
