// Stand-in's own loader behind Resources and AssetBundle: turns a plain file (text, plain prefab, other) into an asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".tsv" };
        static readonly Dictionary<string, string> s_PlaceholderTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".png", "Texture2D" }, { ".jpg", "Texture2D" }, { ".tga", "Texture2D" }, { ".ogg", "AudioClip" }, { ".wav", "AudioClip" },
            { ".mp3", "AudioClip" }, { ".mat", "Material" }, { ".controller", "RuntimeAnimatorController" }
        };
        static GameObject s_Holder;

        internal static string DecodeText(byte[] data)
        {
            if (data == null)
                return null;
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }

        internal static bool IsText(string ext)
        {
            return Array.IndexOf(s_TextExtensions, ext.ToLowerInvariant()) >= 0;
        }

        // The asset of the asked type made from the file, or null when the file cannot give that type.
        internal static Object Make(string name, string ext, Func<byte[]> read, Type type)
        {
            if (type == null)
                type = typeof(Object);
            if (IsText(ext))
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, read()) : null;
            if (ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase))
                return type.IsAssignableFrom(typeof(GameObject)) ? BuildPrefab(name, DecodeText(read())) : null;
            string typeName;
            if (s_PlaceholderTypes.TryGetValue(ext, out typeName))
            {
                Type natural = typeof(Object).Assembly.GetType("UnityEngine." + typeName);
                if (natural != null)
                    type = type.IsAssignableFrom(natural) ? natural : null;
            }
            if (type == null || type.IsAbstract || type == typeof(Object) || type == typeof(TextAsset) || type == typeof(GameObject)
                || typeof(Component).IsAssignableFrom(type) || !typeof(Object).IsAssignableFrom(type))
                return null;
            // Images, sounds and the other placeholder types become empty instances named after
            // the file, because the file bytes are never read for them, unlike Unity, which loads
            // the pixel or sample data.
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // Plain prefab: each line "path[:Comp1,Comp2]", path "" or "/" for the root, else "child/grandchild".
        // The template hangs under an inactive holder, so it never runs and Find does not see it; Instantiate gives an active root.
        internal static GameObject BuildPrefab(string name, string text)
        {
            if (s_Holder == null)
            {
                s_Holder = new GameObject("__AssetTemplates");
                s_Holder.SetActive(false);
                Object.DontDestroyOnLoad(s_Holder);
            }
            GameObject root = new GameObject(name);
            root.transform.parent = s_Holder.transform;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0)
                    continue;
                int colon = line.IndexOf(':');
                string path = (colon >= 0 ? line.Substring(0, colon) : line).Trim().Trim('/');
                Transform t = root.transform;
                if (path.Length > 0)
                {
                    foreach (string part in path.Split('/'))
                    {
                        Transform child = t.Find(part);
                        if (child == null)
                        {
                            child = new GameObject(part).transform;
                            child.parent = t;
                        }
                        t = child;
                    }
                }
                if (colon < 0)
                    continue;
                foreach (string comp in line.Substring(colon + 1).Split(','))
                    if (comp.Trim().Length > 0)
                        t.gameObject.AddComponent(comp.Trim());
            }
            return root;
        }
    }
}
