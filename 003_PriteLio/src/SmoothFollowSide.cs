using System;
using UnityEngine;

/* Note: this doesn't move the target. It actually just moves the camera to be in the
    * appropriate position for the camera type (first, third) based on the the target's
    * position.
    */



[AddComponentMenu("Camera-Control/Smooth Follow Side")]
public class SmoothFollowSide : MonoBehaviour
{
    public Transform target;

    //CAMERA SETTINGS
    float distance;
    float height;
    float currentLeftRightRotation;    //This is the current angle from the default straight rotation 
    float currentDistance;		//The current follow distance from the target. To avoid flipping when the distance becomes zero, the current distance is used instead of the actual distance.
    float rotationDirection;	// -1 for right rotation, 1 for left rotation

    //Caching properties
    Transform myTransform;	//Should transform on this script

    public float distanceDamping = 2.0f;	//The rate at which the camera follow distance changes after LateUpdate is called
    public float heightDamping = 2.0f;		//The rate at which the camera height changes after LateUpdate is called
    public float rotationFadeDamping = 3.0f; // The rate at which the camera swings back to default position

    public int headRotation = 70;		        //How far the camera can turn side to side
    public float explosionDistance = 30;
    public float explosionHeight = 50;
    public int explosionLeftRightRotation = 180;
    public float explosionRotationDamping = 1f;
    public float farDistance = 10f;
    public float farHeight = 5.0f;
    public int farLeftRightRotation = 15; // How far the camera turns left or right after a turn key is hit (15 means 15 degrees)
    public float farRotationDamping = 1f;
    public float nearDistance = 3.0f;
    public float nearHeight = 1.0f;
    public float nearLeftRightRotation = 10f; // How far the camera turns left or right after a turn key is hit (10 means 10 degrees)
    public float nearRotationDamping = 5f;
    public float cockpitDistance = 0.1f;
    public float cockpitHeight = 0f;
    public float cockpitLeftRightRotation = 0f;
    public float cockpitRotationDamping = 15f;
    //Note: This is called after all other movements, which fixes jitter.
    private float leftRightRotation = 15f;
    private float rotationDamping = 3f;                // Damping is what makes it smooth

    private static readonly JCsLogger log = new JCsLogger(typeof(SmoothFollowSide));


    void Awake()
    {
        myTransform = transform;
    }




    void LateUpdate()
    {
        if (target == null)
            return;

        JCsProfilerMethod pfm = JCsProfiler.Instance.StartCallStopWatch("SmoothFollowSide", gameObject.name, "LateUpdate");

        log.DebugFormat("START Updating {0}", gameObject.name);

        // Distance starts at zero, which marks the first frame; the far scale is applied and the
        // current distance is set directly so the camera does not swing in from the target's own
        // position.
        if (distance == 0)
        {
            FarCameraScale();
            currentDistance = distance;
        }


        // Scale keys run before the turn keys so that a turn pressed in the same frame uses the
        // new scale's left/right rotation.
        CheckCameraKeys();	//Allow toggling of camera distance/height/rotations

        CheckTurnKeys();

        // Eases the offset toward the held direction's full angle; with far settings and direction
        // -1 it heads to -15 degrees.
        currentLeftRightRotation = Mathf.Lerp(currentLeftRightRotation, rotationDirection * leftRightRotation, rotationFadeDamping * Time.deltaTime);        // Just controls the swing back to the default position. 


        float wantedRotationAngle, wantedHeight, currentRotationAngle, currentHeight;
        Quaternion currentRotation;
        Vector3 position;

        // Calculate the current rotation angles
        wantedRotationAngle = target.eulerAngles.y + currentLeftRightRotation;


        // Want to look right/left?
        wantedRotationAngle = CheckSideLookKeys(wantedRotationAngle);

        // Calculate the current height 
        wantedHeight = target.position.y + height;


        // Reads the camera's own current angle and height, so the damping carries on from wherever
        // the camera was left last frame.
        currentRotationAngle = myTransform.eulerAngles.y;
        currentHeight = myTransform.position.y;


        // Damp the camera distance
        currentDistance = Mathf.Lerp(currentDistance, distance, distanceDamping * Time.deltaTime);

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);




        // Convert the angle into a rotation
        currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);

        // Set the position of the camera on the ship
        myTransform.position = target.position;
        // Places the camera currentDistance units behind the target along the damped yaw; with the
        // cockpit distance of 0.1 it sits almost on the target.
        myTransform.position -= currentRotation * Vector3.forward * currentDistance;

        // Set the height of the camera
        position = myTransform.position;
        position.y = currentHeight;
        myTransform.position = position;

        // Always look at the target
        myTransform.LookAt(target);

        // Ends the profiler timing; the early return on a null target happens before timing
        // starts, so it never leaves a stopwatch open.
        pfm.CallIsFinished();

        log.DebugFormat("DONE Updating {0}", gameObject.name);
        
    }

    #region Camera Head Controls
    /// <summary>
    /// Returns what the new angle of the camera left/right should be set to at this instance.  This is used to turn the camera to the left or right
    /// </summary>
    /// <param name="defaultRotationAngle">Returned when no key is being pressed.  This is where you camera currently is. </param>
    /// <returns></returns>
    float CheckSideLookKeys(float defaultRotationAngle)
    {
        // While q or e is held the head turn replaces the left/right offset entirely, measured
        // from the target's own yaw; q has priority when both are held.
        if (Input.GetKey("q"))
            { return target.eulerAngles.y - headRotation; }
        else if (Input.GetKey("e"))
            { return target.eulerAngles.y + headRotation; }
        else
            { return defaultRotationAngle; }
    }
    #endregion

    /// <summary>
    /// Checks if any of the 1,2,3 keys have been pushed and sets the camera to first person, near or far, respectively
    /// </summary>
    void CheckCameraKeys()
    {
        // These are independent ifs, so if several keys go down in one frame the last one checked,
        // far, wins.
        if (Input.GetKeyDown("1"))
            { CockpitCameraScale(); }
        if (Input.GetKeyDown("2"))
            { NearCameraScale(); }
        if (Input.GetKeyDown("3"))
            { FarCameraScale(); }
    }

    void CheckTurnKeys()
    {
        // NOTE: we don't use negative for the rotationDirection because then it flips back and forth between - and + when currentLeftRightRotation = 0
        // So, we want the rotationDirection to be either -1 or 1 but not 0, so we explicitly set it
        if (Input.GetKeyDown("a") || Input.GetKeyDown("right"))
        {
            // Setting the current rotation directly makes the turn snap to its full angle at once;
            // the lerp above then only holds it there.
            rotationDirection = -1;
            currentLeftRightRotation = rotationDirection * leftRightRotation;
        }
        if (Input.GetKeyDown("d") || Input.GetKeyDown("left"))
        {
            rotationDirection = 1;
            currentLeftRightRotation = rotationDirection * leftRightRotation;
        }
    }



    #region Camera Distance Controls

    //External Camera Locations
    public void ExplosionCameraScale()
    {
        // Public so outside code can switch to this view; it lasts until a scale key is pressed.
        distance = explosionDistance;
        height = explosionHeight;
        // The int setting is stored in a float field, so 180 becomes 180.0 degrees.
        leftRightRotation = explosionLeftRightRotation;
        rotationDamping = explosionRotationDamping;
    }

    void FarCameraScale()
    {
        distance = farDistance;
        height = farHeight;
        leftRightRotation = farLeftRightRotation;
        rotationDamping = farRotationDamping;
    }

    void NearCameraScale()
    {
        distance = nearDistance;
        height = nearHeight;
        leftRightRotation = nearLeftRightRotation;
        rotationDamping = nearRotationDamping;
    }

    //Internal Camera Locations
    void CockpitCameraScale()
    {
        distance = cockpitDistance;
        height = cockpitHeight;
        leftRightRotation = cockpitLeftRightRotation;
        rotationDamping = cockpitRotationDamping;
    }
    #endregion
}
