/*
 * Queues one-shot sound effects by resource name during a frame, and LateUpdate plays each name
 * once, louder the more often it was requested, then clears the queue. One music AudioSource fades
 * in toward half volume or out to silence; FadeIn and FadeOut only set flags that LateUpdate steps
 * each frame. Battle music plays an intro clip and then switches to a repeat clip. Music and sound
 * effects each have their own enable switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class GH_AudioInfo
{
    public string mName = string.Empty;
    public int mRepeatCount;
}

public class GH_AudioControl : MonoBehaviour
{
    public static float AUDIO_WHISPER = 0.2f;
    public static float AUDIO_HALF = 0.5f;
    public static float AUDIO_NORMAL = 0.75f;
    public static float AUDIO_MAX = 1.0f;

    public AudioClip _introClip;
    public AudioClip _repeatClip;

    public AudioSource mSource;

    protected bool mUpdate;

    protected bool mFlag;

    protected float mVolume;

    /// <summary>
    /// Keyed by resource path, with at most one entry per name until the next LateUpdate flush.
    /// </summary>
    protected Dictionary<string, GH_AudioInfo> mAudioBuffer = new Dictionary<string, GH_AudioInfo>();

    protected bool mMusicEnable = true;

    protected bool mSoundEnable = true;

    /// <summary>
    /// Counts distinct queued names; any nonzero value makes LateUpdate flush the buffer.
    /// </summary>
    protected int mAudioCount = 0;

    public static GH_AudioControl instance;

    void Awake()
    {
        instance = this;     
    }

    // Use this for initialization
    void Start()
    {

    }

    public void PlayBattleAudio()
    {
        SetClip(_introClip);
        // Switches to the repeat clip 0.2 seconds before the intro clip ends.
        Invoke("DoRepeatClip", _introClip.length - 0.2f);
        FadeIn();
    }

    void DoRepeatClip()
    {
        SetClip(_repeatClip);
        PlayIM();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (mAudioCount != 0)
        {
            float vol = 0.0f;
            int count = 0;
            foreach (KeyValuePair<string, GH_AudioInfo> p in mAudioBuffer)
            {
                count = p.Value.mRepeatCount;

                // Volume depends on the request count: 1 or 2 give half, 3 gives normal and more
                // than 3 gives max. For example, three Play("hit") calls in one frame play a
                // single clip at 0.75.
                if (count == 1)
                {
                    vol = AUDIO_HALF;
                }
                else if (count == 2)
                {
                    vol = AUDIO_HALF;
                }
                else if (count == 3)
                {
                    vol = AUDIO_NORMAL;
                }
                else if (count > 3)
                {
                    vol = AUDIO_MAX;
                }

                // Each clip is loaded from Resources at every flush and played at the world
                // origin.
                AudioClip ac = Resources.Load(p.Key, typeof(AudioClip)) as AudioClip;

                if (ac != null)
                {
                    AudioSource.PlayClipAtPoint(ac, Vector3.zero, vol);
                }
                else
                {
                    Debug.LogError(string.Format("audio not exist! {0}", p.Key));
                }
            }

            mAudioBuffer.Clear();
            mAudioCount = 0;
        }

        if (!mUpdate)
        {
            return;
        }



        // Fading in rises 0.2 per second, so from 0 it reaches the 0.5 cap in 2.5 seconds. Fading
        // out falls about a third per second, so from 0.5 it takes 1.5 seconds and then stops the
        // source.
        if (mFlag)
        {
            mVolume += Time.deltaTime * 0.2f;
            if (mVolume >= AUDIO_HALF)
            {
                mVolume = AUDIO_HALF;
                mUpdate = false;
            }
        }
        else
        {
            mVolume -= Time.deltaTime * 0.33333f;
            if (mVolume <= 0)
            {
                mVolume = 0;
                mUpdate = false;
                mSource.Stop();
            }
        }

        mSource.volume = mVolume;
    }

    public void FadeIn()
    {
        if (!mMusicEnable)
        {
            return;
        }

        mUpdate = true;
        mFlag = true;
        // Both fades start from the source's current volume, so a fade that is interrupted
        // continues from its current level.
        mVolume = mSource.volume;
        if (!mSource.isPlaying)
        {
            mSource.Play();
        }
    }

    public void FadeOut()
    {
        if (!mMusicEnable)
        {
            return;
        }

        if (!mSource.isPlaying)
        {
            return;
        }
        mUpdate = true;
        mFlag = false;
        mVolume = mSource.volume;
    }

    public void PlayIM()
    {
        if (!mMusicEnable)
        {
            return;
        }

        mSource.Play();
    }

    public void SetClip(AudioClip clip)
    {
        mSource.clip = clip;
    }

    public bool loop
    {
        set
        {
            mSource.loop = value;
        }
    }

    public void Play(string name)
    {
        if (!mSoundEnable)
        {
            return;
        }

        GH_AudioInfo info = null;

        if (mAudioBuffer.ContainsKey(name))
        {
            info = mAudioBuffer[name];
            info.mRepeatCount++;
        }
        else
        {
            info = new GH_AudioInfo();
            info.mName = name;
            info.mRepeatCount++;
            mAudioBuffer[name] = info;
            mAudioCount++;
        }
    }

    public void EnableMusic(bool able)
    {
        if (able == mMusicEnable)
        {
            return;
        }

        mMusicEnable = able;

        // Turning music back on restarts the source and fades it up; turning it off stops the
        // source at once.
        if (able)
        {
            mSource.Play();
            FadeIn();
        }
        else
        {
            mSource.Stop();
        }
    }

    public void EnableSound(bool able)
    {
        mSoundEnable = able;
    }

    public bool soundEnable
    {
        get { return mSoundEnable; }
    }
}
