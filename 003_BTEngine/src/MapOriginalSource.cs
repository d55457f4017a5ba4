/*
 * Plays a configured sound delay seconds after Play. It first asks StoryLinePrefab.instance to
 * play it by groudid, gui and name. If that reports failure, it loads an AudioClip from Resources
 * under "Audio/" plus the name and plays it at the world origin. Nothing plays while
 * StoryLinePrefab.instance is null.
 */
using UnityEngine;

/// <summary>
/// 地图上的音源
/// </summary>
public class MapOriginalSource : MonoBehaviour
{
    public int groudid;
    public int gui;
    public float delay;
    //请配置 Resources来读取的路径
    public string playerMusicName = string.Empty;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 播放配置的资源
    /// </summary>
    public void Play()
    {
        
        // Invoke finds PlayMusic by name, so renaming that method stops the sound.
        Invoke("PlayMusic", delay);
    }

    public void PlayMusic()
    {
        if (StoryLinePrefab.instance!=null)
        {
            bool flag = StoryLinePrefab.instance.PlayStoryLineMusic(this.groudid, this.gui, this.playerMusicName);
            if (!flag)
            {
                Debug.Log("playerMusicName:" + this.playerMusicName + "not find");
                string path = "Audio/" + this.playerMusicName;
                Object obj = Resources.Load(path);
                AudioClip ac = obj as AudioClip;
              
                if (ac != null)
                    AudioSource.PlayClipAtPoint(ac, Vector3.zero);
             
            }

        }

    }
}
