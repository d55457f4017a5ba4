/*
 * Hands this root object to the Event_CutsceneEnd found among its children, logging an error when
 * none exists.
 */
using UnityEngine;

public class StoryLineRoot : MonoBehaviour
{
	public GameObject cutsceneEndGameObject;

	void Start()
	{
		Event_CutsceneEnd cutsceneEnd = transform.GetComponentInChildren<Event_CutsceneEnd>();
		if (cutsceneEnd != null)
		{
			cutsceneEnd.curStoryLine = gameObject;
		}
		else
		{
			Debug.LogError("剧情： " + gameObject.name + " 没有找到剧情播放完成这个组件");
		}
	}

	void Update()
	{

	}
}
