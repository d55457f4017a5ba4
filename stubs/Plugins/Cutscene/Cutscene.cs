// Stand-in for the cutscene timeline plug-in's Cutscene: found by name, Play/Stop set a playing flag (the timeline itself is not run).
using System.Collections.Generic;
using UnityEngine;

public class Cutscene : MonoBehaviour
{
    static readonly List<Cutscene> all = new List<Cutscene>();

    public bool isPlaying;

    void Awake()
    {
        all.Add(this);
    }

    void OnDestroy()
    {
        all.Remove(this);
    }

    public static Cutscene Find(string name)
    {
        foreach (Cutscene cutscene in all)
        {
            if (cutscene != null && cutscene.name == name)
            {
                return cutscene;
            }
        }
        return null;
    }

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}

namespace Aperture
{
    public static class ApertureNamespace
    {
    }
}
