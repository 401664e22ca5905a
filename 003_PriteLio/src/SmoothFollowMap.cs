/*
 * Each LateUpdate, places this object a damped distance along world -Z from the target and eases
 * its height toward the target's y plus height. The first update loads the far settings through
 * FarCameraScale and snaps currentDistance to them so the camera does not glide in from zero. The
 * rotation stays identity, so the object is never turned toward the target.
 */
using UnityEngine;


[AddComponentMenu("Camera-Control/Smooth Follow Map")]
public class SmoothFollowMap : MonoBehaviour
{
    public Transform target;
    float distance;
    float height;
    float currentDistance;

    public float farDistance = 10.0f;
    public float farHeight = 5.0f;

    public float distanceDamping = 2.0f;
    public float heightDamping = 2.0f;
    //Note: This is called after all other movements, which fixes jitter.


    void Awake()
    {

    }

    void LateUpdate()
    {
        if (target == null)
            return;


        if (distance == 0)
        {
            FarCameraScale();
            currentDistance = distance;
        }

        float wantedHeight, currentHeight;
        Quaternion rotation;
        Vector3 position;


        wantedHeight = target.position.y + height;
        currentHeight = transform.position.y;
        // Each frame closes distanceDamping * deltaTime of the remaining gap; with 2 and 0.016 s
        // that is 3.2%, and Lerp clamps t at 1 on long frames.
        currentDistance = Mathf.Lerp(currentDistance, distance, distanceDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        rotation = Quaternion.Euler(0, 0, 0);

        transform.position = target.position;
        transform.position -= rotation * Vector3.forward * currentDistance;

        // Set the height of the camera
        position = transform.position;
        position.y = currentHeight;
        transform.position = position;


    }



    
    void FarCameraScale()
    {
        distance = farDistance;
        height = farHeight;
    }
    
}
