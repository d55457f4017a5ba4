// Stand-in for the game's servers on 127.0.0.1: the game link (serials, PING, PROXY echo, GAMESTATUS, Deflate bodies) and the BS link (plain bodies, ping, echo).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        public const byte Ping = 0, Proxy = 3, Status = 4, ClientProxy = 4;

        public int GamePort { get; private set; }
        public int BsPort { get; private set; }
        public short GameStatus = 1;
        public int PingMilliseconds = 5000;
        // Bodies the clients sent, in arrival order (game bodies are not compressed by the client).
        public readonly List<byte[]> GameReceived = new List<byte[]>();
        public readonly List<byte[]> BsReceived = new List<byte[]>();

        private TcpListener mGame;
        private TcpListener mBs;
        private Timer mPing;
        private readonly List<Link> mLinks = new List<Link>();

        private class Link
        {
            public Socket socket;
            public bool bs;
            public int serial = 1;
        }

        public void Start(int gamePort, int bsPort)
        {
            mGame = Listen(gamePort, false);
            mBs = Listen(bsPort, true);
            GamePort = ((IPEndPoint)mGame.LocalEndpoint).Port;
            BsPort = ((IPEndPoint)mBs.LocalEndpoint).Port;
            mPing = new Timer(_ => PingAll(), null, PingMilliseconds, PingMilliseconds);
        }

        public void Stop()
        {
            mPing.Dispose();
            mGame.Stop();
            mBs.Stop();
            Drop();
        }

        // Closes every client connection (the listeners stay open).
        public void Drop()
        {
            lock (mLinks)
            {
                foreach (Link link in mLinks)
                {
                    // Shutdown wakes the link's blocked Receive and sends the FIN at once.
                    link.socket.Shutdown(SocketShutdown.Both);
                    link.socket.Close();
                }
                mLinks.Clear();
            }
        }

        // A game frame [UInt16 length][Deflate([cmd][serial][payload])] for the newest game link, using up its next serial.
        public byte[] GameFrame(byte cmd, byte[] payload)
        {
            Link link = Newest(false);
            lock (link)
                return GameFrame(link, cmd, payload);
        }

        public void SendGame(byte cmd, byte[] payload)
        {
            Link link = Newest(false);
            lock (link)
                Send(link, GameFrame(link, cmd, payload));
        }

        // Writes bytes as they are to the newest game link (parts of frames, bad bodies).
        public void SendGameRaw(byte[] bytes)
        {
            Link link = Newest(false);
            lock (link)
                Send(link, bytes);
        }

        public void SendBs(byte[] body)
        {
            Link link = Newest(true);
            lock (link)
                Send(link, Frame(body));
        }

        private TcpListener Listen(int port, bool bs)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => Accept(listener, bs)) { IsBackground = true }.Start();
            return listener;
        }

        private void Accept(TcpListener listener, bool bs)
        {
            try
            {
                while (true)
                {
                    Link link = new Link { socket = listener.AcceptSocket(), bs = bs };
                    link.socket.NoDelay = true;
                    lock (mLinks)
                        mLinks.Add(link);
                    SendPing(link);
                    if (!bs)
                        lock (link)
                            Send(link, GameFrame(link, Status, BitConverter.GetBytes(GameStatus)));
                    new Thread(() => Receive(link)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Receive(Link link)
        {
            try
            {
                byte[] header = new byte[2];
                while (Read(link.socket, header))
                {
                    byte[] body = new byte[BitConverter.ToUInt16(header, 0) - 2];
                    if (!Read(link.socket, body))
                        break;
                    List<byte[]> received = link.bs ? BsReceived : GameReceived;
                    lock (received)
                        received.Add(body);
                    if (link.bs && body[0] != Ping)
                    {
                        lock (link)
                            Send(link, Frame(body));
                    }
                    else if (!link.bs && body[0] == ClientProxy)
                    {
                        // [4][serial][length][payload] comes back as [3][serial][length][payload].
                        byte[] reply = new byte[body.Length - 5];
                        Array.Copy(body, 5, reply, 0, reply.Length);
                        lock (link)
                            Send(link, GameFrame(link, Proxy, reply));
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (mLinks)
                mLinks.Remove(link);
            link.socket.Close();
        }

        private static bool Read(Socket socket, byte[] buffer)
        {
            int got = 0;
            while (got < buffer.Length)
            {
                int n = socket.Receive(buffer, got, buffer.Length - got, SocketFlags.None);
                if (n == 0)
                    return false;
                got += n;
            }
            return true;
        }

        private void PingAll()
        {
            Link[] links;
            lock (mLinks)
                links = mLinks.ToArray();
            foreach (Link link in links)
                SendPing(link);
        }

        private void SendPing(Link link)
        {
            lock (link)
                Send(link, link.bs ? Frame(new byte[] { Ping }) : GameFrame(link, Ping, new byte[0]));
        }

        private static byte[] GameFrame(Link link, byte cmd, byte[] payload)
        {
            byte[] body = new byte[5 + payload.Length];
            body[0] = cmd;
            Array.Copy(BitConverter.GetBytes(link.serial++), 0, body, 1, 4);
            Array.Copy(payload, 0, body, 5, payload.Length);
            MemoryStream packed = new MemoryStream();
            using (DeflateStream deflate = new DeflateStream(packed, CompressionLevel.Optimal))
                deflate.Write(body, 0, body.Length);
            return Frame(packed.ToArray());
        }

        private static byte[] Frame(byte[] body)
        {
            byte[] frame = new byte[body.Length + 2];
            Array.Copy(BitConverter.GetBytes((UInt16)frame.Length), 0, frame, 0, 2);
            Array.Copy(body, 0, frame, 2, body.Length);
            return frame;
        }

        private static void Send(Link link, byte[] bytes)
        {
            try
            {
                link.socket.Send(bytes);
            }
            catch (Exception)
            {
            }
        }

        private Link Newest(bool bs)
        {
            lock (mLinks)
                return mLinks.FindLast(l => l.bs == bs);
        }
    }
}
