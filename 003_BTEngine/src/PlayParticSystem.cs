/*
 * Play activates and plays every particle system in mPartics; Play(true) also plays their child
 * systems.
 */
using UnityEngine;

/// <summary>
/// 地图粒子播放触发器.
/// </summary>
public class PlayParticSystem : MonoBehaviour
{
    public ParticleSystem[] mPartics;
	void Start ()
	{
		
	}

    void Update ()
	{
		
	}

    /// <summary>
    /// 触发粒子
    /// </summary>
    public void Play()
    {
        for (int i = 0, j = mPartics.Length; i<j; i++)
        {
            mPartics[i].gameObject.SetActive(true);
            mPartics[i].Play(true);
        }
    }
}
