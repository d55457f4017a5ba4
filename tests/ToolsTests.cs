/*
 * Exercises the game's tool and platform-bridge components against the test host. Most tests first
 * reset the host's shared state, either with Host.Reset or through Errors, which resets too. They
 * then build GameObjects and components and advance the player loop with PlayerLoop.RunFrames or
 * RunUntil, so that Awake, Start and Update run. Next they drive keys, GUI buttons or SendMessage
 * calls and assert the results. File-based tests write below Work through Dir. Static state that a
 * test changes, such as ResourcesVersion fields, editor delegates and Application.dataPath,
 * outlives the test, so some tests save and restore it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ArabicTest;
using RaldaVel;
using UnityEditor.XCodeEditor;
using UnityEngine;
using Xunit;

// The Android SDK bridge, utilities, Arabic text, the table-class generator, the skill editor and test tools, the iOS build helpers.
public class ToolsTests
{
    /// <summary>
    /// Root for every file this class writes; Dir creates subfolders below it on demand.
    /// </summary>
    static readonly string Work = Path.Combine(Host.Root, "tools");

    /// <summary>
    /// Call this before creating the objects under test. It runs Host.Reset itself, and only
    /// messages logged after the callback is registered reach the list. Only the condition text of
    /// LogType.Error entries is kept; warnings and plain logs are ignored.
    /// </summary>
    static List<string> Errors()
    {
        Host.Reset();
        List<string> errors = new List<string>();
        Application.RegisterLogCallback((c, s, t) => { if (t == LogType.Error) errors.Add(c); });
        return errors;
    }

    /// <summary>
    /// Compares by distance with a 1e-4 tolerance so float noise from transform maths passes; on
    /// failure the message shows the actual vector to five decimals.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, actual.ToString("F5"));
    }

    /// <summary>
    /// Joins the parts below Work and creates the whole folder chain (nothing happens if it
    /// exists), so a test can write files into the returned path at once.
    /// </summary>
    static string Dir(params string[] parts)
    {
        string dir = Path.Combine(Work, Path.Combine(parts));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// One frame lets NtModule register itself as NtModule.instance. Calls that would go to Java
    /// return defaults here: not logged in, an empty nickname, and the IMEI equal to
    /// SystemInfo.deviceUniqueIdentifier. Messages sent under the names _OnLogin and
    /// _OnGetProductInfo are parsed as JSON and surface as the OnLoginResult event and the Products
    /// list.
    /// </summary>
    [Fact]
    public void NtModuleStartsAndRaisesJavaMessagesAsEvents()
    {
        Host.Reset();
        NtModule nt = new GameObject("NtModule").AddComponent<NtModule>();
        PlayerLoop.RunFrames(1);
        Assert.Same(nt, NtModule.instance);

        Json.JsonObject login = null;
        nt.OnLoginResult += r => login = r;
        nt.login("{}");
        Assert.False(nt.isLogined());
        Assert.Equal(string.Empty, nt.getNickname());
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, nt.getImei());
        nt.addNotification("tea", 60);
        nt.copyTextToClipboard("code");
        nt.gameObject.SendMessage("_OnLogin", "{\"uid\":\"u7\",\"result\":1}");
        Assert.Equal("u7", login["uid"].Value);

        nt.gameObject.SendMessage("_OnGetProductInfo", "{\"Products\":[{\"ProductID\":\"gem\",\"price\":\"6.5\"}]}");
        Assert.Equal("6.5", nt.Products.Items[0]["price"].Value);

        // A callback registered with addClickCall fires in the frame its key is held and receives
        // that key.
        KeyCode clicked = KeyCode.None;
        nt.addClickCall(KeyCode.Escape, k => clicked = k);
        Input.SetKey(KeyCode.Escape, true);
        PlayerLoop.RunFrames(1);
        Input.SetKey(KeyCode.Escape, false);
        Assert.Equal(KeyCode.Escape, clicked);

        // UpdateRealAuthType parses the numbers out of JSON strings ("2", "1") into the static
        // ResourcesVersion fields. The old values are saved and written back because those statics
        // outlive this test.
        int authType = ResourcesVersion.authType, payType = ResourcesVersion.payType;
        string authName = ResourcesVersion.authName;
        nt.UpdateRealAuthType("{\"authType\":\"2\",\"payType\":\"1\",\"authName\":\"nt\"}");
        Assert.Equal(2, ResourcesVersion.authType);
        Assert.Equal(1, ResourcesVersion.payType);
        Assert.Equal("nt", ResourcesVersion.authName);
        ResourcesVersion.authType = authType;
        ResourcesVersion.payType = payType;
        ResourcesVersion.authName = authName;

        // GetBatteryLevel reads the Linux battery capacity file and gives -1 when it is absent, so
        // the expected value is worked out the same way on the machine running the test.
        string capacity = "/sys/class/power_supply/battery/capacity";
        Assert.Equal(File.Exists(capacity) ? int.Parse(File.ReadAllText(capacity)) : -1, GameTool.GetBatteryLevel());
    }

    /// <summary>
    /// Without the Java side, neither canMakePayments nor buyProduct succeeds, and three frames
    /// pass with no OnBuyProduct. Only the _OnBuyProduct message raises the event, carrying the
    /// order serial back.
    /// </summary>
    [Fact]
    public void PurchaseStaysUnpaidUntilTheJavaSideReportsIt()
    {
        Host.Reset();
        NtModule nt = new GameObject("NtModule").AddComponent<NtModule>();
        PlayerLoop.RunFrames(1);
        Json.JsonObject bought = null;
        nt.OnBuyProduct += r => bought = r;
        Assert.False(nt.canMakePayments());
        Assert.False(nt.buyProduct("gem", "order-1"));
        PlayerLoop.RunFrames(3);
        Assert.Null(bought);

        // The test plays the Java side reporting a paid order.
        nt.gameObject.SendMessage("_OnBuyProduct", "{\"orderSerial\":\"order-1\",\"paid\":1}");
        Assert.Equal("order-1", bought["orderSerial"].Value);
    }

    /// <summary>
    /// On the default platform, LockScreen sets AutoRotation, allows landscape right, forbids
    /// portrait and then disables itself within its first frame.
    /// </summary>
    [Fact]
    public void LockScreenTurnsOffPortraitOnTheDefaultPlatform()
    {
        Host.Reset();
        Screen.autorotateToPortrait = true;
        LockScreen ls = new GameObject("LockScreen").AddComponent<LockScreen>();
        PlayerLoop.RunFrames(1);
        Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
        Assert.False(Screen.autorotateToPortrait);
        Assert.True(Screen.autorotateToLandscapeRight);
        Assert.False(ls.enabled);
        // Held in landscape at the start, the device still may not turn to portrait.
        Screen.autorotateToPortrait = true;
        Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
        new GameObject("LockScreen").AddComponent<LockScreen>();
        Input.deviceOrientation = DeviceOrientation.Unknown;
        Assert.False(Screen.autorotateToPortrait);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    [Fact]
    public void UtilitiesConvertSplitAndPool()
    {
        // Items that do not parse as integers are dropped, so "x" leaves [1, 3].
        Assert.Equal(new[] { 1, 3 }, "1,x,3".ToIntArray(','));
        // Insert puts 9 at index 1; Remove<int>(0) drops the element at index 0; both results have
        // the changed length.
        Assert.Equal(new[] { 1, 9, 2 }, new[] { 1, 2 }.Insert(9, 1));
        Assert.Equal(new[] { 2 }, new[] { 1, 2 }.Remove<int>(0));
        // GetCount counts the decimal digits of the magnitude: -120 has three, and the sign is not
        // counted.
        Assert.Equal(3, (-120).GetCount());
        Assert.Equal("1-2-3", new[] { 1, 2, 3 }.ToStringJson('-'));
        // A malformed format ("{1" never closes) comes back unchanged rather than throwing.
        Assert.Equal("{0} {1", "{0} {1".FormatExtend(1, 2));
        // TryToInt falls back to the given default, 7, when the text is not a number.
        Assert.Equal(7, "x".TryToInt(7));
        Assert.Equal("42", sString.Parse(42));

        int num = 13;
        // GetLowBit takes the lowest 2 bits and shifts them out of num: 13 is binary 1101, so it
        // returns 01 = 1 and leaves 11 = 3.
        Assert.Equal(1, Utils.GetLowBit(ref num, 2));
        Assert.Equal(3, num);
        // The byte count 5 matches the UTF-8 lengths of é and € (2 + 3), so the whole byte run
        // decodes back to the text.
        Assert.Equal("é€", Utils.UniBytesToString(Utils.UniStringToBytes("é€"), 0, 5));

        // _Float takes part in arithmetic and comparison with plain floats: 10 + 2.5 gives 12.5,
        // and 10 >= 9.99 holds.
        _Float f = new _Float(10f);
        Assert.Equal(12.5f, f + 2.5f, 3);
        Assert.True(f >= 9.99f);

        // Allot after Recycle hands back the same StringBuilder with length 0, so the pooled
        // builder does not carry the old "used" text into its next use.
        StringBuilder sb = ObjectPool.Allot<StringBuilder>();
        sb.Append("used");
        ObjectPool.Recycle(sb);
        StringBuilder again = ObjectPool.Allot<StringBuilder>();
        Assert.Same(sb, again);
        Assert.Equal(0, again.Length);
    }

    /// <summary>
    /// The text "nil" yields an empty array instead of a failed parse.
    /// </summary>
    [Fact]
    public void ToIntArrayOfNilIsEmpty()
    {
        Assert.Empty("nil".ToIntArray(','));
    }

    /// <summary>
    /// Each of the four characters takes two bytes in GBK, eight bytes in all. EncodeString's
    /// offset and length count bytes, so bytes 2 to 5 give the second and third characters.
    /// </summary>
    [Fact]
    public void GbkRoundTripsChineseText()
    {
        byte[] gbk = Utils.StringToBytes("中文测试");
        Assert.Equal(new byte[] { 0xD6, 0xD0, 0xCE, 0xC4 }, new[] { gbk[0], gbk[1], gbk[2], gbk[3] });
        Assert.Equal(8, gbk.Length);
        Assert.Equal("中文测试", Utils.BytesToString(gbk, 0, gbk.Length));
        Assert.Equal("文测", Utils.EncodeString(Utils.DecodeString("中文测试"), 2, 4));
    }

    /// <summary>
    /// Twenty separate instances built from -7 must each read back -7 through _value, and adding 3
    /// to one of them yields -4.
    /// </summary>
    [Fact]
    public void IntKeepsNegativeValues()
    {
        for (int i = 0; i < 20; i++)
            Assert.Equal(-7, new _Int(-7)._value);
        Assert.Equal(-4, new _Int(-7) + 3);
    }

    /// <summary>
    /// Fix turns "\n" into Environment.NewLine between the converted lines. Its optional arguments
    /// end up in the static ArabicFixerTool flags. The plain call leaves showTashkeel false and
    /// useHinduNumbers true; the last call leaves them true and false. Later callers therefore see
    /// the flags of the most recent Fix.
    /// </summary>
    [Fact]
    public void ArabicFixerFixesLinesAndLeavesLatinWordsInPlace()
    {
        Assert.Equal("سلام" + Environment.NewLine + "عالم", ArabicFixer.Fix("سلام\nعالم"));
        Assert.False(ArabicFixerTool.showTashkeel);
        Assert.True(ArabicFixerTool.useHinduNumbers);
        // With a Latin word in the line, "hello" stays between the Arabic words, and the result
        // ends with an added space.
        Assert.Equal("مرحبا hello عالم ", ArabicFixer.Fix("مرحبا hello عالم", false));
        Assert.Equal("٣ أيام", ArabicFixer.Fix("٣ أيام", true, false));
        Assert.True(ArabicFixerTool.showTashkeel);
        Assert.False(ArabicFixerTool.useHinduNumbers);
    }

    /// <summary>
    /// Parse reads a tab-separated table whose first row names the columns, and writes c_demo.cs
    /// beside it. Column types follow the cell values: 1 gives int, sword gives string and 0.5
    /// gives float; the "nil" in row two leaves name a string. Type names are padded so the fields
    /// line up, lines end in "\n", and loaded rows are stored in a Dictionary keyed by the id
    /// column.
    /// </summary>
    [Fact]
    public void ConfigurationToolWritesATableClass()
    {
        string dir = Dir("cfg");
        string tsv = Path.Combine(dir, "c_demo.txt");
        File.WriteAllLines(tsv, new[] { "id\tname\trate", "1\tsword\t0.5", "2\tnil\t1.25" });
        ConfigurationTool.Parse(tsv, dir, 0, Encoding.UTF8);
        string cs = File.ReadAllText(Path.Combine(dir, "c_demo.cs"));
        Assert.Contains("    public class c_demo\n", cs);
        Assert.Contains("        public readonly int    id;\n        public readonly string name;\n        public readonly float  rate;\n", cs);
        Assert.Contains("        public static c_demo GetThis(int id, bool isLog = true)", cs);
        Assert.Contains("        private static Dictionary<int, c_demo> mInfos = new Dictionary<int, c_demo>();", cs);
        Assert.Contains("            id   = file.GetInteger(row, \"id\");\n            name = file.GetString(row, \"name\");\n            rate = file.Getfloat(row, \"rate\");\n", cs);
        Assert.Contains("                    mInfos.Add(p.id, p);", cs);
    }

    [Fact]
    public void SkillEditorPanelRaisesItsEventsAndRecordsAMoveFile()
    {
        Host.Reset();
        Application.dataPath = Path.Combine(Work, "proj", "Assets");
        // The shipped model table, placed where the editor project keeps it.
        File.Copy(Path.Combine(Host.Repo, "003_BTEngine", "Data", "Settings", "c_fbx_build.txt"),
            Path.Combine(Dir("proj", "Assets", "a___res_pool", "__forPackage", "ResourcesSet", "Settings"), "c_fbx_build.txt"), true);
        GameObject hero = new GameObject("hero_01");
        hero.transform.position = new Vector3(1f, 0f, 2f);
        GameObject model = new GameObject("model");
        model.transform.parent = hero.transform;
        Animator anim = model.AddComponent<Animator>();
        // Atk1 starts at time 2.25; the curPlayfps of 0.25 asserted after the first frame equals
        // its fractional part.
        anim.Play("Atk1", 0, 2.25f);
        _skill_editor_gui._focusAnimator = anim;
        _skill_editor_gui.curPlayerAnimationName = "Atk1";
        _skill_editor_gui.spdParam_2 = 1;
        // OnClickBtnEvent is static and runs here, before any panel component exists.
        _skill_editor_gui.OnClickBtnEvent();
        _skill_editor_gui gui = new GameObject("gui").AddComponent<_skill_editor_gui>();
        gui.skin = new GUISkin();

        List<string> events = new List<string>();
        _skill_editor_gui.On_W = d => events.Add("W" + d);
        _skill_editor_gui.OnJoystickPositionChangeEnd = d => events.Add("end" + d);
        _skill_editor_gui.ClickBtnEvent = s => events.Add(s);
        _skill_editor_gui.PlayerChangEvent = v => events.Add("type" + v);
        _skill_editor_gui.BuidGameUnitEvent = (t, id, z) => events.Add("build" + t + id + z);
        _skill_editor_gui.PlayEvent = p => events.Add("play" + p);
        // Holding W for one frame raises On_W with the up vector (0, 1, 0) and then
        // OnJoystickPositionChangeEnd with zero.
        Input.SetKey(KeyCode.W, true);
        PlayerLoop.RunFrames(1);
        Input.SetKey(KeyCode.W, false);
        Assert.Equal(0.25f, _skill_editor_gui.curPlayfps);
        // Buttons are matched by label text when the panel's OnGUI draws them in the next frames.
        // In the expected log, the Atk2 click comes after the type and build events even though it
        // was pressed first.
        GUI.PressButton("Atk2");
        GUI.PressButton("怪物");
        GUI.PressButton("执行");
        GUI.PressButton("暂停/播放");
        // The move-file button writes Config/Move/hero.txt for the object hero_01, beside the
        // Assets folder rather than inside it. The file has one line: the animation name, a 0.1
        // step, a direction, and the position (1, 0, 2) twice. The button also drops spdParam_2
        // from 1 to 0.
        GUI.PressButton("生成位移文件");
        PlayerLoop.RunFrames(2);
        Assert.Equal(new[] { "W(0.0, 1.0, 0.0)", "end(0.0, 0.0, 0.0)", "type1", "build100", "Atk2", "playTrue" }, events);
        Assert.Equal(0f, _skill_editor_gui.spdParam_2);
        Assert.Equal(new[] { "Atk1|0.1:(0.0, 0.0, 1.0)|(1,0,2);(1,0,2);" },
            File.ReadAllLines(Path.Combine(Work, "proj", "Config", "Move", "hero.txt")));
        // A second press runs once more with nothing asserted; the test only needs it not to
        // throw.
        GUI.PressButton("生成位移文件");
        PlayerLoop.RunFrames(1);
    }

    /// <summary>
    /// Do takes the folder name under Assets, here "build", that holds
    /// Settings/cs_skill_behaviour.txt. It deletes that source and writes one file per distinct id
    /// into the SkillBehaviour folder. Each file starts with the header row and keeps that id's
    /// rows in their original order.
    /// </summary>
    [Fact]
    public void SkillBehaviourTableSplitsById()
    {
        Host.Reset();
        Application.dataPath = Dir("skill", "Assets");
        string outDir = Dir("skill", "Assets", "a___res_pool", "__forPackage", "ResourcesSet", "SkillBehaviour");
        string src = Path.Combine(Dir("skill", "Assets", "build", "Settings"), "cs_skill_behaviour.txt");
        File.WriteAllLines(src, new[] { "id\tstate\tnext", "9001\tatk1\tatk2", "9002\tatk1\tnil", "9001\tatk2\tatk1" });
        SkillBehaviourTabProcess.Do("build");
        Assert.False(File.Exists(src));
        Assert.Equal(new[] { "id\tstate\tnext", "9001\tatk1\tatk2", "9001\tatk2\tatk1" }, File.ReadAllLines(Path.Combine(outDir, "cs_skill_behaviour_9001.txt")));
        Assert.Equal(new[] { "id\tstate\tnext", "9002\tatk1\tnil" }, File.ReadAllLines(Path.Combine(outDir, "cs_skill_behaviour_9002.txt")));
    }

    /// <summary>
    /// The bundle address comes from c_savefile under LevelView.bundleUrl and points at the local
    /// machine. An HttpListener on a worker task therefore answers exactly one request with the
    /// zipped map and returns the path that was asked for.
    /// </summary>
    [Fact]
    public void LevelViewLoadsFromTheSetAddressAndDrivesThePlayer()
    {
        Host.Reset();
        string url = c_savefile.instance.GetString("LevelView.bundleUrl");
        Assert.StartsWith("http://127.0.0.1:", url);
        string zip = Path.Combine(Work, "map.Unity3D");
        File.WriteAllText(Path.Combine(Dir("mapsrc"), "note.txt"), "map");
        AssetBundle.BuildFromFolder(Path.Combine(Work, "mapsrc"), zip);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Task<string> served = Task.Run(() =>
        {
            HttpListenerContext ctx = listener.GetContext();
            byte[] data = File.ReadAllBytes(zip);
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
            return ctx.Request.Url.AbsolutePath;
        });

        // Activation of the inactive 玩家移动 object marks the end of loading; the player and the
        // follow camera sit below it. RunUntil polls for it, sleeping 5 ms between frames, for at
        // most 400 frames.
        GameObject root = new GameObject("Root");
        GameObject move = new GameObject("玩家移动");
        move.transform.parent = root.transform;
        move.SetActive(false);
        GameObject player = new GameObject("player");
        player.transform.parent = move.transform;
        player.AddComponent<NavMeshAgent>();
        TestMove_Prefab mover = player.AddComponent<TestMove_Prefab>();
        mover.mCamera = new GameObject("cam").AddComponent<Camera>();
        GameObject camGo = new GameObject("follow");
        camGo.transform.parent = move.transform;
        Test_SmoothFollow follow = camGo.AddComponent<Test_SmoothFollow>();
        follow.rotate = new GameObject("rotate").transform;

        LevelView view = new GameObject("LevelView").AddComponent<LevelView>();
        view.dragObj = new GameObject("drag");
        PlayerLoop.RunFrames(1);
        GUI.PressButton("Load");
        Assert.True(PlayerLoop.RunUntil(() => { Thread.Sleep(5); return move.activeSelf; }, 400));
        listener.Stop();
        // Both the requested path and the loaded level name carry map_13.
        Assert.Equal("/bundles/map_13.Unity3D", served.Result);
        Assert.Equal("map_13", Application.loadedLevelName);
        PlayerLoop.RunFrames(1);

        // The drag is 50 long, a 30-40-50 triangle. The handle moves by the drag itself. The
        // destination (1.2, 0, 1.6) is the drag direction (0.6, 0.8) at length 2 on the x-z plane,
        // and the speed 2.5 equals 50 / 20.
        UICamera.currentTouch.totalDelta = new Vector2(30f, 40f);
        view.OnDrag();
        NavMeshAgent agent = player.GetComponent<NavMeshAgent>();
        Near(new Vector3(30f, 40f, 0f), view.dragObj.transform.localPosition);
        Assert.Equal(2.5f, agent.speed, 4);
        Near(new Vector3(1.2f, 0f, 1.6f), agent.destination);
        // Releasing the press puts the drag handle back at its origin.
        view.OnPress(false);
        Assert.Equal(Vector3.zero, view.dragObj.transform.localPosition);

        // After the camera drag, rotate's yaw is 0.6 degrees. The follow camera sits 10 units
        // behind at that yaw: sin(0.6°) × 10 = 0.10472 and cos(0.6°) × 10 = 9.99945, at height
        // 5.08.
        view.OnDragCamera();
        UICamera.currentTouch.totalDelta = Vector2.zero;
        follow.Set(player.transform);
        Assert.Equal(0.6f, follow.rotate.localEulerAngles.y, 3);
        Near(new Vector3(-0.10472f, 5.08f, -9.99945f), camGo.transform.position);

        // A vertical axis of -1 for one frame sends the agent 2 units back along -z.
        Input.SetAxis("Vertical", -1f);
        PlayerLoop.RunFrames(1);
        Input.SetAxis("Vertical", 0f);
        Near(new Vector3(0f, 0f, -2f), agent.destination);
    }

    /// <summary>
    /// The three typed values fill the panel's text fields in order, and pressing 执行 sends them to
    /// SfxEvent.OnLocalGameObjectEvent as id, level and side. Both isGlobalGameLocal and the
    /// handler are set only for this run and put back after it.
    /// </summary>
    [Fact]
    public void TestAiPanelAndEditorManager()
    {
        List<string> errors = Errors();
        TestAI ai = new GameObject("TestAI").AddComponent<TestAI>();
        ai.skin = new GUISkin();
        string sent = null;
        SfxEvent.OnLocalGameObjectEvent = (id, lv, side) => sent = id + "," + lv + "," + side;
        UIResLoad.isGlobalGameLocal = true;
        GUI.TypeText("20001");
        GUI.TypeText("3");
        GUI.TypeText("2");
        PlayerLoop.RunFrames(1);
        GUI.PressButton("执行");
        PlayerLoop.RunFrames(1);
        UIResLoad.isGlobalGameLocal = false;
        SfxEvent.OnLocalGameObjectEvent = null;
        Assert.Equal("20001,3,2", sent);

        // With no EditorManager, GetInstance returns null and logs exactly one error; once one
        // exists, it returns that component.
        Assert.Null(EditorManager.GetInstance());
        Assert.Single(errors);
        EditorManager em = new GameObject("MapManager").AddComponent<EditorManager>();
        Assert.Same(em, EditorManager.GetInstance());
    }

    /// <summary>
    /// WriteBelow inserts "\n", the text and "\n" after the first marker only; that is why an empty
    /// line follows setup(); and the second marker stays bare. Replace changes every occurrence.
    /// Both calls write the file at once.
    /// </summary>
    [Fact]
    public void XClassWritesBelowAndReplacesMarkers()
    {
        string file = Path.Combine(Dir("xcode"), "AppController.mm");
        File.WriteAllText(file, "a\n// init\nb\n// init\n");
        XClass x = new XClass(file);
        x.WriteBelow("// init", "setup();");
        Assert.Equal("a\n// init\nsetup();\n\nb\n// init\n", File.ReadAllText(file));
        x.Replace("// init", "// done");
        Assert.Equal("a\n// done\nsetup();\n\nb\n// done\n", File.ReadAllText(file));
    }

    /// <summary>
    /// Each call whose marker is missing leaves the file untouched and logs one error, two in all.
    /// </summary>
    [Fact]
    public void XClassLeavesTheFileWhenTheMarkerIsAbsent()
    {
        List<string> errors = Errors();
        string file = Path.Combine(Dir("xcode"), "Info.plist");
        File.WriteAllText(file, "<plist/>\n");
        XClass x = new XClass(file);
        x.WriteBelow("<dict>", "<key/>");
        x.Replace("<dict>", "<array>");
        Assert.Equal("<plist/>\n", File.ReadAllText(file));
        Assert.Equal(2, errors.Count);
    }

    /// <summary>
    /// Sources are merged into one destination with subfolders kept and .DS_Store files left out.
    /// When both sources hold x.txt, the copy from a is the one kept. Given a single file and a
    /// destination ending in "/", CopyDirectory copies that file into the folder, replacing x.txt
    /// with b's version.
    /// </summary>
    [Fact]
    public void CopyDirectoryMergesSourcesAndSkipsDsStore()
    {
        string a = Dir("copy", "a"), b = Dir("copy", "b"), sub = Dir("copy", "b", "sub");
        string dest = Path.Combine(Work, "copy", "out");
        File.WriteAllText(Path.Combine(a, "x.txt"), "from a");
        File.WriteAllText(Path.Combine(b, "x.txt"), "from b");
        File.WriteAllText(Path.Combine(sub, "y.txt"), "y");
        File.WriteAllText(Path.Combine(a, ".DS_Store"), "mac");
        Assert.True(XCFileCopy.CopyDirectory(new[] { a, b }, dest));
        Assert.Equal("from a", File.ReadAllText(Path.Combine(dest, "x.txt")));
        Assert.Equal("y", File.ReadAllText(Path.Combine(dest, "sub", "y.txt")));
        Assert.False(File.Exists(Path.Combine(dest, ".DS_Store")));
        Assert.True(XCFileCopy.CopyDirectory(Path.Combine(b, "x.txt"), dest + "/"));
        // With one argument, Remove drops the element at that index, so index 1 removes "b".
        Assert.Equal(new[] { "a", "c" }, new[] { "a", "b", "c" }.Remove(1));
        Assert.Equal("from b", File.ReadAllText(Path.Combine(dest, "x.txt")));
    }
}
