/*
 * Keeps one TCP connection and exchanges length-prefixed messages over it. Each frame starts with
 * a 2-byte UInt16 in BitConverter byte order, which counts itself plus the payload. The
 * constructor connects at once and retries once if the first attempt fails. Receiving runs as a
 * chain of asynchronous callbacks that read the header, then the body. The body is decompressed
 * and the result is queued under a lock, and the game thread takes queued messages with recvData.
 * Any socket error only clears mConnected; the caller must call reconnect.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;

public class NetClient
{
    private Socket mSocket;
    public Action onConnectSuccess;
    private Compress mCompress;
    private string mHostname;
    private int mHostport;
    private bool mConnected;
    private bool mConnecting;
	private List<byte[]> mRecvBuffer;
    private byte[] mUncompressBuffer;
    private bool mRecvHeader;
    private int mRecvBytes;
    private int mBodyBytes;
    private byte[] mHeaderBuffer;
    private byte[] mBodyBuffer;
    /// <summary>
    /// Allows exactly one automatic retry, only after the very first connection attempt.
    /// </summary>
    private bool mFirstConnecting;

    public NetClient(string hostname, int hostport)
    {
        mHostname = hostname;
        mHostport = hostport;
        mCompress = new Compress();
        mRecvBuffer = new List<byte[]>();
        mSocket = null;
        mConnected = false;
        mConnecting = false;
        mHeaderBuffer = new byte[2];
        // Incoming bodies and their decompressed output must fit these fixed buffers, which are
        // reused for every message.
        mBodyBuffer = new byte[512 * 1024 * 4 - 2];
        mUncompressBuffer = new byte[512 * 1024 * 4 - 2];
        mRecvHeader = true;
        mRecvBytes = 0;
        mBodyBytes = 0;
        mFirstConnecting = true;
        reconnect();
    }

    public void close()
    {
        if (mSocket != null)
        {
            mSocket.Close();
            mSocket = null;
        }
        mConnected = false;
        mConnecting = false;
    }

    public bool sendData(byte[] data)
    {
        if (mConnected)
        {
            try
            {
                // For 10 bytes of data, nLen is 12 and the frame is 12 bytes long. Empty data
                // gives nLen 2, which fails the check below, so the method returns false.
                UInt16 nLen = (UInt16)(data.Length + 2);
                if (nLen > 2 && data.Length + 2 < UInt16.MaxValue)
                {
                    byte[] buf = new byte[nLen];
                    Array.Copy(BitConverter.GetBytes(nLen), 0, buf, 0, 2);
                    Array.Copy(data, 0, buf, 2, data.Length);
                    mSocket.BeginSend(buf, 0, buf.Length, SocketFlags.None,
                        new AsyncCallback(onSent), mSocket);
                    return true;
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
                mConnected = false;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null while disconnected even if messages are queued. onConnected clears that queue
    /// on the next successful connect.
    /// </summary>
    public byte[] recvData()
    {
        lock (mRecvBuffer)
        {
            if (mConnected && mRecvBuffer.Count > 0)
            {
                byte[] data = mRecvBuffer[0];
                mRecvBuffer.RemoveAt(0);
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Always tags the host as ipv4, so reconnect splits the string on "&amp;&amp;" and, for
    /// hostnames without "&amp;&amp;", creates an IPv4 socket.
    /// </summary>
    public static string parseAddress(string hostname)
    {
        return hostname + "&&ipv4";
    }

    public bool reconnect()
    {
        try
        {
            mConnected = false;
            // The old socket is closed first, so its pending callbacks no longer match mSocket and
            // onReceived ignores them.
            if (mSocket != null)
            {
                mSocket.Close();
                mSocket = null;
            }

            string sip = parseAddress(mHostname);

            if (string.IsNullOrEmpty(sip))
            {
                return false;
            }
            string[] sips = Regex.Split(sip, "&&");
            if (sips[1].Equals("ipv6"))
            {
                mSocket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);               
            }
            else
            {
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }


            mConnecting = true;
            mSocket.BeginConnect(sips[0], mHostport,
                new AsyncCallback(onConnected), mSocket);
            return true;
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
            mConnected = false;
            mConnecting = false;
        }

        return false;
    }

    private void onSent(IAsyncResult ar)
    {
        try
        {
            Socket s = (Socket)ar.AsyncState;        
            int nBytes = s.EndSend(ar);
            if (nBytes == 0)
                mConnected = false;
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
            mConnected = false;
        }
    }

    private void onConnected(IAsyncResult ar)
    {
        try
        {
            Socket s = (Socket)ar.AsyncState;
            s.EndConnect(ar);
            // Checks that the socket is writable within 100 microseconds. It resets the
            // decompressor and receive state before the first read, so that leftovers from an
            // earlier connection are never parsed.
            if (s.Connected && s.Poll(100, SelectMode.SelectWrite))
            {
                mCompress.reset();
                mRecvBuffer.Clear();
                mConnected = true;
                mRecvHeader = true;
                mRecvBytes = 0;
                mBodyBytes = 0;

                startRecv();

                System.GC.Collect();
            }

            mConnecting = false;
            // A failed first attempt triggers one reconnect. Later failures just leave both flags
            // false.
            if (!mConnected && mFirstConnecting)
            {
                mFirstConnecting = false;
                reconnect();
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
            mConnected = false;
            mConnecting = false;
            if (mFirstConnecting)
            {
                mFirstConnecting = false;
                reconnect();
            }
        }
    }

    private void startRecv()
    {
        try
        {
            if (mRecvHeader)
            {
                if (mRecvBytes < mHeaderBuffer.Length)
                {
                    mSocket.BeginReceive(mHeaderBuffer, mRecvBytes,
                        mHeaderBuffer.Length - mRecvBytes, SocketFlags.None,
                        new AsyncCallback(onReceived), mSocket);
                }
                else
                {
                    // A header value of 12 gives a 10-byte body. A value of 2 gives 0, and the
                    // read below then completes with 0 bytes. A value below 2 gives a negative
                    // size, BeginReceive throws, and the catch marks the client disconnected.
                    mBodyBytes = BitConverter.ToUInt16(mHeaderBuffer, 0) - 2;
                    mRecvBytes = 0;
                    mRecvHeader = false;
                    mSocket.BeginReceive(mBodyBuffer, mRecvBytes,
                        mBodyBytes - mRecvBytes, SocketFlags.None,
                        new AsyncCallback(onReceived), mSocket);
                }
            }
            else if (mRecvBytes < mBodyBytes)
            {
                mSocket.BeginReceive(mBodyBuffer, mRecvBytes,
                    mBodyBytes - mRecvBytes, SocketFlags.None,
                    new AsyncCallback(onReceived), mSocket);
            }
            else
            {
                // If decompression returns 0 or less, the message is dropped and reading continues
                // with the next header.
                int r = mCompress.decompress(mBodyBuffer, mRecvBytes, mUncompressBuffer);
                if (r > 0)
                {
                    byte[] buf = new byte[r];
                    Array.Copy(mUncompressBuffer, buf, r);
                    lock (mRecvBuffer)
                    {
                        mRecvBuffer.Add(buf);
                    }
                }

                mBodyBytes = 0;
                mRecvBytes = 0;
                mRecvHeader = true;
                mSocket.BeginReceive(mHeaderBuffer, mRecvBytes,
                    mHeaderBuffer.Length - mRecvBytes, SocketFlags.None,
                    new AsyncCallback(onReceived), mSocket);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            mConnected = false;
        }
    }
	
    private void onReceived(IAsyncResult result)
    {
        try
        {
            Socket s = result.AsyncState as Socket; 
            // Callbacks from a replaced socket, or any callback that arrives after a disconnect,
            // are ignored, which ends that receive chain.
            if (mConnected && s == mSocket)
            {
                int nBytes = mSocket.EndReceive(result);
                // Zero bytes while bytes are still expected means the peer closed the connection.
                // A zero-length body is the only case where zero bytes goes on to startRecv.
                if (nBytes == 0 && (mRecvHeader || mRecvBytes < mBodyBytes))
                {
                    mConnected = false;
                    return;
                }
                mRecvBytes += nBytes;
                startRecv();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            mConnected = false;
        }
    }

    public bool Connected
    {
        get { return mConnected; }
    }

    public bool Connecting
    {
        get { return mConnecting; }
    }
}
