// The game link and the BS link through Main's static API against the server stand-in on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetTests : IDisposable
{
    /// <summary>
    /// Started on ports 0 and 0; the tests read the real ports back from GamePort and BsPort.
    /// </summary>
    readonly GameServer.Server server = new GameServer.Server();
    readonly List<byte[]> routed = new List<byte[]>();
    /// <summary>
    /// -1 means no status event yet; Connect waits for 1.
    /// </summary>
    int status = -1;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own server, and Dispose
    /// clears the static callbacks so none reach the next test.
    /// </summary>
    public NetTests()
    {
        Host.Reset();
        server.Start(0, 0);
        new GameObject("Main").AddComponent<Main>();
        NetProcess._onGameStatusEvent = s => status = s;
        // Messages whose first byte is 7 are collected in routed, in arrival order.
        NetProcess.AddCallback_S2C(7, d => routed.Add(d));
    }

    public void Dispose()
    {
        Main.StopNetWork();
        Main.StopBSNetWork();
        NetProcess.ClearCallback_S2C();
        NetProcess._onGameStatusEvent = null;
        Main._onNetConnectError = null;
        Main._onNetClientDropped = null;
        Main._PingLongNotify = null;
        server.Stop();
    }

    // Runs frames with short real pauses (loopback needs a few ms) until cond holds.
    static bool Wait(Func<bool> cond, int frames = 500)
    {
        for (int i = 0; i < frames && !cond(); i++)
        {
            PlayerLoop.Frame();
            Thread.Sleep(2);
        }
        // The condition is checked once more after the loop, so a condition met on the last frame
        // still counts.
        return cond();
    }

    void Connect()
    {
        Main.StartNetWork("127.0.0.1", server.GamePort);
        Assert.True(Wait(() => status == 1));
    }

    [Fact]
    public void GameLinkAnswersPingRoutesProxyReplyAndReconnects()
    {
        int connect = -1;
        bool dropped = false;
        Main._onNetConnectError = r => connect = r;
        Main._onNetClientDropped = () => dropped = true;
        Connect();
        Assert.Equal(0, connect);
        // The server sends the proxied bytes back, so they return through the id-7 callback
        // unchanged.
        Assert.True(NetProcess.sendDataToLogic(new byte[] { 7, 1, 2, 3 }));
        Assert.True(Wait(() => routed.Count == 1));
        Assert.Equal(new byte[] { 7, 1, 2, 3 }, routed[0]);
        // The ping reply carries client serial 0, the proxy packet serial 1.
        Assert.Equal(new byte[] { 0, 0, 0, 0, 0 }, server.GameReceived[0]);
        // The last four bytes the server received are the proxied 7, 1, 2, 3, unchanged.
        Assert.Equal(new byte[] { 4, 1, 0, 0, 0, 4, 0, 0, 0, 7, 1, 2, 3 }, server.GameReceived[1]);

        server.Drop();
        Assert.True(Wait(() => dropped));
        Assert.True(Main.IsOffline());
        // Cleared so the wait below needs a fresh success and not the one from the first connect.
        status = -1;
        Assert.True(Main.Reconnect());
        Assert.True(Wait(() => status == 1));
        Main.StopNetWork();
        Assert.False(Main.IsConnected());
    }

    [Fact]
    public void GameLinkJoinsSplitFramesAndDropsBadBodiesAndWrongSerials()
    {
        Connect();
        byte[] frame = server.GameFrame(3, new byte[] { 1, 0, 0, 0, 7 });
        server.SendGameRaw(new byte[] { frame[0] });
        Wait(() => false, 25);
        // Bytes 1 to 3 of the frame; with the first byte already sent, the frame is still short
        // and nothing may be routed.
        server.SendGameRaw(frame[1..4]);
        Assert.False(Wait(() => routed.Count > 0, 25));
        // The rest completes the frame, and only now is it routed, so partial reads are kept and
        // joined.
        server.SendGameRaw(frame[4..]);
        Assert.True(Wait(() => routed.Count == 1));

        // A body that does not inflate is dropped; the link goes on.
        server.SendGameRaw(new byte[] { 4, 0, 0xFF, 0xFF });
        // This good packet still arrives after the bad one, with its four leading bytes gone:
        // routed[1] is 7, 8.
        server.SendGame(3, new byte[] { 2, 0, 0, 0, 7, 8 });
        Assert.True(Wait(() => routed.Count == 2));
        Assert.Equal(new byte[] { 7, 8 }, routed[1]);

        // A lost packet leaves the next one out of order: it is dropped and the expected serial stays.
        int expected = Main._serverProtocolSerial;
        // The frame is built but not sent, which uses up a server serial, so the packet sent next
        // is one ahead of what Main expects.
        server.GameFrame(3, new byte[] { 1, 0, 0, 0, 7 });
        server.SendGame(3, new byte[] { 1, 0, 0, 0, 7 });
        Assert.False(Wait(() => routed.Count > 2, 25));
        Assert.Equal(expected, Main._serverProtocolSerial);
    }

    [Fact]
    public void SilentServerRaisesPingLongNotifyThenCloses()
    {
        bool notified = false;
        Main._PingLongNotify = b => notified = b;
        Connect();
        // Twenty seconds of silence with the counter at 6 raises the notify but leaves the link
        // open; thirty seconds closes it.
        Main._pingTime = DateTime.Now.AddSeconds(-20);
        Main._pinglongNotifyCounter = 6;
        Assert.True(Wait(() => notified));
        Assert.True(Main.IsConnected());
        Main._pingTime = DateTime.Now.AddSeconds(-30);
        Assert.True(Wait(() => Main.IsLongPing()));
        Assert.False(Main.IsConnected());

        // A ping more than a minute old counts its whole age, not the seconds past the minute.
        status = 0;
        Connect();
        // Seventy seconds is 1 minute 10 seconds; the link must close on the 70, not on the 10.
        Main._pingTime = DateTime.Now.AddSeconds(-70);
        Assert.True(Wait(() => Main.IsLongPing()));
        Assert.False(Main.IsConnected());
    }

    [Fact]
    public void BsLinkAnswersPingAndRoutesBatchedSends()
    {
        int connect = -1;
        Main.StartBSNetWork("127.0.0.1", server.BsPort);
        // Set after the start call but still called with 0, because the connect completes on a
        // later frame during Wait.
        Main._bsOnConnectSuccess = r => connect = r;
        NetProcessBS.AddCallback_BS2C(9, d => routed.Add(d));
        Assert.True(Wait(() => server.BsReceived.Count == 1));
        Assert.Equal(0, connect);
        // The first thing the server receives is the single-byte ping answer.
        Assert.Equal(new byte[] { 0 }, server.BsReceived[0]);

        Assert.True(NetProcessBS.sendDataToBS(new byte[] { 9, 5, 6 }));
        Assert.True(NetProcessBS.sendDataToBS(new byte[] { 9, 7 }));
        Thread.Sleep(20);
        // Twenty milliseconds without frames sends nothing more, so sends are queued and go out
        // only while frames run.
        Assert.Single(server.BsReceived);
        // The two sends come back as two separate messages in send order.
        Assert.True(Wait(() => routed.Count == 2));
        Assert.Equal(new byte[] { 9, 5, 6 }, routed[0]);
        Assert.Equal(new byte[] { 9, 7 }, routed[1]);
        Main.StopBSNetWork();
        Assert.False(Main.IsBsConnected());
    }
}
