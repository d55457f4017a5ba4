// Resources, tables and settings: the loading scene's version check and hot update against a loopback
// server serving the shipped server files, the asset-bundle cache, tables and settings, the JSON reader, the dev
// auto-update and scene loading, all on the shipped data under 003_BTEngine/Data and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Json;
using UnityEngine;
using Xunit;

public class ResourcesTests
{
    // The address the shipped version files and c_savefile name.
    const string Server = "http://127.0.0.1:18438/";
    /// <summary>
    /// The data files shipped in the repository, which every test copies from and never changes.
    /// </summary>
    static readonly string Data = Path.Combine(Host.Repo, "003_BTEngine", "Data");
    /// <summary>
    /// Rebuilt by every Serve call, so files a test edits or deletes are gone by the next test.
    /// </summary>
    static readonly string Served = Path.Combine(Host.Root, "server");

    /// <summary>
    /// Puts the static loaders, version state and table events back to empty, and recreates
    /// persistentDataPath so no version.txt or cached bundle from an earlier test is left.
    /// </summary>
    static void Fresh()
    {
        Host.Reset();
        Host.ResetResMgr();
        // The ResourcesVersion singleton is private, so it is cleared through reflection to make
        // the next access build a new one.
        typeof(ResourcesVersion).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ResourcesVersion.mLocalResDic.Clear();
        WWWResourceManager.DestoryAllResourceLoader();
        TableMgr.OnLoadStartCfgFinish = null;
        TableMgr.OnFileLoaded = null;
        TableMgr.OnFileReadFinish = null;
        GlobalVariable_Unity._runType = emRunType.rt_game;
        Directory.Delete(Application.persistentDataPath, true);
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    static bool Run(Func<bool> done)
    {
        // Sleeps 1 ms per frame so the HTTP server task can answer; gives up after 1000 frames.
        return PlayerLoop.RunUntil(() => { Thread.Sleep(1); return done(); }, 1000);
    }

    static bool Pump(Func<bool> done)
    {
        // Also drives LocalResMgr.Update each frame, because the tests that use it run without the
        // scene that would drive it; up to 100 frames.
        return PlayerLoop.RunUntil(() => { LocalResMgr.Instance.Update(); return done(); }, 100);
    }

    static void Copy(string from, string to)
    {
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // The path relative to the source keeps the folder layout under the target.
            string dest = Path.Combine(to, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(f, dest, true);
        }
    }

    // Serves a copy of Data/<folder> under Server + dir; log gets each path asked for.
    static HttpListener Serve(string dir, string folder, List<string> log)
    {
        if (Directory.Exists(Served))
            Directory.Delete(Served, true);
        Copy(Path.Combine(Data, folder), Path.Combine(Served, dir));
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(Server);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext ctx;
                // GetContext throws once the using block disposes the listener, which ends the
                // task.
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                // Empty segments are dropped, so "/res//x" is logged as "res/x" with no leading
                // slash, the form the asserts use.
                string rel = string.Join("/", ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
                lock (log) log.Add(rel);
                string file = Path.Combine(Served, rel);
                if (File.Exists(file))
                    ctx.Response.OutputStream.Write(File.ReadAllBytes(file));
                else
                    ctx.Response.StatusCode = 404;
                ctx.Response.Close();
            }
        });
        return listener;
    }

    // The Android package: its version files and the UI and start-config bundles.
    static void Package()
    {
        // The package version files go into Assets, beside the five UI bundles and the two
        // settings bundles placed below.
        Copy(Path.Combine(Data, "version", "package"), Host.Assets);
        foreach (string n in new[] { "0000", "atl_uiGameEnd", "uicommon3_Atlas", "uiitemicon", "fontBattle" })
            Host.PlaceBundle("version/UI/dependices/" + n, "UI/dependices/" + n + ".Unity3D");
        Host.PlaceBundle("Settings/startcfg", "Settings/startcfg.Unity3D");
        Host.PlaceBundle("Settings/tables", "Settings/tables.Unity3D");
    }

    // The loading scene as its scene file holds it: UIResLoad with its labels, the message box, LoginScene.
    sealed class LoadingScene
    {
        public UIResLoad res;
        public LoginMessageBox box;

        public LoadingScene()
        {
            // Set before the scene is built, so the run starts with the version check; the tests
            // then wait for startLogin.
            LoginScene.mSceneType = LoginScene.eLoadSceneType.versionCheck;
            new GameObject("SelectRoleCamera");
            new GameObject("LoginCamera");
            GameObject root = new GameObject("UI Root");
            // The root stays inactive while every field is wired and is activated at the end, so
            // no component starts with an empty field.
            root.SetActive(false);
            res = root.AddComponent<UIResLoad>();
            res.texResVersion = Child(root, "resVersion").AddComponent<UILabel>();
            res.texGameVersion = Child(root, "gameVersion").AddComponent<UILabel>();
            res.tex_updateRes = Child(root, "updateRes").AddComponent<UILabel>();
            res.sliderJingDu = Child(root, "slider").AddComponent<UISlider>();
            box = root.AddComponent<LoginMessageBox>();
            box.mBox = Child(root, "box");
            box.mBox.SetActive(false);
            box.msgText = Child(box.mBox, "msg").AddComponent<UILabel>();
            box.lab_ok = Child(box.mBox, "ok").AddComponent<UILabel>();
            box.lab_close = Child(box.mBox, "close").AddComponent<UILabel>();
            LoginScene login = root.AddComponent<LoginScene>();
            login.mmeishu = Child(root, "meishu");
            login.mUILoginRoot = Child(root, "login");
            login.mUIVersionCheckRoot = Child(root, "versionCheck");
            login.DontDestroyOnLoad = Child(root, "keep");
            login.UILaunchBackground2D = Child(root, "UILaunchBackground2D");
            Child(login.UILaunchBackground2D, "backmask").AddComponent<UITexture>();
            Child(login.UILaunchBackground2D, "launchbg").AddComponent<UITexture>();
            root.SetActive(true);
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }
    }

    [Fact]
    public void LoadingSceneDownloadsChangedFilesThenLoadsUiTablesAndLogin()
    {
        Fresh();
        List<string> log = new List<string>();
        using HttpListener server = Serve("", "version/server", log);
        // Builds the updated 0000 bundle inside the served folder, so the download brings a bundle
        // with an "updated" child.
        AssetBundle.BuildFromFolder(Path.Combine(Served, "res/UI/dependices/0000"), Path.Combine(Served, "res/UI/dependices/0000.Unity3D"));
        Package();
        LoadingScene scene = new LoadingScene();

        Assert.True(Run(() => scene.box.mBox.activeSelf));
        // The prompt gives the size of the changed files, 3 KB here, before anything is fetched.
        Assert.Equal("On Wi-Fi. [b]3 KB[/b] of updates. Download now?", scene.box.msgText.text);
        scene.box.OnClickOk();
        Assert.True(Run(() => LoginScene.mSceneType == LoginScene.eLoadSceneType.startLogin));
        // Only changed files are fetched: the new 0000 bundle is downloaded, the unchanged
        // fontBattle bundle is not.
        Assert.Contains("res/UI/dependices/0000.Unity3D", log);
        Assert.DoesNotContain("res/UI/dependices/fontBattle.Unity3D", log);
        // The local version file starts with the new version and a tab.
        Assert.StartsWith("1.0.01\t", File.ReadAllText(Path.Combine(Application.persistentDataPath, "version.txt")));
        Assert.Equal("Res v1.0.01", scene.res.texResVersion.text);
        Assert.True(GlobalGameAtlas.mCom2Atlas != null && GlobalGameAtlas.mfontBattle != null);
        Assert.True(GlobalGameAtlas.muifonthurt != null && GlobalGameAtlas.mmsyh16 != null && GlobalGameAtlas.muifont1 != null);
        foreach (string t in new[] { "launchbg", "backmask" })
            Assert.NotNull(GameObject.Find("UI Root/UILaunchBackground2D/" + t).GetComponent<UITexture>().mainTexture);
        GameObject dep = null;
        // Loading 0000 through the cache returns the downloaded copy, which is the only one
        // holding "updated".
        LocalResMgr.Instance.GetLocalResource(scene.res, "UI/dependices/0000.Unity3D", "0000", (p, n, o, c) => dep = (GameObject)o);
        Assert.NotNull(dep.transform.Find("updated"));

        // Back in focus, the login scene refreshes the server's version.
        string ver = Path.Combine(Served, "ver", "version.txt");
        // Raises the served version so the focus event below has something new to show.
        File.WriteAllText(ver, File.ReadAllText(ver).Replace("1.0.01", "1.0.02"));
        PlayerLoop.SendToAll("OnApplicationFocus", true);
        Assert.True(Run(() => scene.res.texResVersion.text == "Res v1.0.02"));
    }

    [Fact]
    public void MajorVersionRiseAsksForTheNewPackage()
    {
        Fresh();
        using HttpListener server = Serve("", "version/server", new List<string>());
        string ver = Path.Combine(Served, "ver", "version.txt");
        // 1.0.01 to 1.1.00 changes the middle field, which the test expects to need a new package
        // and not a hot update.
        File.WriteAllText(ver, File.ReadAllText(ver).Replace("1.0.01", "1.1.00"));
        Package();
        string old = Path.Combine(Application.persistentDataPath, "old.Unity3D");
        File.WriteAllText(old, "old");
        LoadingScene scene = new LoadingScene();

        Assert.True(Run(() => scene.box.mBox.activeSelf));
        Assert.Equal("A new version is out. Download it?", scene.box.msgText.text);
        // Cached files in persistentDataPath are deleted once a new package is needed.
        Assert.False(File.Exists(old));
        scene.box.OnClickOk();
        // OK opens the package under the server address: Server plus "package/game.apk".
        Assert.Equal(Server + "package/game.apk", Application.lastOpenedURL);
    }

    [Fact]
    public void ServerFilesThatKeepFailingAskToQuitOnce()
    {
        // Each server file in turn is deleted to make its request fail.
        foreach (string missing in new[] { "ver/version.txt", "res/resList.txt" })
        {
            Fresh();
            List<string> log = new List<string>();
            using HttpListener server = Serve("", "version/server", log);
            File.Delete(Path.Combine(Served, missing));
            Package();
            LoadingScene scene = new LoadingScene();

            Assert.True(Run(() => scene.box.mBox.activeSelf));
            Assert.StartsWith("Could not get the", scene.box.msgText.text);
            // Runs all 1000 frames with nothing to wait for, so any further retry would show up in
            // the log.
            Run(() => false);
            // The missing file is asked for exactly 6 times; after the box opens, no more requests
            // follow.
            lock (log) Assert.Equal(6, log.FindAll(p => p == missing).Count);
        }
    }

    [Fact]
    public void BundleCacheCountsOwnersAndUnloadsAtZero()
    {
        Fresh();
        Host.PlaceBundle("version/UI/dependices/fontBattle", "UI/fontBattle.Unity3D");
        object a = new object(), b = new object();
        UnityEngine.Object first = null, second = null;
        LocalResMgr.Instance.GetLocalResource(a, "UI/fontBattle.Unity3D", "fontBattle", (p, n, o, c) => first = o);
        LocalResMgr.Instance.GetLocalResource(b, "UI/fontBattle.Unity3D", "fontBattle", (p, n, o, c) => second = o);
        // Loads finish on later updates, so the callback has not run yet when the request returns.
        Assert.Null(first);
        Assert.True(Pump(() => first != null && second != null));
        // Two owners of one path get the same loaded object.
        Assert.Same(first, second);

        LocalResMgr.Instance.DiscardUsage(a, "UI/fontBattle.Unity3D");
        // One owner dropped leaves the count at one, so the asset stays loaded.
        Assert.True(first != null);
        LocalResMgr.Instance.DiscardUsage(b, "UI/fontBattle.Unity3D");
        // Compared with == rather than Assert.Null: a destroyed Unity object equals null through
        // its operator while the reference itself is still set.
        Assert.True(first == null);
    }

    [Fact]
    public void BundleCacheServesHigherOrdersFirstAndMissingBundlesAsNull()
    {
        Fresh();
        Host.PlaceBundle("version/UI/dependices/fontBattle", "UI/fontBattle.Unity3D");
        Host.PlaceBundle("version/UI/dependices/uiitemicon", "UI/uiitemicon.Unity3D");
        List<string> got = new List<string>();
        ResourceReadyCallback cb = (p, n, o, c) => got.Add(n + (o == null ? ":null" : ""));
        LocalResMgr.Instance.GetLocalResource(this, "UI/fontBattle.Unity3D", "fontBattle", cb, eResourceType.t_gameobject, eOrder.o_back, null);
        LocalResMgr.Instance.GetLocalResource(this, "UI/missing.Unity3D", "missing", cb, eResourceType.t_gameobject, eOrder.o_default, null);
        LocalResMgr.Instance.GetLocalResource(this, "UI/uiitemicon.Unity3D", "uiitemicon", cb, eResourceType.t_gameobject, eOrder.o_ui, null);
        Assert.True(Pump(() => got.Count == 3));
        // Callbacks come by order, not by request: o_ui, then o_default, then o_back; the missing
        // bundle still calls back with null.
        Assert.Equal(new[] { "uiitemicon", "missing:null", "fontBattle" }, got);
        // A type outside the loader's list, such as a packed map, loads as any asset.
        Host.PlaceBundle("version/UI/dependices/uiitemicon", "UI/packed.Unity3D");
        // t_map_pak is outside the types the loader handles by name, yet the asset named
        // uiitemicon is still delivered.
        LocalResMgr.Instance.GetLocalResource(this, "UI/packed.Unity3D", "uiitemicon", cb, eResourceType.t_map_pak, eOrder.o_default, null);
        Assert.True(Pump(() => got.Count == 4));
        Assert.Equal("uiitemicon", got[3]);
    }

    [Fact]
    public void TableMgrHandsTheStartConfigTablesToTheGameLogic()
    {
        Fresh();
        Host.PlaceBundle("Settings/startcfg", "Settings/startcfg.Unity3D");
        Host.PlaceBundle("Settings/tables", "Settings/tables.Unity3D");
        List<string> events = new List<string>();
        TableMgr.OnLoadStartCfgFinish = () => events.Add("startcfg");
        TableMgr.OnFileLoaded = name =>
        {
            events.Add(name);
            TableFile file = new TableFile(name);
            // Each table is parsed from the stream TableMgr hands out for that name when its file
            // has loaded.
            file.AnalyzeStringstream(TableMgr.GetFileCfgstream(name));
            if (name == "c_gamePrompttext")
                c_gamePrompttext.Load(file);
            else if (name == "c_loadScenePrefabParam")
                c_loadScenePrefabParam.Load(file);
        };
        TableMgr.OnFileReadFinish = () => events.Add("finish");
        new TableMgr();

        Assert.True(Pump(() => events.Contains("finish")));
        // The start config comes first, then each table in a fixed order, then the finish event.
        Assert.Equal(new[] { "startcfg", "c_gamePrompttext", "c_loadScenePrefabParam", "c_effectParam", "c_fbx_build_param", "finish" }, events);
        Assert.Equal("The bag is full", c_gamePrompttext.GetThis(2).txt);
        // Row 2 gives 0 while row 1 gives 3, so a missing show time reads as 0.
        Assert.Equal(0, c_gamePrompttext.GetThis(2).showTime);
        Assert.Equal(3, c_gamePrompttext.GetThis(1).showTime);
        Assert.Equal("map_01_objs", c_loadScenePrefabParam.GetThis("map_01").prefabName);
    }

    [Fact]
    public void NilCellsReadEmptyAndSettingsComeFromResources()
    {
        Host.Reset();
        TableFile t = new TableFile("t");
        // Header row, then one data row: "nil" marks an empty cell.
        t.AnalyzeString("id\tname\tpos\tlist\r\n7\tnil\t1,2,3\tnil\r\n");
        // GetString returns "nil" as written; only GetStringReplaceNil turns it into "".
        Assert.Equal("nil", t.GetString(1, "name"));
        Assert.Equal("", t.GetStringReplaceNil(1, "name"));
        // A "nil" array cell gives an empty array rather than a parse failure.
        Assert.Empty(t.GetIntegerArray(1, "list", ','));
        Assert.Equal(new Vector3(1, 2, 3), t.GetVector3(1, "pos", ','));
        TableHeaderParse.ReBuild(t.LstInfo[0]);
        // Columns count from 0: id 0, name 1, pos 2; an unknown name gives -1.
        Assert.Equal(2, TableHeaderParse.Get("pos"));
        Assert.Equal(-1, TableHeaderParse.Get("none"));
        Assert.Equal("OK", c_init_info.GetValue("cstr_ok", "Ok"));
        // A key that is missing gives back the default passed in.
        Assert.Equal("Ok", c_init_info.GetValue("cstr_none", "Ok"));
        Assert.True(c_savefile.instance.GetBool("LoginScene.isCheckRes"));
        Assert.Equal(Server + "AutoUpdate/StreamingAssets/", c_savefile.instance.GetString("AutoUpdate.SERVER_RES_URL"));
    }

    [Fact]
    public void JsonReaderParsesNestedValuesAndWritesThemBack()
    {
        // The name holds escaped quotes, braces, brackets and a comma inside the string, which the
        // reader must not take as structure; one key holds a space.
        string text = "{\n  \"name\": \"Li, \\\"the {brave}\\\" [1]\",\n  \"home town\": \"Bei jing\",\n  \"level\": 12,\n  \"rate\": 0.5,\n  \"vip\": true,\n"
            + "  \"guild\": null,\n  \"bag\": {\"slots\": [1, 2, {\"id\": 7}], \"open\": false}\n}\n";
        JsonObject o = new JsonObject(text);
        Assert.Equal("Li, \"the {brave}\" [1]", o["name"].Value);
        Assert.Equal("Bei jing", o["home town"].Value);
        Assert.Equal(12, o["level"].GetValue<int>());
        Assert.Equal(0.5, o["rate"].GetValue<double>());
        Assert.True(o["vip"].GetValue<bool>());
        Assert.Equal(JsonPropertyType.Null, o["guild"].Type);
        // Nested objects and arrays are reached by key and index: bag, slots, third item, id.
        Assert.Equal(7, o["bag"]["slots"].Items[2]["id"].GetValue<int>());
        Assert.False(o["bag"]["open"].GetValue<bool>());
        // Writing, reading back and writing again gives the same text.
        Assert.Equal(o.ToString(), new JsonObject(o.ToString()).ToString());
    }

    [Fact]
    public void AutoUpdateDownloadsOnlyChangedAndNewFiles()
    {
        Fresh();
        List<string> log = new List<string>();
        using HttpListener server = Serve("AutoUpdate/StreamingAssets", "autoupdate/server", log);
        string local = Path.Combine(Application.dataPath, "StreamingAssets");
        if (Directory.Exists(local))
            Directory.Delete(local, true);
        // The local folder starts as the shipped old copy, with hero.txt at v1 and no boss.txt.
        Copy(Path.Combine(Data, "autoupdate", "local"), local);
        // A file that does not match its MD5 in the server's list is not stored, nor is the list.
        string hero = Path.Combine(Served, "AutoUpdate/StreamingAssets/hero.txt");
        // This content does not match the MD5 the served list gives for hero.txt.
        File.WriteAllText(hero, "hero v3\n");
        string error = null;
        // The first error message is kept so the test can wait for it.
        Application.RegisterLogCallback((c, st, t) => { if (t == LogType.Error) error = c; });
        new GameObject("AutoUpdate").AddComponent<AutoUpdate>();
        Assert.True(Run(() => error != null));
        Assert.Contains("hero.txt", error);
        Assert.Equal("hero v1\n", File.ReadAllText(Path.Combine(local, "hero.txt")));
        // A failed file leaves the old list in place, so boss.txt is not recorded either.
        Assert.DoesNotContain("boss.txt", File.ReadAllText(Path.Combine(local, "MD5.txt")));
        // Now hero.txt matches its listed MD5, so the second run can finish.
        File.WriteAllText(hero, "hero v2\n");
        log.Clear();
        new GameObject("AutoUpdate").AddComponent<AutoUpdate>();

        Assert.True(Run(() => File.ReadAllText(Path.Combine(local, "MD5.txt")).Contains("boss.txt")));
        // The list is fetched first, then only the new boss.txt and the changed hero.txt;
        // unchanged files are not asked for.
        Assert.Equal(new[] { "MD5.txt", "boss.txt", "hero.txt" }, log.ConvertAll(p => p.Substring("AutoUpdate/StreamingAssets/".Length)));
        Assert.Equal("hero v2\n", File.ReadAllText(Path.Combine(local, "hero.txt")));
        List<string> lines = new List<string>(File.ReadAllLines(Path.Combine(local, "MD5.txt")));
        // The local lines are sorted before comparing, so only their content counts; the served
        // list is compared as it is.
        lines.Sort(StringComparer.Ordinal);
        Assert.Equal(File.ReadAllLines(Path.Combine(Served, "AutoUpdate/StreamingAssets/MD5.txt")), lines);
    }

    [Fact]
    public void LoadLevelHoldsTheSceneUntilEnteredAndKeepsItsPrefab()
    {
        Fresh();
        Host.PlaceBundle("scene/Scenes/map_01", "Scenes/map_01.Unity3D");
        Host.PlaceBundle("scene/ScenePrefab/map_01", "ScenePrefab/map_01.Unity3D");
        TableFile table = new TableFile("c_loadScenePrefabParam");
        table.AnalyzeString(File.ReadAllText(Path.Combine(Data, "Settings", "tables", "c_loadScenePrefabParam.txt")));
        c_loadScenePrefabParam.Load(table);
        GameObject main = new GameObject("Main");
        // Main is added while its object is inactive; the test needs only Main.instance set.
        main.SetActive(false);
        Main.instance = main.AddComponent<Main>();
        DontDestroyGameObject keep = new GameObject("DontDestroyOnLoad").AddComponent<DontDestroyGameObject>();
        string map = null, entered = null;
        LoadScene.onLoadMapFinish = n => map = n;
        DontDestroyGameObject.LoadLevelFinish = n => entered = n;

        LoadScene.LoadLevel("map_01");
        Assert.True(Pump(() => map != null));
        Assert.Equal("map_01", map);
        // The prefab named in the map's table row is placed under the DontDestroyOnLoad object as
        // a clone with its terrain child.
        Assert.NotNull(keep.transform.Find("map_01_objs(Clone)/terrain"));
        PlayerLoop.RunFrames(5);
        // Five frames pass without switching scenes: the loaded map waits for BeginEnterScene.
        Assert.NotEqual("map_01", Application.loadedLevelName);
        LoadScene.BeginEnterScene();
        Assert.True(Pump(() => entered != null));
        Assert.Equal("map_01", entered);
        // The path is cleared once the scene is entered.
        Assert.Equal("", LoadScene.curMapResourceWWWPath);

        // The next map's row names a prefab its bundle lacks: the map still finishes under its own name.
        table = new TableFile("c_loadScenePrefabParam");
        // map_02 loads from the map_01 folder but names map_02_objs, a prefab that bundle lacks.
        table.AnalyzeString("sceneName\tfolderName\tprefabName\nmap_02\tmap_01\tmap_02_objs\n");
        c_loadScenePrefabParam.Load(table);
        Host.PlaceBundle("scene/Scenes/map_01", "Scenes/map_02.Unity3D");
        map = null;
        LoadScene.LoadLevel("map_02");
        Assert.True(Pump(() => map != null));
        // The finish event still carries the requested name, map_02.
        Assert.Equal("map_02", map);
        // The map_01 prefab clone is removed when the next map loads, even though no new prefab
        // replaces it.
        Assert.Null(keep.transform.Find("map_01_objs(Clone)"));
    }
}
