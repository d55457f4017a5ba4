/*
 * Timers pumped by Main.Update on unscaled time. A node calls onCall once its delay has run out;
 * the callback returns the next delay in seconds (0 = next frame), or a negative value to stop.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeManager
{
    public class Node
    {
        public FloatDelegate onCall;
        internal float mLeft;
        internal bool mRunning;
        internal bool mStatic;
        internal int mStamp;

        public void Begin(float delay)
        {
            mLeft = delay;
            mStamp++;
            if (!mRunning)
            {
                mRunning = true;
                sNodes.Add(this);
            }
        }

        public void Begin(float delay, FloatDelegate callback)
        {
            onCall = callback;
            Begin(delay);
        }

        public void End()
        {
            mStamp++;
            if (mRunning)
            {
                mRunning = false;
                sNodes.Remove(this);
            }
        }
    }

    static List<Node> sNodes = new List<Node>();
    static List<Node> sUpdating = new List<Node>();

    /// <summary>
    /// Starts a timer kept by the callback itself; End(callback) stops it.
    /// </summary>
    public static void Begin(float delay, FloatDelegate callback)
    {
        Node node = new Node();
        node.mStatic = true;
        node.Begin(delay, callback);
    }

    public static void End(FloatDelegate callback)
    {
        for (int i = sNodes.Count - 1; i >= 0; i--)
        {
            Node node = sNodes[i];
            if (node.mStatic && node.onCall == callback)
            {
                node.End();
            }
        }
    }

    public static void Update()
    {
        float delta = Time.unscaledDeltaTime;
        sUpdating.AddRange(sNodes);
        for (int i = 0; i < sUpdating.Count; i++)
        {
            Node node = sUpdating[i];
            if (!node.mRunning)
            {
                continue;
            }
            node.mLeft -= delta;
            if (node.mLeft > 0)
            {
                continue;
            }
            int stamp = node.mStamp;
            float next = node.onCall != null ? node.onCall() : -1;
            // A Begin or End made inside the callback wins over its return value.
            if (node.mStamp != stamp)
            {
                continue;
            }
            if (next < 0)
            {
                node.End();
            }
            else
            {
                node.mLeft = next;
            }
        }
        sUpdating.Clear();
    }
}
