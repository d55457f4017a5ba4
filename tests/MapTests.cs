// Map loader and dungeon flow: the shipped map 101 and monster table loaded through LocalResMgr, waves to the level's end.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the map loader and dungeon flow against shipped map 101 and against small XML maps built
/// inline, recording spawns and level ends through CreateScene's hooks.
/// </summary>
public class MapTests
{
    // Plays Main's part: pumps the timers and the resource manager every frame.
    class Pump : MonoBehaviour
    {
        /// <summary>
        /// Timers first, then the resource manager, once per frame.
        /// </summary>
        void Update()
        {
            TimeManager.Update();
            LocalResMgr.Instance.Update();
        }
    }

    /// <summary>
    /// The shipped map's XML, read directly by the missing-id test so it can change ids before
    /// loading.
    /// </summary>
    static readonly string MapXml = Path.Combine(Host.Repo, "003_BTEngine", "Data", "map", "xml", "101.xml");
    /// <summary>
    /// Every object the spawn hook makes, in spawn order; tests read names and indexes from it.
    /// </summary>
    List<GameObject> spawned = new List<GameObject>();
    /// <summary>
    /// Each GameEndEvent result in order: true for a win, false for a loss.
    /// </summary>
    List<bool> ends = new List<bool>();
    GameObject player;

    // The scene as the dungeon holds it, then the game logic's LoadGameMap call (xmlName "nil": the table alone).
    void Load(string xmlName)
    {
        // LocalResMgr's statics are reset along with the host, so bundles cached by an earlier
        // test are not reused.
        Host.Reset();
        Host.ResetResMgr();
        Host.PlaceBundle("map/table", "Settings/cs_shuaguaiqi.Unity3D");
        Host.PlaceBundle("map/xml", "Map/101.Unity3D");
        // Tagged roots for obstructions and monsters.
        new GameObject("Obstructions").tag = "Obstructions";
        new GameObject("Monsters").tag = "Monsters";
        // Clears CreateScene's level state and its condition listener, so a second Load in one
        // test starts empty.
        CreateScene.FinishGame();
        CreateScene.CurLevelConditionEvent = null;
        MonoBehaviour main = new GameObject("Main").AddComponent<Pump>();
        bool? loaded = null;
        LoadSaveMap.MapLoadFinishEvent = ok => loaded = ok;
        LoadSaveMap.LoadGameMap("Map/101.Unity3D", "Settings/cs_shuaguaiqi.Unity3D", xmlName, "101", main);
        // Waits for a successful load: a false result or no result within 200 fails the test.
        Assert.True(PlayerLoop.RunUntil(() => loaded == true, 200));
    }

    // The game logic's model list for monster type ids (no models to load).
    static SceneBattleLoading Models(List<int> types, List<int> weapons)
    {
        // An empty ModelPrefab for each type id, so battle loading has entries without loading
        // models.
        SceneBattleLoading load = new SceneBattleLoading();
        foreach (int id in types)
            load.mModelPrefab[id] = new ModelPrefab();
        return load;
    }

    // The game logic's part once the map is in: spawn hooks, win/lose listener, the player, then battle detection.
    void StartBattle(params LevelConditionParam[] conditions)
    {
        LoadModelToPool.funcAddGameUnitTypeId = Models;
        // Names each spawned object after its communicateName, puts it at the param's position and
        // registers it with its wave group, so Kill's death report reaches the right group.
        CreateScene.BrithCommunicateEvent = (waveGroup, list) =>
        {
            foreach (ObjectParam op in list)
            {
                GameObject go = new GameObject(op.communicateName.ToString());
                go.transform.position = op.transform.position;
                spawned.Add(go);
                CreateScene.SetWaveGroupCommunicate(waveGroup, go, op);
            }
        };
        CreateScene.GameEndEvent = win => ends.Add(win);
        CreateScene.mLevelCondition.AddRange(conditions);
        player = new GameObject("player");
        player.AddComponent<CapsuleCollider>();
        CreateScene.mPlayerObject = player;
        // Battle detection starts after the hooks, the conditions and the player are in place.
        CreateScene.StartBattleDetection();
    }

    /// <summary>
    /// Deactivates the object before reporting its death.
    /// </summary>
    static void Kill(GameObject go)
    {
        go.SetActive(false);
        CreateScene.OnCommunicateDeath(go);
    }

    [Fact]
    public void ShippedMapRegistersWavesGroupsAndObstructions()
    {
        Load("101");
        Assert.Equal(new[] { 1, 2 }, CreateScene.mAllBirthCommunicateWaveList.Keys.OrderBy(k => k));
        Assert.Equal(new[] { 101, 201 }, CreateScene.mAllBirthCommunicateGroupList.Keys.OrderBy(k => k));
        BoxCollider box = CreateScene.mAllBirthCommunicateWaveList[1].mBirthTriggerGameObjectGame.GetComponent<BoxCollider>();
        Assert.Equal((true, new Vector3(4, 2, 4)), (box.isTrigger, box.size));

        ObjectParam op = CreateScene.mAllBirthCommunicateGroupList[101].mCommunicateList.Single();
        Assert.Equal(new Vector3(1, 0, 8), op.startMoveTo);
        // Skip(1) drops the patrol root itself, which GetComponentsInChildren also returns.
        Assert.Equal(new[] { "point0", "point1" }, op.patrolPoint.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal(new Vector3(0, 0, 12), LoadSaveMap.GetObjectParam(101, 2).startMoveTo);
        // The pair (101, 3) gives no param.
        Assert.Null(LoadSaveMap.GetObjectParam(101, 3));

        SceneObstructionManager door = CreateScene.mAllObstructionList[901];
        Assert.Equal(3f, door.mOutStartTime);
        // Door 901 comes out 3 s after its group starts and stays inactive until then.
        Assert.False(door.CurrentGameObject.activeSelf);
        // LoadPrefab builds the door's model, with its collider and the frame on the
        // SceneCollision layer.
        CreatePrefab.LoadPrefab();
        Transform model = door.CurrentGameObject.transform.Find("door01");
        Assert.NotNull(model.GetComponent<BoxCollider>());
        Assert.Equal(LayerMask.NameToLayer("SceneCollision"), model.Find("frame").gameObject.layer);
        // The model is written back as semicolon-separated triples: transform first, then the
        // collider's center and size.
        XmlElement saved = new XmlDocument().CreateElement("ObjectObstructions");
        LoadSaveMap.TransformToXML(saved, model);
        LoadSaveMap.ColliderToXML(saved, model);
        Assert.Equal(("0;0;10", "1;1;1", "0;0;0", "1;1;1"), (saved.GetAttribute("position"), saved.GetAttribute("scale"), saved.GetAttribute("center"), saved.GetAttribute("size")));

        // The game preloads the models of the groups that open the level: only wave 1's.
        Assert.False(CreateScene.LoadStoryLinePrefab());
        SceneLoading.LoadBattlePool = Models;
        SceneLoading.Init(LoadSaveMap.allPrefabTypeId, LoadSaveMap.allPrefabWeaponTypeId);
        Assert.Equal(new[] { 20001, 20002, 20003 }, SceneLoading.curScencePrefab.mModelPrefab.Keys.OrderBy(k => k));
        SceneBattleLoading start = SceneLoading.GetStartLoadPrefab(CreateScene.startGameStoryLinePrefabListWaveGroup,
            CreateScene.startGameBossShowPrefabListWaveGroup, CreateScene.startGameEnemyPrefabListWaveGroup);
        Assert.Equal(new[] { 20001 }, start.mModelPrefab.Keys);
    }

    [Fact]
    public void WaveTriggerSpawnsWaitsLoopsAndEndsTheLevel()
    {
        Load("101");
        StartBattle(new LevelConditionParam());
        CreateCommunicateWave wave1 = CreateScene.mAllBirthCommunicateWaveList[1];
        GameObject door = CreateScene.mAllObstructionList[901].CurrentGameObject;
        Transform lift = CreateScene.mAllObstructionList[902].CurrentGameObject.transform;
        PlayerLoop.RunSeconds(1f);
        // Nothing spawns until the player enters a wave trigger.
        Assert.Empty(spawned);

        Collider body = player.GetComponent<Collider>();
        GameObject gate2 = CreateScene.mAllBirthCommunicateWaveList[2].mBirthTriggerGameObjectGame;
        // The trigger is entered by sending OnTriggerEnter with the player's collider.
        wave1.mBirthTriggerGameObjectGame.SendMessage("OnTriggerEnter", body);
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(new[] { "20001" }, spawned.Select(g => g.name));
        Assert.Equal(new Vector3(1, 0, 8), spawned[0].transform.position);
        Assert.False(wave1.mLineCentre.activeSelf);
        Assert.True(door.activeSelf);

        // Wave 2's gate does nothing while wave 1 lives; the door stays up for 3 s from the group's start.
        gate2.SendMessage("OnTriggerEnter", body);
        PlayerLoop.RunSeconds(1f);
        Assert.Single(spawned);
        Assert.True(door.activeSelf);
        PlayerLoop.RunSeconds(1.5f);
        Assert.False(door.activeSelf);

        Kill(spawned[0]);
        // With wave 1 dead, the next enemy point is line_2.
        Assert.Equal("line_2", CreateScene.GetNextEnemyPoint().name);
        PlayerLoop.RunSeconds(1.5f);
        // 1.5 s after the kill, obstruction 902 has moved to (0, 2, 16) without a new spawn.
        Assert.Equal(new Vector3(0, 2, 16), lift.position);
        Assert.Single(spawned);
        // Wave 2 loops twice: each entry spawns its group, then the gate shuts.
        gate2.SendMessage("OnTriggerEnter", body);
        PlayerLoop.RunSeconds(0.5f);
        gate2.SendMessage("OnTriggerEnter", body);
        PlayerLoop.RunSeconds(0.5f);
        // Two entries 0.5 s apart give two 20002 spawns, and then wave 2's gate is inactive.
        Assert.Equal(new[] { "20001", "20002", "20002" }, spawned.Select(g => g.name));
        Assert.False(gate2.activeSelf);

        Kill(spawned[1]);
        // The level ends only when the last spawned monster dies; 2 s more add no second end.
        Assert.Empty(ends);
        Kill(spawned[2]);
        Assert.Equal(new[] { true }, ends);
        PlayerLoop.RunSeconds(2f);
        Assert.Single(ends);
    }

    [Fact]
    public void CountdownReportsEachSecondAndLosesOnce()
    {
        Load("nil");
        List<int> times = new List<int>();
        CreateScene.CurTimeEvent = t => times.Add(t);
        // A 3 s countdown reports 2, 1 and 0; 6 s of play still bring a single loss.
        StartBattle(new LevelConditionParam { levelCondition = eLevelConditionType.passFail, gamePassFail = eGamePassFailParam.timeEnd, mPassFailTimeEnd = 3 });
        PlayerLoop.RunSeconds(6f);
        Assert.Equal(new[] { 2, 1, 0 }, times);
        Assert.Equal(new[] { false }, ends);
    }

    [Fact]
    public void ReachingTheEndPointWinsBeforeTheClockRunsOut()
    {
        Load("nil");
        // End point (0, 0, 20) against a 4 s limit: at (0, 0, 19) the player wins. Although 6.5 s
        // pass in all, ends holds only that win.
        StartBattle(new LevelConditionParam { gamePassWin = eGamePassWinParam.playerMoveEnd, mPassWinPlayerMoveEnd = new Vector3(0, 0, 20) },
            new LevelConditionParam { levelCondition = eLevelConditionType.passFail, gamePassFail = eGamePassFailParam.timeEnd, mPassFailTimeEnd = 4 });
        PlayerLoop.RunSeconds(1.5f);
        Assert.Empty(ends);
        player.transform.position = new Vector3(0, 0, 19);
        PlayerLoop.RunSeconds(5f);
        Assert.Equal(new[] { true }, ends);
    }

    /// <summary>
    /// Shared transform attributes: origin, no rotation, unit scale.
    /// </summary>
    const string At = "position='0;0;0' rotation='0;0;0' scale='1;1;1'";

    static string Wave(int wave, string groups)
    {
        // A wave that starts with the battle: LastStartTime trigger at 0, spawned by the player.
        return $"<ObjectType objectNeme='w' {At} enemyWave='{wave}' lastEnemyWave='0' enemySponsorType='player' enemySponsorID='0' enemyBirthTriggerType='LastStartTime'><BirthTriggerType triggerLastStartTime='0' />{groups}</ObjectType>";
    }

    // A group of one member; an outBossHP group waits on group 1 of its wave.
    static string Group(int wave, int group, string type, string trigger, int enemyMapID)
    {
        // Every group starts as enemyType1 'boss'; the second map below swaps group 1's to
        // 'monster'. With outBossHP at 50, group 2 of wave 4 waits on group 1's boss HP.
        return $"<EnemyGroupType enemyName='g' {At} enemyGroup='{group}' enemyWave='{wave}' enemyLastGroup='{(trigger == "outBossHP" ? 1 : 0)}' enemyType='{type}' enemyType1='boss' enemyActivateTriggerType='{trigger}'>"
            + $"<ActivateTriggerType lastOutTime='0' outBossHP='50' /><MonsterEnemy enemyMapID='{enemyMapID}' {At} /></EnemyGroupType>";
    }

    [Fact]
    public void CameraEventAndBossHpGroupsRunToTheLevelEnd()
    {
        Load("nil");
        SmoothFollow follow = new GameObject("camera").AddComponent<SmoothFollow>();
        new GameObject("SceneBasic").AddComponent<SceneBasic>()._camera = follow.transform;
        // Wave 3 moves the camera and fires an event; wave 4 has a monster group and a boss-HP
        // group.
        LoadSaveMap.LoadMap("<XML><Enemy>" + Wave(3, Group(3, 1, "cameraOffset", "lastOutTime", 4) + Group(3, 2, "eventTrigger", "lastOutTime", 5))
            + Wave(4, Group(4, 1, "monster", "lastOutTime", 2) + Group(4, 2, "monster", "outBossHP", 1)) + "</Enemy></XML>", true);
        List<string> events = new List<string>();
        // The event hook records "id:msg" and calls done at once, so its group can finish.
        CreateScene.BrithEventTriggerEvent = (id, msg, done) => { events.Add(id + ":" + msg); done(); };
        StartBattle(new LevelConditionParam());
        PlayerLoop.RunSeconds(0.3f);
        // After 0.3 s the camera offset group has set distance 8, height 4 and angle 90 without
        // isDirectSet.
        Assert.Equal((8f, 4f, 90f, false), (follow.distance, follow.height, follow.angle, follow.isDirectSet));
        Assert.Equal(new[] { "open_gate:t1" }, events);
        Assert.True(CreateScene.mAllBirthCommunicateGroupList[302].isFinish);
        Assert.False(CreateScene.mAllBirthCommunicateGroupList[301].isFinish);
        Assert.Equal(new[] { "20002" }, spawned.Select(g => g.name));

        // Against outBossHP 50: 120 of 200 is 60% and spawns nothing; 80 of 200 is 40% and brings
        // 20001.
        CreateScene.SetBossHP(spawned[0], 200, 120);
        PlayerLoop.RunSeconds(0.5f);
        Assert.Single(spawned);
        Assert.True(CreateScene.mAllBirthCommunicateGroupList[301].isFinish);
        CreateScene.SetBossHP(spawned[0], 200, 80);
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(new[] { "20002", "20001" }, spawned.Select(g => g.name));
        Kill(spawned[0]);
        Assert.Empty(ends);
        Kill(spawned[1]);
        Assert.Equal(new[] { true }, ends);

        // A boss-death win listed after the all-dead one: killing the boss wins while a plain group still lives.
        Load("nil");
        spawned.Clear();
        ends.Clear();
        LoadSaveMap.LoadMap("<XML><Enemy>" + Wave(5, Group(5, 1, "monster", "lastOutTime", 2).Replace("'boss'", "'monster'")
            + Group(5, 2, "monster", "lastOutTime", 1)) + "</Enemy></XML>", true);
        StartBattle(new LevelConditionParam(), new LevelConditionParam { gamePassWin = eGamePassWinParam.bossDeath });
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(new[] { "20002", "20001" }, spawned.Select(g => g.name));
        Kill(spawned[1]);
        Assert.Equal(new[] { true }, ends);
    }

    [Fact]
    public void MissingEnemyIdLeavesItsGroupEmpty()
    {
        Load("nil");
        List<string> warnings = new List<string>();
        // Collects warning texts, so the assert can find the one that names 10103.
        Application.RegisterLogCallback((msg, stack, type) => { if (type == LogType.Warning) warnings.Add(msg); });
        bool? loaded = null;
        LoadSaveMap.MapLoadFinishEvent = ok => loaded = ok;
        // Id 2 becomes 3 in the shipped XML: the load still succeeds, group 201 loads empty and
        // group 101 keeps its member.
        Assert.True(LoadSaveMap.LoadMap(File.ReadAllText(MapXml).Replace("enemyMapID=\"2\"", "enemyMapID=\"3\""), true));
        Assert.True(loaded);
        Assert.Contains(warnings, w => w.Contains("10103"));
        Assert.Empty(CreateScene.mAllBirthCommunicateGroupList[201].mCommunicateList);
        Assert.Single(CreateScene.mAllBirthCommunicateGroupList[101].mCommunicateList);

        // A missing id drops only its own member: the next monster of the group still comes.
        Load("nil");
        // A member with id 3 is put before the id 2 one; only the id 2 member stays in group 201.
        Assert.True(LoadSaveMap.LoadMap(File.ReadAllText(MapXml).Replace("<MonsterEnemy enemyMapID=\"2\"",
            "<MonsterEnemy enemyMapID=\"3\" position=\"0;0;13\" /><MonsterEnemy enemyMapID=\"2\""), true));
        Assert.Equal(2, CreateScene.mAllBirthCommunicateGroupList[201].mCommunicateList.Single().enemyMapID);
    }

    [Fact]
    public void ScenePiecesBuildWavesHandOutGoldAndPlay()
    {
        Host.Reset();
        CreateScene.mPlayerObject = new GameObject("player");
        BattleUnitBuilder builder = new GameObject("builder").AddComponent<BattleUnitBuilder>();
        builder._wave = new[] { new GameObject("a").transform, new GameObject("b").transform };
        builder._wave[1].position = new Vector3(3, 0, 0);
        List<Vector3> built = new List<Vector3>();
        builder._onUnitBuild = p => built.Add(p);
        // BuildWave builds one unit at each wave point, in array order.
        BattleUnitBuilder._instance.BuildWave();
        Assert.Equal(new[] { Vector3.zero, new Vector3(3, 0, 0) }, built);
        // After three deaths, nothing is rebuilt at 1.9 s; by 2.1 s a second wave of two has been
        // built, 4 in all.
        builder.OnUnitDead();
        builder.OnUnitDead();
        builder.OnUnitDead();
        PlayerLoop.RunSeconds(1.9f);
        Assert.Equal(2, built.Count);
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(4, built.Count);

        SpawnPool pool = new GameObject("EffectPool").AddComponent<SpawnPool>();
        GameObject goldPrefab = new GameObject("gold");
        goldPrefab.AddComponent<GlodPracticeCollider>();
        // The coin spawns at (5, 0, 0) through the pool, so it can be checked in the despawned
        // list afterwards.
        Transform gold = pool.Spawn(goldPrefab.transform, new Vector3(5, 0, 0), Quaternion.identity);
        List<int> paid = new List<int>();
        GlodPracticeCollider coin = gold.GetComponent<GlodPracticeCollider>();
        coin.OnGoldEvent = (t, type, id, num) => paid.AddRange(new[] { type, id, num });
        // The player at the origin, 5 units away, gets nothing for 1 s. Moved to (4, 0, 0), 1 unit
        // away, they are paid the 2nd to 4th Spwan arguments (1, 7, 100), and the coin goes back
        // to the pool inactive.
        coin.Spwan(3, 1, 7, 100, 2, 0);
        PlayerLoop.RunSeconds(1f);
        Assert.Empty(paid);
        CreateScene.mPlayerObject.transform.position = new Vector3(4, 0, 0);
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(new[] { 1, 7, 100 }, paid);
        Assert.False(gold.gameObject.activeSelf);
        Assert.Contains(gold, pool.prefabPools["gold"].despawned);

        PlayParticSystem sparks = new GameObject("sparks").AddComponent<PlayParticSystem>();
        GameObject child = new GameObject("spark");
        child.transform.parent = sparks.transform;
        child.SetActive(false);
        sparks.mPartics = new[] { child.AddComponent<ParticleSystem>() };
        // Play turns on the inactive child and starts its particle system.
        sparks.Play();
        Assert.True(child.activeSelf && sparks.mPartics[0].isPlaying);

        GameObject storyRoot = new GameObject("StoryLine");
        // The story-line root stays inactive while its StoryLinePrefab instance is set.
        storyRoot.SetActive(false);
        StoryLinePrefab._instance = storyRoot.AddComponent<StoryLinePrefab>();
        List<string> music = new List<string>();
        StoryLinePrefab.StoryLineMusicEvent = (group, id, name) => music.Add(group + "/" + id + "/" + name);
        MapOriginalSource source = new GameObject("waterfall").AddComponent<MapOriginalSource>();
        source.groudid = 2;
        source.gui = 5;
        source.delay = 0.5f;
        source.playerMusicName = "water";
        // A 0.5 s delay: nothing at 0.4 s, then one "group/id/name" report at 0.6 s.
        source.Play();
        PlayerLoop.RunSeconds(0.4f);
        Assert.Empty(music);
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(new[] { "2/5/water" }, music);
    }
}
