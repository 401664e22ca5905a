/*
 * Coroutines move a camera toward a target and back and ease its field of view. Each one steps a
 * 0-to-1 progress by Time.deltaTime times speed and shapes it through ApplyEase. SmoothMoveCamera
 * stores the starting pose in the shared static originalPos and originalRot, and MoveCameraBack
 * later returns there. SmoothMoveCamera must therefore run first, or the camera goes back to the
 * origin with no rotation. Visibility checks test a transform or a point against the main camera,
 * and GetMoveWaitTime gives the duration that matches a speed.
 */
using System.Collections;
using Models;
using UnityEngine;

namespace Helpers
{
    public class CameraHelper
    {
        public static Vector3 originalPos = Vector3.zero;
        public static Quaternion originalRot = Quaternion.identity;
        /// <summary>
        /// This multiplier is applied to fieldOfView in the Vector3 visibility check whenever no
        /// positive custom multiplier is passed.
        /// </summary>
        public static float fovMultiplier = 1f;

        public static float GetTargetRotationWaitTime(Transform cameraTransform, Transform target, float maxWaitTime)
        {
            // The angle is scaled to 0..1 over 180 degrees, and the wait shrinks as the angle
            // grows: 90 degrees with maxWaitTime 2 gives 0.5 and a wait of 1.
            float angleDifference = Mathf.Clamp01(Quaternion.Angle(cameraTransform.rotation, target.rotation) / 180f);
            return (1f - angleDifference) * maxWaitTime;
        }

        public static IEnumerator MoveCameraBack(Transform cameraTransform, float speed, EaseType ease)
        {
            Vector3 startPos = cameraTransform.position;
            Quaternion startRot = cameraTransform.rotation;
            float elapsedTime = 0.0f;

            while (elapsedTime < 1f)
            {
                float smoothedT = ApplyEase(elapsedTime, ease);

                cameraTransform.position = Vector3.Lerp(startPos, originalPos, smoothedT);
                cameraTransform.rotation = Quaternion.Slerp(startRot, originalRot, smoothedT);

                // Progress grows by deltaTime times speed, so the move takes about 1/speed
                // seconds; speed 2 finishes in roughly half a second.
                elapsedTime += Time.deltaTime * speed;

                yield return null;
            }

            // The last frame can stop short of 1, so the pose is snapped to the stored values.
            cameraTransform.position = originalPos;
            cameraTransform.rotation = originalRot;
        }

        public static IEnumerator SmoothMoveCamera(Transform cameraTransform, Transform target, float distance,
            float height, float speed, EaseType easeType)
        {
            NpcMoveController npcMoveController = target.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
            // For a target whose table mesh is 476, the distance is negated, so the camera is
            // placed on the opposite side along the target's forward axis.
            if (npcMoveController != null && npcMoveController.pTable != null && npcMoveController.pTable.m_iMesh == 476)
            {
                distance = -distance;
            }

            originalPos = cameraTransform.position;
            originalRot = cameraTransform.rotation;

            // The camera and its look point both sit 60% of height above the target, so height 1
            // gives 0.6.
            var fixedHeightOffset = height * 0.6f;
            float elapsedTime = 0.0f;
            Vector3 startPos = cameraTransform.position;

            while (elapsedTime < 1f)
            {
                // Calculate the smoothed t value based on elapsedTime and easeType
                float smoothedT = ApplyEase(elapsedTime, easeType);

                // The goal position is recomputed every frame, so the camera follows a target that
                // moves during the transition.
                Vector3 targetPos = target.position + target.forward * distance;
                targetPos.y = target.position.y + fixedHeightOffset;

                Vector3 lookTarget = target.position;
                lookTarget.y = target.position.y + fixedHeightOffset;

                if (elapsedTime == 0f) startPos = cameraTransform.position;
                Vector3 newPos = Vector3.Lerp(startPos, targetPos, smoothedT);
                cameraTransform.position = newPos;

                Quaternion lookRotation = Quaternion.LookRotation(lookTarget - cameraTransform.position);
                // Each frame's slerp starts from the current rotation, so the turn compounds over
                // frames.
                cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, lookRotation, smoothedT);

                elapsedTime += Time.deltaTime * speed;

                yield return null;
            }

            // After the loop the camera is placed exactly at the final offset and aimed at the
            // raised target point.
            cameraTransform.position = target.position + target.forward * distance;
            cameraTransform.position = new Vector3(cameraTransform.position.x, target.position.y + fixedHeightOffset, cameraTransform.position.z);

            cameraTransform.LookAt(new Vector3(target.position.x, target.position.y + fixedHeightOffset, target.position.z));
        }

        public static float ApplyEase(float t, EaseType easeType)
        {
            // At t 0.5, EaseIn gives 0.25, EaseOut gives 0.75 and EaseInOut (SmoothStep) gives
            // 0.5. Linear and unknown types return t.
            switch (easeType)
            {
                case EaseType.EaseIn:
                    return t * t;
                case EaseType.EaseOut:
                    return 1 - Mathf.Pow(1 - t, 2);
                case EaseType.EaseInOut:
                    return Mathf.SmoothStep(0f, 1f, t);
                case EaseType.Linear:
                    return t;
                default:
                    return t;
            }
        }

        public static IEnumerator SmoothFOVTransition(Camera camera, float targetFOV, float speed, EaseType ease)
        {
            float startFOV = camera.fieldOfView;
            float elapsedTime = 0.0f;

            while (elapsedTime < 1f)
            {
                float smoothedT = ApplyEase(elapsedTime, ease);

                camera.fieldOfView = Mathf.Lerp(startFOV, targetFOV, smoothedT);

                elapsedTime += Time.deltaTime * speed;

                yield return null;
            }

            camera.fieldOfView = targetFOV;
        }

        public static bool IsVisibleToMainCamera(Transform t)
        {
            if (Cached.MainCamera == null)
                return false;

            var toTarget = t.position - Cached.MainCamera.transform.position;
            // A point behind the camera is rejected before the viewport test, which then requires
            // x and y in 0..1 and a positive depth.
            if (Vector3.Dot(Cached.MainCamera.transform.forward, toTarget) < 0f)
                return false;

            var vpp = Cached.MainCamera.WorldToViewportPoint(t.position);
            return vpp.x >= 0f && vpp.x <= 1f && vpp.y >= 0f && vpp.y <= 1f && vpp.z > 0f;
        }

        public static bool IsVisibleToMainCamera(Vector3 tVec, float custFovMultiplier = 0f)
        {
            var cam = Cached.MainCamera;
            if (cam == null)
            {
                cam = Camera.main;
            }

            if (cam == null)
            {
                return false;
            }

            var camTransform = cam.transform;
            var camForward   = camTransform.forward;

            var toTarget = tVec - camTransform.position;

            if (Vector3.Dot(camForward, toTarget) < 0f)
            {
                return false;
            }

            var angle    = Vector3.Angle(camForward, toTarget.normalized);
            // The angle is compared with fieldOfView times the multiplier: fieldOfView 60 with
            // multiplier 0.5 accepts points up to 30 degrees off the forward axis.
            var halfFov   = cam.fieldOfView * (custFovMultiplier > 0f ? custFovMultiplier : fovMultiplier);
            if (angle > halfFov)
            {
                return false;
            }

            return true;
        }
        
        public static float GetMoveWaitTime(float speed)
        {
            // Speed of zero or less gives infinity, since the coroutines above would then never
            // advance their progress.
            if (speed <= 0f)
            {
                return float.PositiveInfinity;
            }

            return 1.0f / speed;
        }
    }
}
