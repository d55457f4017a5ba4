// Cameras and input, NPCs and audio: scene components run by the player loop on input the test sends as the engine would.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
    // Plays Main's part for the timers.
    class Pump : MonoBehaviour
    {
        void Update()
        {
            TimeManager.Update();
        }
    }

    static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        // Vectors are compared by distance, within 0.01 unless given.
        Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);
    }

    static Touch Finger(float x, float y, TouchPhase phase = TouchPhase.Moved, float dx = 0, float dy = 0)
    {
        // The position and delta fields let the touch code read both where a finger is and how far
        // it moved this frame.
        return new Touch { position = new Vector2(x, y), phase = phase, deltaPosition = new Vector2(dx, dy) };
    }

    [Fact]
    public void FollowCamerasTrackTheirTargets()
    {
        Host.Reset();
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(2, 0, 0);
        SmoothFollow follow = new GameObject("camera").AddComponent<SmoothFollow>();
        follow.height = 5;
        // Set places the camera at once: height 5 above the target and 6 behind it on -z, so (2,
        // 0, 0) gives (2, 5, -6).
        follow.Set(target);
        Near(new Vector3(2, 5, -6), follow.transform.position);
        follow.angle = 90;
        PlayerLoop.RunSeconds(3f);
        // At angle 90 the 6 units behind move onto -x: 2 - 6 gives x -4.
        Near(new Vector3(-4, 5, 0), follow.transform.position);

        CameraTargetFollow chase = new GameObject("chase").AddComponent<CameraTargetFollow>();
        // True places the chaser at once at target plus offsetPos.
        chase.SetTarget(target, true);
        Assert.Equal(target.position + chase.offsetPos, chase.transform.position);
        target.position = new Vector3(5, 0, 1);
        PlayerLoop.RunSeconds(2f);
        // Two seconds after the target moves to (5, 0, 1) the chaser sits at (6, 1, 2), target
        // plus one on each axis.
        Near(new Vector3(6, 1, 2), chase.transform.position);

        BossCamera boss = new GameObject("boss").AddComponent<BossCamera>();
        boss.BossTrans = boss.transform;
        boss.PlayerTransForm = target;
        boss.CameraTrans = follow.transform;
        boss.follow = follow;
        boss.iflag = true;
        target.position = new Vector3(3, 0, 3);
        PlayerLoop.Frame();
        // With the boss at the origin and the player at (3, 0, 3), the player lies at 45 degrees;
        // the camera angle is set half a turn round, 225.
        Assert.Equal(225f, follow.angle, 3);

        LookAtTransform look = new GameObject("look").AddComponent<LookAtTransform>();
        Transform level = new GameObject("level").transform;
        level.position = new Vector3(0, 10, 0);
        Assert.True(look.DoLookAtTransform(target, level, Vector3.up));
        // The look object starts one unit above the target: (3, 0, 3) gives (3, 1, 3).
        Near(new Vector3(3, 1, 3), look.transform.position);
        PlayerLoop.Frame();
        // After one frame it is on its way up, between the start and the end height.
        Assert.InRange(look.transform.position.y, 1.5f, 10.5f);
        PlayerLoop.RunSeconds(0.5f);
        // Half a second later it ends one unit above the level's height of 10.
        Near(new Vector3(3, 11, 3), look.transform.position);

        Transform turned = new GameObject("turned").transform;
        turned.eulerAngles = new Vector3(0, 45, 0);
        GameObject upright = new GameObject("upright");
        upright.transform.parent = turned;
        upright.transform.localEulerAngles = new Vector3(0, 30, 0);
        upright.AddComponent<ResetRotation>();
        AutoRotate spin = new GameObject("spin").AddComponent<AutoRotate>();
        spin._y = true;
        spin._speed = 0.5f;
        PlayerLoop.RunSeconds(1f);
        // ResetRotation clears the world rotation, though the parent turns 45 and the child's own
        // turn is 30.
        Near(Vector3.zero, upright.transform.eulerAngles);
        // At speed 0.5, one second turns the spinner 180 degrees about y.
        Near(new Vector3(0, 180, 0), spin.transform.localEulerAngles);

        new GameObject("slow").AddComponent<CameraSlow>();
        CameraSlow._intance.Do(0.25f, 1f);
        Assert.Equal(0.25f, Time.timeScale);
        PlayerLoop.RunSeconds(0.9f);
        // The slow scale holds through 0.9 seconds of a 1-second slow.
        Assert.Equal(0.25f, Time.timeScale);
        PlayerLoop.RunSeconds(0.2f);
        // Past the second, time scale returns to 1 and the fixed step is set to 0.03.
        Assert.Equal((1f, 0.03f), (Time.timeScale, Time.fixedDeltaTime));
    }

    [Fact]
    public void SceneCamerasSwitchAndProjectBetweenWorldAndUi()
    {
        Host.Reset();
        GameObject keep = new GameObject("DontDestroyOnLoad");
        // Kept inactive until both components and their camera fields are set.
        keep.SetActive(false);
        keep.AddComponent<DontDestroyGameObject>();
        SceneCameraControl control = keep.AddComponent<SceneCameraControl>();
        control.mSceneBasic = new GameObject("SceneBasic");
        control.m3DUICamera = new GameObject("3DUICamera");
        control.m3DEffectCamera = new GameObject("3DEffectCamera");
        new GameObject("glow").transform.parent = control.m3DEffectCamera.transform;
        keep.SetActive(true);
        Assert.False(control.mSceneBasic.activeSelf);
        // On start, children of the effect camera are moved to the 3DUI layer.
        Assert.Equal(LayerMask.NameToLayer("3DUI"), control.m3DEffectCamera.transform.Find("glow").gameObject.layer);
        SceneCameraControl.SetSceneBasicShow(true);
        // Showing the scene also hides the 3D UI camera and keeps the effect camera on.
        Assert.Equal((true, false, true), (control.mSceneBasic.activeSelf, control.m3DUICamera.activeSelf, control.m3DEffectCamera.activeSelf));

        Camera world = new GameObject("world").AddComponent<Camera>();
        world.tag = "MainCamera";
        world.transform.position = new Vector3(0, 0, -10);
        UICamera ui = new GameObject("ui").AddComponent<UICamera>();
        Camera uiCamera = ui.gameObject.AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = 1;
        GlobalVariable_Unity.cameraUI = ui;
        UICamera.currentCamera = uiCamera;
        float aspect = 1280f / 720f;
        // Half the view height at distance 10 for a 60 degree view; the world camera sits 10 back
        // from z 0.
        float half = Mathf.Tan(30 * Mathf.Deg2Rad) * 10;
        // A point at full half-width and half the half-height lands at viewport (1, 0.75); the
        // orthographic UI camera of size 1 maps that to (aspect, 0.5).
        Near(new Vector3(aspect, 0.5f, 0), Camera3DCameraUIPoint.Camera3DTOCameraUIPoint(new Vector3(half * aspect, half * 0.5f, 0)), 0.001f);
        // The screen centre (640, 360) comes back as the same x and y with z 0.
        Near(new Vector3(640, 360, 0), Camera3DCameraUIPoint.CameraUITOCamera3DPoint(new Vector2(640, 360)), 0.001f);
    }

    [Fact]
    public void TouchesMouseAndPinchTurnTheCityCamera()
    {
        Host.Reset();
        GameObject rig = new GameObject("camera");
        SmoothFollow follow = rig.AddComponent<SmoothFollow>();
        follow.target = new GameObject("target").transform;
        CameraTargetFollow targetFollow = follow.target.gameObject.AddComponent<CameraTargetFollow>();
        MainCityTouch touch = rig.AddComponent<MainCityTouch>();
        touch.offectTarget = new Vector3(0, 1, 0);
        PlayerLoop.Frame();
        // On its first frame MainCityTouch sets height 1 and damping 5 and copies offectTarget
        // into the target's offsetPos.
        Assert.Equal((1f, 5f, new Vector3(0, 1, 0)), (follow.height, follow.heightDamping, targetFollow.offsetPos));

        Input.SetTouches(Finger(100, 100, TouchPhase.Began));
        PlayerLoop.Frame();
        Input.SetTouches(Finger(110, 102, TouchPhase.Moved, 10, 2));
        PlayerLoop.Frame();
        // A 10 px sideways drag turns the camera 0.8 degrees, 0.08 per pixel.
        Assert.Equal(0.8f, follow.angle, 4);
        Input.SetTouches(Finger(110, 127, TouchPhase.Moved, 0, 25));
        PlayerLoop.RunFrames(3);
        Assert.Equal(10f, follow.distance, 4);
        // An upward drag of 25 px over three frames gives distance 10 and height 3.01.
        Assert.Equal(3.01f, follow.height, 4);
        // Clearing the touches keeps them from reaching the mouse part below.
        Input.SetTouches();

        Input.mousePosition = new Vector3(100, 100, 0);
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        Input.mousePosition = new Vector3(150, 100, 0);
        PlayerLoop.Frame();
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
        // A 50 px mouse drag adds 4 degrees at the same 0.08 per pixel: 0.8 goes to 4.8.
        Assert.Equal(4.8f, follow.angle, 4);

        List<float> pinch = new List<float>();
        new GameObject("pinch").AddComponent<FingersTwo>().onFingersTwoEvent = (start, now) => pinch.AddRange(new[] { start, now });
        Input.SetTouches(Finger(0, 0), Finger(100, 0));
        PlayerLoop.Frame();
        Input.SetTouches(Finger(0, 0), Finger(0, 200));
        PlayerLoop.Frame();
        // Fingers 100 apart and then 200 apart report the start distance and the current one.
        Assert.Equal(new[] { 100f, 200f }, pinch);
        Input.SetTouches(Finger(0, 0));
        PlayerLoop.Frame();
        Input.SetTouches(Finger(0, 0), Finger(0, 50));
        // Dropping to one finger ends the pinch, so the next two-finger touch starts anew: both
        // values are 50.
        PlayerLoop.RunFrames(2);
        Input.SetTouches();
        Assert.Equal(new[] { 100f, 200f, 50f, 50f }, pinch);
    }

    /// <summary>
    /// The parts sit on a child object; entity.navMeshAgent in the patrol test comes from this
    /// child.
    /// </summary>
    static EntityController Entity(string name)
    {
        GameObject go = new GameObject(name);
        GameObject body = new GameObject("body");
        body.transform.parent = go.transform;
        body.AddComponent<CharacterController>();
        body.AddComponent<Animator>();
        body.AddComponent<NavMeshAgent>();
        return go.AddComponent<EntityController>();
    }

    [Fact]
    public void NpcIdlesGreetsTheNearPlayerOnceAndIsClicked()
    {
        Host.Reset();
        EntityController entity = Entity("npc_4");
        Animator animator = entity.GetComponentInChildren<Animator>();
        Transform player = new GameObject("player").transform;
        player.position = new Vector3(10, 0, 0);
        List<string> touches = new List<string>();
        NPCEventTrigger.onPlayerTouchNpcEvent = (facade, index, name) => touches.Add(facade + "/" + index + "/" + name);
        NPCEventTrigger npc = entity.gameObject.AddComponent<NPCEventTrigger>();
        // An idle interval of 2 to 2 seconds with probability 10000 makes the idle play every 2
        // seconds; radius 3 sets the greeting range.
        MainCityNpcMajoText file = new MainCityNpcMajoText { npcFacadeID = 301, radius = 3, interactionResName = "greet", idleMinIntervalTime = 2, idleMaxIntervalTime = 2, playProbability = 10000 };
        file.idleResName.Add("idle1");
        npc.SetNPCEvent(file, player, entity, 4, 4);
        PlayerLoop.RunSeconds(2.1f);
        // At distance 10 the player is outside radius 3, so no touch is reported.
        Assert.Empty(touches);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("idle1"));

        player.position = new Vector3(2, 0, 0);
        PlayerLoop.RunSeconds(1f);
        // Within range the touch is reported once, with facade id, index and entity name.
        Assert.Equal(new[] { "301/4/npc_4" }, touches);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("greet"));
        Assert.Same(npc, NPCEventTrigger.prevNPCEventTrigger);
        player.position = new Vector3(10, 0, 0);
        PlayerLoop.RunSeconds(0.5f);
        player.position = new Vector3(0, 0, 2);
        PlayerLoop.RunSeconds(0.5f);
        // Leaving range and coming back reports a second touch, so each entry counts once.
        Assert.Equal(2, touches.Count);

        GameObject clicked = null;
        npc.onClick = go => clicked = (GameObject)go;
        npc.Click();
        Assert.Same(npc.gameObject, clicked);
        // OnDespawned removes the trigger, which is gone after the next frame.
        entity.gameObject.SendMessage("OnDespawned");
        PlayerLoop.Frame();
        Assert.Null(entity.GetComponent<NPCEventTrigger>());
    }

    [Fact]
    public void NpcPatrolWaitsMovesAndStopsAtEachPoint()
    {
        Host.Reset();
        new GameObject("Main").AddComponent<Pump>();
        EntityController entity = Entity("walker");
        NavMeshAgent agent = entity.navMeshAgent;
        List<Vector3> moves = new List<Vector3>();
        int stops = 0;
        NPCMovePoint patrol = entity.gameObject.AddComponent<NPCMovePoint>();
        patrol._entityController = entity;
        patrol.patrolPointList = new List<Vector3> { new Vector3(5, 0, 0), new Vector3(5, 0, 5) };
        patrol.timeDuringlist = new List<float> { 1, 2 };
        patrol._moveto = p => { moves.Add(p); agent.SetDestination(p); };
        patrol._stopmove = () => stops++;
        PlayerLoop.RunSeconds(0.9f);
        // The first wait of 1 second has not passed at 0.9 seconds.
        Assert.Empty(moves);
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(new[] { new Vector3(5, 0, 0) }, moves);
        PlayerLoop.RunSeconds(1f);
        // A stop is reported only on arrival, not when time passes.
        Assert.Equal(0, stops);

        agent.transform.position = new Vector3(5, 0, 0);
        PlayerLoop.Frame();
        // Once the agent stands on the point, a stop is reported within one frame.
        Assert.Equal(1, stops);
        PlayerLoop.RunSeconds(1.9f);
        // The second wait of 2 seconds holds the next move back at 1.9 seconds.
        Assert.Single(moves);
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(new Vector3(5, 0, 5), moves[1]);
        agent.transform.position = new Vector3(5, 0, 5);
        PlayerLoop.RunSeconds(5f);
        // After the last point is reached, a stop is reported and no further move follows in five
        // seconds.
        Assert.Equal((2, 2), (moves.Count, stops));
    }

    [Fact]
    public void AudioQueuesOneShotsFadesMusicAndRecyclesSfx()
    {
        Host.Reset();
        GameObject go = new GameObject("audio");
        AudioSource music = go.AddComponent<AudioSource>();
        GH_AudioControl audio = go.AddComponent<GH_AudioControl>();
        audio.mSource = music;
        Resources.Load<AudioClip>("Audio/sfx_hit").length = 1;
        Resources.Load<AudioClip>("Audio/sfx_step").length = 1;
        for (int i = 0; i < 3; i++)
            GH_AudioControl.instance.Play("Audio/sfx_hit");
        audio.Play("Audio/sfx_step");
        PlayerLoop.Frame();
        audio.EnableSound(false);
        audio.Play("Audio/sfx_hit");
        PlayerLoop.Frame();
        // ToDictionary would throw on a second source with the same clip name, so each clip gets
        // one one-shot source.
        Dictionary<string, float> shots = Object.FindObjectsOfType<AudioSource>().Where(s => s.name == "One shot audio").ToDictionary(s => s.clip.name, s => s.volume);
        // Three requests for the hit give one source at 0.75; the step plays at 0.5; the hit after
        // EnableSound(false) adds nothing.
        Assert.Equal(new Dictionary<string, float> { { "sfx_hit", 0.75f }, { "sfx_step", 0.5f } }, shots);

        music.clip = new AudioClip();
        music.volume = 0;
        audio.FadeIn();
        Assert.True(music.isPlaying);
        PlayerLoop.RunSeconds(1f);
        // Fading in from 0 reaches 0.2 after one second.
        Assert.Equal(0.2f, music.volume, 3);
        PlayerLoop.RunSeconds(2f);
        // The fade stops at 0.5 and goes no higher.
        Assert.Equal(0.5f, music.volume);
        audio.FadeOut();
        PlayerLoop.RunSeconds(1f);
        // Fading out from 0.5 has 0.1667 left after one second.
        Assert.Equal(0.1667f, music.volume, 3);
        PlayerLoop.RunSeconds(1f);
        // After two seconds the volume is 0 and the music has stopped.
        Assert.Equal((0f, false), (music.volume, music.isPlaying));

        audio._introClip = new AudioClip { length = 2 };
        audio._repeatClip = new AudioClip { length = 5 };
        audio.PlayBattleAudio();
        PlayerLoop.RunSeconds(1.7f);
        Assert.Same(audio._introClip, music.clip);
        PlayerLoop.RunSeconds(0.2f);
        // The repeat clip takes over by 1.9 seconds, within the intro's 2-second length.
        Assert.Same(audio._repeatClip, music.clip);
        Assert.True(music.isPlaying);
        audio.EnableMusic(false);
        audio.FadeIn();
        // With music turned off, FadeIn does not start playback.
        Assert.False(music.isPlaying);

        List<object> played = new List<object>();
        List<object> recycled = new List<object>();
        SfxEvent.OnPlaySfxEvent = o => played.Add(o);
        SfxEvent.OnRecycleEntEvent = o => recycled.Add(o);
        GlobalVariable_Unity._AudioVolume = 0.8f;
        SfxEnt sfx = new GameObject("sfx").AddComponent<SfxEnt>();
        AudioSource source = sfx.gameObject.AddComponent<AudioSource>();
        source.clip = new AudioClip();
        sfx.vol = 0.5f;
        sfx.recycleTime = 1f;
        sfx.PlaySfx();
        PlayerLoop.Frame();
        // The source volume is the effect's 0.5 times the global 0.8: 0.4.
        Assert.Equal(0.4f, source.volume, 4);
        PlayerLoop.RunSeconds(2f);
        Assert.Equal(new object[] { sfx }, played);
        // One second of recycle time has passed, so both events have fired once with the effect.
        Assert.Equal(new object[] { sfx }, recycled);
        // The global volume is static, so it is set back to 0 for the tests that follow.
        GlobalVariable_Unity._AudioVolume = 0;
    }
}
