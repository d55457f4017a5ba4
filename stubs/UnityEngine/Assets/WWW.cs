// Stand-in for UnityEngine.WWW: file://, jar:file://<folder>!/<inner> and loopback http:// downloads; done on a later frame.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed partial class WWW : IDisposable, IYieldWait
    {
        static readonly HttpClient s_Http = new HttpClient();

        readonly string m_Url;
        readonly int m_StartFrame;
        volatile bool m_Finished;
        byte[] m_Bytes;
        string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url)
        {
            m_Url = url;
            m_StartFrame = Time.frameCount;
            Start();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached, so each call downloads again, unlike
            // Unity, which keeps a versioned cache of bundles.
            return new WWW(url);
        }

        public string url { get { return m_Url; } }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public bool isDone { get { return m_Finished && Time.frameCount > m_StartFrame; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1, unlike Unity, which reports partial progress while
        /// a download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
        public string text { get { return AssetFiles.DecodeText(bytes); } }
        public int size { get { return bytes.Length; } }

        bool IYieldWait.keepWaiting { get { return !isDone; } }

        public AssetBundle assetBundle
        {
            get
            {
                if ((object)m_Bundle == null && isDone && m_Error == null && m_Bytes != null)
                    m_Bundle = AssetBundle.FromBytes(m_Bytes, m_Url);
                return m_Bundle;
            }
        }

        public void Dispose()
        {
            m_Bytes = null;
        }

        void Start()
        {
            string lower = m_Url.ToLowerInvariant();
            if (lower.StartsWith("http://") || lower.StartsWith("https://"))
            {
                Uri uri;
                // Only loopback hosts are fetched; any other host finishes at once with an error,
                // whereas Unity downloads from any host it can reach.
                if (!Uri.TryCreate(m_Url, UriKind.Absolute, out uri) || !uri.IsLoopback)
                    Finish(null, "host not allowed: " + m_Url);
                else
                    Task.Run(() => Fetch(uri));
                return;
            }
            string path;
            if (lower.StartsWith("jar:file://"))
            {
                string rest = m_Url.Substring("jar:file://".Length);
                int bang = rest.IndexOf('!');
                path = bang < 0 ? rest : rest.Substring(0, bang) + "/" + rest.Substring(bang + 1).TrimStart('/');
            }
            else if (lower.StartsWith("file://"))
                path = m_Url.Substring("file://".Length);
            else
            {
                Finish(null, "unsupported url: " + m_Url);
                return;
            }
            while (path.StartsWith("//"))
                path = path.Substring(1);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':')
                path = path.Substring(1);
            path = Uri.UnescapeDataString(path);
            if (File.Exists(path))
                Finish(File.ReadAllBytes(path), null);
            else
                Finish(null, "Couldn't open file " + path);
        }

        async Task Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage resp = await s_Http.GetAsync(uri))
                {
                    byte[] data = await resp.Content.ReadAsByteArrayAsync();
                    Finish(data, resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] data, string err)
        {
            m_Bytes = data;
            m_Error = err;
            m_Finished = true;
        }
    }
}
