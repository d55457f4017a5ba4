/*
 * Hands out unique int serials counting down from int.MaxValue. For each serial it tracks either a
 * Time.time deadline or a finished mark.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Common_SerialState
{
    public enum emSerialStateResult
    {
        ssr_not_exist,
        ssr_over_time,
        ssr_live,
        ssr_finished,
        ssr_default,
    }

    public static int _NULL = -1;
    private static int _serial = int.MaxValue;
    private static Dictionary<int, float> _state = new Dictionary<int, float>();

    /// <summary>
    /// Once the counter reaches -1 it stops, and every later call returns -2.
    /// </summary>
    public static int NewSerial()
    {
        if (_serial == _NULL)
        {
            return _NULL - 1;
        }
        return _serial--;
    }

    public static void Set(int serial, float liveTime)
    {
        // A positive liveTime stores an absolute deadline; zero or less stores 0, which Get reads
        // as finished.
        if (liveTime > 0)
        {
            _state[serial] = Time.time + liveTime;
        }
        else
        {
            _state[serial] = 0.0f;
        }
    }

    public static emSerialStateResult Get(int serial)
    {
        if (!_state.ContainsKey(serial))
        {
            return emSerialStateResult.ssr_not_exist;
        }
        if (_state[serial] <= 0)
        {
            return emSerialStateResult.ssr_finished;
        }
        // An expired entry is removed, so the next Get returns ssr_not_exist.
        if (Time.time > _state[serial])
        {
            _state.Remove(serial);
            return emSerialStateResult.ssr_over_time;
        }
        return emSerialStateResult.ssr_live;
    }

    public static void Remove(int serial)
    {
        if (!_state.ContainsKey(serial))
        {
            return;
        }
        _state.Remove(serial);
    }
}
