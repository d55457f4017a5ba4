using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// J1: the program's start through Main on the stand-in host.
public class StartTests
{
    static List<string> HostMain()
    {
        Host.Reset();
        Main._update = null;
        byte[] dll = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "GameMain.dll"));
        ResourcesVersion.EncryptDll(dll, "1.98.99");
        File.WriteAllBytes(Path.Combine(Host.Assets, "GameMain.dll.bytes"), dll);

        List<string> logs = new List<string>();
        Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) { logs.Add(condition); });
        GameObject myDebug = new GameObject("MyDebug");
        GameObject start = new GameObject("Main");
        start.SetActive(false);
        start.AddComponent<Main>().mMyDebugGameObject = myDebug;
        start.SetActive(true);
        return logs;
    }

    [Fact]
    public void MainStartsGameMainFromTheEncryptedDll()
    {
        List<string> logs = HostMain();
        PlayerLoop.RunFrames(60);

        Assert.Contains("GameMain started from Main", logs);
        Assert.Contains("GameMain timer: 50 frames", logs);
        Assert.True(MyDebug._isDebug);
    }

    [Fact]
    public void FrameTimesOutOnlyPastItsStart()
    {
        HostMain();
        PlayerLoop.RunFrames(2);

        Assert.False(Main.isFrameTimeout);
        Assert.True(Main.IsFrameTimeout(-0.01f));
    }
}
