/*
 * Applies a camera change written as "distance-height-angle" to the scene camera's SmoothFollow.
 * It then registers itself under its wave group, and half a second later it reports its death and
 * destroys itself.
 */
using UnityEngine;

public class ScenceCameraRotate : MonoBehaviour {

    private Transform cameraTransform;

    // Use this for initialization

    private void Start()
    {
		SceneBasic currentBasicSceneScript = SceneBasic.instance;
		if (currentBasicSceneScript == null) {
			return;
		}
		this.cameraTransform = currentBasicSceneScript._camera;
        if (this.cameraTransform == null)
        {
			Debug.Log("CameraRotate Start cameraTransform==null");
        }
    }

    public void SetCameraRotate(int cameraWaveGroup, string mTargetAngle)
    {
		// Start is called again so that the camera is looked up even if this runs before Unity
		// calls Start.
		this.Start();

		// "6-3-45" sets distance 6, height 3 and angle 45. Any other part count leaves the camera
		// unchanged, but the object still registers and schedules its end.
		string[] targetAngle = mTargetAngle.Split(new char[]{ '-' });
		if (targetAngle.Length == 3 && this.cameraTransform != null) {
		    float tempDistance = float.Parse(targetAngle[0], System.Globalization.CultureInfo.InvariantCulture);
		    float tempHeight = float.Parse(targetAngle[1], System.Globalization.CultureInfo.InvariantCulture);
		    float tempAngle = float.Parse(targetAngle[2], System.Globalization.CultureInfo.InvariantCulture);
			SmoothFollow curFollow = cameraTransform.GetComponent<SmoothFollow>();
			if (curFollow != null) {
				curFollow.distance = tempDistance;
				curFollow.height = tempHeight;
				curFollow.angle = tempAngle;
				curFollow.isDirectSet = false;
			}
		}
		CreateScene.SetWaveGroupCommunicate(cameraWaveGroup, this.gameObject);
		// Invoke finds RotateEnd by name, so renaming that method would silently stop the cleanup.
		this.Invoke("RotateEnd", 0.5f);
    }

    private void RotateEnd()
    {
		CreateScene.OnCommunicateDeath(this.gameObject);
        Object.DestroyObject(this.gameObject);
    }

}
