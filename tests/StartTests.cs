/*
 * Starts the program on the test host the way a scene would: HostMain encrypts the built
 * GameMain.dll into the host's assets, collects every log message, and activates a Main object
 * whose debug object is set while it is still inactive. Frames are then run through PlayerLoop,
 * and one case drives Main_Dev's role picker against a local GameServer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The program's start through Main on the stand-in host.
public class StartTests
{
    static List<string> HostMain()
    {
        Host.Reset();
        Main._update = null;
        byte[] dll = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "GameMain.dll"));
        // The bytes are encrypted in place with the version string, then written under the name
        // start-up reads from the host's assets.
        ResourcesVersion.EncryptDll(dll, "1.98.99");
        File.WriteAllBytes(Path.Combine(Host.Assets, "GameMain.dll.bytes"), dll);

        List<string> logs = new List<string>();
        Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) { logs.Add(condition); });
        GameObject myDebug = new GameObject("MyDebug");
        GameObject start = new GameObject("Main");
        // Kept inactive until mMyDebugGameObject is set, so the component's start-up already sees
        // it.
        start.SetActive(false);
        start.AddComponent<Main>().mMyDebugGameObject = myDebug;
        start.SetActive(true);
        return logs;
    }

    [Fact]
    public void MainStartsGameMainFromTheEncryptedDll()
    {
        List<string> logs = HostMain();
        // Sixty frames leave room for the game's 50-frame timer to report.
        PlayerLoop.RunFrames(60);

        Assert.Contains("GameMain started from Main", logs);
        Assert.Contains("GameMain timer: 50 frames", logs);
        Assert.True(MyDebug._isDebug);
    }

    [Fact]
    public void MainDevPicksARoleAndSendsOnItsOwnLink()
    {
        Host.Reset();
        GameServer.Server server = new GameServer.Server();
        server.Start(0, 0);
        try
        {
            // The game logic's part: show the picker, open the link for the picked role, send on connect.
            int picked = 0;
            Main_Dev._showGUI = true;
            Main_Dev._onSelectPlayer = delegate(int id) { picked = id; Main_Dev.StartNetWork("127.0.0.1", server.GamePort); };
            Main_Dev._onConnectSuccess = delegate() { Main_Dev.Send(new byte[] { 4, 0, 0, 0, 0, 1, 0, 0, 0, 9 }); };
            GameObject start = new GameObject("Main_Dev");
            start.SetActive(false);
            Main_Dev dev = start.AddComponent<Main_Dev>();
            dev._runType = emRunType.rt_multiplayer_dev;
            dev._guiSkin = new GUISkin();
            start.SetActive(true);
            PlayerLoop.RunFrames(1);

            GUI.PressButton("英豪");
            // Frames are pumped with 2 ms sleeps between them, at most 500, until the server has
            // received a message, giving the link time to connect and send.
            for (int i = 0; i < 500 && server.GameReceived.Count == 0; i++)
            {
                PlayerLoop.Frame();
                Thread.Sleep(2);
            }

            Assert.Equal(2, picked);
            // Byte 9 is the last byte sent by _onConnectSuccess.
            Assert.Equal(9, server.GameReceived[0][9]);
        }
        finally
        {
            Main_Dev._onSelectPlayer = null;
            Main_Dev._onConnectSuccess = null;
            Main_Dev.StopNetWork();
            // The global run type is put back to rt_game so it does not carry into other cases.
            GlobalVariable_Unity._runType = emRunType.rt_game;
            server.Stop();
        }
    }

    [Fact]
    public void FrameTimesOutOnlyPastItsStart()
    {
        HostMain();
        PlayerLoop.RunFrames(2);

        Assert.False(Main.isFrameTimeout);
        // A negative limit counts as exceeded at once, while two ordinary frames leave the timeout
        // flag false.
        Assert.True(Main.IsFrameTimeout(-0.01f));
    }
}
