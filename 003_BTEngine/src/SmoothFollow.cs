/*
 * Keeps a camera behind and above a target: it places the camera distance back along the target's
 * yaw, at the target's height plus height, then aims at a point offsetHeight above the target. Set
 * snaps into place. LateUpdate snaps again when isDirectSet is true and otherwise eases yaw,
 * height and distance toward their wanted values.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 6.0f;
    public float height = 6.0f;
	public float angle =0f;
	public bool isDirectSet =false;
    private  float currentRotationAngle;
    private float currentHeight;
    private float currentDistance;
	public float offsetHeight = 1;

	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public float distanceDamping = 10f;


	private Quaternion currentRotation;
	private float wantedRotationAngle;
	private float wantedHeight;

	private Vector3 tmpAngle =Vector3.zero;

	//init on enter battle
	public void Set(Transform t)
	{
		target = t;		
		float _x = target.eulerAngles.y;
		float _y = target.position.y + height;
	
		float startRotationAngle = _x;
		float startHeight = _y; 
		
		Quaternion startRotation = Quaternion.Euler(0, startRotationAngle, 0);
		transform.position = target.position;
		transform.position -= startRotation * Vector3.forward * distance;
		transform.position = new Vector3(transform.position.x,startHeight,transform.position.z);
		transform.LookAt(target);
		
		// Resetting currentDistance means easing starts from the full distance.
		currentDistance = distance;
	}

	void LateUpdate()
	{
		if(!target)
			return;
		// The target's yaw is overwritten with angle each frame, so the wanted yaw follows angle
		// and the target's own turning does not steer the camera.
		tmpAngle = target.eulerAngles;
		tmpAngle.y = angle;
		target.eulerAngles  = tmpAngle ;
		wantedRotationAngle = target.eulerAngles.y;
	    wantedHeight = target.position.y + height;

		if(isDirectSet)
		{
			currentDistance = distance;
			currentRotationAngle = wantedRotationAngle;
			currentHeight =wantedHeight;

			currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			transform.position = target.position;
			transform.position -= currentRotation * Vector3.forward * currentDistance;
			transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);  
		}
		else
		{
		 
			// Yaw and height restart from the camera's actual transform each frame, while distance
			// is carried over in currentDistance. For example, heightDamping 2 at 0.02 s per frame
			// gives a factor of 0.04, so a height of 10 heading for 7 becomes 9.88.
			currentRotationAngle = transform.eulerAngles.y;
			currentHeight = transform.position.y;
			
			currentDistance =  Mathf.LerpAngle (currentDistance, distance, distanceDamping * Time.deltaTime);
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			transform.position = target.position;
			transform.position -= currentRotation * Vector3.forward * currentDistance;
			transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
		}
		
		Vector3 _v = target.position ;
		_v.y += offsetHeight;
		transform.LookAt (_v);
	}
}
