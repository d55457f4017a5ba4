// Plays the host's part for the tests: a fresh player loop, the game's paths under one temporary folder,
// the shipped Resources, and bundles built from the shipped plain files where the Android package holds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

static class Host
{
    public static readonly string Repo = FindRepo();
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "btengine-tests-" + Environment.ProcessId);

    // The folder that jar:file://<dataPath>!/assets/ reads.
    public static string Assets
    {
        get { return Path.Combine(Root, "Data", "assets"); }
    }

    public static void Reset()
    {
        PlayerLoop.Reset();
        Application.dataPath = Path.Combine(Root, "Data");
        Application.persistentDataPath = Path.Combine(Root, "Persistent");
        Directory.CreateDirectory(Assets);
        Directory.CreateDirectory(Application.persistentDataPath);
        Resources.Roots = new List<string> { Path.Combine(Repo, "003_BTEngine", "Resources") };
    }

    // LocalResMgr keeps its bundle cache and resource URL in statics: a scene that loads bundles starts it afresh.
    public static void ResetResMgr()
    {
        typeof(LocalResMgr).GetField("m_self", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        LocalResMgr.m_strResUrl = null;
    }

    // Builds the bundle <assetPath> (e.g. "Settings/startcfg.Unity3D") from a folder of plain files under 003_BTEngine/Data.
    public static void PlaceBundle(string dataFolder, string assetPath)
    {
        string zip = Path.Combine(Assets, assetPath);
        Directory.CreateDirectory(Path.GetDirectoryName(zip));
        AssetBundle.BuildFromFolder(Path.Combine(Repo, "003_BTEngine", "Data", dataFolder), zip);
    }

    // Runs TableMgr on the start config in place, as the game logic does: each table it delivers is handed to load.
    // True once the last one is read.
    public static bool LoadTables(Action<string, TableFile> load)
    {
        bool read = false;
        TableMgr.OnFileReadFinish = () => read = true;
        TableMgr.OnFileLoaded = name =>
        {
            TableFile file = new TableFile(name);
            file.AnalyzeStringstream(TableMgr.GetFileCfgstream(name));
            load(name, file);
        };
        new TableMgr();
        PlayerLoop.RunUntil(() => { LocalResMgr.Instance.Update(); return read; }, 50);
        TableMgr.OnFileReadFinish = null;
        TableMgr.OnFileLoaded = null;
        return read;
    }

    static string FindRepo()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "BTEngine.sln")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
