/*
 * Applies a temporary time scale for a fixed span of real time, then restores normal speed. Do
 * sets Time.timeScale and starts the timer, and Update ends it. timeScaleParam is a global
 * multiplier that every write to Time.timeScale includes.
 */
using UnityEngine;


public class CameraSlow : MonoBehaviour
{
    bool _flag = false;
    float _timeDelta = 0;
    float _time = 0;
    float _lastTime = 0;
    float _timeScaleParam = 1;
    float _timeScale = 1;
    public static CameraSlow _intance = null;
    void Awake()
    {
        _intance = this;
    }
    public void Do(float timeScale,float dur)
    {

        Time.timeScale = timeScale * timeScaleParam;
        
        _timeScale = timeScale;

        _flag = true;

        _time = dur;

        _timeDelta = 0;

        _lastTime = Time.realtimeSinceStartup;
    }
    void DoTimeRecover()
    {
        _timeScale = 1;
        Time.timeScale = _timeScale * timeScaleParam;

        Time.fixedDeltaTime = 0.03f;
    }
    void Update()
    {
        if (_flag == false)
        {
            return;
        }

        // Uses unscaled real time, so dur counts wall-clock seconds; for example, scale 0.2 with
        // dur 1 lasts one real second.
        if(Time.realtimeSinceStartup - _lastTime >= _time)
        {
            _flag = false;
            DoTimeRecover();

            return;
        }
    }

    public float timeScaleParam
    {
        get
        {
            return _timeScaleParam;
        }
        set
        {
            _timeScaleParam = value;
            Time.timeScale = _timeScale * timeScaleParam;
        }
    }
}
