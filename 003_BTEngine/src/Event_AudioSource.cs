/*
 * Plays a story sound: a music record looked up by idText can override the group, gui and
 * identifier fields, then StoryLinePrefab is asked to play it, and only if that fails is the clip
 * loaded from Resources and played on a pooled AudioSource parented under this object.
 */
using UnityEngine;
using System;

[CutsceneEventOverrideName("Audio Source")]
[AddComponentMenu("Cutscene/Events/Audio Source")]
public class Event_AudioSource : CutsceneEvent
{
    public int groudid;
    public int gui;
    public string audioidentifystr;

    public GameObject mGameObject;

    private AudioSource mAudioSource;

    public int idText = -1;

	public void Play()
	{
        // With no record for idText the inspector values are used unchanged.
        c_storyLineMusic storyMusic = c_storyLineMusic.GetThis(idText);
        if (storyMusic != null)
        {
            groudid = storyMusic.groudid;
            gui = storyMusic.gui;
            audioidentifystr = storyMusic.audioidentifystr;
        }
        bool result = StoryLinePrefab.instance.PlayStoryLineMusic(groudid, gui, audioidentifystr);
        if (!result)
        {
            if (mGameObject == null)
            {
                mGameObject = StoryLinePrefab.instance.GetAudioSource().gameObject;
            }
            if (mAudioSource == null)
            {
                mAudioSource = mGameObject.GetComponent<AudioSource>();
                if (mAudioSource == null)
                {
                    mAudioSource = mGameObject.AddComponent<AudioSource>();
                }

            }

            mGameObject.transform.parent = this.transform;
            string name = "Audio/" + audioidentifystr;

            // Loads from a Resources Audio folder; a missing or non-audio asset leaves the clip
            // null.
            UnityEngine.Object tmp = Resources.Load(name);
            AudioClip clip = tmp as AudioClip;

            mAudioSource.clip = clip;
            mAudioSource.Play();
        }
	}
}
