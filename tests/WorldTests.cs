// Pools, effects, load queues, entities, bullets and the event bus.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test rebuilds a scene through Scene() and advances time only through PlayerLoop. Log
/// gathers every non-plain log message, and NoErrors fails on any of them, so an unexpected warning
/// or exception fails a test even when its asserts pass.
/// </summary>
public class WorldTests
{
    // Calls the statics that Main.Update/FixedUpdate call each frame.
    class MainPump : MonoBehaviour
    {
        /// <summary>
        /// Seconds summed across FixedUpdate calls and used to pace LoadModelToPool.DoCheck.
        /// </summary>
        float check;

        void Update()
        {
            TimeManager.Update();
            LocalResMgr.Instance.Update();
        }

        void FixedUpdate()
        {
            EffectManager.Update_Manual(Time.fixedDeltaTime);
            check += Time.deltaTime;
            // Once the sum reaches 2, the check runs and the sum restarts at 0, dropping any
            // overshoot, so checks come about every two seconds of play.
            if (check >= 2)
            {
                LoadModelToPool.DoCheck();
                check = 0;
            }
        }
    }

    // The scene: the pools, a (sleeping) Main for the loaders' owner, the pump; the bundles where the package holds them.
    static bool s_Tables;
    static readonly List<string> Log = new List<string>();

    /// <summary>
    /// Resets the host, the logs and the static state of the managers, then builds the pools, the
    /// pump and the bundles. Later steps need the earlier ones: LoadModelToPool.Init follows the
    /// pools, and the tables load last.
    /// </summary>
    static void Scene()
    {
        Host.Reset();
        Log.Clear();
        // Only entries whose type is not Log are kept, each with its stack trace, so NoErrors can
        // print where they came from.
        Application.RegisterLogCallback((c, st, t) => { if (t != LogType.Log) Log.Add(c + st); });
        Host.ResetResMgr();
        GameObject main = new GameObject("Main");
        // The object is made inactive before Main is added, so Main's own frame callbacks stay
        // idle while MainPump drives the statics.
        main.SetActive(false);
        Main.instance = main.AddComponent<Main>();
        new GameObject("pump").AddComponent<MainPump>();
        // Tests later look up each pool as PoolManager.Pools[name] with these exact names.
        foreach (string name in new[] { "EntityPool", "EffectPool", "AudioPool", "InvokePool", "PhantomPool" })
            new GameObject(name).AddComponent<SpawnPool>();
        // These effect fields are static, so a quality level or live count left by an earlier test
        // would otherwise change which effects spawn.
        EffectManager.effectQuality = 0;
        EffectManager._effCount = 0;
        LoadModelToPool.Init();
        string world = Path.Combine(Host.Repo, "003_BTEngine", "Data", "world");
        // Each directory under Data/world that holds files becomes a bundle named by its path
        // relative to world plus ".Unity3D". For example, world/Effect/Skill/fx_common is placed
        // as Effect/Skill/fx_common.Unity3D.
        foreach (string dir in Directory.GetDirectories(world, "*", SearchOption.AllDirectories))
            if (Directory.GetFiles(dir).Length > 0)
                Host.PlaceBundle(Path.GetRelativePath(Path.Combine(Host.Repo, "003_BTEngine", "Data"), dir), Path.GetRelativePath(world, dir) + ".Unity3D");
        // These loader caches are static, and one is a private nested dictionary reached by
        // reflection; emptying them keeps a previous test's loads from being treated as done.
        LoadModelToPool.ClearCheckList();
        LoadModelToPool.mResPathDic.Clear();
        ((System.Collections.IDictionary)typeof(LoadModelToPool).GetNestedType("DisplayInfo", BindingFlags.NonPublic)
            .GetField("sAllPrefabLoadingInfo").GetValue(null)).Clear();
        // The effect and model tables, as TableMgr delivers them from the shipped start config.
        if (!s_Tables)
        {
            // The flag is set before the load, so the tables load once per test process and the
            // static table data is shared by every later test.
            s_Tables = true;
            Host.PlaceBundle("Settings/startcfg", "Settings/startcfg.Unity3D");
            Host.PlaceBundle("Settings/tables", "Settings/tables.Unity3D");
            // Every table in the config passes through this callback, but only the effect and
            // model tables are loaded; the rest are ignored.
            Assert.True(Host.LoadTables((name, file) =>
            {
                if (name == "c_effectParam")
                    c_effectParam.Load(file);
                else if (name == "c_fbx_build_param")
                    c_fbx_build_param.Load(file);
            }));
        }
    }

    static void NoErrors()
    {
        // The failure message lists every collected log entry, one per line.
        Assert.True(Log.Count == 0, string.Join("\n", Log));
    }

    /// <summary>
    /// Hides the template and parents it under the pool before a PrefabPool is built from it, so
    /// the template itself never shows. The returned PrefabPool lets tests inspect its spawned and
    /// despawned lists.
    /// </summary>
    static PrefabPool AddPrefab(string pool, GameObject prefab)
    {
        SpawnPool p = PoolManager.Pools[pool];
        prefab.SetActive(false);
        prefab.transform.parent = p.transform;
        PrefabPool pp = new PrefabPool(prefab.transform);
        p.CreatePrefabPool(pp);
        return pp;
    }

    static void LoadEffect()
    {
        bool done = false;
        SpwanInPoolRoot.SpwanEffectPrefab("fx_hit", null, p => done = true);
        // The wait is capped at 50, so a load that never calls back fails here instead of hanging.
        Assert.True(PlayerLoop.RunUntil(() => done, 50));
    }

    [Fact]
    public void EffectsLoadIntoTheEffectPoolAndSpawnWithinTheirRules()
    {
        Scene();
        // Requests made while the bundle loads each get an effect (newest first) once it is in the pool.
        Transform parent = new GameObject("slot").transform;
        List<object> got = new List<object>();
        // Both requests are made before fx_hit is in the pool; each tab comes back through its own
        // callback.
        AsysnLoadingEffect.instance.SpawnAsync("fx_hit", parent, (t, tab) => got.Add(tab), 1);
        AsysnLoadingEffect.instance.SpawnAsync("fx_hit", parent, (t, tab) => got.Add(tab), 2);
        Assert.True(PlayerLoop.RunUntil(() => got.Count == 2, 50));
        // The tabs arrive as 2 then 1, so the requests waiting on a load are served newest first.
        Assert.Equal(new object[] { 2, 1 }, got);
        Assert.Equal(2, parent.childCount);
        EffectManager.DespawnEffAll();
        Assert.Null(EffectManager.NewEffect("", Vector3.zero));
        // An empty name and "0" both give null.
        Assert.Null(EffectManager.NewEffect("0", null, 0f));
        // An unknown name gives a stand-in object outside the pool; a manual one gives nothing.
        Transform unknown = EffectManager.NewEffect("fx_none", new Vector3(1, 0, 0));
        Assert.Equal("fx_none", unknown.name);
        Assert.Null(unknown.parent);
        Assert.Null(EffectManager.NewEffect("fx_none", null, 1f, true, 1, true));
        Assert.Equal(0, EffectManager._effCount);
        // A despawned effect is handed out again; a delayed one goes back by itself.
        Transform a = EffectManager.NewEffect("fx_hit", new Vector3(0, 1, 0), 0);
        Assert.Equal(new Vector3(0, 1, 0), a.position);
        EffectManager.Despawn(a);
        Assert.False(a.gameObject.activeSelf);
        // The despawned instance is the one handed out again, so the pool reuses it instead of
        // making a clone.
        Assert.Same(a, EffectManager.NewEffect("fx_hit", Vector3.zero, 1f));
        PlayerLoop.RunSeconds(1.1f);
        Assert.False(a.gameObject.activeSelf);
        Assert.Equal(0, EffectManager._effCount);
        // Past the limit only the necessary names show.
        EffectManager._effLimit = 1;
        EffectManager.NewEffect("fx_hit", Vector3.zero, 0);
        EffectManager.NewEffect("fx_hit", Vector3.zero, 0);
        // With a limit of 1, the first two spawns pass (counts 0 and 1) and the third, at a count
        // of 2, is refused. Refusal starts only once the live count is above the limit.
        Assert.Null(EffectManager.NewEffect("fx_hit", Vector3.zero, 0));
        EffectManager._necessaryEffectNames.Add("fx_hit");
        Assert.NotNull(EffectManager.NewEffect("fx_hit", Vector3.zero, 0));
        // The limit and the necessary names are static, so they are restored before the test goes
        // on.
        EffectManager._effLimit = 200;
        EffectManager._necessaryEffectNames.Clear();
        EffectManager.DespawnEffAll();
        Assert.Equal(0, EffectManager._effCount);
        // Manual effects go by id, or when their time is up.
        Transform slot = parent;
        // Two manual effects share id 9; the third has id 10 and a 0.5 s lifetime, and all three
        // are parented to the slot.
        Transform m1 = EffectManager.NewEffect("fx_hit", slot, 9f, true, 9, true);
        Transform m2 = EffectManager.NewEffect("fx_hit", slot, 9f, true, 9, true);
        Transform m3 = EffectManager.NewEffect("fx_hit", slot, 0.5f, true, 10, true);
        Assert.Same(slot, m1.parent);
        Transform body = new GameObject("body").transform;
        body.eulerAngles = new Vector3(30, 90, 0);
        // Passing false leaves the effect unparented, and it takes only the body's yaw: (30, 90,
        // 0) becomes (0, 90, 0).
        Transform loose = EffectManager.NewEffect("fx_hit", slot, body, 0, false);
        Assert.Null(loose.parent);
        Near(new Vector3(0, 90, 0), loose.eulerAngles);
        // One id despawns every manual effect that carries it, and leaves id 10 running until its
        // time is up.
        EffectManager.Despawn_Manual(9);
        Assert.False(m1.gameObject.activeSelf || m2.gameObject.activeSelf);
        Assert.True(m3.gameObject.activeSelf);
        PlayerLoop.RunSeconds(0.6f);
        Assert.False(m3.gameObject.activeSelf);
        // The quality level switches the q1/q2 children of the pooled effects.
        EffectManager.effectQuality = 2;
        Transform q = EffectManager.NewEffect("fx_hit", Vector3.zero, 0);
        // At quality 2 the q2 child is active and the q1 child is not.
        Assert.False(q.Find("q1").gameObject.activeSelf);
        Assert.True(q.Find("q2").gameObject.activeSelf);
        EffectManager.effectQuality = 0;
        NoErrors();
    }

    [Fact]
    public void ReleasedPrefabLeavesThePoolAfterItsDelayUnlessSpawnedAgain()
    {
        Scene();
        LoadEffect();
        SpawnPool pool = PoolManager.Pools["EffectPool"];
        // The release comes before the spawn below, and after 34 s the prefab is still pooled; a
        // spawn after a release keeps the prefab.
        LoadModelToPool.ReleasePrefab("EffectPool", "fx_hit", true);
        // The delay component is added to the pool's template, so spawns from it despawn
        // themselves after 0.2 s even with a time of 0.
        pool.prefabs["fx_hit"].gameObject.AddComponent<EffectDelayDespawn>().mDelay = 0.2f;
        Transform fx = EffectManager.NewEffect("fx_hit", Vector3.zero, 0);
        PlayerLoop.RunSeconds(0.25f);
        Assert.False(fx.gameObject.activeSelf);
        PlayerLoop.RunSeconds(34);
        Assert.True(pool.prefabs.ContainsKey("fx_hit"));
        EffectManager.NewEffect("fx_hit", Vector3.zero, 0);
        // Clearing is refused while an instance from the spawn just above is still out.
        Assert.False(PoolRootPrefabManger.ClearSpwanPrefab("EffectPool", "fx_hit"));
        LoadModelToPool.ReleasePrefab("EffectPool", "fx_hit", true);
        // This release is followed by no spawn, so within 34 s the prefab leaves the pool.
        PlayerLoop.RunSeconds(34);
        Assert.False(pool.prefabs.ContainsKey("fx_hit"));
        NoErrors();
    }

    [Fact]
    public void TimersInvokesFrameCallsAndLoadQueueRunInTurn()
    {
        Scene();
        // TimeManager: the callback gives the next delay, a negative one stops it.
        List<float> at = new List<float>();
        // The first call comes at 0.2 s, then two more each 0.5 s apart, at 0.7 and 1.2; the third
        // returns -1, which stops it. That gives three entries, 1.0 s from the first to the last.
        TimeManager.Begin(0.2f, () => { at.Add(Time.unscaledTime); return at.Count < 3 ? 0.5f : -1; });
        int ticks = 0;
        TimeManager.Node node = new TimeManager.Node();
        // A delay of 0 ticks once per frame, and End stops it, so the later 2 s add no ticks to
        // the 5.
        node.Begin(0, () => { ticks++; return 0; });
        PlayerLoop.RunFrames(5);
        node.End();
        PlayerLoop.RunSeconds(2);
        Assert.Equal(5, ticks);
        Assert.Equal(3, at.Count);
        Assert.InRange(at[2] - at[0], 0.99f, 1.01f);
        // InvokeManager: one-shot, counted (manual) and endless cycles on pooled timer objects.
        GameObject timer = new GameObject("InvokeGameObject");
        timer.AddComponent<BehaviourScript>();
        PrefabPool timers = AddPrefab("InvokePool", timer);
        int once = 0, counted = 0, cycled = 0;
        InvokeManager.Invoke(() => once++, 0.3f);
        InvokeManager.Invoke(() => counted++, 0.5f, 0.2f, true);
        // With a 0.1 s period over 1 s, 8 to 10 calls are allowed for frame timing. After the
        // cancel, the extra 0.5 s adds none.
        BehaviourScript cycle = InvokeManager.InvokeCycle(() => cycled++, 0.1f);
        PlayerLoop.RunSeconds(1f);
        cycle.CancelInvokeCycle();
        PlayerLoop.RunSeconds(0.5f);
        Assert.Equal(1, once);
        Assert.Equal(2, counted);
        Assert.InRange(cycled, 8, 10);
        // All three timer objects have gone back to the InvokePool, none are still spawned.
        Assert.Empty(timers.spawned);
        Assert.Equal(3, timers.despawned.Count);
        // UnityFrameRun calls each subscriber every frame until released.
        new GameObject("DontDestroyOnLoad");
        int frames = 0;
        VoidDelegate frame = () => frames++;
        UnityFrameRun.GetFrameCall(frame);
        PlayerLoop.RunFrames(3);
        UnityFrameRun.ReleaseFrameCall(frame);
        PlayerLoop.RunFrames(3);
        // Three frames while subscribed count 3; the three frames after the release add nothing.
        Assert.Equal(3, frames);
        // LoadTaskMgr: a task that can run alongside lets the next begin; the end comes after the last one's own callback.
        List<int> begun = new List<int>();
        bool finished = false, stored = false;
        Task a = new Task(0, true), b = new Task(1, false), c = new Task(2, false, () => stored = true);
        LoadTaskMgr queue = Singleton<LoadTaskMgr>.Instance;
        queue.AddLoadTask(a);
        queue.AddLoadTask(b);
        queue.AddLoadTask(c);
        queue.Start(() => finished = stored, t => begun.Add(((Task)t).id));
        // Task a can run alongside others, so b begins at once; b cannot, so c waits.
        Assert.Equal(new[] { 0, 1 }, begun);
        a.OnEnd();
        // c begins when a ends, even though b is still running.
        Assert.Equal(new[] { 0, 1, 2 }, begun);
        b.OnEnd();
        Assert.False(finished);
        c.OnEnd();
        // finished copies stored, so true shows that c's own callback ran before the queue's end
        // callback.
        Assert.True(finished);
        NoErrors();
    }

    /// <summary>
    /// The base takes the done callback and whether the task can run alongside others; id only
    /// records the order tasks begin in.
    /// </summary>
    class Task : ILoadTask
    {
        public int id;

        public Task(int id, bool canSync, VoidDelegate done = null) : base(done, canSync)
        {
            this.id = id;
        }
    }

    [Fact]
    public void GameObjectPoolMgrHandsOutRecycledClonesOfItsTemplate()
    {
        Scene();
        GameObjectPoolMgr mgr = new GameObject("GameObjectPoolMgr").AddComponent<GameObjectPoolMgr>();
        string path = "Unit/Unit_Weapon/w_sword.Unity3D";
        bool ready = false;
        // The callback gets the path, the name, the loaded object and one more value; ready turns
        // true only when the object is non-null.
        mgr.Prepare(path, "w_sword", enResLoadType.unity3D, (p, n, o, c) => ready = o != null);
        Assert.True(PlayerLoop.RunUntil(() => ready, 50));
        GameObject x = mgr.CreateGameObject(path, "w_sword");
        x.SetActive(true);
        // Recycling a clone of its own returns true and deactivates it.
        Assert.True(mgr.Recycle(x));
        Assert.False(x.activeSelf);
        Assert.Same(x, mgr.CreateGameObject(path, "w_sword"));
        // The recycled clone comes back first; the next request, with nothing recycled, gets a new
        // clone.
        Assert.NotSame(x, mgr.CreateGameObject(path, "w_sword"));
        // An object the manager did not hand out is refused.
        Assert.False(mgr.Recycle(new GameObject("stranger")));
        mgr.Release(path, "w_sword");
        PlayerLoop.RunFrames(1);
        // Unity's == reports a destroyed object as null, so after one frame the release has
        // destroyed the clone.
        Assert.True(x == null);
        NoErrors();
    }

    static void Near(Vector3 want, Vector3 got)
    {
        // Positions count as equal within a distance of 0.001, which absorbs float error in moves
        // and rotations.
        Assert.True(Vector3.Distance(want, got) < 1e-3f, want + " != " + got);
    }

    // The game logic's load of a model with its weapon and effects, then its spawn.
    static EntityController LoadHero()
    {
        Dictionary<string, LoadModelToPool.ToLoadInfo> toLoad = new Dictionary<string, LoadModelToPool.ToLoadInfo>();
        // Each call adds the bundle path for one name and kind to the shared dictionary, so a
        // single LoadToPool fetches the model, the weapon and the effect together.
        LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.entity, "m_hero", toLoad);
        LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.weapon, "w_sword", toLoad);
        LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.effect, "fx_hit", toLoad);
        object got = null;
        LoadModelToPool.sceneModelLoader.LoadToPool(toLoad, p => got = p, "hero", null);
        Assert.True(PlayerLoop.RunUntil(() => got != null, 50));
        // The spawned entity is given id 7, which later asserts check.
        return SpwanPrefabManager.GetEntityPrefab(7, "m_hero").GetComponent<EntityController>();
    }

    // A bundle <assetPath> holding one shipped prefab under the name <name>.
    static void Prefab(string name, string shipped, string assetPath)
    {
        string dir = Path.Combine(Host.Root, "models", name);
        Directory.CreateDirectory(dir);
        // The copy overwrites, so a directory left from an earlier run is reused.
        File.Copy(Path.Combine(Host.Repo, "003_BTEngine", "Data", shipped), Path.Combine(dir, name + ".prefab"), true);
        Host.PlaceBundle(dir, assetPath);
    }

    [Fact]
    public void PlaceholderSkinPlainPrefabAndMissingRowLeaveTheRestOfTheLoad()
    {
        Scene();
        Prefab("m_knight", "world/Unit/Unit_Entity/m_hero/m_hero.prefab", "Unit/Unit_Entity/m_knight.Unity3D");
        Prefab("m_rock", "world/Effect/Skill/fx_common/fx_hit.prefab", "Unit/Unit_Entity/m_rock.Unity3D");
        Prefab("m_moss", "world/Effect/Skill/fx_common/fx_hit.prefab", "Unit/SkinPool/m_moss.Unity3D");
        TableFile rows = new TableFile("c_fbx_build_param");
        // Tab-separated rows under a header. m_knight has a skin of "0_skin"; m_rock has skin
        // m_moss and empty texture and animation cells; m_ghost has no row.
        rows.AnalyzeString("prefabName\tskinName\ttexTureName\tanimationName\r\nm_knight\t0_skin\tm_hero_d\tm_hero_ctrl\r\nm_rock\tm_moss\t\t\r\n");
        c_fbx_build_param.Load(rows);
        Dictionary<string, LoadModelToPool.ToLoadInfo> toLoad = new Dictionary<string, LoadModelToPool.ToLoadInfo>();
        foreach (string name in new[] { "m_knight", "m_rock", "m_ghost" })
            LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.entity, name, toLoad);
        object got = null;
        LoadModelToPool.sceneModelLoader.LoadToPool(toLoad, p => got = p, "models", null);
        // The load still calls back even though one name has no row.
        Assert.True(PlayerLoop.RunUntil(() => got != null, 50));

        // The placeholder skin still leaves the controller and the material; the skin on a prefab with no
        // entity controller is left out; the model with no row is skipped.
        EntityController knight = SpwanPrefabManager.GetEntityPrefab(9, "m_knight").GetComponent<EntityController>();
        Assert.Equal("m_hero_ctrl", knight.animator.runtimeAnimatorController.name);
        Assert.Equal("m_hero_d", knight.skinMeshRenderer.sharedMaterial.name);
        Assert.True(PoolManager.Pools["EntityPool"].prefabPools.ContainsKey("m_rock"));
        // This logged message is expected, so this test does not call NoErrors.
        Assert.Contains(Log, l => l.Contains("not get entity controller"));
        Assert.False(PoolManager.Pools["EntityPool"].prefabPools.ContainsKey("m_ghost"));
    }

    [Fact]
    public void ModelLoadsIntoTheEntityPoolAndTakesItsPartsAndShadow()
    {
        Scene();
        EntityController hero = LoadHero();
        Assert.Equal(7, hero._id);
        Assert.Equal("m_hero_d", hero.skinMeshRenderer.sharedMaterial.name);
        Assert.Equal("m_hero_ctrl", hero.animator.runtimeAnimatorController.name);
        // Only the weapon, effect and model arguments are filled in: the sword goes in the
        // right-hand weapon slot, and fx_hit becomes the weapon's child.
        hero.SetupParts("", "w_sword", "", "", "fx_hit", "", "m_hero");
        Transform weapon = hero.GetSlot("WeaponRight").GetChild(0);
        Assert.Equal("w_sword", weapon.name);
        Assert.Equal("w_sword_d", weapon.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal("fx_hit", weapon.GetChild(0).name);
        Assert.Equal(new List<string> { "body", "w_sword" }, hero.getPartsNames());
        hero.AddModelEffect("fx_hit", 1);
        // The model effect is placed in slot 1.
        Transform headFx = hero.GetSlot(1).GetChild(0);
        Assert.Equal("fx_hit", headFx.name);
        hero.ShowParts(emEntityParts.ep_weaponRight, false);
        Assert.False(weapon.gameObject.activeSelf);
        hero.SetVisible(false);
        Assert.False(hero.skinMeshRenderer.enabled);
        hero.EnableShadowQuad(true, 1.5f);
        // The shadow's girth is read one frame after it is enabled.
        PlayerLoop.RunFrames(1);
        Assert.Equal(1.5f, hero.characterTrans.Find("fs_shadow").GetComponent<FS_ShadowSimple>().girth);
        QualityMgr.SetLevel(2);
        // Quality level 2 turns the shadow quad off; the level is set back to 1 afterwards.
        Assert.False(hero.enableShadowQuad);
        QualityMgr.SetLevel(1);
        Assert.True(SpwanPrefabManager.DespwanEntityPrefab(hero.transform));
        Assert.False(hero.gameObject.activeSelf);
        // Despawning clears the parts list and also despawns the effect in the head slot.
        Assert.Empty(hero.getPartsNames());
        Assert.False(headFx.gameObject.activeSelf);
        // The next spawn of the same model, under id 8, returns the same transform from the pool.
        Assert.Same(hero.transform, SpwanPrefabManager.GetEntityPrefab(8, "m_hero"));
        NoErrors();
    }

    [Fact]
    public void EntityMovesAnimatesAndColours()
    {
        Scene();
        EntityController hero = LoadHero();
        // A DOTween nav move reaches its end over frames; the character follows the nav position.
        EntityController arrived = null;
        Vector3 to = new Vector3(4, 0, 2);
        hero.MoveTo_DotTween_Nav(to, 0.5f, e => arrived = e);
        PlayerLoop.RunFrames(5);
        Assert.Null(arrived);
        // After 5 frames the 0.5 s move is part of the way along, so x is neither 0 nor 4.
        Assert.InRange(hero.navPosition.x, 0.5f, 3.5f);
        PlayerLoop.RunSeconds(0.5f);
        Assert.Same(hero, arrived);
        Near(to, hero.navPosition);
        Near(to, hero.characterTrans.position);
        // The model's own move is handed on to the nav position each LateUpdate.
        hero.MoveTo_DotTween_Entity(new Vector3(4, 0, 5), 0.2f, e => arrived = null);
        PlayerLoop.RunSeconds(0.3f);
        // arrived was the hero, and this callback sets it to null, so null here shows the callback
        // ran.
        Assert.Null(arrived);
        Near(new Vector3(4, 0, 5), hero.navPosition);
        Near(new Vector3(4, 0, 5), hero.entityTransCache.position);
        // A path whose next node lies far away puts the entity there at once.
        hero.entityPathMove.AddPathNode(hero.navPosition);
        // The second node is 20 units off and marked with true; the entity reaches it within two
        // frames, and two frames later the path move has stopped.
        hero.entityPathMove.AddPathNode(new Vector3(20, 0, 0), true);
        hero.entityPathMove.Start(hero.navPosition, 3);
        PlayerLoop.RunFrames(2);
        Near(new Vector3(20, 0, 0), hero.navPosition);
        PlayerLoop.RunFrames(2);
        Assert.False(hero.entityPathMove.runFlag);
        // A nav move walks the agent there over frames; the character follows.
        hero.MoveTo_Nav(new Vector3(20, 0, 4), 4f);
        PlayerLoop.RunSeconds(0.5f);
        // At speed 4, the 4 units from z 0 to z 4 take about 1 s, so at 0.5 s z is partway and by
        // 1.5 s the character has arrived.
        Assert.InRange(hero.characterTrans.position.z, 0.5f, 3.5f);
        PlayerLoop.RunSeconds(1f);
        Near(new Vector3(20, 0, 4), hero.characterTrans.position);
        // Animation states; back in idle the state returns to 0.
        hero.PlayAnimation("attack", 3);
        Assert.Equal(3, hero.animator.GetInteger("state"));
        hero.PlayAnimation("zd_idle");
        PlayerLoop.RunFrames(1);
        Assert.Equal(0, hero.animator.GetInteger("state"));
        // The idle hash is static, so it is set back to 0 for later tests.
        EntityController.zd_idle_namehash = 0;
        // Colour, rim and flash reach the renderer's material.
        Material mat = hero.skinMeshRenderer.material;
        hero.SetColor_MainColor(Color.red);
        Assert.Equal(Color.red, mat.color);
        hero.AlphaTo_DotTween_MainColor(0.25f, 0.2f);
        hero.StartRimColor(Color.blue, 0.7f);
        Assert.Equal(Color.blue, mat.GetColor("_RimColor"));
        Assert.Equal(0.7f, mat.GetFloat("_RimParam"));
        PlayerLoop.RunSeconds(0.3f);
        // The alpha fade runs for 0.2 s, so by 0.3 s it has reached 0.25.
        Assert.Equal(0.25f, mat.color.a, 3);
        hero.EndRimColor();
        Assert.Equal(0f, mat.GetFloat("_RimParam"));
        hero.DoFlash(0.5f, 1f, Color.green);
        Assert.Equal(Color.green, mat.GetColor("_RimColor"));
        Assert.Equal(1f, mat.GetFloat("_RimParam"));
        PlayerLoop.RunSeconds(0.3f);
        // The flash starts the rim at 1 and fades it over 0.5 s: between the ends at 0.3 s and at
        // 0 by 0.6 s.
        Assert.InRange(mat.GetFloat("_RimParam"), 0.01f, 0.99f);
        PlayerLoop.RunSeconds(0.3f);
        Assert.Equal(0f, mat.GetFloat("_RimParam"));
        NoErrors();
    }

    [Fact]
    public void EntityEffectsEventsAndHelpers()
    {
        Scene();
        EntityController hero = LoadHero();
        // Phantoms: from the PhantomPool at the model every period, each faded in, then out and despawned.
        GameObject ghost = new GameObject("PhantomObject");
        ghost.AddComponent<MeshFilter>();
        ghost.AddComponent<MeshRenderer>();
        ghost.AddComponent<PhantomObject>();
        PrefabPool ghosts = AddPrefab("PhantomPool", ghost);
        PhantomEffect phantom = hero.gameObject.AddComponent<PhantomEffect>();
        phantom._father = hero;
        phantom._timeDelta = 0.3f;
        PlayerLoop.RunSeconds(0.7f);
        Object.Destroy(phantom);
        // With a 0.3 s period, 0.7 s of play spawns two phantoms. The first has already reached
        // alpha 0.5, and the newer one is still below it.
        Assert.Equal(2, ghosts.spawned.Count);
        Assert.Equal(0.5f, ghosts.spawned[0].GetComponent<MeshRenderer>().material.color.a, 3);
        Assert.InRange(ghosts.spawned[1].GetComponent<MeshRenderer>().material.color.a, 0.01f, 0.49f);
        Near(hero.entityTransCache.position, ghosts.spawned[0].position);
        PlayerLoop.RunSeconds(1.5f);
        // 1.5 s later every phantom has faded out and gone back to the pool.
        Assert.Empty(ghosts.spawned);
        // A dissolve swaps in copies of its material, grows the model, then puts both back.
        Material own = hero.skinMeshRenderer.material;
        GradientTransEffect dissolve = new GameObject("dissolve").AddComponent<GradientTransEffect>();
        dissolve._sourceMat = new Material(own);
        // The arguments after the entity are 0.2, 0.2 and a scale of 1.5 that the model grows to.
        dissolve.OnEffectBegin(hero, 0.2f, 0.2f, 1.5f, "fx_hit", "", "");
        PlayerLoop.RunSeconds(0.3f);
        Assert.NotSame(own, hero.skinMeshRenderer.material);
        // While the dissolve runs, the renderer holds a copy of the material with _DissolveValue
        // at -1.
        Assert.Equal(-1f, hero.skinMeshRenderer.material.GetFloat("_DissolveValue"));
        Near(Vector3.one * 1.5f, hero.entityTransCache.localScale);
        dissolve.OnEffectEnd();
        PlayerLoop.RunSeconds(0.3f);
        Assert.Same(own, hero.skinMeshRenderer.material);
        Near(Vector3.one, hero.entityTransCache.localScale);
        // The renderer's visibility and the character's click reach their listeners.
        int hidden = 0;
        RendererEvent.OnBecameInvisibleEvent = id => hidden = id;
        hero.skinMeshRenderer.SendMessage("OnBecameInvisible");
        RendererEvent.OnBecameInvisibleEvent = null;
        // The listener gets the entity's id, 7, and the entity stops counting itself as rendering.
        // The static event is cleared first, so it does not outlive the test.
        Assert.Equal(7, hidden);
        Assert.False(hero.isRendering);
        Object clicked = null;
        hero.character.GetComponent<EntityCharacter>().onClick = o => clicked = o;
        hero.character.SendMessage("OnClick");
        Assert.Same(hero.character.gameObject, clicked);
        // The move-point cache reports the points passed each sync period, and the stop.
        int synced = 0, stopped = 0;
        EntityMovePoint_Cache cache = hero.entityMovePointCache;
        cache._movePointUpdate = id => synced = id;
        cache._movePointEnd = id => stopped = id;
        cache.Active(true, 7);
        cache.OnMove();
        // After two updates of 0.25 s, the update callback has fired with id 7, and only the
        // second point is in the send list.
        cache.OnUpdateCachePoint(Vector3.zero, 0.25f);
        cache.OnUpdateCachePoint(Vector3.right, 0.25f);
        Assert.Equal(7, synced);
        Assert.Equal(new List<Vector3> { Vector3.right }, cache._sendPathPoint);
        // Stopping reports through the end callback with the same id.
        cache.OnStopMove(Vector3.right, true);
        Assert.Equal(7, stopped);
        // Weapon display: layer and turning; a nav sample keeps the point.
        WeapModelParam wp = new GameObject("weap").AddComponent<WeapModelParam>();
        wp.flag = true;
        wp.layer = LayerMask.NameToLayer("UI");
        wp.rotatransfrom = wp.transform;
        wp.rotf = 3;
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(wp.layer, wp.gameObject.layer);
        // One second of turning leaves z at 335 degrees, compared to whole degrees.
        Assert.Equal(335f, wp.transform.localEulerAngles.z, 0);
        // The sampled position is the same point that was passed in.
        Near(new Vector3(1, 2, 3), NavSamplePosition.Do(new Vector3(1, 2, 3))._pos);
        NoErrors();
    }

    [Fact]
    public void BulletFliesToItsEndAndReportsHits()
    {
        Scene();
        GameObject prefab = new GameObject("bullet");
        prefab.AddComponent<SphereCollider>();
        EntityBullet template = prefab.AddComponent<EntityBullet>();
        GameObject centre = new GameObject("center");
        centre.transform.parent = prefab.transform;
        template._center = centre.AddComponent<EntityBulletCenter>();
        template._center._bullet = template;
        AddPrefab("EntityPool", prefab);
        // The bullet comes from the EntityPool template added above.
        EntityBullet bullet = EntityBullet.GetEntityBullet();
        int done = -1, destroyed = 0;
        List<int> hits = new List<int>();
        bullet._fatherId = 3;
        bullet._onComplete = id => done = id;
        bullet._onDestroy = () => destroyed++;
        bullet._onHitEntityCharacter = hits.Add;
        bullet.SetType(2);
        // The type sets its center to layer BulletType_<type>.
        Assert.Equal(LayerMask.NameToLayer("BulletType_2"), bullet._center.gameObject.layer);
        bullet.DoFire(Vector3.zero, new Vector3(0, 0, 4), 0.2f);
        PlayerLoop.RunFrames(5);
        Assert.Equal(-1, done);
        Assert.InRange(bullet.transform.position.z, 1f, 3f);
        PlayerLoop.RunFrames(6);
        // When the flight to z = 4 ends, the complete callback gets the father id 3 and the
        // destroy callback runs once.
        Assert.Equal(3, done);
        Assert.Equal(1, destroyed);
        Near(new Vector3(0, 0, 4), bullet.transform.position);
        // Trigger messages from the engine: a unit's body counts as a hit each time, anything else ends the bullet.
        EntityController enemy = new GameObject("enemy").AddComponent<EntityController>();
        enemy._id = 5;
        GameObject body = new GameObject("body");
        body.transform.parent = enemy.transform;
        body.AddComponent<EntityCharacter>()._father = enemy;
        Collider hitBox = body.AddComponent<SphereCollider>();
        bullet.SendMessage("OnTriggerEnter", hitBox);
        bullet._center.SendMessage("OnTriggerStay", hitBox);
        // An EntityCharacter collider counts as a hit on both the bullet and its center, on enter
        // and on stay, and gives the owner's id 5 each time.
        Assert.Equal(new List<int> { 5, 5 }, hits);
        bullet._center.SendMessage("OnTriggerEnter", new GameObject("wall").AddComponent<BoxCollider>());
        // A collider without an EntityCharacter ends the bullet, so the destroy count rises to 2.
        Assert.Equal(2, destroyed);
        bullet.DoKill();
        Assert.False(bullet.gameObject.activeSelf);
        // A killed bullet is deactivated and is the instance handed out next.
        Assert.Same(bullet, EntityBullet.GetEntityBullet());
        NoErrors();
    }

    [Fact]
    public void EventBusDispatchesToEachListenerShape()
    {
        Scene();
        // The dispatcher is static, so it is cleared before this test's listeners are added.
        EventDispatcher.ClearAll();
        List<string> got = new List<string>();
        GameObject thing = new GameObject("thing");
        VoidStringDelegate onText = x => got.Add("text " + x);
        EventDispatcher.AddListener(1, onText);
        EventDispatcher.AddListener(1, (VoidObjectDelegate)(o => got.Add("object " + o.name)));
        EventDispatcher.AddListener(1, (VoidIdentityObjectDelegate)((i, o) => got.Add("id object " + i + o.name)));
        EventDispatcher.AddListener(1, (VoidIntDelegate)(i => got.Add("id " + i)));
        EventDispatcher.AddListener(1, (VoidIntStringDelegate)((i, x) => got.Add("system " + x + i)));
        EventDispatcher.AddListener(1, (VoidUnityObjintDelegate)((o, i) => got.Add("object id " + o.name + i)));
        EventDispatcher.Dispatch(1, "a");
        EventDispatcher.Dispatch(1, thing);
        EventDispatcher.Dispatch(1, 2, thing);
        EventDispatcher.Dispatch(1, 3);
        EventDispatcher.Dispatch(1, "bag", 1);
        EventDispatcher.Dispatch(1, thing, 4);
        EventDispatcher.Dispatch(2, "nobody listens");
        EventDispatcher.RemoveListener(1, onText);
        EventDispatcher.Dispatch(1, "gone");
        // Each dispatch reaches only the listener whose delegate shape fits its arguments. A
        // dispatch to id 2, with no listeners, adds nothing, and "gone" finds no text listener
        // after the removal.
        Assert.Equal(new List<string> { "text a", "object thing", "id object 2thing", "id 3", "system bag1", "object id thing4" }, got);
        got.Clear();
        // The components that forward engine messages.
        EventDispatcher.AddListener(1, onText);
        // onText is added under both 1 and -998, yet each forwarded text below appears once.
        EventDispatcher.AddListener(-998, onText);
        EventReciver reciver = new GameObject("area").AddComponent<EventReciver>();
        reciver._id = 1;
        // A trigger enter forwards the collider's object, "thing", to the object listener on the
        // receiver's id.
        reciver.SendMessage("OnTriggerEnter", thing.AddComponent<BoxCollider>());
        reciver.SendMessage("OnEvent", "b");
        EntityController unit = new GameObject("unit").AddComponent<EntityController>();
        unit._id = 1;
        unit.enabled = false;
        AnimationEventDispatch anim = unit.gameObject.AddComponent<AnimationEventDispatch>();
        anim._entityController = unit;
        anim.SendMessage("OnEvent", "c");
        BoxAnimationEventDispatch box = new GameObject("box").AddComponent<BoxAnimationEventDispatch>();
        // With its id unset, the box forwards nothing; after id 1 is set, "d" reaches the text
        // listener.
        box.SendMessage("OnAnimEvent", "unset");
        box.id = 1;
        box.SendMessage("OnAnimEvent", "d");
        ButtonEvent button = new GameObject("button").AddComponent<ButtonEvent>();
        button._buttonName = "ok";
        button.OnButtonClick();
        // Clicking forwards the button name as text and deactivates the button.
        Assert.False(button.gameObject.activeSelf);
        Assert.Equal(new List<string> { "object thing", "text b", "text c", "text d", "text ok" }, got);
        // GameObjectBinder hears its object's enable, despawn, disable and destroy.
        GameObject held = new GameObject("held");
        held.AddComponent<GameObjectBinder>();
        AddPrefab("EntityPool", held);
        // The spawn returns a clone, so the events are read from the clone's binder, not the
        // template's.
        Transform spawned = PoolManager.Pools["EntityPool"].Spawn(held.transform);
        GameObjectBinder binder = spawned.GetComponent<GameObjectBinder>();
        got.Clear();
        binder.onEnableEvent = () => got.Add("enable");
        binder.onDisableEvent = () => got.Add("disable");
        binder.onDespawnedEvent = () => got.Add("despawned");
        binder.onDestroyEvent = () => got.Add("destroy");
        PoolManager.Pools["EntityPool"].Despawn(spawned);
        PoolManager.Pools["EntityPool"].Spawn(held.transform);
        Object.Destroy(spawned.gameObject);
        PlayerLoop.RunFrames(1);
        // A despawn raises despawned and then disable; the next spawn returns the same clone and
        // raises enable; destroying it raises disable and then destroy.
        Assert.Equal(new List<string> { "despawned", "disable", "enable", "disable", "destroy" }, got);
        NoErrors();
    }
}
