/*
 * Pooled sound-effect entity. Update keeps its AudioSource volume at vol times the global volume.
 * Once a clip is set and recycleTime runs out, the entity hands itself back through SfxEvent
 * unless it is looping. Play and recycle requests go through SfxEvent's static delegates, and
 * Clear resets the fields for reuse.
 */
using UnityEngine;
using Aperture;

public class SfxEnt : MonoBehaviour
{
	public static string empty = string.Empty;
	public bool playAwake;

	public float recycleTime;

	public int grouid;

	public int gui;

	public string resname;

	public float vol;

	public int loop;

	public int audioType;

	private void Awake()
	{
	}

	public void Clear()
	{
		playAwake = false;
		grouid = 0;
		gui = 0;
		resname = empty;
		loop = 0;
		vol = 0f;
		audioType = 0;
		recycleTime = 0f;
	}

	private void Update()
	{
		// For example, vol 0.5 with a global volume of 0.8 gives 0.4.
		audio.volume = 1f * vol * GlobalVariable_Unity._AudioVolume;
		// A recycleTime of 0 or less turns auto-recycling off.
		if (recycleTime > 0f && audio.clip != null)
		{
			recycleTime -= Time.deltaTime;
			if (recycleTime < 0f && !audio.loop)
			{
				Recycle();
			}
		}
	}

	public void PlaySfx()
	{
		SfxEvent.OnPlaySfxEvent(this);
	}

	public void LoopSound(bool loop)
	{
		audio.loop = loop;
	}

	public void Recycle()
	{
		SfxEvent.OnRecycleEntEvent(this);
	}
}
