/*
 * Maps points between the 3D camera and the UI camera through screen space, using Camera.main when
 * no camera is given. Either method returns Vector3.zero if a camera is missing, and both set z to
 * 0.
 */
using UnityEngine;

public class Camera3DCameraUIPoint
{

    public static Vector3 Camera3DTOCameraUIPoint(Vector3 point, Camera camera = null)
    {
        Vector3 position = Vector3.zero;
        if (camera == null)
        {
            camera = Camera.main;
        }
        if (GlobalVariable_Unity.cameraUI != null && camera != null)
        {
            Vector3 screenPoint = camera.WorldToScreenPoint(point);
            position = GlobalVariable_Unity.cameraUI.camera.ScreenToWorldPoint(screenPoint);
            position.z = 0;
        }

        return position;
    }

    public static Vector3 CameraUITOCamera3DPoint(Vector2 point, Camera camera = null)
    {
        Vector3 position = Vector3.zero;
        if (camera == null)
        {
            camera = Camera.main;
        }
        if (UICamera.currentCamera != null && camera)
        {
            // The result ends up in the 3D camera's screen space, not in world space.
            Vector3 posCUI = UICamera.currentCamera.ScreenToWorldPoint(point);
            position = camera.WorldToScreenPoint(posCUI);
            position.z = 0;
        }

        return position;
    }
}
