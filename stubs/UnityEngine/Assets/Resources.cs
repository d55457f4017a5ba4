// Stand-in for UnityEngine.Resources: loads plain files from the Resources folders named in Roots (name without extension, any case).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed partial class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        // Stand-in setting: the folders searched, in order.
        public static List<string> Roots { get; set; } = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string root in Roots)
            {
                foreach (string file in Candidates(root, path))
                {
                    Object o;
                    if (s_Loaded.TryGetValue(file, out o) && o && systemTypeInstance.IsInstanceOfType(o))
                        return o;
                    string f = file;
                    o = AssetFiles.Make(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), () => File.ReadAllBytes(f), systemTypeInstance);
                    if (o != null)
                    {
                        s_Loaded[file] = o;
                        return o;
                    }
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest req = new ResourceRequest();
            // The asset is loaded at once, so asset is set before isDone turns true, unlike Unity,
            // which loads it in the background.
            req.m_Asset = Load(path, type);
            return req;
        }

        // Files under root whose path without extension matches, ignoring case.
        static List<string> Candidates(string root, string path)
        {
            List<string> found = new List<string>();
            string dir = root;
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                string next = null;
                if (Directory.Exists(dir))
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
                            next = d;
                dir = next;
            }
            if (dir == null || !Directory.Exists(dir))
                return found;
            string name = parts[parts.Length - 1];
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    found.Add(f);
            found.Sort(StringComparer.Ordinal);
            return found;
        }
    }
}
