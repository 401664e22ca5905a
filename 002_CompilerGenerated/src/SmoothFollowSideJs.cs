/*
 * Keeps a camera trailing a target, with three switchable presets (cockpit, near, far) that set
 * the distance, height, side offset angle and yaw damping. Each LateUpdate reads the preset and
 * turn keys, eases distance, height and yaw toward their goals, places the camera behind the
 * target and aims it. The preset methods only write the private working fields, which LateUpdate
 * then reads every frame. The Q and E keys override the yaw after aiming to look sideways.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow Side")]
public class SmoothFollowSideJs : MonoBehaviour
{
    public Transform target;
    public float distanceDamping;
    public float heightDamping;
    public float rotationFadeDamping;
    public int headRotation;
    public float farDistance;
    public float farHeight;
    public int farLeftRightRotation;
    public float farRotationDamping;
    public float nearDistance;
    public float nearHeight;
    public int nearLeftRightRotation;
    public float nearRotationDamping;
    public float cockpitDistance;
    public float cockpitHeight;
    public int cockpitLeftRightRotation;
    public float cockpitRotationDamping;
    /// <summary>
    /// distance doubles as an initialised flag. While it is 0, LateUpdate applies the far preset.
    /// </summary>
    float distance;
    float height;
    int leftRightRotation;
    float rotationDamping;
    float currentLeftRightRotation;
    float currentDistance;
    float rotationDirection;

    public SmoothFollowSideJs()
    {
        distanceDamping = 2.0f;
        heightDamping = 2.0f;
        rotationFadeDamping = 3.0f;
        headRotation = 70;
        farDistance = 10.0f;
        farHeight = 5.0f;
        farLeftRightRotation = 15;
        farRotationDamping = 1.0f;
        nearDistance = 3.0f;
        nearHeight = 1.0f;
        nearLeftRightRotation = 10;
        nearRotationDamping = 5.0f;
        cockpitDistance = 0.1f;
        cockpitHeight = 0.0f;
        cockpitLeftRightRotation = 0;
        cockpitRotationDamping = 15.0f;
        distance = 0.0f;
        height = 0.0f;
        leftRightRotation = 15;
        rotationDamping = 3.0f;
        currentLeftRightRotation = 0.0f;
        currentDistance = 0.0f;
        rotationDirection = 0.0f;
    }

    public void LateUpdate()
    {
        // With no target, nothing is moved.
        if(!target) return;

        // On the first frame currentDistance is snapped to the preset so the camera does not glide
        // in from zero. A preset with a distance of 0 would be replaced by the far preset on the
        // next frame.
        if(distance == 0)
        {
            FarCameraScale();
            currentDistance = distance;
        }

        CheckCameraKeys();
        CheckTurnKeys();

		// The side offset eases toward ±leftRightRotation. CheckTurnKeys snaps it there already
		// while a turn is held, so the easing shows once the direction changes.
		currentLeftRightRotation = Mathf.Lerp(currentLeftRightRotation, rotationDirection * leftRightRotation, rotationFadeDamping * Time.deltaTime);

        // For example, with the far preset, right input gives an offset of -15, so the goal yaw is
        // the target's yaw minus 15 degrees.
        float wantedRotationAngle = target.eulerAngles.y + currentLeftRightRotation;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        // Each Lerp moves a factor of damping × deltaTime of the remaining gap. At 60 fps,
        // distanceDamping 2 closes about 3% per frame, which gives an exponential ease.
        currentDistance = Mathf.Lerp(currentDistance, distance, distanceDamping * Time.deltaTime);

		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // The camera starts at the target, steps back along the eased yaw's forward by
        // currentDistance, and then has only its height replaced.
        transform.position = target.position;

        transform.position -= currentRotation * Vector3.forward * currentDistance;

        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        // Aiming happens after positioning so the camera faces the target from its new spot.
        transform.LookAt(target);

        // This runs after LookAt, so only the yaw is replaced by the target's yaw minus
        // headRotation, and the pitch from LookAt is kept.
        if(Input.GetKey("q"))
        {
            Vector3 tmpAngles = transform.localEulerAngles;
            tmpAngles.y = target.eulerAngles.y - headRotation;
            transform.localEulerAngles = tmpAngles;
        }

        if(Input.GetKey("e"))
        {
            Vector3 tmpAngles = transform.localEulerAngles;
            tmpAngles.y = target.eulerAngles.y + headRotation;
            transform.localEulerAngles = tmpAngles;
        }
    }

    public void CheckCameraKeys()
    {
        if(Input.GetKeyDown("1")) CockpitCameraScale();
        if(Input.GetKeyDown("2")) NearCameraScale();
        if(Input.GetKeyDown("3")) FarCameraScale();
    }

    /// <summary>
    /// Positive horizontal input puts the camera offset to the negative side, and negative input to
    /// the positive side. With no input, rotationDirection keeps its last value.
    /// </summary>
    public void CheckTurnKeys()
    {
        if(Input.GetAxis("Horizontal") > 0)
        {
            rotationDirection = -1;
            currentLeftRightRotation = rotationDirection * leftRightRotation;
        }
        if(Input.GetAxis("Horizontal") < 0)
        {
            rotationDirection = 1;
            currentLeftRightRotation = rotationDirection * leftRightRotation;
        }
    }

    public void FarCameraScale()
    {
        distance = farDistance;
        height = farHeight;
        leftRightRotation = farLeftRightRotation; 
        rotationDamping = farRotationDamping;
    }

    public void NearCameraScale()
    {
        distance = nearDistance;
        height = nearHeight;
        leftRightRotation = nearLeftRightRotation; 
        rotationDamping = nearRotationDamping;    
    }
    
    public void CockpitCameraScale()
    {
        distance = cockpitDistance;
        height = cockpitHeight;
        leftRightRotation = cockpitLeftRightRotation;
        rotationDamping = cockpitRotationDamping;
    }

    public void Main()
    {
    }
}
