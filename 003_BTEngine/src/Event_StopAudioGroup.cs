/*
 * Parses musicGroup as semicolon-separated integer group ids and passes them to
 * StoryLinePrefab.StopMusicGroupEvent when a handler is attached.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 动画编辑器扩展
/// 停止播放音乐组
/// </summary>
[AddComponentMenu("Cutscene/Events/using System.Collections;")]
[CutsceneEventOverrideNameAttribute("using System.Collections;")]
public class Event_StopAudioGroup : CutsceneEvent
{
	public string musicGroup = string.Empty;

	public void Stop()
	{
		List<int> groupList = new List<int>();
		string[] groups = musicGroup.Split(new char[] { ';' });
		if (groups.Length > 0)
		{
			for (int i = 0, max = groups.Length; i < max; i++)
			{
				int groupId;
				// Empty or non-numeric parts are skipped, so "3;;x;7" yields [3, 7]; an empty
				// string still dispatches an empty list.
				if (int.TryParse(groups[i], out groupId))
				{
					groupList.Add(groupId);
				}
			}
		}
		if (StoryLinePrefab.StopMusicGroupEvent != null)
		{
			StoryLinePrefab.StopMusicGroupEvent(groupList);
		}
	}
}
