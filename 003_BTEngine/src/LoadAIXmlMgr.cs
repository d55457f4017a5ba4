/*
 * Loads the AI definition table from the startcfg resource, then requests every XML file it lists.
 * Each loaded file's text is kept by name for GetFileCfg, and its bytes are built into a behavior
 * tree. Loading runs asynchronously through LocalResMgr callbacks, starting from the constructor.
 */
using RaldaVel;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LoadAIXmlMgr
{
    public static VoidDelegate OnFileReadFinish;
    public static Dictionary<string, string> mfiledic;
    public static List<string[]> startlines;
    public string mCurFileName = string.Empty;
    public int mCount;

    public LoadAIXmlMgr()
    {
        mCount = 0;
        // The static tables are replaced, so building another manager drops previously loaded
        // text.
        mfiledic = new Dictionary<string, string>();
        startlines = new List<string[]>();
        StartLoad();
    }

    /// <summary>
    /// 开始
    /// </summary>
    public static string firstfilename = "startcfg/ai_define";

    /// <summary>
    /// Xml 加载
    /// </summary>
    public void StartLoad()
    {
        LocalResMgr.Instance.GetLocalResource(this, "Settings/startcfg.Unity3D", "ai_define", ResourceReadyCallback, eResourceType.t_tablegroup, eOrder.o_default, string.Empty);
    }

    public static string GetFileCfg(string key)
    {
        if (mfiledic.ContainsKey(key))
        {
            return mfiledic[key];
        }
        return string.Empty;
    }

    public static void ClearGetFileCfg()
    {
        startlines.Clear();
        mfiledic.Clear();
    }

    public void ResourceReadyCallback(string path, string name, UnityEngine.Object obj, object customData)
    {
        string DataStr = string.Empty;
        TextAsset temp = obj as TextAsset;
        DataStr = temp.text;
        DataStr = DataStr.Replace("\"", string.Empty);
        TableFile tfile = new TableFile(name);
        startlines = tfile.AnalyzeString(DataStr);
        // mCount counts the header row too.
        mCount = startlines.Count;
        // Row 0 is skipped. In each row, column 2 plus the extension is the resource path, column
        // 0 is the asset name, and column 1 is passed back as the tree's object name.
        for (int i = 1; i < startlines.Count; i++)
        {
            LocalResMgr.Instance.GetLocalResource(this, startlines[i][2] + GlobalVariable_Unity.u3dExtName,
                startlines[i][0], ResourceReadyCallback2, eResourceType.t_xml, eOrder.o_default, startlines[i][1]);
        }
        // The table resource is released once every request is queued.
        LocalResMgr.Instance.DiscardUsage(this, "Settings/startcfg.Unity3D", null);
    }

    public void ResourceReadyCallback2(string path, string name, UnityEngine.Object obj, object customData)
    {
        if (obj == null)
        {
            Debug.LogError(path + "  " + name + " Load null " + path + " " + customData);
            return;
        }
        TextAsset temp = obj as TextAsset;
        string objName = customData.ToString();
        string DataStr = temp.text;
        DataStr = DataStr.Replace("\"", string.Empty);
        // The stored text has its quotes stripped, but the tree is built from the unmodified
        // bytes.
        mfiledic[name] = DataStr;
        BTEngine.BTNManager.BTNode node = BTEngine.BehaviorTree.Instance.buildBTree(objName, temp.bytes);
        LocalResMgr.Instance.DiscardUsage(this, path, null);
    }
}
