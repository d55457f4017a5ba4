/*
 * The BS link: one TCP connection on a non-blocking socket, driven from the game thread. Frames
 * are NetClient's ([UInt16 length incl. itself, BitConverter order][body]); bodies are not
 * compressed. Connected/Connecting poll a pending connect. sendData queues a frame and EndSend
 * (each LateUpdate) writes the queue, keeping what the socket did not take for the next call.
 * recvData returns one body (its first byte is the protocol) or null.
 */
namespace RaldaVel
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using UnityEngine;

    public class NetClientNoBlock
    {
        private Socket mSocket;
        private bool mConnected;
        private bool mConnecting;
        // Only read while no whole frame is buffered, so a partial frame always leaves room.
        private byte[] mRecvBuffer = new byte[UInt16.MaxValue * 2];
        private int mRecvLen;
        private byte[] mSendBuffer = new byte[4096];
        private int mSendLen;

        /// <summary>
        /// Resolves the host, preferring an IPv4 address and otherwise taking the first one
        /// returned, then starts a non-blocking connect.
        /// </summary>
        public NetClientNoBlock(string hostname, int hostport)
        {
            try
            {
                IPAddress address;
                if (!IPAddress.TryParse(hostname, out address))
                {
                    IPAddress[] addresses = Dns.GetHostAddresses(hostname);
                    address = Array.Find(addresses, a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
                }
                mSocket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Blocking = false;
                mConnecting = true;
                // On a non-blocking socket this normally throws WouldBlock or InProgress, which is
                // caught below and leaves mConnecting true for pollConnect. If it returns instead,
                // the link is connected at once.
                mSocket.Connect(new IPEndPoint(address, hostport));
                mConnecting = false;
                mConnected = true;
            }
            catch (SocketException e)
            {
                // Any other error closes the socket, so Connected and Connecting both report
                // false.
                if (e.SocketErrorCode != SocketError.WouldBlock && e.SocketErrorCode != SocketError.InProgress)
                {
                    Debug.LogError(e.Message);
                    close();
                }
            }
        }

        /// <summary>
        /// Polls a pending connect before answering, so reading either property can complete or
        /// fail the connect.
        /// </summary>
        public bool Connected
        {
            get
            {
                pollConnect();
                return mConnected;
            }
        }

        public bool Connecting
        {
            get
            {
                pollConnect();
                return mConnecting;
            }
        }

        private void pollConnect()
        {
            if (!mConnecting)
            {
                return;
            }
            // A zero timeout makes both polls return at once. The socket turns writable when the
            // connect completes or reports an error when it fails, and the SO_ERROR option tells
            // which of the two happened.
            if (mSocket.Poll(0, SelectMode.SelectWrite) || mSocket.Poll(0, SelectMode.SelectError))
            {
                mConnecting = false;
                int error = (int)mSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error);
                if (error == 0)
                {
                    mConnected = true;
                }
                else
                {
                    Debug.LogError("connect failed: " + (SocketError)error);
                    close();
                }
            }
        }

        /// <summary>
        /// Drops buffered bytes in both directions, so queued frames and any partly received frame
        /// are lost.
        /// </summary>
        public void close()
        {
            if (mSocket != null)
            {
                mSocket.Close();
                mSocket = null;
            }
            mConnected = false;
            mConnecting = false;
            mRecvLen = 0;
            mSendLen = 0;
        }

        public bool sendData(byte[] data)
        {
            // The length field counts itself, so a 10-byte body goes out as 12 bytes with header
            // 12. Empty bodies, and bodies that would make the total 65535 or more, are refused.
            int nLen = data.Length + 2;
            if (!mConnected || nLen <= 2 || nLen >= UInt16.MaxValue)
            {
                return false;
            }
            if (mSendLen + nLen > mSendBuffer.Length)
            {
                // Grows to at least twice the current size, so repeated queuing does not resize on
                // every call.
                Array.Resize(ref mSendBuffer, Math.Max(mSendBuffer.Length * 2, mSendLen + nLen));
            }
            Array.Copy(BitConverter.GetBytes((UInt16)nLen), 0, mSendBuffer, mSendLen, 2);
            Array.Copy(data, 0, mSendBuffer, mSendLen + 2, data.Length);
            mSendLen += nLen;
            return true;
        }

        /// <summary>
        /// Writes the frames queued since the last call.
        /// </summary>
        public void EndSend()
        {
            if (!mConnected || mSendLen == 0)
            {
                return;
            }
            SocketError error;
            int nBytes = mSocket.Send(mSendBuffer, 0, mSendLen, SocketFlags.None, out error);
            // WouldBlock is not treated as an error here, and the data stays queued for a later
            // call.
            if (error != SocketError.Success && error != SocketError.WouldBlock)
            {
                Debug.LogError("send failed: " + error);
                close();
                return;
            }
            // The bytes sent are removed from the front and the rest moved down, so frame order
            // holds across partial sends.
            mSendLen -= nBytes;
            Array.Copy(mSendBuffer, nBytes, mSendBuffer, 0, mSendLen);
        }

        public byte[] recvData()
        {
            if (!mConnected)
            {
                return null;
            }
            // Taking a buffered frame first keeps the rule noted on mRecvBuffer. A partial frame
            // is under 65535 bytes, so at least 65536 bytes stay free for the read.
            byte[] data = takeFrame();
            if (data != null)
            {
                return data;
            }
            SocketError error;
            int nBytes = mSocket.Receive(mRecvBuffer, mRecvLen, mRecvBuffer.Length - mRecvLen, SocketFlags.None, out error);
            if (error == SocketError.WouldBlock)
            {
                return null;
            }
            // Zero bytes from a readable socket means the peer closed the connection.
            if (error != SocketError.Success || nBytes == 0)
            {
                close();
                return null;
            }
            mRecvLen += nBytes;
            // One read may bring in several frames; only the first is returned now and the others
            // on following calls.
            return takeFrame();
        }

        private byte[] takeFrame()
        {
            if (mRecvLen < 2)
            {
                return null;
            }
            // On a little-endian machine, buffered bytes 05 00 followed by three body bytes give
            // nLen 5 and a 3-byte body.
            int nLen = BitConverter.ToUInt16(mRecvBuffer, 0);
            // A length below 2 cannot cover its own header, so the stream is treated as broken and
            // closed.
            if (nLen < 2)
            {
                Debug.LogError("bad frame length: " + nLen);
                close();
                return null;
            }
            if (mRecvLen < nLen)
            {
                return null;
            }
            byte[] data = new byte[nLen - 2];
            Array.Copy(mRecvBuffer, 2, data, 0, data.Length);
            mRecvLen -= nLen;
            // Moves the bytes after this frame to the front, so the next frame starts at offset 0.
            Array.Copy(mRecvBuffer, nLen, mRecvBuffer, 0, mRecvLen);
            return data;
        }
    }
}
