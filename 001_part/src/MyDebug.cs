/*
 * Keeps one static text buffer of log lines and shows it in an on-screen scroll view, opened with
 * a "Log" button and closed with "X". The static Log methods write to Unity's console and append
 * to that buffer when _isDebug is set. In debug builds, Awake also hooks Unity's log callback so
 * that errors and exceptions are appended. All instances share the buffer, which is replaced once
 * a weighted line count passes 400.
 */
using UnityEngine;



public class MyDebug : MonoBehaviour 
{
	public static bool _isDebug = true;

    Vector2 scrollViewVector = Vector2.zero;
    bool mShowScroll = false;

    private static string mDebugLog = string.Empty;
    /// <summary>
    /// Weighted size of the buffer: a normal line adds 1 and an exception adds 50.
    /// </summary>
    private static int mLogCount = 0;

    void Awake()
    {
        if (UnityEngine.Debug.isDebugBuild)
        {
            // Messages logged through Unity are passed to ProcessExceptionReport, which keeps only
            // errors and exceptions, whatever _isDebug is set to.
            Application.RegisterLogCallback(ProcessExceptionReport);
        }
    }
    void Start()
    {
    }

    void OnGUI()
    {
        if (_isDebug)
        {
            if (mShowScroll)
            {
                // The view starts 200 pixels down and fills the rest of the screen, over a content
                // area fixed at 1000 by 6400.
                scrollViewVector = GUI.BeginScrollView(new Rect(0, 200, 800, Screen.height - 200), scrollViewVector, new Rect(0, 0, 1000, 6400));
                // The edited text is written back, so typing in the area changes the shared
                // buffer.
                mDebugLog = GUI.TextArea(new Rect(0, 0, 1000, 6400), mDebugLog);
                GUI.EndScrollView();

                if (GUI.Button(new Rect(0, 125, 75, 75), "X"))
                {
                    mShowScroll = false;
                }
            }
            else
            {
                if (GUI.Button(new Rect(0, Screen.height - 75, 75, 75), "Log"))
                {
                    mShowScroll = true;
                }
            }
        }
    }

    /// <summary>
    /// Example: at 390, an exception adds 50 to make 440, which is over 400, so the buffer becomes
    /// just this line and the count resets to 1. A normal line that pushes the count past 400
    /// resets it to 20 instead.
    /// </summary>
    public static void AddDebugLog(string log, bool exc = false)
    {
        if (!exc)
        {
            mLogCount += 1;
        }
        else
        {
            mLogCount += 50;
        }

        if (mLogCount > 400)
        {
            mDebugLog = log + "\n";
            if (exc)
            {
                mLogCount = 1;
            }
            else
            {
                mLogCount = 20;
            }
        }
        else
        {
            mDebugLog = mDebugLog + log + "\n";
        }
    }

    void ProcessExceptionReport(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            condition = condition.ToString().Replace("\0", "\t---err0---\t");
            stackTrace = stackTrace.ToString().Replace("\0", "\t---err0---\t");
            string log = string.Format("{0}: {1} {2}", type, condition, stackTrace);
            AddDebugLog(log, true);
        }
    }

	public static void Log(object obj)
    {
        if (_isDebug)
        {
            string log = obj.ToString().Replace("\0", "\t---err0---\t");
            UnityEngine.Debug.Log(log);
            AddDebugLog("Log: " + log);
        }
	}
	public static void LogWarning(object obj)
	{
        if (_isDebug)
        {
            string log = obj.ToString().Replace("\0", "\t---err0---\t");
            UnityEngine.Debug.LogWarning("LogWarning: " + log);
            AddDebugLog("LogWarning: " + log);
        }
	}
	public static void LogError(object obj)
	{
        if (_isDebug)
        {
            string log = obj.ToString().Replace("\0", "\t---err0---\t");
            UnityEngine.Debug.LogWarning("LogError: " + log);
            AddDebugLog("LogError: " + log);
        }
	}
	
	
	public static void LogFormat(string str, params object[] objs)
	{
        if (_isDebug)
        {
            string log = str.Replace("\0", "\t---err0---\t");
            // Null characters are replaced before formatting, and the placeholders left in str
            // must match objs.
            log = string.Format(log, objs);
            UnityEngine.Debug.Log(log);
            AddDebugLog("Log: " + log);
        }
	}
	public static void LogWarningFormat(string str, params object[] objs)
	{
        if (_isDebug)
        {
            string log = str.Replace("\0", "\t---err0---\t");
            log = string.Format(log, objs);
            UnityEngine.Debug.LogWarning("LogWarning: " + log);
            AddDebugLog("LogWarning: " + log);
        }
	}
	public static void LogErrorFormat(string str, params object[] objs)
	{
        if (_isDebug)
        {
            string log = str.Replace("\0", "\t---err0---\t");
            log = string.Format(log, objs);
            UnityEngine.Debug.LogWarning("LogError: " + log);
            AddDebugLog("LogError: " + log);
        }
	}
	
	/// <summary>
	/// Returns rdata unchanged, logged or not, so a caller can log and return a value in one
	/// expression.
	/// </summary>
	public static T PopException<T>(T rdata, string msg)
	{
		if(_isDebug)
		{
            msg = msg.Replace("\0", "\t---err0---\t");
			UnityEngine.Debug.LogWarning("PopException: " + msg);
            AddDebugLog("PopException: " + msg);
		}
		return rdata;
	}
}
