/*
 * Receives animation events through OnEvent and NewEvent, but both leave the string unused.
 */
using UnityEngine;

public class AnimationEventStoryLine : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}

	public void OnEvent(string str)
    {
	}

	public void NewEvent(string str)
	{
	}
}
