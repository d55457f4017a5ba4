using UnityEngine;

// Smoothly follows a target from a distance with an offset 
public class Test_SmoothFollow : MonoBehaviour
{
	// The target we are following
	public Transform target;
    public Transform rotate;
	// The distance in the x-z plane to the target
	public float distance = 10.0f;

	// the height we want the camera to be above the target
	public float height = 5.0f;
    public float offsetHeight = 1.0f;

	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

    void Start()
    {
        transform.localEulerAngles = Vector3.zero;
    }

    public void Set(Transform t)
    {
        target = t;

        // Calculate the current rotation angles
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        float currentHeight = wantedHeight;

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = target.position;
        transform.position -= rotate.forward * distance;

        // Set the height of the camera
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        // Always look at the target
        Vector3 targetPosition = target.position;
        targetPosition.y += offsetHeight;

        transform.LookAt(targetPosition);
    }

	void LateUpdate () {
		// Early out if we don't have a target
		if (!target)
			return;

		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentHeight = transform.position.y;
		
		// Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
        transform.position = target.position;
        transform.position -= rotate.forward * distance;
		
		// Set the height of the camera
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		
		// Always look at the target
        Vector3 targetPosition = target.position;
        targetPosition.y += offsetHeight;

        transform.LookAt(targetPosition);
	}
}
