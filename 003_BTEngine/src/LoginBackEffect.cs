/*
 * Slides the object sideways each frame by the device accelerometer's x reading, clamped between
 * minX and maxX.
 */
using UnityEngine;
public class LoginBackEffect : MonoBehaviour
{
	
	public  float		speed = 10;
	private  Vector3		dir = Vector3.zero;
	
	private Transform		transformCache;
	
	public  float		minX = 0;
	public  float		maxX = 0;
	
	void Start()
	{
		transformCache = transform;
	}
	void Update()
	{
		// Worked example: speed 10 and an acceleration of 0.5 move the object 0.015 units per
		// frame, with no scaling by frame time.
		dir.x = Input.acceleration.x*speed*0.003f;
		transformCache.localPosition += dir;
		// The maxX clamp runs first, then the minX check runs on the result.
		if(transformCache.localPosition.x > maxX)
			transformCache.localPosition = new Vector3(maxX,transformCache.localPosition.y,transformCache.localPosition.z);
			if(transformCache.localPosition.x < minX)
				transformCache.localPosition = new Vector3(minX,transformCache.localPosition.y,transformCache.localPosition.z);
		
	}
}
