/*
 * Forwards cutscene start, in-progress and end signals to EventDispatcher, each under its own
 * TableID key with a matching string payload.
 */
using UnityEngine;

/// <summary>
/// 动画编辑器扩展
/// 通知开始、结束剧情
/// </summary>
[AddComponentMenu("Cutscene/Events/StoryLine")]
public class Event_StoryLine : MonoBehaviour
{
	private void Start()
	{
	}
	
	public void StoryStart()
	{
		EventDispatcher.Dispatch((int)TableID.StoryLine, "StoryStart");
	}
	
	public void Storying()
	{
		EventDispatcher.Dispatch((int)TableID.StoryLineIng, "Storying");
	}
	
	public void StoryEnd()
	{
		//剧情结束
		EventDispatcher.Dispatch((int)TableID.StoryLineEnd, "StoryEnd");
	}
}
