// Stand-in for UnityEngine.AsyncOperation, ResourceRequest and AssetBundleRequest: done on the frame after they start (a level load is held while allowSceneActivation is false).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction, IYieldWait
    {
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        int m_ReadyFrame;
        float m_HeldProgress;
        Action m_Finish;
        bool m_Done;

        internal AsyncOperation()
        {
            m_ReadyFrame = Time.frameCount + 1;
            m_HeldProgress = 0.9f;
            s_Pending.Add(this);
        }

        internal static AsyncOperation Start(float heldProgress, Action finish)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_HeldProgress = heldProgress;
            op.m_Finish = finish;
            return op;
        }

        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// This value is only stored: it does not change when or in what order operations finish,
        /// unlike Unity, which uses it to order queued loads.
        /// </summary>
        public int priority { get; set; }

        public bool isDone
        {
            get
            {
                Poll();
                return m_Done;
            }
        }

        public float progress
        {
            get
            {
                Poll();
                return m_Done ? 1f : (Time.frameCount >= m_ReadyFrame ? m_HeldProgress : 0f);
            }
        }

        bool IYieldWait.keepWaiting
        {
            get { return !isDone; }
        }

        void Poll()
        {
            if (m_Done || Time.frameCount < m_ReadyFrame || !allowSceneActivation)
                return;
            m_Done = true;
            s_Pending.Remove(this);
            if (m_Finish != null)
                m_Finish();
        }

        // Called once a frame by the player loop, so work that ends an operation runs even when nobody polls it.
        internal static void Tick()
        {
            foreach (AsyncOperation op in s_Pending.ToArray())
                op.Poll();
        }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        internal ResourceRequest()
        {
        }

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;

        internal AssetBundleRequest()
        {
        }

        public Object asset
        {
            get { return m_Asset; }
        }
    }
}
