// Stand-in for UnityEngine.AssetBundle: a bundle is a ZIP of plain files (see BuildFromFolder); entries load by name without extension, any case.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed partial class AssetBundle : Object
    {
        readonly List<string> m_Entries = new List<string>();
        readonly Dictionary<string, byte[]> m_Data = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        string m_Main;

        AssetBundle()
        {
        }

        // Null when the bytes are not a bundle.
        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            if (data == null)
                return null;
            AssetBundle ab = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/"))
                            continue;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (Stream s = e.Open())
                                s.CopyTo(ms);
                            ab.m_Data[e.FullName] = ms.ToArray();
                        }
                        ab.m_Entries.Add(e.FullName);
                    }
                    if (zip.Comment.StartsWith("main="))
                        ab.m_Main = zip.Comment.Substring(5);
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            ab.name = Path.GetFileNameWithoutExtension(name ?? "");
            return ab;
        }

        // Stand-in packager: zips every file under folder (sorted paths); main names the main asset, else it is the first entry.
        public static void BuildFromFolder(string folder, string zipPath, string main = null)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(zipPath));
            Directory.CreateDirectory(dir);
            if (File.Exists(zipPath))
                File.Delete(zipPath);
            List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (string f in files)
                    zip.CreateEntryFromFile(f, Path.GetRelativePath(folder, f).Replace('\\', '/'));
                if (main != null)
                    zip.Comment = "main=" + main;
            }
        }

        public Object mainAsset
        {
            get
            {
                if (m_Main != null)
                    return Load(m_Main);
                return m_Entries.Count > 0 ? Load(StripExtension(m_Entries[0])) : null;
            }
        }

        static string StripExtension(string entry)
        {
            string ext = Path.GetExtension(entry);
            return entry.Substring(0, entry.Length - ext.Length);
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            if (m_Destroyed)
                return null;
            foreach (string entry in m_Entries)
            {
                string path = StripExtension(entry);
                if (!string.Equals(path, name, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(Path.GetFileName(path), name, StringComparison.OrdinalIgnoreCase))
                    continue;
                Object o = LoadEntry(entry, type);
                if (o != null)
                    return o;
            }
            return null;
        }

        Object LoadEntry(string entry, Type type)
        {
            Object o;
            if (m_Loaded.TryGetValue(entry, out o) && o && type.IsInstanceOfType(o))
                return o;
            o = AssetFiles.Make(Path.GetFileNameWithoutExtension(entry), Path.GetExtension(entry), () => m_Data[entry], type);
            if (o != null)
                m_Loaded[entry] = o;
            return o;
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            AssetBundleRequest req = new AssetBundleRequest();
            // The asset is loaded at once, before the request is returned, so asset already holds
            // its result while isDone is still false, unlike Unity, which loads the asset in the
            // background.
            req.m_Asset = Load(name, type);
            return req;
        }

        public Object[] LoadAll()
        {
            return LoadAll(typeof(Object));
        }

        public Object[] LoadAll(Type type)
        {
            List<Object> all = new List<Object>();
            if (!m_Destroyed)
            {
                foreach (string entry in m_Entries)
                {
                    Object o = LoadEntry(entry, type);
                    if (o != null)
                        all.Add(o);
                }
            }
            return all.ToArray();
        }

        // true also destroys what was loaded from it; the bundle itself reads null afterwards.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded.Values)
                    DestroyImmediate(o);
            m_Loaded.Clear();
            m_Data.Clear();
            m_Entries.Clear();
            DestroyImmediate(this);
        }
    }
}
