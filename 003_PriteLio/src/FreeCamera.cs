/*
 * Drives Camera.main every Update while isEnabled is set. In FreeFly mode, the mouse turns the
 * camera and W, A, S, D, Q and E move it along its own axes. In Orbit mode, the camera circles
 * orbitTarget at a constant yaw rate and looks at a point yOffset above it. The scroll wheel
 * changes move speed in FreeFly mode and distance in Orbit mode. Both modes share yaw and pitch:
 * SetModeFreeFly rereads them from the camera, while SetModeOrbit sets yaw and keeps the current
 * pitch.
 */
using UnityEngine;

public class FreeCamera : CnBehaviour
{
    public enum CameraMode
    {
        FreeFly,
        Orbit
    }

    public CameraMode mode = CameraMode.FreeFly;
    public bool isEnabled;

    // Free-fly mode parameters
    public float moveSpeed = 10f;
    public float lookSpeed = 5f;
    public float shiftBoost = 2f;
    public float minSpeed = 1f;
    public float maxSpeed = 100f;
    public float scrollSensitivity = 5f;

    // Orbit mode parameters
    public Transform orbitTarget;
    public float orbitDistance = 5f;
    public float orbitSpeed = 20f;
    public float yOffset = 1f;
    private float yaw;
    private float pitch = 15;

    public override void Start()
    {
        Vector3 angles = Camera.main.transform.eulerAngles;
        yaw = angles.y;
        // eulerAngles.x lies in 0..360, so looking up by 10 degrees reads as 350.
        pitch = angles.x;
    }

    public override void Update()
    {
        if (!isEnabled)
            return;

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0.0f)
        {
            if (mode == CameraMode.FreeFly)
            {
                // A scroll of 0.1 adds 0.5 to the speed, which is then clamped to
                // minSpeed..maxSpeed.
                moveSpeed += scroll * scrollSensitivity;
                moveSpeed = Mathf.Clamp(moveSpeed, minSpeed, maxSpeed);
            }
            else if (mode == CameraMode.Orbit)
            {
                orbitDistance -= scroll * scrollSensitivity;
                // Scrolling up brings the camera closer; the range is a fixed 1..100, separate
                // from the speed limits.
                orbitDistance = Mathf.Clamp(orbitDistance, 1f, 100f);
            }
        }

        if (mode == CameraMode.FreeFly)
        {
            yaw += Input.GetAxis("Mouse X") * lookSpeed;
            pitch -= Input.GetAxis("Mouse Y") * lookSpeed;
            // DeltaAngle maps 350 to -10 before clamping, so the camera cannot flip over the
            // poles.
            pitch = Mathf.Clamp(Mathf.DeltaAngle(0f, pitch), -89f, 89f);

            Camera.main.transform.eulerAngles = new Vector3(pitch, yaw, 0f);

            float speed = moveSpeed;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                speed *= shiftBoost;
            Vector3 move = Vector3.zero;
            if (Input.GetKey(KeyCode.W)) move.z += 1;
            if (Input.GetKey(KeyCode.S)) move.z -= 1;
            if (Input.GetKey(KeyCode.A)) move.x -= 1;
            if (Input.GetKey(KeyCode.D)) move.x += 1;
            if (Input.GetKey(KeyCode.E)) move.y += 1;
            if (Input.GetKey(KeyCode.Q)) move.y -= 1;
            // Normalizing keeps diagonal movement from being faster; with no key held, the vector
            // stays zero.
            move = Camera.main.transform.TransformDirection(move.normalized) * speed * Time.deltaTime;
            Camera.main.transform.position += move;
        }
        else if (mode == CameraMode.Orbit)
        {
            if (orbitTarget != null)
            {
                // At 20 degrees per second one full circle takes 18 s; mouse input has no effect
                // in this mode.
                yaw += orbitSpeed * Time.deltaTime;
                // Rotating a point orbitDistance behind the target along -Z places the camera on
                // the circle at the current yaw and pitch.
                Vector3 offset = Quaternion.Euler(pitch, yaw, 0f) * new Vector3(0f, 0f, -orbitDistance);
                Vector3 targetPos = orbitTarget.position + new Vector3(0f, yOffset, 0f);
                Camera.main.transform.position = targetPos + offset;
                Camera.main.transform.LookAt(targetPos);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Because of the early return, Escape toggles the cursor lock only while control is
            // enabled.
            Screen.lockCursor = !Screen.lockCursor;
        }
    }

    public void EnableControl()
    {
        isEnabled = true;
    }

    public void DisableControl()
    {
        isEnabled = false;
    }

    public void SetModeFreeFly()
    {
        mode = CameraMode.FreeFly;
        Vector3 angles = Camera.main.transform.eulerAngles;
        yaw = angles.y;
        pitch = angles.x;
    }

    public void SetModeOrbit(Transform target, float startYaw = 0f, float _orbitSpeed = 20f, float _yOffset = 1f)
    {
        orbitTarget = target;
        mode = CameraMode.Orbit;
        // Pitch is not reset, so the orbit keeps the tilt from the previous mode.
        yaw = startYaw;
        orbitSpeed = _orbitSpeed;
        yOffset = _yOffset;
    }
}
