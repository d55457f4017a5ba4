/*
 * Checks that MyDebug collects log calls and engine errors into one private static text, rolls
 * that text over past a count, and swaps its on-screen button. Host clears the text and counter
 * through reflection, turns debugging on, adds a MyDebug component and runs one frame. Every test
 * calls Host first because the fields are static and keep whatever an earlier test left in them.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// MyDebug hosted by the Unity stand-in.
public class MyDebugTests
{
    /// <summary>
    /// Both fields are private statics, so they are read and written with a null target.
    /// </summary>
    static readonly FieldInfo LogText = typeof(MyDebug).GetField("mDebugLog", BindingFlags.NonPublic | BindingFlags.Static);
    static readonly FieldInfo LogCount = typeof(MyDebug).GetField("mLogCount", BindingFlags.NonPublic | BindingFlags.Static);

    static string Text
    {
        get { return (string)LogText.GetValue(null); }
    }

    static void Host()
    {
        // The loop is reset before the fields so no component from an earlier test runs on the
        // cleared state.
        PlayerLoop.Reset();
        LogText.SetValue(null, string.Empty);
        LogCount.SetValue(null, 0);
        MyDebug._isDebug = true;
        new GameObject("MyDebug").AddComponent<MyDebug>();
        // One frame lets the new component run before the test starts logging.
        PlayerLoop.RunFrames(1);
    }

    [Fact]
    public void LogsAndReportedErrorsReachTheLogText()
    {
        Host();
        MyDebug.Log("a");
        MyDebug.LogWarningFormat("b{0}", 1);
        MyDebug.LogError("c");
        // PopException hands back its first argument, so 7 in gives 7 out, and it also logs "d".
        Assert.Equal(7, MyDebug.PopException(7, "d"));
        Debug.LogError("boom");
        // Only the start is compared because the engine error is followed by more text after "boom
        // ".
        Assert.StartsWith("Log: a\nLogWarning: b1\nLogError: c\nPopException: d\nError: boom ", Text);
    }

    [Fact]
    public void LogTextRollsOverPast400Counts()
    {
        Host();
        for (int i = 1; i <= 400; i++)
            MyDebug.Log(i);
        Assert.StartsWith("Log: 1\n", Text);
        MyDebug.Log(401);
        // The 401st log clears the text, so it holds just "Log: 401\n".
        Assert.Equal("Log: 401\n", Text);
        for (int i = 0; i < 331; i++)
            MyDebug.Log(i);
        // After that reset, 331 more logs and this error are enough to roll the text over again,
        // so the error opens the new text.
        Debug.LogError("boom");
        Assert.StartsWith("Error: boom ", Text);
    }

    [Fact]
    public void LogAndXButtonsToggleTheScrollView()
    {
        Host();
        Assert.Equal(new[] { "Log" }, GUI.DrawnButtons);
        GUI.PressButton("Log");
        // Two frames run after each press before the drawn buttons are checked.
        PlayerLoop.RunFrames(2);
        Assert.Equal(new[] { "X" }, GUI.DrawnButtons);
        GUI.PressButton("X");
        PlayerLoop.RunFrames(2);
        Assert.Equal(new[] { "Log" }, GUI.DrawnButtons);
    }
}
