/*
 * Routes messages from the connector to registered handlers and builds outgoing packets stamped
 * with client serials. Handlers sit in two maps keyed by a command byte. mCProtocols holds direct
 * messages, which onRecvData accepts only in exact serial order. mProtocols holds payloads nested
 * in proxied messages, which onProxy unwraps. Every send goes through sendDataToConnector, which
 * notifies OnSendProtocol and then hands the bytes to Main.netClient.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 发送网络协议
public static class NetProcess
{
    public static VoidIntDelegate _onRecvClassifyHandleEvent = null;      // 每一个协议处理完的分类事件响应
    public static VoidIntDelegate _onGameStatusEvent = null;      // 游戏状态响应
    public static VoidIntBytesDelegate OnSendProtocol = null;  // 发送协议事件
    public static TemplateDelegate<bool, int, byte[]> OnGetInterceptProtocol = null;

    // 挂接的客户端处理通信协议的回调接口
    private static Dictionary<int, VoidBytesDelegate> mProtocols = new Dictionary<int, VoidBytesDelegate>();

    // 挂接的回调接口
    private static Dictionary<int, VoidBytesDelegate> mCProtocols = new Dictionary<int, VoidBytesDelegate>();

    /// <summary>
    /// 挂接C->S协议的响应(协议S->C都是同一个cmd)
    /// </summary>
    /// <param name="protocol">协议</param>
    /// <param name="voidFunc">回调</param>
    /// <returns></returns>
    public static void AddCallback_CS2C(int protocol, VoidBytesDelegate voidFunc)
    {
        if(mCProtocols.ContainsKey(protocol))
        {
            // Delegates combine, so several handlers can listen to one command and run in the
            // order they were added.
            mCProtocols[protocol] += voidFunc;
        }
        else
        {
            mCProtocols[protocol] = voidFunc;
        }
    }
    /// <summary>
    /// 取消挂接C->S协议的响应
    /// </summary>
    public static void RemoveCallback_CS2C(int protocol, VoidBytesDelegate voidFunc)
    {
        if(!mCProtocols.ContainsKey(protocol))
        {
			return;
        }
        // Removing the last handler leaves the key mapped to null instead of deleting it, which is
        // why the dispatchers test for null before invoking.
        mCProtocols[protocol] -= voidFunc;
    }

    /// <summary>
    /// 挂接S->C协议的响应
    /// </summary>
    /// <param name="protocol">协议</param>
    /// <param name="voidFunc">回调</param>
    /// <returns></returns>
    public static void AddCallback_S2C(int protocol, VoidBytesDelegate voidFunc)
    {
        if(mProtocols.ContainsKey(protocol))
        {
            mProtocols[protocol] += voidFunc;
        }
        else
        {
            mProtocols[protocol] = voidFunc;
        }
    }
    /// <summary>
    /// 取消挂接S->C协议的响应
    /// </summary>
    public static void RemoveCallback_S2C(int protocol, VoidBytesDelegate voidFunc)
    {
        if(!mProtocols.ContainsKey(protocol))
        {
			return;
        }
        mProtocols[protocol] -= voidFunc;
    }
    
    // ping/pong
    public static void onPing(byte[] data)
    {
        Main._pingTime = System.DateTime.Now;
        try
        {
            byte[] protocol = new byte[5];
            protocol[0] = 0;
            // The reply is 5 bytes: command 0, then the current client serial in BitConverter byte
            // order. The post-increment gives the next packet the following number.
            Array.Copy(BitConverter.GetBytes(Main._clientProtocolSerial++), 0, protocol, 1, 4);
            sendDataToConnector(protocol);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
    
    // 从proxy转发回来的数据
    public static void onProxy(byte[] data)
    {
        // Layout: command (1), serial (4), payload length (4), then the payload, whose first byte
        // selects the handler in mProtocols. The outer serial is not checked here.
        int offset = 5;                            // cmd(1) + 顺序号(4)
        if(data == null || data.Length < offset + 4)
        {
            return;
        }
        int nLenPro = BitConverter.ToInt32(data, offset);
        offset += 4;
        // The length must be positive so that data[offset] exists, and it must fit in the bytes
        // that remain. For example, a 12-byte message allows nLenPro of at most 3.
        if(nLenPro > 0 && nLenPro <= data.Length - offset)
        {
            int protocol = data[offset];
            if(mProtocols.ContainsKey(protocol))
            {
                byte[] protoData = new byte[nLenPro];
                // The handler receives the payload starting at its own command byte, without the
                // outer header.
                Array.Copy(data, offset, protoData, 0, nLenPro);
                if(mProtocols[protocol] != null)
                {
                    mProtocols[protocol](protoData);
                    if(_onRecvClassifyHandleEvent != null)
                    {
                        _onRecvClassifyHandleEvent(protocol);
                    }
                }
            }
        }
    }
    
    // 主协议处理
    public static void onRecvData(byte[] data)
    {
        if(data == null)
        {
            return;
        }
        
        int protocol = (int)data[0];
        if(mCProtocols.ContainsKey(protocol))
        {
            int orderSerial = BitConverter.ToInt32(data, 1);
            // If the expected serial is 7, only serial 7 is handled, and the expectation moves to
            // 8. Any other serial is logged and dropped without advancing. Commands with no entry
            // in mCProtocols never touch the counter.
            if(orderSerial == Main._serverProtocolSerial)
            {
                Main._serverProtocolSerial++;
                if(mCProtocols[protocol] != null)
                {
                    mCProtocols[protocol](data);
                }
            }
            else
            {
                Debug.LogError(string.Format("Server orderSerial: {0}/{1}", orderSerial, Main._serverProtocolSerial));
            }
        }
    }

    // 处理回调
    public static void ClearCallback_S2C()
    {
        // Only the proxied-payload handlers are cleared; handlers in mCProtocols stay.
        mProtocols.Clear();
    }

    public static void onGameStatus(byte[] data)
    {
        int offset = 5;                            // cmd(1) + 顺序号(4)
        // The status is the 2-byte value right after the 5-byte header, widened to int for the
        // event.
        short _status = BitConverter.ToInt16(data, offset);
        offset += 2;

        if(_onGameStatusEvent != null)
        {
            _onGameStatusEvent(_status);
        }
    }

    // 带顺序号发送协议给Connector
    public static bool sendDataToLogic(byte[] protocol)
    {
        try
        {
            bool bRlt = false;
            if(protocol != null && protocol.Length > 0)
            {
                int offset = 0;
                // [header] + [updateProtocol]
                byte[] outBuffer = new byte[1 + 4 + 4 + protocol.Length];

                // Example: a 10-byte payload gives a 19-byte packet. Byte 0 is command 4, bytes
                // 1-4 hold the serial, bytes 5-8 hold the length 10, and the payload starts at
                // byte 9.
                outBuffer[offset++] = 4;

                // The serial is used up before sending, so a failed send still advances it.
                Array.Copy(BitConverter.GetBytes(Main._clientProtocolSerial++), 0, outBuffer, offset, 4);
                offset += 4;

                Array.Copy(BitConverter.GetBytes(protocol.Length), 0, outBuffer, offset, 4);
                offset += 4;

                Array.Copy(protocol, 0, outBuffer, offset, protocol.Length);
                offset += protocol.Length;

                bRlt = sendDataToConnector(outBuffer);
            }
            return bRlt;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }
    
    // 发送协议给Connector
    public static bool sendDataToConnector(byte[] protocol)
    {
        try
        {
            bool bRlt = false;
            if(protocol != null && protocol.Length > 0)
            {
                if(OnSendProtocol != null)
                {
                    // Listeners hear about every non-empty packet, even when there is no client to
                    // send it. The method returns false for null or empty input, a missing client,
                    // or a caught exception.
                    OnSendProtocol(protocol[0], protocol);
                }

                if(Main.netClient != null)
                {
                    bRlt = Main.netClient.sendData(protocol);
                }
            }
            return bRlt;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    // 更改顺序号重新发送
    public static bool resendDataToConnector(byte[] protocol)
    {
        try
        {
            // Overwrites bytes 1-4 of the caller's buffer in place with a fresh serial, so the
            // packet must already have the header layout. Input shorter than 5 bytes ends in the
            // catch and returns false.
            Array.Copy(BitConverter.GetBytes(Main._clientProtocolSerial++), 0, protocol, 1, 4);
            return sendDataToConnector(protocol);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }
}
