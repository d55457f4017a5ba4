/*
 * Brings the StreamingAssets resource folder up to date against a server. Start fetches the local
 * MD5.txt and, only after it arrives, the server copy. Both files are parsed into path, size and
 * hash entries, and CompareVersion fills NeedDownFiles from them. DownLoadRes then fetches those
 * files one at a time through the DownLoad coroutine, checking each file's hash and writing it to
 * disk before it requests the next. The local MD5.txt is rewritten only once the queue is empty.
 * The Load and LoadAndInstantiate coroutines use Unity's bundle cache instead and are not part of
 * that chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class AutoUpdate : MonoBehaviour
{
    public delegate void HandleFinishDownload(WWW www);
    public static readonly string VERSION_FILE = "MD5.txt";
    public static readonly string LOCAL_RES_URL = "file://" + Application.dataPath + @"/StreamingAssets/";       //用于DownLoad，跟后面拼接起来的相对路径带有file关键字
    /// <summary>
    /// Read from c_savefile when the class is initialized; the version file name and every resource
    /// path are appended to it.
    /// </summary>
    public static readonly string SERVER_RES_URL = c_savefile.instance.GetString("AutoUpdate.SERVER_RES_URL");
    public static readonly string LOCAL_RES_PATH = Application.dataPath + @"/StreamingAssets/";    //用于FileStream 不带file关键字

    //用于批量更新本地资源
    public struct MD5Type
    {
        public string Path;
        public int size;
        public string md5;

        public MD5Type(string path, int si, string Md5)
        {
            this.Path = path;
            this.size = si;
            this.md5 = Md5;
        }
    }


    public Transform panel;
    /// <summary>
    /// Parsed entries of the local and server version files, filled in that order.
    /// </summary>
    List<MD5Type> LocalResVersion;
    List<MD5Type> ServerResVersion;
    /// <summary>
    /// Relative paths still to fetch; DownLoadRes takes them from the front.
    /// </summary>
    List<string> NeedDownFiles; //Path

    void Start()
    {
        LocalResVersion = new List<MD5Type>();
        ServerResVersion = new List<MD5Type>();
        NeedDownFiles = new List<string>();

        //下载本地MD5
        StartCoroutine(DownLoad(LOCAL_RES_URL + VERSION_FILE, localVersion =>
        {
                //Str转为Dictionary
                ParseVersionFile(localVersion.text, LocalResVersion);

                //下载服务器MD5
                StartCoroutine(DownLoad(SERVER_RES_URL + VERSION_FILE, serverVersion =>
                {
                    //Str转为Dictionary
                    ParseVersionFile(serverVersion.text, ServerResVersion);

                    //服务器版本和本地进行比较，得到需要下载资源
                    CompareVersion();

                    //下载需要的资源
                    DownLoadRes();
                }));
        }));
    }

    //DownLoad Res From Server
    void DownLoadRes()
    {
        // Reaching an empty queue means every file was fetched and verified, so only then is the
        // version file rewritten.
        if (NeedDownFiles.Count == 0)
        {
            //替换之前 更新MD5
            UpdateLocalVersionFile();
            return;
        }
        string file = NeedDownFiles[0];
        NeedDownFiles.RemoveAt(0);
        // Each callback starts the next download, so files are fetched strictly in sequence. A
        // failed or mismatched file logs and returns, which ends the chain: later files are not
        // fetched and MD5.txt is left unchanged.
        StartCoroutine(DownLoad(SERVER_RES_URL + file, w =>
        {
            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("download failed: " + file + ", " + w.error);
                return;
            }
            // For bytes 0xAB,0x01, BitConverter gives "AB-01"; removing the dashes gives "AB01",
            // which is compared with the server hash while ignoring case.
            string md5 = BitConverter.ToString(MD5.Create().ComputeHash(w.bytes)).Replace("-", "");
            if (!ServerResVersion.Exists(item => item.Path == file && item.md5.Equals(md5, StringComparison.OrdinalIgnoreCase)))
            {
                Debug.LogError("md5 mismatch: " + file);
                return;
            }
            ReplaceLocalRes(file, w.bytes);
            DownLoadRes();
        }));
    }

    void ReplaceLocalRes(string fileName, byte[] data)
    {
        // GetFullPath resolves any ".." segments in the server-supplied name before the folder
        // check.
        string path = Path.GetFullPath(LOCAL_RES_PATH + fileName);
        if (!IsUnderLocalResPath(path))
        {
            Debug.LogError("resource path outside local folder: " + fileName);
            return;
        }

        // Missing subfolders are created, and FileMode.Create overwrites an existing file.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        FileStream fs = new FileStream(path, FileMode.Create);
        fs.Write(data, 0, data.Length);
        fs.Flush();
        fs.Close();
    }

    /// <summary>
    /// The root gets a trailing separator so that a sibling folder such as "StreamingAssets2" does
    /// not pass as a prefix match; the comparison is ordinal, so case must match.
    /// </summary>
    private static bool IsUnderLocalResPath(string fullPath)
    {
        string root = Path.GetFullPath(LOCAL_RES_PATH);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            root += Path.DirectorySeparatorChar;
        return fullPath.StartsWith(root, StringComparison.Ordinal);
    }

    //下载服务器后 对应修改本地MD5文件
    void UpdateLocalVersionFile()
    {
        // Lines for paths the server does not list are kept. Each server entry replaces any line
        // with the same path, or is appended, in the tab format ParseVersionFile reads.
        string path = LOCAL_RES_PATH + VERSION_FILE;

        List<string> content = new List<string>(File.ReadAllLines(path));

        foreach (MD5Type item in ServerResVersion)
        {
            string match = item.Path;
            bool isFind = true;
            for (int i = 0; i < content.Count; i++)
            {
                if (content[i] == null) continue;
                if (content[i].Split('\t')[0] == match)  // find
                {
                    content.RemoveAt(i);
                    content.Add(item.Path + "\t" + item.size + "(Byte)\t" + item.md5);
                    isFind = false;
                }
            }
            if (isFind)
            {
                content.Add(item.Path + "\t" + item.size + "(Byte)\t" + item.md5);
            }
        }
        File.WriteAllLines(path, content.ToArray());
    }

    //获取需要下载的资源名称
    void CompareVersion()
    {
        foreach (MD5Type item in ServerResVersion)
        {
            bool flag = true;   //没找到
            foreach (MD5Type local in LocalResVersion)
            {
                if (local.Path.Equals(item.Path))
                {
                    flag = false;   //找到
                    if (local.md5.Equals(item.md5))
                    {
                        continue;
                    }
                    else
                    {
                        NeedDownFiles.Add(item.Path);
                    }
                }
            }
            if (flag)
                NeedDownFiles.Add(item.Path);
        }
    }

    //解析MD5文件
    void ParseVersionFile(string content, List<MD5Type> dict)
    {
        if (content == null || content.Length == 0)
            return;
        string[] arr = content.Split('\n');
        foreach (string str in arr)
        {
            // Only lines with exactly three tab fields count. For
            // "ui/a.Unity3D\t1024(Byte)\tAB01", size is 1024, taken from the text before "(", and
            // any trailing \r from CRLF line ends is stripped; a size field without "(" makes
            // Substring throw.
            string[] fi = str.Split('\t');
            if (fi != null && fi.Length == 3)
            {
                MD5Type file = new MD5Type(fi[0], int.Parse(fi[1].Substring(0, fi[1].IndexOf("("))), fi[2].Replace("\r", ""));
                dict.Add(file);
            }
        }
    }

    IEnumerator DownLoad(string path, HandleFinishDownload finishFun)
    {
        WWW bundle = new WWW(path);

        yield return bundle;

        if (finishFun != null)
            finishFun(bundle);

        bundle.Dispose();
    }

    #region 依据Unity规则更新资源

    //加载更新 AssetBundle
    IEnumerator Load(string url, int version)
    {
        // Served from Unity's cache when this url and version are already cached; otherwise
        // downloaded and cached.
        WWW www = WWW.LoadFromCacheOrDownload(url, version);
        yield return www;
    }

    IEnumerator LoadAndInstantiate(string url, int version)
    {
        WWW www = WWW.LoadFromCacheOrDownload(url, version);        //这里会检查url是否有名字相同，但是MD5不同的，有的话会删除url对应的AssetBundle并下载
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            yield break;
        }

        // Every GameObject in the bundle is instantiated under panel at unit scale; other asset
        // types are only logged.
        UnityEngine.Object[] arr = www.assetBundle.LoadAll();

        foreach (UnityEngine.Object item in arr)
        {
            if (item.GetType() == typeof(GameObject))
            {
                GameObject go = (GameObject)Instantiate(item);
                go.transform.parent = panel;
                go.transform.localScale = Vector3.one;
            }
            Debug.Log(item.name + "," + item.GetType());
        }
        // Unload(false) frees the bundle but keeps the loaded assets that the new instances use.
        www.assetBundle.Unload(false);
    }

    #endregion
}
