/*
 * Each frame turns the object to face away from the main camera and grows its scale at a speed
 * that changes by a set acceleration.
 */
using UnityEngine;

[System.Serializable]
public class Splash : MonoBehaviour
{
    public float xSpeed = 0.0f;
    public float ySpeed = 0.0f;
    public float xAcc = 0.0f;
    public float yAcc = 0.0f;
    
    public Splash()
    {
        this.InitializeDefaults();
    }
    
    public void Update()
    {
        // With no main camera, rotation and scaling both pause.
        if (!UnityEngine.Camera.main)
        {
            return;
        }
        Vector3 v1 = this.transform.position - UnityEngine.Camera.main.transform.position;
        // Dropping the height difference limits rotation to the vertical axis, keeping the object
        // upright.
        v1.y = 0;
        this.transform.rotation = UnityEngine.Quaternion.LookRotation(v1);
        this.xSpeed = this.xSpeed + this.xAcc * UnityEngine.Time.deltaTime;
        this.ySpeed = this.ySpeed + this.yAcc * UnityEngine.Time.deltaTime;
        // The two-argument Vector3 constructor sets z to zero, so only x and y scale change.
        this.transform.localScale = this.transform.localScale + new Vector3(this.xSpeed, this.ySpeed) * UnityEngine.Time.deltaTime;
    }
    
    public void Main()
    {
    }
    
    internal void InitializeDefaults()
    {
        this.xSpeed = 0.0f;
        this.ySpeed = 0.0f;
        this.xAcc = 0.0f;
        this.yAcc = 0.0f;
    }
}
