/*
 * When isStartStoryShowPrefab is false, removes both game unit layers from the culling mask of
 * every camera under the current story line object; otherwise nothing changes.
 */
using UnityEngine;

/// <summary>
/// 剧情开始时 显示游戏模型
/// </summary>
[AddComponentMenu("Cutscene/Events/StartStoryLineIsShowGamePrefab")]
[CutsceneEventOverrideNameAttribute("StartStoryLineIsShowGamePrefab")]
public class Event_StartStoryLineIsShowGamePrefab : CutsceneEvent
{
	public bool isStartStoryShowPrefab = true;

	public void Play()
	{
		int gameUnitMask_Col = LayerMask.NameToLayer("GameUnit_Collision");
		int gameUnitMask_NoCol = LayerMask.NameToLayer("GameUnit_NoCollision");
		//剧情开始，就不显示了
		if (StoryLinePrefab.curStoryLineGameObject != null)
		{
			Camera[] cameras = StoryLinePrefab.curStoryLineGameObject.GetComponentsInChildren<Camera>();
			for (int i = 0, max = cameras.Length; i < max; i++)
			{
				if (!isStartStoryShowPrefab)
				{
					// The & 31 keeps the shift inside the 32-bit mask, so an unknown layer (-1)
					// clears bit 31.
					cameras[i].cullingMask &= ~(1 << (gameUnitMask_Col & 31));
					cameras[i].cullingMask &= ~(1 << (gameUnitMask_NoCol & 31));
				}
			}
		}
	}
}
