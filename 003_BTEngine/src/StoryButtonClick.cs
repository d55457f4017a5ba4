/*
 * Relays a story button click as an instance-id dispatch and a
 * StoryLinePrefab.OnClickStoryLineEvent call with the clicked name, plus StoryStopLine for
 * btn_stopStoryLine buttons.
 */
using UnityEngine;

public class StoryButtonClick : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	public void OnButtonClick(GameObject obj)
	{
		EventDispatcher.Dispatch(gameObject.GetInstanceID(), "str");
		if (StoryLinePrefab.OnClickStoryLineEvent != null)
		{
			StoryLinePrefab.OnClickStoryLineEvent(obj.name);
		}

		if (obj.name.StartsWith("btn_stopStoryLine"))
		{
			EventDispatcher.Dispatch((int)TableID.StoryStopLine, gameObject);
		}
	}
}
