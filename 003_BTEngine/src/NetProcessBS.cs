/*
 * Does the same routing for the second connection, Main.bsNetClient, but without sequence numbers.
 * Incoming messages go straight to the handlers registered in mProtocols under their first byte.
 * Outgoing packets go through sendDataToBS, which notifies OnSendProtocol first.
 */
using System;
using System.Collections.Generic;

// 发送网络协议
public static class NetProcessBS
{
    public static VoidIntBytesDelegate OnSendProtocol = null;  // 发送协议事件

    // 挂接的回调接口
    private static Dictionary<int, VoidBytesDelegate> mProtocols = new Dictionary<int, VoidBytesDelegate>();
    
    /// <summary>
    /// 挂接C->S协议的响应(协议S->C都是同一个cmd)
    /// </summary>
    /// <param name="protocol">协议</param>
    /// <param name="voidFunc">回调</param>
    /// <returns></returns>
    public static void AddCallback_BS2C(int protocol, VoidBytesDelegate voidFunc)
    {
        if(mProtocols.ContainsKey(protocol))
        {
            // Several handlers can share a command. Removing the last one leaves a null entry,
            // which onRecvData checks for.
            mProtocols[protocol] += voidFunc;
        }
        else
        {
            mProtocols[protocol] = voidFunc;
        }
    }
    /// <summary>
    /// 取消挂接C->S协议的响应
    /// </summary>
    public static void RemoveCallback_BS2C(int protocol, VoidBytesDelegate voidFunc)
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
        Main._bsPingTime = System.DateTime.Now;
        try
        {
            // The ping reply is just the single command byte 0, with no serial after it.
            byte[] protocol = new byte[1];
            protocol[0] = 0;
            sendDataToBS(protocol);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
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
        // Messages are dispatched in arrival order, with no serial check.
        if(mProtocols.ContainsKey(protocol) && mProtocols[protocol] != null)
        {
            mProtocols[protocol](data);
        }
    }
    
    // 发送协议给BS
    public static bool sendDataToBS(byte[] protocol)
    {
        try
        {
            // Returns false for null or empty input, when bsNetClient is null, or after a logged
            // exception.
            bool bRlt = false;
            if(protocol != null && protocol.Length > 0)
            {
                if(OnSendProtocol != null)
                {
                    OnSendProtocol(protocol[0], protocol);
                }

                if(Main.bsNetClient != null)
                {
                    bRlt = Main.bsNetClient.sendData(protocol);
                }
            }
            return bRlt;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
            return false;
        }
    }
}
