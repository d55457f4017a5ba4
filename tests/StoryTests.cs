// Story lines and cutscene events: the shipped story_001 bundle is loaded through LocalResMgr and
// its events are fired on made-up targets, as the timeline would at their points.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each case calls Setup, which fills story, ui and pool; hero is set by the cases that spawn one.
/// Most static hooks on StoryLinePrefab, SysOpenCallEvent and EventDispatcher are set just before
/// the call they serve and cleared right after it.
/// </summary>
public class StoryTests
{
    /// <summary>
    /// Static because xUnit builds a new instance for every case; the tables are loaded once per
    /// run and stay loaded.
    /// </summary>
    static bool tablesLoaded;
    GameObject story;
    StoryLinePrefab ui;
    SpawnPool pool;
    Transform hero;

    static void Pump(Func<bool> done)
    {
        // LocalResMgr is ticked by hand each frame so its loads progress; the wait fails the case
        // after 300 frames, and one extra frame follows once the condition holds.
        Assert.True(PlayerLoop.RunUntil(() => { LocalResMgr.Instance.Update(); return done(); }, 300));
        PlayerLoop.Frame();
    }

    static Vector3 At(float x, float y)
    {
        // Scales fractions of a 1280x720 screen to UI units: At(0.1f, -0.2f) is (128, -144, 0).
        return new Vector3(1280 * x, 720 * y, 0);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Tweened positions land within float error, so they are compared within 0.01, and both
        // are printed on failure.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    // The event on story_001/<child>, its fields set as the story's inspector would.
    T Event<T>(string child, object fields = null) where T : Component
    {
        // Looks up the component on the named child of story_001, then copies each property of the
        // anonymous object onto the field of T with the same name, public or not; a property with
        // no matching field makes GetField return null and SetValue throw.
        T e = story.transform.Find("story_001/" + child).GetComponent<T>();
        // The component is the same object on every call, so fields set by an earlier call stay
        // set; Move reusing moveToTransform and the second shake reusing curCamera both rely on
        // this.
        if (fields != null)
            foreach (PropertyInfo p in fields.GetType().GetProperties())
                typeof(T).GetField(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(e, p.GetValue(fields));
        return e;
    }

    // The latest copy the story UI made of a template.
    Transform Clone(string template)
    {
        // Walks only the direct children of the story UI and keeps the last match in sibling
        // order; it returns null when no copy exists yet.
        Transform last = null;
        foreach (Transform t in ui.transform)
            if (t.name == template + "(Clone)")
                last = t;
        return last;
    }

    static void Click(Transform button)
    {
        // Calls the handler directly with the button's own GameObject, so no input or collider is
        // involved.
        button.GetComponent<StoryButtonClick>().OnButtonClick(button.gameObject);
    }

    // The scene's part: UI root, pools, the story UI and a hero model from their bundles, the story tables
    // through TableMgr (the game logic hands each table to its Load), then the story line itself.
    void Setup()
    {
        // Host and resource manager are reset and the story UI's static instance and click event
        // cleared, so nothing from an earlier case is reused.
        Host.Reset();
        Host.ResetResMgr();
        StoryLinePrefab._instance = null;
        StoryLinePrefab.OnClickStoryLineEvent = null;
        // Each entry is a folder name and a resource path split at the space: "tables
        // Tables/storyline" places bundle story/tables as Tables/storyline.Unity3D.
        foreach (string b in new[] { "startcfg Settings/startcfg", "tables Tables/storyline", "ui UI/StoryLinePrefab", "unit Unit/Unit_Entity/hero", "story_001 StoryLine/story_001" })
            Host.PlaceBundle("story/" + b.Split(' ')[0], b.Split(' ')[1] + ".Unity3D");
        new GameObject("UI Root").AddComponent<UIRoot>();
        GameObject main = new GameObject("Main");
        // Main stays inactive, so Unity runs none of its start-up, yet Main.instance and the owner
        // of the loads below exist.
        main.SetActive(false);
        Main.instance = main.AddComponent<Main>();
        // Named EntityPool, the name the compress-tip events pass as spwanName to take their 3D
        // model from; the hero prefab is added once the model loads.
        pool = new GameObject("EntityPool").AddComponent<SpawnPool>();
        new GameObject("EffectPool").AddComponent<SpawnPool>();
        // A weapon name becomes a param whose left part is the name plus _l, so sword is listed as
        // sword_l and axe as axe_l in a story's weapon pool.
        StoryLinePrefab.StoryWeaponEvent = w => new WeaponNameParam { _weaponName = w, _partLeft = w + "_l" };
        if (!tablesLoaded)
        {
            // Each table is found by type name in the assembly holding c_storyLineMusic and filled
            // through that type's static Load with the file.
            Assert.True(Host.LoadTables((name, file) => typeof(c_storyLineMusic).Assembly.GetType(name).GetMethod("Load").Invoke(null, new object[] { file })));
            tablesLoaded = true;
        }
        GameObject model = null, uiObj = null;
        // Both loads report through callbacks, so Pump waits until each has handed back its
        // object.
        LocalResMgr.Instance.GetLocalResource(main, "Unit/Unit_Entity/hero.Unity3D", "hero", (p, n, o, c) => model = (GameObject)o, eResourceType.t_gameobject, eOrder.o_default, "");
        LocalResMgr.Instance.InitLocalResource(main, "UI/StoryLinePrefab.Unity3D", "StoryLinePrefab", (p, n, o, c) => uiObj = (GameObject)o, eResourceType.t_gameobject, eOrder.o_ui, "");
        Pump(() => model != null && uiObj != null);
        pool.CreatePrefabPool(new PrefabPool(model.transform));
        // Deactivated before StoryLinePrefab is added, so its Transform fields and button_skip are
        // filled before it starts on activation.
        uiObj.SetActive(false);
        uiObj.tag = "StoryLine";
        ui = uiObj.AddComponent<StoryLinePrefab>();
        // Each public Transform field gets the child with the field's exact name, or null when
        // there is none; button_skip is a UILabel under button, so it is set by hand.
        foreach (FieldInfo f in typeof(StoryLinePrefab).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.FieldType == typeof(Transform))
                f.SetValue(ui, uiObj.transform.Find(f.Name));
        ui.button_skip = uiObj.transform.Find("button/button_skip").GetComponent<UILabel>();
        uiObj.SetActive(true);

        // PlayStoryLine loads story_001 and calls StartStoryLine when it begins; the story object
        // is read only after that, and its camera is then tagged StoryLineCamera.
        bool started = false;
        StoryLinePrefab.StartStoryLine = () => started = true;
        StoryLinePrefab.PlayStoryLine("story_001");
        Pump(() => started);
        story = StoryLinePrefab.curStoryLineGameObject;
        story.transform.Find("story_001/Camera").tag = "StoryLineCamera";
    }

    // A hero from the pool (table row 101) under the story's Actors.
    Transform SpawnHero()
    {
        // Row 101 names the prefab and the animation fields set the Animator's state integer to 3;
        // the hero is taken as Actors' first child, so Actors must be empty beforehand.
        Event_SpawnObject spawn = Event<Event_SpawnObject>("Spawn", new { id = 101, parentObject = story.transform.Find("story_001/Actors"),
            spawnPosition = new Vector3(1, 0, 2), mAnimationName = "state", mInt = 3 });
        spawn.Spawn();
        return spawn.parentObject.GetChild(0);
    }

    [Fact]
    public void StoryLine_LoadsFromBundle_PlaysAndStops()
    {
        Setup();
        Cutscene cutscene = Cutscene.Find("story_001");
        Assert.True(cutscene.isPlaying);
        // The cutscene sits under the story object, which End keeps as curStoryLine to remove when
        // it plays.
        Assert.Same(story, cutscene.transform.parent.gameObject);
        // The skip label comes from cstr_skipStory, with Skip as the fallback.
        Assert.Equal(c_init_info.GetValue("cstr_skipStory", "Skip"), ui.button_skip.text);
        // The story camera must see exactly these layers, among them UIStory, where spawned actors
        // and tip models are moved.
        Assert.Equal(LayerMask.GetMask("Default", "SceneGround", "player", "UIStory", "GameUnit_Collision", "GameUnit_NoCollision", "ShadowQuad"),
            Event<Camera>("Camera").cullingMask);
        Assert.False(Event<Curve>("Curve").enabled);
        Assert.False(ui.SwitchScreen.GetComponent<TweenAutoPlayer>().enabled);
        Event_CutsceneEnd end = Event<Event_CutsceneEnd>("End");
        Assert.Same(story, end.curStoryLine);

        // Setting id 101 first lets SetPrefabName read row 101 from the Spawn event; Clear drops
        // entries gathered earlier, so only this story's lists are checked.
        Event<Event_SpawnObject>("Spawn", new { id = 101 });
        StorySpwanPrefab.Clear();
        StorySpwanPrefab.SetPrefabName(story);
        ModelPrefab models = StorySpwanPrefab.storyPrefab.mStoryPrefab[story];
        Assert.Equal(new List<string> { "hero" }, models.mEntityPool);
        Assert.Contains("sword_l", models.mWeaponPool);

        hero = SpawnHero();
        Event<Event_SetBubbleTips>("Tips", new { mTargetObject = hero }).PlayBubbleTips();
        Transform bubble = Clone("bubbleTips");
        bool stopped = false;
        StoryLinePrefab.StopStoryLine = () => stopped = true;
        // Ending the story calls StopStoryLine, and after a frame for Destroy to take effect the
        // story and its bubble compare equal to null, while the hero is back in the pool,
        // inactive, and the spawn list is empty.
        end.Play();
        PlayerLoop.Frame();
        Assert.True(stopped);
        Assert.True(story == null && bubble == null);
        Assert.False(hero.gameObject.activeSelf);
        Assert.Empty(pool.prefabPools["hero"].spawned);
        Assert.Empty(StoryLinePrefab.mSpwanPrefabParam);
        // The switch-screen tween stays disabled until PlaySwitchScreen turns it on.
        StoryLinePrefab.PlaySwitchScreen();
        Assert.True(ui.SwitchScreen.GetComponent<TweenAutoPlayer>().enabled);

        // A main-screen story line is only loaded; an unknown cutscene is left waiting.
        bool loaded = false;
        StoryLinePrefab.storyLineLoadFinish = () => loaded = true;
        // LoadStoryLine reports through storyLineLoadFinish and leaves the cutscene stopped;
        // PlayCutscene returns false for a name not loaded, keeping it in awaitPlayStory, and true
        // for story_001.
        StoryLinePrefab.LoadStoryLine("story_001");
        Pump(() => loaded);
        StoryLinePrefab.storyLineLoadFinish = null;
        Assert.False(Cutscene.Find("story_001").isPlaying);
        Assert.False(ui.PlayCutscene("story_002"));
        Assert.Equal("story_002", StoryLinePrefab.awaitPlayStory);
        Assert.True(ui.PlayCutscene("story_001"));
        Assert.True(Cutscene.Find("story_001").isPlaying);
    }

    [Fact]
    public void CutscenePlayers_StartAndTimeACutscene()
    {
        Setup();
        Cutscene cutscene = Cutscene.Find("story_001");
        cutscene.Stop();
        PlayCutscene player = new GameObject("player").AddComponent<PlayCutscene>();
        player.cutsceneName = "story_001";
        // delay is an absolute time, Time.time plus half a second, so the cutscene is still
        // stopped at 0.3 s and playing by 0.6 s.
        player.delay = Time.time + 0.5f;
        PlayerLoop.RunSeconds(0.3f);
        Assert.False(cutscene.isPlaying);
        PlayerLoop.RunSeconds(0.3f);
        Assert.True(cutscene.isPlaying);

        cutscene.Stop();
        emRunType runType = GlobalVariable_Unity._runType;
        GameObject timer = new GameObject("timer");
        // Kept inactive while its fields are set; activating it copies runType into the global run
        // type, which is then put back.
        timer.SetActive(false);
        ShowCutsceneTime show = timer.AddComponent<ShowCutsceneTime>();
        show.runType = emRunType.rt_gamelocal;
        show.mTime = timer.AddComponent<UILabel>();
        show.cutsceneName = "story_001";
        timer.SetActive(true);
        Assert.Equal(emRunType.rt_gamelocal, GlobalVariable_Unity._runType);
        GlobalVariable_Unity._runType = runType;
        show.Play();
        PlayerLoop.RunFrames(5);
        Assert.True(cutscene.isPlaying);
        // The shown time is the label's text parsed as a float, here 0.1 after five frames,
        // compared to four decimals.
        Assert.Equal(0.1f, float.Parse(show.mTime.text), 4);
        show.Stop();
        Assert.False(cutscene.isPlaying);
    }

    [Fact]
    public void CameraEvents_SetDepthViewFocusShakeAndLight()
    {
        Setup();
        Camera cam = Event<Camera>("Camera");
        Event<Event_CameraDepth>("Camera", new { curCamera = cam, depth = 5f }).SetDepth();
        Assert.Equal(5f, cam.depth);
        Event<Event_CameraFieldOfView>("Camera", new { curCamera = cam, mValue = 35 }).SetValue();
        Assert.Equal(35f, cam.fieldOfView);
        // The action's input is not used as is: 4.5 lands the field of view on 45, and 0.5 given
        // to the light's action gives an intensity of 4.
        Event<Action_CameraFieldOfView>("Camera", new { curCamera = cam }).SetFieldOfView(4.5f);
        Assert.Equal(45f, cam.fieldOfView);
        Event<Action_LightStrength>("Light").SetFieldOfView(0.5f);
        Assert.Equal(4f, Event<Light>("Light").intensity);

        Transform target = new GameObject("target").transform;
        // Focus adds a DepthOfFieldScatter aimed at the target and removes it once the 0.5 s show
        // time is over.
        Event<Event_CameraFocus>("Camera", new { curCamera = cam, targetObject = target, mShowTime = 0.5f }).SetFocus();
        Assert.Same(target, cam.GetComponent<DepthOfFieldScatter>().focalTransform);
        PlayerLoop.RunSeconds(0.6f);
        Assert.Null(cam.GetComponent<DepthOfFieldScatter>());

        // The shaken camera sits on another object than the event's; the event's own object stays put.
        Camera shaken = new GameObject("ShakenCamera").AddComponent<Camera>();
        Vector3 start = new Vector3(0, 2, -8);
        shaken.transform.localPosition = start;
        Vector3 own = cam.transform.localPosition;
        Event_CameraShake shake = Event<Event_CameraShake>("Camera", new { curCamera = shaken, mShowTime = 0.3f });
        shake.Play();
        PlayerLoop.RunFrames(3);
        // The shake moves the camera within three frames, puts it back exactly at its start after
        // 0.3 s, then removes its ShakeCameraStoryLine.
        Assert.NotEqual(start, shaken.transform.localPosition);
        PlayerLoop.RunSeconds(0.3f);
        Assert.Equal(start, shaken.transform.localPosition);
        Assert.Equal(own, cam.transform.localPosition);
        Assert.Null(shaken.GetComponent<ShakeCameraStoryLine>());
        // curCamera and the 0.3 s show time are still set from the last call, so this loop shake
        // acts on the same shaken camera.
        Event<Event_CameraShake>("Camera", new { isLoop = true, shakeType = Event_CameraShake.eShakeType.y, offsetFrom = -0.5f, offsetTo = 0.5f }).Play();
        TweenPosition loop = shaken.GetComponent<TweenPosition>();
        // A y loop shake tweens from start.y plus offsetFrom to start.y plus offsetTo: 2 - 0.5 =
        // 1.5 and 2 + 0.5 = 2.5, keeping x and z.
        Assert.Equal(new object[] { new Vector3(0, 1.5f, -8), new Vector3(0, 2.5f, -8), UITweener.Style.Loop }, new object[] { loop.from, loop.to, loop.style });
        PlayerLoop.RunSeconds(0.4f);
        // The tween is removed after the kept 0.3 s, and the camera is back at its start.
        Assert.Null(shaken.GetComponent<TweenPosition>());
        Assert.Equal(start, shaken.transform.localPosition);
        Assert.Equal(own, cam.transform.localPosition);

        Event<Event_StartStoryLineIsShowGamePrefab>("Camera", new { isStartStoryShowPrefab = false }).Play();
        // The event clears the game-unit layers from the culling mask and leaves UIStory in it.
        Assert.Equal(0, cam.cullingMask & LayerMask.GetMask("GameUnit_Collision", "GameUnit_NoCollision"));
        Assert.NotEqual(0, cam.cullingMask & LayerMask.GetMask("UIStory"));
        // With isGameObject set, the target is found by the name target and handed to the
        // follower's Action_FollowCurve.
        Event<Event_TargetGameObject>("Follower", new { isGameObject = true, mGameObjectname = "target", mGameObject = Event<Transform>("Follower").gameObject }).SetTarget();
        Assert.Same(target, Event<Action_FollowCurve>("Follower").target);
        Action_ScreenFade fade = Event<Action_ScreenFade>("Tips");
        fade.SetFadeValue(0.5f);
        PlayerLoop.Frame();
        Assert.Equal(0.5f, fade.fadeValue);
    }

    [Fact]
    public void ObjectEvents_MoveTurnParentShowAndDestroy()
    {
        Setup();
        GameObject box = new GameObject("box");
        GameObject holder = new GameObject("holder");
        holder.transform.position = new Vector3(5, 0, 0);
        Event<Event_SetObjectPosition>("Objects", new { isGameName = true, mObjectName = "box", position = new Vector3(1, 2, 3) }).SetObjectPosition();
        // With isGameName the box is found by name and placed at position in world space.
        Assert.Equal(new Vector3(1, 2, 3), box.transform.position);
        Event<Event_SetRotation>("Objects", new { mGameObject = box, rotation = new Vector3(0, 90, 0) }).SetRotation();
        Assert.Equal(90f, box.transform.localEulerAngles.y, 3);
        // SetRotationX keeps reapplying: the angles are zeroed, and after one frame x is 30 again
        // while y stays 0.
        Event<Action_SetRotation>("Objects", new { mRotationParent = box }).SetRotationX(30);
        box.transform.localEulerAngles = Vector3.zero;
        PlayerLoop.Frame();
        Assert.Equal(30f, box.transform.localEulerAngles.x, 3);
        Assert.Equal(0f, box.transform.localEulerAngles.y, 3);
        Event<Event_SetObjectParent>("Objects", new { mTarget = box, mParentObject = holder }).SetParent();
        Assert.Same(holder.transform, box.transform.parent);
        // Parenting also moves the box onto the holder, so its world position becomes the holder's
        // (5, 0, 0).
        Assert.Equal(holder.transform.position, box.transform.position);

        Event_SetObjectActiveFlag flag = Event<Event_SetObjectActiveFlag>("Objects", new { mTarget = box });
        // mIsShow is false here, so the first SetState hides the box.
        flag.SetState();
        Assert.False(box.activeSelf);
        flag.mIsShow = true;
        flag.SetState();
        Assert.True(box.activeSelf);
        // A UI target is moved to the story's layer, then hidden.
        Event<Event_SetObjectActiveFlag>("Objects", new { mTarget = (GameObject)null, mTargetName = "holder", isGameObject = true, isUI = true, mIsShow = false }).SetState();
        Assert.False(holder.activeSelf);
        // The layer change reaches the holder's child box as well.
        Assert.Equal(LayerMask.NameToLayer("UIStory"), box.layer);

        Event<Event_DestroyObject>("Objects", new { mTarget = holder }).DestroyObject();
        PlayerLoop.Frame();
        // Destroying the holder takes its child box with it once the frame ends.
        Assert.True(holder == null && box == null);
    }

    [Fact]
    public void ActorEvents_SpawnAnimateMoveAndDespawn()
    {
        Setup();
        hero = SpawnHero();
        Animator animator = hero.GetComponentInChildren<Animator>();
        // A spawned actor keeps the pool name hero, sits at spawnPosition relative to Actors, is
        // moved to UIStory and has one entry in mSpwanPrefabParam.
        Assert.Equal(new object[] { "hero", new Vector3(1, 0, 2), LayerMask.NameToLayer("UIStory"), 3 },
            new object[] { hero.name, hero.localPosition, animator.gameObject.layer, animator.GetInteger("state") });
        Assert.Single(StoryLinePrefab.mSpwanPrefabParam, p => p.modelTransform == hero);

        Transform actors = hero.parent;
        // With parentObject set, the animator event acts on that parent's child, the hero.
        Event<Event_PlayAnimator>("Spawn", new { parentObject = actors, mAnimationName = "run", mBool = true, mSpeed = 1.5f }).Play();
        Assert.Equal(new object[] { true, 1.5f }, new object[] { animator.GetBool("run"), animator.speed });

        Transform mark = new GameObject("mark").transform;
        mark.position = new Vector3(4, 0, 4);
        Event_MoveObject move = Event<Event_MoveObject>("Spawn", new { parentObject = actors, moveToTransform = mark, isMomentMove = true });
        move.Move();
        Assert.Equal(new Vector3(4, 0, 4), hero.position);
        mark.position = new Vector3(8, 0, 0);
        // moveToTransform is still the mark from the earlier call, so a walking move by name sets
        // the hero's NavMeshAgent to the mark's new place at speed 2.
        Event<Event_MoveObject>("Spawn", new { isMomentMove = false, isGameObject = true, mObjectName = "hero", mSpeed = 2f }).Move();
        NavMeshAgent agent = hero.GetComponent<NavMeshAgent>();
        Assert.Equal(new object[] { new Vector3(8, 0, 0), 2f }, new object[] { agent.destination, agent.speed });

        Event<Event_DespawnObject>("Spawn", new { parentObject = actors }).DespawnObject();
        // Despawning empties Actors and returns the hero to the pool's despawned list, inactive
        // and back on GameUnit_Collision.
        Assert.Equal(new object[] { 0, false, LayerMask.NameToLayer("GameUnit_Collision") }, new object[] { actors.childCount, hero.gameObject.activeSelf, hero.gameObject.layer });
        Assert.Contains(hero, pool.prefabPools["hero"].despawned);
    }

    [Fact]
    public void TipEvents_ShowTextsModelsAndEffectsOnTheStoryUI()
    {
        Setup();
        Event<Event_SetSubtitleTips>("Tips", new { idText = 301, mBackName = "subtitle_bg" }).PlaySubtitleTips();
        Transform tip = Clone("subtitleTips");
        UILabel text = tip.Find("Text").GetComponent<UILabel>();
        // Row 301 gives the subtitle's text and font size; the typewriter effect is off, and the
        // background's collider is off without a click trigger.
        Assert.Equal(new object[] { "The city sleeps.", 24, false }, new object[] { text.text, text.fontSize, text.GetComponent<TypewriterEffect>().enabled });
        UISprite back = tip.Find("btn_subtitleTips").GetComponent<UISprite>();
        Assert.Equal(new object[] { "subtitle_bg", false }, new object[] { back.spriteName, back.GetComponent<BoxCollider>().enabled });

        Event<Event_SetCompressTips>("Tips", new { idText = 201, isShreeD = true, spwanName = "EntityPool" }).PlayCompressTips();
        tip = Clone("compressTips");
        Transform model = tip.Find("3DIcon").GetChild(0);
        // At(0.1f, -0.2f) is (128, -144, 0): the 3D model from EntityPool sits there at double
        // scale, turned 180 degrees, on UIStory, while the 2D icon is hidden.
        Assert.Equal(new object[] { "hero", At(0.1f, -0.2f), Vector3.one * 2, LayerMask.NameToLayer("UIStory") },
            new object[] { model.name, model.localPosition, model.localScale, model.gameObject.layer });
        Assert.Equal(180f, model.localEulerAngles.y, 3);
        Assert.False(tip.Find("2DIcon").gameObject.activeSelf);
        UILabel name = tip.Find("Name").GetComponent<UILabel>();
        // Row 201 places name and text too: At(-0.3f, 0.1f) is (-384, 72, 0) and At(0, -0.3f) is
        // (0, -216, 0).
        Assert.Equal(new object[] { "Hero", 26, At(-0.3f, 0.1f) }, new object[] { name.text, name.fontSize, name.transform.localPosition });
        text = tip.Find("Text").GetComponent<UILabel>();
        Assert.Equal(new object[] { "Follow me to the gate.", 22, At(0, -0.3f) }, new object[] { text.text, text.fontSize, text.transform.localPosition });
        PlayerLoop.RunSeconds(1.1f);
        // The tip fades in and is fully shown after 1.1 s.
        Assert.Equal(1f, tip.GetComponent<UIWidget>().alpha);

        Event<Event_SetGenericTips>("Tips", new { mIconName = "npc_icon", mName = "Guard", mText = "Halt!", mPosition = new Vector3(0.5f, 0.5f, 0) }).PlayGenericTips();
        tip = Clone("genericTips");
        // mPosition is a screen fraction as well, At(0.5f, 0.5f) being (640, 360, 0); with an icon
        // name the 3D icon stays hidden.
        Assert.Equal(new object[] { At(0.5f, 0.5f), "npc_icon", false, "Guard", "Halt!" }, new object[] { tip.localPosition,
            tip.Find("2DIcon/icon").GetComponent<UISprite>().spriteName, tip.Find("3DIcon").gameObject.activeSelf,
            tip.Find("name").GetComponent<UILabel>().text, tip.Find("text").GetComponent<UILabel>().text });

        Event<Event_SetCompressEffect>("Tips", new { upStartPositionY = 0.5f, upEndPositionY = 0.4f, downStartPositionY = -0.5f, downEndPositionY = -0.4f })
            .PlayCompressEffect();
        tip = Clone("compressEffect");
        PlayerLoop.RunSeconds(1.1f);
        // After 1.1 s the bars have slid to their end heights: upSprite to 0.4 of 720, 288, and
        // buttonSprite to -288.
        Near(At(0, 0.4f), tip.Find("upSprite").localPosition);
        Near(At(0, -0.4f), tip.Find("buttonSprite").localPosition);

        Event<Event_SetImgEffect>("Tips", new { spriteName = "cg_01", fillDir = Event_SetImgEffect.FillDirection.Vertical, isLeft = true, endValue = 1f,
            duration = 0.5f, mPosition = new Vector3(0.25f, 0, 0) }).PlayImgEffect();
        UISprite sprite = Clone("imgEffect").GetComponent<UISprite>();
        // The sprite starts empty, filled vertically and inverted, at (320, 0, 0); after 0.6 s,
        // past its 0.5 s duration, it is full.
        Assert.Equal(new object[] { "cg_01", UIBasicSprite.Type.Filled, UIBasicSprite.FillDirection.Vertical, true, 0f, At(0.25f, 0) },
            new object[] { sprite.spriteName, sprite.type, sprite.fillDirection, sprite.invert, sprite.fillAmount, sprite.transform.localPosition });
        PlayerLoop.RunSeconds(0.6f);
        Assert.Equal(1f, sprite.fillAmount);

        Action_GreyScreen grey = Event<Action_GreyScreen>("Tips", new { spriteName = "grey" });
        grey.SetGreyValue(1.4f);
        sprite = Clone("greyScreenEffect").Find("back").GetComponent<UISprite>();
        // A grey value of 1.4 is held at 1, and the back sprite covers the whole screen.
        Assert.Equal(new object[] { "grey", Screen.width, Screen.height, 1f, 1f }, new object[] { sprite.spriteName, sprite.width, sprite.height, sprite.alpha, grey.greyValue });

        Event<Event_SetButton>("Tips", new { mLastCutscene = "story_002" }).PlayButton();
        // The button appears only after a delay: absent at once, present after 1.1 s at (128, 72,
        // 0).
        Assert.Null(Clone("button"));
        PlayerLoop.RunSeconds(1.1f);
        Transform button = Clone("button");
        Assert.Equal(At(0.1f, 0.1f), button.localPosition);
        string played = null;
        UnityEngine.Object stopped = null;
        VoidObjectDelegate onStop = o => stopped = o;
        SysOpenCallEvent.PlayEffectCall = n => played = n;
        EventDispatcher.AddListener((int)TableID.StoryStopLine, onStop);
        // Clicking stop plays mLastCutscene through PlayEffectCall and dispatches StoryStopLine
        // with the button's own GameObject.
        Click(button.Find("btn_stopStoryLine"));
        EventDispatcher.RemoveListener((int)TableID.StoryStopLine, onStop);
        SysOpenCallEvent.PlayEffectCall = null;
        Assert.Equal("story_002", played);
        Assert.Same(button.Find("btn_stopStoryLine").gameObject, stopped);
    }

    [Fact]
    public void FlowEvents_DispatchPlayAudioAndMovies()
    {
        Setup();
        List<string> heard = new List<string>();
        VoidStringDelegate listen = heard.Add;
        TableID[] ids = { TableID.StoryLine, TableID.StoryLineIng, TableID.StoryLineEnd };
        foreach (TableID id in ids)
            EventDispatcher.AddListener((int)id, listen);
        Event_StoryLine line = Event<Event_StoryLine>("Flow");
        line.StoryStart();
        line.Storying();
        line.StoryEnd();
        foreach (TableID id in ids)
            EventDispatcher.RemoveListener((int)id, listen);
        // Each call dispatches its own name on its own id, in call order.
        Assert.Equal(new List<string> { "StoryStart", "Storying", "StoryEnd" }, heard);

        string played = null;
        SysOpenCallEvent.PlayEffectCall = n => played = n;
        Event<Event_PlayCutscene>("Flow", new { cutsceneName = "story_002" }).Play();
        SysOpenCallEvent.PlayEffectCall = null;
        Assert.Equal("story_002", played);

        Event_AudioSource audio = Event<Event_AudioSource>("Flow", new { idText = 401 });
        StoryLinePrefab.StoryLineMusicEvent = (group, gui, id) => played = group + "/" + gui + "/" + id;
        audio.Play();
        StoryLinePrefab.StoryLineMusicEvent = null;
        // With StoryLineMusicEvent set, row 401's group, gui and identifier go to it; once it is
        // cleared, the same Play makes an AudioSource under the event and plays story_bgm.
        Assert.Equal("2/7/story_bgm", played);
        audio.Play();
        AudioSource source = audio.mGameObject.GetComponent<AudioSource>();
        Assert.Equal(new object[] { audio.transform, "story_bgm", true }, new object[] { source.transform.parent, source.clip.name, source.isPlaying });

        List<int> groups = null;
        StoryLinePrefab.StopMusicGroupEvent = list => groups = list;
        Event<Event_StopAudioGroup>("Flow", new { musicGroup = "1;x;3" }).Stop();
        StoryLinePrefab.StopMusicGroupEvent = null;
        // Groups are split on semicolons and the non-number x is skipped.
        Assert.Equal(new List<int> { 1, 3 }, groups);

        Event<Event_PlayMovie>("Flow", new { movTextureName = "intro" }).PlayMovie();
        // The movie path is Movie/ plus the name, played with controls hidden; on the next frame a
        // button with this label is drawn.
        Assert.Equal(new object[] { "Movie/intro", FullScreenMovieControlMode.Hidden }, new object[] { Handheld.lastMoviePath, Handheld.lastControlMode });
        PlayerLoop.Frame();
        Assert.Contains("跳过视频", GUI.DrawnButtons);

        bool ended = false;
        VoidBoolDelegate onEnd = flag => ended = flag;
        PlayCG.PlayCGEvent += onEnd;
        PlayCG cg = new GameObject("cg").AddComponent<PlayCG>();
        cg.movTextureName = "opening";
        cg.isClickTake = true;
        cg.Init();
        PlayCG.PlayCGEvent -= onEnd;
        // With isClickTake the CG can be cancelled by input; Init raises PlayCGEvent with true and
        // disables the component.
        Assert.Equal(new object[] { "Movie/opening", FullScreenMovieControlMode.CancelOnInput, true, false },
            new object[] { Handheld.lastMoviePath, Handheld.lastControlMode, ended, cg.enabled });
    }

    [Fact]
    public void Tips_CloseAfterTheirTimeOrOnTheirButton()
    {
        Setup();
        hero = SpawnHero();
        Cutscene cutscene = Cutscene.Find("story_001");
        // The cutscene is stopped first so that a tip restarting mLastStory can be seen.
        cutscene.Stop();
        Event<Event_SetSubtitleTips>("Tips", new { mShowTime = 0.5f, mLastStory = "story_001" }).PlaySubtitleTips();
        Event<Event_SetBubbleTips>("Tips", new { mTargetObject = hero, mShowTime = 0.5f }).PlayBubbleTips();
        Event<Event_SetGenericTips>("Tips", new { mShowTime = 0.5f }).PlayGenericTips();
        Event<Event_SetCompressEffect>("Tips", new { upStartPositionY = 0.5f, showTime = 0.5f }).PlayCompressEffect();
        Event<Event_SetCompressTips>("Tips", new { idText = 201, isShreeD = true, spwanName = "EntityPool", mShowTime = 1.5f, isClickTrigger = true, mLastStory = "story_001" })
            .PlayCompressTips();
        Transform model = Clone("compressTips").Find("3DIcon").GetChild(0);
        Transform[] shown = { Clone("subtitleTips"), Clone("bubbleTips"), Clone("genericTips"), Clone("compressEffect") };
        PlayerLoop.RunSeconds(0.4f);
        Assert.All(shown, t => Assert.True(t.gameObject.activeSelf));
        PlayerLoop.RunSeconds(0.2f);
        Assert.False(shown[0].gameObject.activeSelf);
        Assert.False(shown[2].gameObject.activeSelf);
        // At 0.6 s the 0.5 s subtitle and generic tips are closed, and the subtitle's mLastStory
        // has started story_001 again.
        Assert.True(cutscene.isPlaying);
        // The bubble and the bars first fade or slide out for a second.
        PlayerLoop.RunSeconds(1f);
        Assert.False(shown[1].gameObject.activeSelf);
        Assert.False(shown[3].gameObject.activeSelf);
        // The bars slid back to their start height, 0.5 of 720, and the compress tip, due at 1.5
        // s, has faded out and despawned its model into the pool.
        Near(At(0, 0.5f), shown[3].Find("upSprite").localPosition);
        Assert.Equal(0f, Clone("compressTips").GetComponent<UIWidget>().alpha);
        Assert.False(model.gameObject.activeSelf);
        Assert.Contains(model, pool.prefabPools["hero"].despawned);
        // Played again, the bars show again.
        Event<Event_SetCompressEffect>("Tips").PlayCompressEffect();
        // The fields from the earlier call are reused and the existing copy is shown again rather
        // than a new one.
        Assert.True(shown[3].gameObject.activeSelf);

        // Talk is another child, so these events start from their own fields, not the ones set on
        // Tips.
        Event<Event_SetSubtitleTips>("Talk", new { isClickTrigger = true }).PlaySubtitleTips();
        Transform tip = Clone("subtitleTips");
        Assert.True(tip.Find("btn_subtitleTips").GetComponent<BoxCollider>().enabled);
        Click(tip.Find("btn_subtitleTips"));
        Assert.False(tip.gameObject.activeSelf);
        Event<Event_SetCompressTips>("Talk", new { isClickTrigger = true }).PlayCompressTips();
        tip = Clone("compressTips");
        PlayerLoop.RunSeconds(1.1f);
        // Only the shown tip answers the button: the one closed by its time let go of it.
        cutscene.Stop();
        Click(tip.Find("Button/btn_compressTips"));
        Assert.False(cutscene.isPlaying);
        PlayerLoop.RunSeconds(0.5f);
        // After the click the tip is still showing half a second in, and after 1.1 s it is fully
        // faded with its 2D icon hidden.
        Assert.True(tip.Find("2DIcon").gameObject.activeSelf);
        PlayerLoop.RunSeconds(0.6f);
        Assert.Equal(0f, tip.GetComponent<UIWidget>().alpha);
        Assert.False(tip.Find("2DIcon").gameObject.activeSelf);
    }

    [Fact]
    public void Bubble_SizeFollowsItsText()
    {
        Setup();
        hero = SpawnHero();
        Event_SetBubbleTips bubble = Event<Event_SetBubbleTips>("Tips", new { mTargetObject = hero });
        // Ten characters a line, 20 units a character; a part line counts whole, the background adds 20.
        string[] texts = { "Hi!!", "0123456789", "0123456789abcdefghij", "0123456789abcdefghij!" };
        int[,] sizes = { { 80, 20 }, { 200, 20 }, { 200, 40 }, { 200, 60 } };
        for (int i = 0; i < texts.Length; i++)
        {
            bubble.mText = texts[i];
            bubble.PlayBubbleTips();
            // Each round plays the event's bubble and a bubble with id 7 on the same text, and
            // every bubble copy must match: Hi!! is 4 characters, 80 by 20 with a 100 by 40 back;
            // 21 characters need three lines, 200 by 60.
            SetBubbleTips.PlayBubbleTips(7, texts[i], 1, Vector3.zero, hero);
            foreach (Transform tip in ui.transform)
            {
                if (tip.name != "bubbleTips(Clone)")
                    continue;
                UILabel label = tip.Find("text").GetComponent<UILabel>();
                UISprite back = tip.Find("background").GetComponent<UISprite>();
                Assert.Equal(new[] { sizes[i, 0], sizes[i, 1], sizes[i, 0] + 20, sizes[i, 1] + 20 }, new[] { label.width, label.height, back.width, back.height });
            }
        }
        // Find returns the first copy, the event's bubble, which follows the hero through the
        // story camera; Clone returns the last, the id 7 bubble, which ClearBubbleTips(7) then
        // hides.
        UILookAtTransform eventLook = ui.transform.Find("bubbleTips(Clone)").GetComponent<UILookAtTransform>();
        Assert.Same(hero, eventLook.mTarget);
        Assert.Same(Event<Camera>("Camera"), eventLook.mCamera);
        Assert.Same(hero, Clone("bubbleTips").GetComponent<UILookAtTransform>().mTarget);
        SetBubbleTips.ClearBubbleTips(7);
        Assert.False(Clone("bubbleTips").gameObject.activeSelf);
    }

    [Fact]
    public void MissingTableRow_KeepsTheEventsOwnValues()
    {
        Setup();
        // Row 999 is not in the table, so the event's own text and font size are used.
        Event<Event_SetSubtitleTips>("Tips", new { idText = 999, mText = "Own line", mfontSize = 18 }).PlaySubtitleTips();
        UILabel line = Clone("subtitleTips").Find("Text").GetComponent<UILabel>();
        Assert.Equal(new object[] { "Own line", 18 }, new object[] { line.text, line.fontSize });
        Event<Event_SetCompressTips>("Tips", new { idText = 999, mName = "Npc", mText = "Own words" }).PlayCompressTips();
        Assert.Equal("Npc", Clone("compressTips").Find("Name").GetComponent<UILabel>().text);

        string played = null;
        StoryLinePrefab.StoryLineMusicEvent = (group, gui, id) => played = group + "/" + gui + "/" + id;
        // The audio event likewise falls back to its own group, gui and identifier.
        Event<Event_AudioSource>("Flow", new { idText = 999, groudid = 5, gui = 1, audioidentifystr = "door" }).Play();
        StoryLinePrefab.StoryLineMusicEvent = null;
        Assert.Equal("5/1/door", played);

        Event_SpawnObject spawn = Event<Event_SpawnObject>("Spawn", new { id = 999, objectName = "hero", weaponName = "axe",
            parentObject = story.transform.Find("story_001/Actors") });
        spawn.Spawn();
        Assert.Equal("hero", spawn.parentObject.GetChild(0).name);
        StorySpwanPrefab.Clear();
        StorySpwanPrefab.SetPrefabName(story);
        ModelPrefab models = StorySpwanPrefab.storyPrefab.mStoryPrefab[story];
        Assert.Equal(new List<string> { "hero" }, models.mEntityPool);
        // Spawn falls back to objectName and weaponName, so the pools list hero and axe_l.
        Assert.Contains("axe_l", models.mWeaponPool);
    }
}
