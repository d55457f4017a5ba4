using UnityEngine;

public class ShakeCameraStoryLine : MonoBehaviour {

	private bool isPlay;
	private Vector3 deltaPos = Vector3.zero;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isPlay)
		{			
			transform.localPosition -=  deltaPos;			
			deltaPos =  UnityEngine.Random.insideUnitSphere * 0.2f;
			transform.localPosition +=  deltaPos;
		}
	}
	
	public void Play()
	{
		isPlay = true;
	}
}
