/*
 * Turns each object toward the main camera after other updates, in LateUpdate. The target
 * rotations are static, so they are shared by every instance and the first instance to run in a
 * frame recomputes them. Camera mode copies the camera's flipped rotation. Up mode keeps the world
 * up axis and faces only the flattened camera direction, and every other mode leaves the transform
 * alone.
 */
using UnityEngine;

public class BillboardNode : MonoBehaviour
{
    public enum BillboardMode
    {
        Camera,         //매프레임 카메라의 방향과 회전값으로 회전됨. 
        Up,             //월드의 up축을 공유하지만, forward방향은 항상 카메라를 향함.
        RigidCamera,
        Center,
        RigidCenter,
    }
    public BillboardMode mode= BillboardMode.Camera;

    /// <summary>
    /// Starts at -1, which never matches Time.frameCount, so the first LateUpdate always computes
    /// the rotations.
    /// </summary>
    static int lastFrameCount= -1;
    static Quaternion cameraRotation;
    static Quaternion upRotation;

    void Start() 
    {
        if (Camera.main== null)
            enabled= false;
    }

    void UpdateRotations()
    {
        if (Camera.main)
        {
            // The extra 180° turn about Y points the object's forward axis back toward the camera
            // instead of away from it.
            cameraRotation= Camera.main.transform.rotation* Quaternion.Euler(0,180,0);
            Vector3 upForward= Camera.main.transform.forward;
            upForward.y= 0.0f;

            // A camera looking straight up or down leaves an almost zero flat vector, which
            // LookRotation can't use, so upRotation keeps its previous value.
            if(upForward.sqrMagnitude > float.Epsilon)
            {
                upRotation= Quaternion.LookRotation(upForward)* Quaternion.Euler(0,180,0);
            }
        }

        lastFrameCount= Time.frameCount;
    }

	// LateUpdate will be the last thing called each frame.
	void LateUpdate ()
    {
        if (lastFrameCount!=Time.frameCount)
            UpdateRotations();

        switch(mode)
        {
            case BillboardMode.Camera:
                transform.rotation= cameraRotation;
                break;

            case BillboardMode.Up:
                transform.rotation= upRotation;
                break;
        }
	}
}
