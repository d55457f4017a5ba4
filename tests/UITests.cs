// Tests of the NGUI UI jobs: tweens, paged scroll, joystick, event bridges, widgets and screens.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test resets the host and builds a small NGUI scene by hand; objects that need fields set
/// before Awake are made inactive and activated once wired. Time moves only through
/// PlayerLoop.Frame, RunFrames, RunSeconds and RunUntil. Touches are sent with SendMessage under
/// NGUI's handler names, so all timings here are simulated frames and seconds.
/// </summary>
public class UITests
{
    // A component on a new object; an inactive object holds back Awake until the test has set the scene's fields.
    public static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    public static Transform Node(string name, Transform parent = null)
    {
        // A bare transform with no component, used as an anchor, a path point or a named child for
        // the code under test.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go.transform;
    }

    static T On<T>(Component c) where T : Component
    {
        // Adds another component to an existing object, so a tween or helper shares the GameObject
        // of the widget it drives.
        return c.gameObject.AddComponent<T>();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Tolerance 1e-3 on the distance, for positions produced by tweens and camera projection.
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
    }

    // Main pumps LocalResMgr and TimeManager; LocalResMgr keeps its cache between tests, so it starts afresh.
    public static void StartMain()
    {
        Host.ResetResMgr();
        Make<Main>("Main");
    }

    // The event camera as NGUI's is while it sends a touch.
    static void EventCamera()
    {
        if (UICamera.current == null) UICamera.current = Make<UICamera>("EventCamera");
    }

    // Press at from, a drag to to a frame later, release the frame after.
    static void Swipe(GameObject go, Vector2 from, Vector2 to)
    {
        EventCamera();
        Input.mousePosition = from;
        go.SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Input.mousePosition = to;
        // OnDrag receives the whole move as one delta, while Input.mousePosition is moved too for
        // code that reads the pointer directly.
        go.SendMessage("OnDrag", to - from);
        PlayerLoop.Frame();
        go.SendMessage("OnPress", false);
    }

    // Press, hold (dragging first if asked), release and click.
    static void Tap(GameObject go, float hold, bool drag = false)
    {
        EventCamera();
        go.SendMessage("OnPress", true);
        // The 30-pixel drag comes right after the press, before any hold time passes, so
        // long-press timers see a drag already under way.
        if (drag) go.SendMessage("OnDrag", new Vector2(30, 0));
        PlayerLoop.RunSeconds(hold);
        go.SendMessage("OnPress", false);
        // OnClick follows the release whatever the hold, so when a click must be suppressed, the
        // code under test has to drop it.
        go.SendMessage("OnClick");
    }

    [Fact]
    public void TypedTweensReachTheirEndValuesAndCallOnFinished()
    {
        Host.Reset();
        int finished = 0;
        // TweenNumber writes into the UILabel on its own object; only the end value 100 is set,
        // and the rest are defaults.
        TweenNumber number = On<TweenNumber>(Make<UILabel>("num"));
        number.to = 100;
        number.SetOnFinished(() => finished++);
        TweenLabel typer = On<TweenLabel>(Make<UILabel>("type"));
        typer.mLabel = typer.GetComponent<UILabel>();
        // TweenLabel types "Hello" one character at a time; at 0.4 s, two of the five characters
        // show.
        typer.ResetPlayForward("Hello");
        TweenLifebar life = Make<TweenLifebar>("life");
        life.mLabel = Make<UILabel>("lifeLbl");
        life.mLabelFormat = "{0}/{1}";
        life.mLabelType = TweenLifebar.eLabelType.curValueAndMaxLife;
        // RePlay(0, 50, 200) runs the bar to 50 of 200, so it ends at x scale 50 / 200 = 0.25,
        // with "50/200" from the label format.
        life.RePlay(0, 50, 200);
        TweenSlider slider = On<TweenSlider>(Make<UISlider>("slider"));
        slider.Begin(1f, 0.8f, 0.2f);
        TweenPanelOffset offset = On<TweenPanelOffset>(Make<UIPanel>("offset"));
        offset.Begin(new Vector2(0, -100));
        TweenPanelSize size = On<TweenPanelSize>(Make<UIPanel>("size"));
        size.Begin(new Vector2(400, 300), new Vector2(200, 100));
        TweenPositionWord word = Make<TweenPositionWord>("word", Node("p"));
        // The parent sits at world x 10, so the world target (5, 5, 0) becomes local (5 - 10, 5,
        // 0) = (-5, 5, 0).
        word.transform.parent.position = new Vector3(10, 0, 0);
        word.Begin(new Vector3(5, 5, 0));
        TweenWidget widget = On<TweenWidget>(Make<UIWidget>("widget"));
        widget.Begin(new Vector2(200, 50), new Vector2(100, 50));
        TweenString strings = On<TweenString>(Make<UILabel>("strings"));
        strings.mLabel = strings.GetComponent<UILabel>();
        // TweenString steps through the strings and stops on the last one, "c".
        strings.ResetPlayForward(new[] { "a", "b", "c" });
        TweenSpriteAmount amount = On<TweenSpriteAmount>(Make<UISprite>("amount"));
        Extend.Begin(amount, 1f, 0.25f);
        TweenCurve along = Make<TweenCurve>("along");
        // TweenCurve follows its Curve's children in order, from a at the origin to b at (10, 0,
        // 0), where it ends.
        along.mCurve = Make<Curve>("curve");
        Node("a", along.mCurve.transform);
        Node("b", along.mCurve.transform).position = new Vector3(10, 0, 0);

        // By 0.4 + 0.7 = 1.1 s, every tween is past its end. The last RunSeconds shows onFinished
        // fired once and not again while the tween stays finished.
        PlayerLoop.RunSeconds(0.4f);
        Assert.Equal("He", typer.mLabel.text);
        Assert.Equal(0, finished);
        PlayerLoop.RunSeconds(0.7f);
        Assert.Equal("100", number.uiLabel.text);
        Assert.Equal(1, finished);
        Assert.Equal("Hello", typer.mLabel.text);
        Assert.Equal(new Vector3(0.25f, 1, 1), life.transform.localScale);
        Assert.Equal("50/200", life.mLabel.text);
        Assert.Equal(0.8f, slider.GetComponent<UISlider>().value, 4);
        Assert.Equal(new Vector2(0, -100), offset.GetComponent<UIPanel>().clipOffset);
        Assert.Equal(new Vector2(400, 300), size.GetComponent<UIPanel>().GetViewSize());
        Assert.Equal(new Vector3(-5, 5, 0), word.transform.localPosition);
        Assert.Equal(200, widget.GetComponent<UIWidget>().width);
        Assert.Equal("c", strings.mLabel.text);
        Assert.Equal(0.25f, amount.GetComponent<UISprite>().fillAmount);
        Assert.Equal(new Vector3(10, 0, 0), along.transform.position);
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(1, finished);
    }

    // n list items, each a UITweeners with a stopped TweenScale from 0 to 1 in 0.1 s.
    static TweenScale[] Items(Transform parent, int n)
    {
        TweenScale[] items = new TweenScale[n];
        for (int i = 0; i < n; i++)
        {
            items[i] = On<TweenScale>(Make<UITweeners>("item" + i, parent));
            // The start value and the current scale are both zero, so an item that has not been
            // played still reads zero in the asserts.
            items[i].from = items[i].transform.localScale = Vector3.zero;
            items[i].duration = 0.1f;
            // Disabled so that the tween does not start itself; the group under test decides when
            // each item plays.
            items[i].enabled = false;
        }
        return items;
    }

    [Fact]
    public void TweenGroupsStartTheirTweenersInTurn()
    {
        Host.Reset();
        // TweenerList rewinds its nodes at Awake and plays them with the node's timings and finish lists.
        TweenPosition move = Make<TweenPosition>("list", null, false);
        move.to = new Vector3(100, 0, 0);
        move.enabled = false;
        // The (50, 0, 0) set here before activation is undone by the rewind at Awake, which puts
        // the tween at its start value, zero.
        move.transform.localPosition = new Vector3(50, 0, 0);
        TweenerList list = On<TweenerList>(move);
        TweenerList.TweenNode node = new TweenerList.TweenNode(move);
        bool forwardDone = false;
        node.onForwardFinished.Add(() => forwardDone = true);
        list.tweenNodes = new[] { node };
        move.gameObject.SetActive(true);
        Assert.Equal(Vector3.zero, move.transform.localPosition);
        // Playing forward for 1.05 s reaches to and runs the node's onForwardFinished;
        // PlayReverses brings the tween back to zero within 0.2 s.
        list.PlayForwards();
        PlayerLoop.RunSeconds(1.05f);
        Assert.True(forwardDone);
        Assert.Equal(new Vector3(100, 0, 0), move.transform.localPosition);
        list.PlayReverses();
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(Vector3.zero, move.transform.localPosition);

        // TweenAutoPlayer replays the tweens below it when shown.
        TweenAutoPlayer auto = Make<TweenAutoPlayer>("auto", null, false);
        // Activation replays the child tween, and 0.15 s is past its 0.1 s duration.
        TweenScale grow = Items(auto.transform, 1)[0];
        auto.gameObject.SetActive(true);
        PlayerLoop.RunSeconds(0.15f);
        Assert.Equal(Vector3.one, grow.transform.localScale);

        // TweenOneByOne starts the grid's items one after another once the grid has laid them out.
        UIGrid grid = Make<UIGrid>("grid", null, false);
        // onStartPlayThat receives each item's index as it starts: two have started after 0.15 s,
        // and all three after 0.45 s.
        TweenOneByOne oneByOne = On<TweenOneByOne>(grid);
        oneByOne.mGrid = grid;
        oneByOne.enabled = false;
        List<int> started = new List<int>();
        oneByOne.onStartPlayThat = i => started.Add(i);
        TweenScale[] cells = Items(grid.transform, 3);
        grid.gameObject.SetActive(true);
        PlayerLoop.RunSeconds(0.15f);
        Assert.Equal(new[] { 0, 1 }, started);
        PlayerLoop.RunSeconds(0.3f);
        Assert.Equal(new[] { 0, 1, 2 }, started);
        Assert.Equal(Vector3.one, cells[2].transform.localScale);

        // TweenShowList plays its children forward from the first, and backward from the last.
        TweenShowList show = Make<TweenShowList>("show");
        // With duration 0.3, after 0.15 s the first child is at full scale while the last is still
        // at zero. Play(false) runs the other way: the last child shrinks first, and after 0.45 s
        // the first is back at zero.
        show.duration = 0.3f;
        TweenScale[] shown = Items(show.transform, 3);
        PlayerLoop.RunSeconds(0.15f);
        Assert.Equal(Vector3.one, shown[0].transform.localScale);
        Assert.Equal(Vector3.zero, shown[2].transform.localScale);
        PlayerLoop.RunSeconds(0.3f);
        show.Play(false);
        PlayerLoop.RunSeconds(0.15f);
        Assert.Equal(Vector3.zero, shown[2].transform.localScale);
        Assert.Equal(Vector3.one, shown[0].transform.localScale);
        PlayerLoop.RunSeconds(0.3f);
        Assert.Equal(Vector3.zero, shown[0].transform.localScale);

        // TweenTweeners steps through the items it collected from its active children.
        TweenTweeners steps = Make<TweenTweeners>("steps");
        steps.enabled = false;
        TweenScale[] stepped = Items(steps.transform, 3);
        // ResetTweenList leaves out the inactive second item, so it stays at scale zero while the
        // third plays to one.
        stepped[1].gameObject.SetActive(false);
        steps.ResetTweenList();
        steps.Play(true);
        PlayerLoop.RunSeconds(1.2f);
        Assert.Equal(Vector3.one, stepped[2].transform.localScale);
        Assert.Equal(Vector3.zero, stepped[1].transform.localScale);
    }

    [Fact]
    public void TimedEffectsRunOverFrames()
    {
        Host.Reset();
        int timeUps = 0;
        TweenTime timer = Make<TweenTime>("timer");
        // TweenTime runs each onFinish entry after 0.5 s; the count is still 1 at the end, so it
        // fires once.
        timer.time = 0.5f;
        timer.onFinish.Add(() => timeUps++);
        timer.BeginTime();
        UITweenPanelSize clip = Make<UITweenPanelSize>("clip");
        clip.mUIPanel = On<UIPanel>(clip);
        // The clip runs from width 100 to 300 over 2 s. (160, 50) is 60 / 200 = 30 % of the way;
        // after the last 1.6 s it sits at (300, 50), and GetIsFinish is true.
        clip.mDuration = 2f;
        NumrIncTo counter = Make<NumrIncTo>("counter");
        counter.lblValue = Make<UILabel>("value");
        bool counted = false;
        UISpriteFillAmount fill = Make<UISpriteFillAmount>("fill");
        fill.mUISprite_FillAmount = On<UISprite>(fill);
        UIAnimationEffect frames = Make<UIAnimationEffect>("frames");
        frames.speed = 0.09f;
        frames.spriteName = "fx";
        frames.count = 3;
        UITextureAnimX slides = Make<UITextureAnimX>("slides", null, false);
        slides.interval = 0.11f;
        // p2 is made on an inactive object, yet it becomes the enabled texture by the time p0 is
        // switched off.
        UITexture[] pics = { Make<UITexture>("p0", slides.transform), Make<UITexture>("p1", slides.transform), Make<UITexture>("p2", slides.transform, false) };
        slides.gameObject.SetActive(true);
        BezierAnimation bezier = Make<BezierAnimation>("bezier");
        bezier.mCurveTransform = Make<Curve>("path").transform;
        Node("a", bezier.mCurveTransform);
        Node("b", bezier.mCurveTransform).position = new Vector3(0, 10, 0);
        // The path runs from the origin up to y 10. The point partway is 6.2, and onFinished runs
        // when the path's end is reached.
        bezier.speed = 1f;
        bool bezierDone = false;
        bezier.onFinished.Add(() => bezierDone = true);
        // One frame lets every component run Awake and Start before the effects are started.
        PlayerLoop.Frame();

        clip.SetFromTo(new Vector2(100, 50), new Vector2(300, 50));
        clip.ResetAndBegin();
        // PlayValue counts 0 to 10 on the label. The value shows as " 5", with a leading space,
        // partway, and as "10" at the end; finishing runs the callback and deactivates the
        // counter's object.
        counter.PlayValue(0, 10, () => counted = true);
        // Fill = current / max = 12.5 / 100 = 0.125; once it gets there, the component disables
        // itself.
        fill.SetMaxValue(100);
        fill.SetMinAndCurValue(10);
        fill.SetCurValue(12.5f);
        // The sprite is named "fx_" plus a frame number; after 15 frames it shows fx_3, the last
        // frame for count 3.
        frames.Play();
        PlayerLoop.RunFrames(3);
        Assert.Equal(0.125f, fill.mUISprite_FillAmount.fillAmount);
        Assert.False(fill.enabled);
        PlayerLoop.RunFrames(12);
        Assert.Equal("fx_3", frames.GetComponent<UISprite>().spriteName);
        Assert.True(pics[2].enabled && !pics[0].enabled);
        PlayerLoop.RunSeconds(0.3f);
        Assert.Equal(1, timeUps);
        Assert.Equal(new Vector2(160, 50), clip.value);
        Assert.Equal(" 5", counter.lblValue.text);
        Assert.Equal(6.2f, bezier.transform.position.y, 3);
        PlayerLoop.RunSeconds(1.6f);
        Assert.Equal(new Vector2(300, 50), clip.value);
        Assert.True(clip.GetIsFinish());
        Assert.Equal("10", counter.lblValue.text);
        Assert.True(counted && !counter.gameObject.activeSelf);
        Assert.True(bezierDone);
        Assert.Equal(1, timeUps);
    }

    // Hears the page change a UIDraggedPage sends to its listener.
    class Listener : MonoBehaviour
    {
        /// <summary>
        /// Counted so the test can check that one settle sends exactly one page change.
        /// </summary>
        public int pageChanges;

        void OnPageChanged(GameObject page) { pageChanges++; }
    }

    // A 640-wide clip paging three children of content.
    static UIDraggedPage Pages(int count, bool autoSwitch, out Transform content)
    {
        // The clip width 640 is the page width: the children sit at x 0, 640 and 1280, and page n
        // settles with content at -640 × n.
        UIPanel panel = Make<UIPanel>("pages", null, false);
        panel.clipRange = new Vector4(0, 0, 640, 960);
        UIDraggedPage pages = On<UIDraggedPage>(panel);
        content = Node("content", panel.transform);
        for (int i = 0; i < 3; i++)
        {
            Node("p" + i, content).localPosition = new Vector3(640 * i, 0, 0);
        }
        pages.mTarget = content.gameObject;
        pages.mPageCount = count;
        // count may exceed the three children; with AutoSwitch on, the same children are reused
        // for more pages.
        pages.AutoSwitch = autoSwitch;
        pages.mSendMsgObj = Make<Listener>("listener").gameObject;
        panel.gameObject.SetActive(true);
        return pages;
    }

    [Fact]
    public void DraggedPageSwipesSpringsAndSwitchesPages()
    {
        Host.Reset();
        Transform content;
        UIDraggedPage pages = Pages(3, false, out content);
        pages.mPromptUp = Make<UISprite>("up");
        pages.mPromptDown = Make<UISprite>("down");
        PlayerLoop.Frame();
        // On the first page, the up prompt is hidden.
        Assert.False(pages.mPromptUp.enabled);
        // A 300-pixel swipe to the left sets targetPageIndex to 1 at once, while CurPage changes
        // only when the spring settles.
        Swipe(pages.gameObject, new Vector2(500, 300), new Vector2(200, 300));
        Assert.Equal(1, pages.targetPageIndex);
        Assert.Equal(0, pages.CurPage);
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(new Vector3(-640, 0, 0), content.localPosition);
        Assert.Equal(1, pages.CurPage);
        // On a middle page both prompts show, and the listener hears exactly one change.
        Assert.True(pages.mPromptUp.enabled && pages.mPromptDown.enabled);
        Assert.Equal(1, pages.mSendMsgObj.GetComponent<Listener>().pageChanges);

        // A swipe shorter than the drag threshold springs back to its page.
        Swipe(pages.gameObject, new Vector2(500, 300), new Vector2(497, 300));
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(1, pages.CurPage);
        Assert.Equal(new Vector3(-640, 0, 0), content.localPosition);

        // A swipe past the last page stays on it.
        pages.SwitchToPage(2, true);
        PlayerLoop.Frame();
        Swipe(pages.gameObject, new Vector2(500, 300), new Vector2(100, 300));
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(2, pages.CurPage);
        Assert.Equal(new Vector3(-1280, 0, 0), content.localPosition);
        Assert.False(pages.mPromptDown.enabled);
        On<UIGrid>(content).enabled = false;
        // With the grid disabled, moveToTarget jumps to the named child in one frame, putting p1
        // at the clip: -640.
        pages.moveToTarget("p1");
        PlayerLoop.Frame();
        Assert.Equal(new Vector3(-640, 0, 0), content.localPosition);

        // AutoSwitch: three children stand for five pages and are relaid around the origin after each settle.
        UIDraggedPage slots = Pages(5, true, out content);
        List<string> filled = new List<string>();
        slots.fillContentFunc = (g, page) => filled.Add(g.name + "=" + page);
        Swipe(slots.gameObject, new Vector2(500, 300), new Vector2(200, 300));
        PlayerLoop.RunSeconds(1f);
        Assert.Equal(1, slots.CurPage);
        // After settling on page 1, the content returns to zero and the children are relaid at
        // -640, 0 and 640, with the current page in the middle. The child moved ahead is filled
        // through fillContentFunc with page 2.
        Assert.Equal(Vector3.zero, content.localPosition);
        Assert.Equal(new Vector3(-640, 0, 0), content.GetChild(0).localPosition);
        Assert.Equal(new Vector3(640, 0, 0), content.GetChild(2).localPosition);
        Assert.Equal(new[] { "p2=2" }, filled);
    }

    [Fact]
    public void JoystickTurnsPressDragAndKeysIntoDirections()
    {
        Host.Reset();
        // A UIRoot is made first, so one exists before the joystick wakes.
        Make<UIRoot>("UI Root");
        UIGameJoystick stick = Make<UIGameJoystick>("joystick", null, false);
        stick.mBigBall = Make<UISprite>("big", stick.transform).gameObject;
        stick.mSmallBall = Make<UISprite>("small", stick.transform).transform;
        stick.mAlphaCtrl = stick.mSmallBall.GetComponent<UISprite>();
        stick.mBoundsRectObj = Make<UIWidget>("bounds", stick.transform);
        stick.mBoundsRectObj.SetDimensions(400, 400);
        stick.gameObject.SetActive(true);
        List<string> log = new List<string>();
        UIGameJoystick.OnJoystickPositionChangeBegin = v => log.Add("begin " + v);
        UIGameJoystick.OnJoystickPositionChange = v => log.Add("move " + v);
        UIGameJoystick.OnJoystickPositionChangeEnd = v => log.Add("end " + v);
        UIGameJoystick.onKeyDown = k => log.Add("key " + k);
        try
        {
            // The press at (100, 100) reports Begin with that point. The 100-pixel drag to the
            // right reports a move of (45, 0, 0), and the release reports End with zero. The big
            // ball stays at its local origin, and the small ball ends at alpha 0.5.
            Swipe(stick.gameObject, new Vector2(100, 100), new Vector2(200, 100));
            Assert.Equal(Vector3.zero, stick.mBigBall.transform.localPosition);
            Assert.Equal(0.5f, stick.mAlphaCtrl.alpha);
            // W, D and J held for one frame give "key 0" and a move of (1, 1, 0); the release
            // frame gives "key -1" and End with zero.
            foreach (KeyCode k in new[] { KeyCode.W, KeyCode.D, KeyCode.J }) Input.SetKey(k, true);
            PlayerLoop.Frame();
            foreach (KeyCode k in new[] { KeyCode.W, KeyCode.D, KeyCode.J }) Input.SetKey(k, false);
            PlayerLoop.Frame();
            Assert.Equal(new[] { "begin " + new Vector3(100, 100, 0), "move " + new Vector3(45, 0, 0), "end " + Vector3.zero,
                "key 0", "move " + new Vector3(1, 1, 0), "key -1", "end " + Vector3.zero }, log);
        }
        finally
        {
            // The handlers are static, so they are cleared even when an assert fails.
            UIGameJoystick.OnJoystickPositionChangeBegin = UIGameJoystick.OnJoystickPositionChange = UIGameJoystick.OnJoystickPositionChangeEnd = null;
            UIGameJoystick.onKeyDown = null;
        }
    }

    // A button whose trigger runs target's (else a new UIWrapper's) press, release and click handlers.
    public static UIEventTrigger Button(string name, MonoBehaviour target = null, Transform parent = null)
    {
        UIEventTrigger trig = Make<UIEventTrigger>(name, parent);
        if (target == null) target = On<UIWrapper>(trig);
        trig.onPress.Add(new EventDelegate(target, "OnTrigPress"));
        trig.onRelease.Add(new EventDelegate(target, "OnTrigRelease"));
        trig.onClick.Add(new EventDelegate(target, "OnTrigClick"));
        return trig;
    }

    [Fact]
    public void ButtonBridgesReportClicksPressesAndLongPresses()
    {
        Host.Reset();
        // EventDispatcher listeners are global: they are cleared before and after, so no other
        // test's listener hears these events.
        EventDispatcher.ClearAll();
        StartMain();
        List<string> log = new List<string>();
        VoidIdentityObjectDelegate hear = (e, o) => log.Add(e + " " + o.name);

        // UIWrapper: press -993, release -992, click -998, long press -994 after a second held (no click follows it); a drag cancels both of the last.
        UIEventTrigger btn = Button("btn");
        EventDispatcher.AddListener(btn.gameObject.GetInstanceID(), hear);
        // The three taps make up the expected log in groups of four, three and two entries; only
        // the first group holds a -996.
        Tap(btn.gameObject, 0.2f);
        Tap(btn.gameObject, 1.1f);
        Tap(btn.gameObject, 1.1f, true);
        Assert.Equal(new[] { "-993 btn", "-996 btn", "-992 btn", "-998 btn", "-993 btn", "-994 btn", "-992 btn", "-993 btn", "-992 btn" }, log);

        // UIObject hands its life cycle and its button's clicks to its dispatch function.
        UIObject obj = Make<UIObject>("obj", null, false);
        obj.dispatchFunc = hear;
        UIEventTrigger objBtn = Button("objBtn", obj, obj.transform);
        log.Clear();
        // Activation dispatches -997 and then -894 to dispatchFunc before any touch. The button's
        // press, release and click carry objBtn's name, while the -996 carries obj.
        obj.gameObject.SetActive(true);
        Tap(objBtn.gameObject, 0.1f);
        Assert.Equal(new[] { "-997 obj", "-894 obj", "-993 objBtn", "-996 obj", "-992 objBtn", "-998 objBtn" }, log);

        // UIButtonEvent: a held press fires onLongPress through TimeManager and swallows its click.
        UIButtonEvent held = Make<UIButtonEvent>("held");
        // The 0.6 s hold passes longPressTime 0.5, so only onLongPress runs; the 0.1 s tap gives
        // the click.
        held.longPressTime = 0.5f;
        held.onLongPress.AddPersistentListener(g => log.Add("long"));
        held.onClick.AddListener(g => log.Add("click"));
        log.Clear();
        Tap(held.gameObject, 0.6f);
        Tap(held.gameObject, 0.1f);
        Assert.Equal(new[] { "long", "click" }, log);

        // UIButtonUnifyEffect: a virtual click presses (scales down), releases and ends in the trigger's click.
        UIEventTrigger unify = Button("unify");
        UIButtonUnifyEffect effect = On<UIButtonUnifyEffect>(unify);
        EventDispatcher.AddListener(unify.gameObject.GetInstanceID(), hear);
        PlayerLoop.Frame();
        log.Clear();
        // The virtual click scales the button below 0.95 within 0.06 s and back to one by 0.26 s;
        // only the click code -998 reaches the listener.
        effect.VirtualClikeEventTrigger();
        PlayerLoop.RunSeconds(0.06f);
        Assert.True(unify.transform.localScale.x < 0.95f);
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(Vector3.one, unify.transform.localScale);
        Assert.Equal(new[] { "-998 unify" }, log);

        // UIPetExpLongPressEvent: a tap adds one; a hold counts every 0.3 s after 2 s and reports from the third.
        UIPetExpLongPressEvent exp = Make<UIPetExpLongPressEvent>("exp");
        exp.maxnum = 10;
        EventDispatcher.AddListener(-988, (Object o) => log.Add("exp " + exp.num));
        log.Clear();
        // The tap brings num to 1. The 2.7 s hold is reported at 3, and the click after it reports
        // 3 again without adding one.
        exp.OnPressed();
        exp.OnClicked();
        exp.OnPressed();
        PlayerLoop.RunSeconds(2.7f);
        exp.OnClicked();
        Assert.Equal(new[] { "exp 1", "exp 3", "exp 3" }, log);

        // SkillIcon, URLOnClick, ModelOnclickEvent and EntityCharacter pass their touches on.
        SkillIcon icon = Make<SkillIcon>("icon");
        EventDispatcher.AddListener((int)UIEventType.UIEvent_SkillIconMsg, (Object o, int v) => log.Add(o.name + " " + v));
        URLOnClick url = On<URLOnClick>(Make<UILabel>("url"));
        // A click hands onClickUrl the address inside the label's [url=...] markup, without the
        // tags.
        url.GetComponent<UILabel>().text = "see [url=http://127.0.0.1/help]help[/url]";
        url.onClickUrl = u => log.Add(u);
        Make<EntityCharacter>("hero").onClick = o => log.Add(o.name);
        ModelOnclickEvent model = Make<ModelOnclickEvent>("model");
        EventDispatcher.AddListener(-987, (Object o) => log.Add("model"));
        PlayerLoop.Frame();
        log.Clear();
        // SkillIcon sends UIEvent_SkillIconMsg with 1 on press and 0 on click.
        icon.OnPressed();
        icon.OnClicked();
        url.gameObject.SendMessage("OnClick");
        // A 20-pixel drag turns the model from 0 to 350 degrees, a turn of -10. The click after
        // the drag is still reported, and the touch's clickNotification ends at None.
        model.gameObject.SendMessage("OnDrag", new Vector2(20, 0));
        model.gameObject.SendMessage("OnClick");
        GameObject.Find("hero").SendMessage("OnClick");
        Assert.Equal(new[] { "icon 1", "icon 0", "http://127.0.0.1/help", "model", "hero" }, log);
        Assert.Equal(UICamera.ClickNotification.None, UICamera.currentTouch.clickNotification);
        Assert.Equal(350f, model.transform.localEulerAngles.y, 3);
        // A fresh touch is put back so that later tests do not inherit this one's state.
        UICamera.currentTouch = new UICamera.MouseOrTouch();

        // TagCompent repaints its tabs and tells its wrapper when the selection changes.
        UIWrapper tabs = Make<UIWrapper>("tabs");
        TagCompent tag = On<TagCompent>(tabs);
        tag.mGameObject = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            UIEventTrigger tab = Make<UIEventTrigger>("tab" + i, tabs.transform);
            // Each tab gets children named releasetbg, pressbg and titlelbl for TagCompent to
            // repaint.
            Make<UISprite>("releasetbg", tab.transform);
            Make<UISprite>("pressbg", tab.transform);
            Make<UILabel>("titlelbl", tab.transform);
            tab.onClick.Add(new EventDelegate(tag, "OnClick"));
            tag.mGameObject[i] = tab.gameObject;
        }
        EventDispatcher.AddListener(tabs.gameObject.GetInstanceID(), hear);
        tag._Init(new[] { "Bag", "Skills" }, "tab0");
        log.Clear();
        // Clicking the already selected tab again reports nothing, so only one -998 is logged; the
        // selected title is wrapped in the colour markup [f4f6f5]…[-].
        tag.mGameObject[1].SendMessage("OnClick");
        tag.mGameObject[1].SendMessage("OnClick");
        Assert.Equal(new[] { "-998 tab1" }, log);
        Assert.Equal("[f4f6f5]Skills[-]", tag.mGameObject[1].GetComponentInChildren<UILabel>().text);

        // A click plays UIPlayVoice's sound and HideMe hides the button; UIPlayEffect hands its effect and a place on.
        UIEventTrigger voiceBtn = Make<UIEventTrigger>("voice");
        UIPlayVoice voice = On<UIPlayVoice>(voiceBtn);
        voice.audioID = "v01";
        voice.groudIndex = 2;
        voiceBtn.onClick.Add(new EventDelegate(voice, "Play"));
        voiceBtn.onClick.Add(new EventDelegate(On<HideMe>(voiceBtn), "Hide"));
        UIPlayEffect fx = On<UIPlayEffect>(voiceBtn);
        fx.effectID = "fx_click";
        UIPlayVoice.onPlay = (g, id) => log.Add("voice " + g + " " + id);
        UIPlayEffect.onPlayPosition = (e, t) => log.Add(e.effectID + " " + t.name);
        log.Clear();
        // One click runs both delegates in order: the voice plays with group index 2 and id v01,
        // then HideMe deactivates the button.
        voiceBtn.gameObject.SendMessage("OnClick");
        fx.PlayPosition(tabs.transform);
        // The static hooks are cleared straight after use so no other test calls these lambdas.
        UIPlayVoice.onPlay = null;
        UIPlayEffect.onPlayPosition = null;
        Assert.Equal(new[] { "voice 2 v01", "fx_click tabs" }, log);
        Assert.False(voiceBtn.gameObject.activeSelf);
        EventDispatcher.ClearAll();
    }

    [Fact]
    public void DragDropLiftsMovesAndDropsItems()
    {
        Host.Reset();
        EventDispatcher.ClearAll();
        Transform root = Make<UIRoot>("UI Root").transform;
        Transform dragRoot = Make<UIMyDragDropRoot>("dragRoot", root).transform;
        UIGrid grid = Make<UIGrid>("grid", root);
        UIMyDragDropItem part = On<UIMyDragDropItem>(Make<BoxCollider>("part", grid.transform));
        UIBaseDragDropItem card = On<UIBaseDragDropItem>(Make<BoxCollider>("card", grid.transform));
        card.restriction = UIBaseDragDropItem.Restriction.PressAndHold;
        card.isUIObj = true;
        GameObject surface = Make<UIMyDragDropSurface>("slot", root).gameObject;
        List<string> log = new List<string>();
        EventDispatcher.AddListener(-989, (Object o) => log.Add("dropped on " + ((UIMyDragDropItem)o).msurface.name));
        EventDispatcher.AddListener(-891, (Object o) => log.Add("released " + o.name));
        EventCamera();
        // Two frames let the items, the drag root and the surface wake before any press.
        PlayerLoop.RunFrames(2);

        // A part dragged onto a surface is reported and removed.
        part.SendMessage("OnPress", true);
        // On drag start, the part moves under the drag root with its collider off. The drag of
        // (10, 5) then gives local position (10, 5, 0) there.
        part.SendMessage("OnDragStart");
        Assert.Same(dragRoot, part.transform.parent);
        Assert.False(part.GetComponent<Collider>().enabled);
        part.SendMessage("OnDrag", new Vector2(10, 5));
        Assert.Equal(new Vector3(10, 5, 0), part.transform.localPosition);
        UICamera.hoveredObject = surface;
        // Ending the drag over the hovered surface sends -989 with the item, whose msurface is the
        // slot, and the release sends -891. The part is destroyed by the next frame.
        part.SendMessage("OnDragEnd");
        part.SendMessage("OnPress", false);
        PlayerLoop.Frame();
        Assert.True(part == null);

        // A press-and-hold card lifts only after its delay, and dropped on nothing goes back to its grid.
        card.SendMessage("OnPress", true);
        // For PressAndHold, the drag start alone does not lift the card (mDragging stays false);
        // it lifts after the 1.1 s hold. Released with nothing hovered, it returns under grid with
        // its collider on, and -891 is still sent.
        card.SendMessage("OnDragStart");
        Assert.False(card.mDragging);
        PlayerLoop.RunSeconds(1.1f);
        Assert.Same(dragRoot, card.transform.parent);
        UICamera.hoveredObject = null;
        card.SendMessage("OnDragEnd");
        card.SendMessage("OnPress", false);
        Assert.Same(grid.transform, card.transform.parent);
        Assert.True(card.GetComponent<Collider>().enabled);
        Assert.Equal(new[] { "dropped on slot", "released part", "released card" }, log);
        EventDispatcher.ClearAll();
    }

    [Fact]
    public void WidgetHelpersFollowTheirTargets()
    {
        Host.Reset();
        CreateScene.isPause = false;
        // The UI camera is the main camera (looking down +z from z -10), so a world point shows at its own x, y.
        Camera cam = Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        GlobalVariable_Unity.cameraUI = On<UICamera>(cam);
        Transform target = Node("target");
        target.position = new Vector3(2, 1, 0);
        UILookAtGameObject overHead = On<UILookAtGameObject>(Make<UISprite>("overHead"));
        UILookAtTransform atTrans = Make<UILookAtTransform>("atTrans");
        PlayerLoop.Frame();
        // The offset (0, 1, 0) puts the sprite one unit above the target, so (2, 1) shows at (2,
        // 2). Alpha is 1 there and 0 once the target is at x 100, while UILookAtTransform keeps
        // following to (100, 0, 0).
        overHead.DoLookAt(target.gameObject, new Vector3(0, 1, 0));
        atTrans.DoLookAtByTrans(target, null, Vector3.zero);
        PlayerLoop.RunFrames(25);
        Near(new Vector3(2, 2, 0), overHead.transform.position);
        Assert.Equal(1f, overHead.GetComponent<UISprite>().alpha);
        target.position = new Vector3(100, 0, 0);
        PlayerLoop.RunFrames(25);
        Assert.Equal(0f, overHead.GetComponent<UISprite>().alpha);
        Near(new Vector3(100, 0, 0), atTrans.transform.position);
        UILookAtPosition atPos = Make<UILookAtPosition>("atPos");
        atPos.DoLookAt(new Vector3(-3, 4, 5));
        // The point (-3, 4, 5) shows at (-3, 4, 0), whatever the object's own position was.
        atPos.transform.position = Vector3.zero;
        PlayerLoop.Frame();
        Near(new Vector3(-3, 4, 0), atPos.transform.position);

        // UIWidgets sizes all its widgets at once.
        UIWidgets sizes = Make<UIWidgets>("sizes");
        sizes.uiWidgets = new[] { Make<UIWidget>("w0"), Make<UIWidget>("w1") };
        sizes.SetWidths(80);
        sizes.SetHeights(40);
        Assert.True(sizes.uiWidgets[0].width == 80 && sizes.uiWidgets[1].height == 40);
        // SetWidthAndHeights sets both dimensions on every widget in the array.
        sizes.SetWidthAndHeights(60, 30);
        Assert.True(sizes.uiWidgets[1].width == 60 && sizes.uiWidgets[0].height == 30);

        // UIFollow moves its trigger so the goal under it sits on the point; UITransformSync copies place and activity.
        UIFollow follow = Make<UIFollow>("follow");
        follow.mPoint = Node("point");
        follow.mPoint.position = new Vector3(5, 5, 0);
        Node("goal", follow.transform).localPosition = new Vector3(1, 0, 0);
        UITransformSync.SyncObject pair = new UITransformSync.SyncObject { self = Node("self"), target = target };
        Make<UITransformSync>("sync").syncObjects = new[] { pair };
        PlayerLoop.Frame();
        // goal is assigned only after the first frame. The next frame moves follow so that goal,
        // one unit to its right, lands on the point: x 5 - 1 = 4.
        follow.goal = follow.transform.FindChild("goal");
        PlayerLoop.Frame();
        Assert.Equal(new Vector3(4, 5, 0), follow.transform.position);
        // The sync copies target's position to self and, one frame after target is deactivated,
        // deactivates self as well.
        Assert.Equal(target.position, pair.self.position);
        target.gameObject.SetActive(false);
        PlayerLoop.Frame();
        Assert.False(pair.self.gameObject.activeSelf);
        target.gameObject.SetActive(true);

        // UILockTransform3DGroup: a map icon at world x, z over the map scale plus its offset, turned against the goal's yaw.
        UILockTransform3DGroup map = Make<UILockTransform3DGroup>("map");
        // InitMinMaxScale(100, 100, 1000, 500) gives scales of 1000 / 100 = 10 on x and 500 / 100
        // = 5 on z. The hero at x 50, z 30 thus maps to 50 / 10 + 1 = 6 and 30 / 5 + 2 = 8 with
        // the (1, 2) offset.
        map.InitMinMaxScale(100, 100, 1000, 500);
        Transform hero = Node("hero");
        hero.position = new Vector3(50, 0, 30);
        hero.eulerAngles = new Vector3(0, 90, 0);
        UILockTransform3DGroup.RelevanceData icon = new UILockTransform3DGroup.RelevanceData { _ui = Node("icon"), _moveGoal = hero, _rotateGoal = hero, _moveOffset = new Vector2(1, 2) };
        map._relevanceData.Add(icon);
        PlayerLoop.RunFrames(3);
        Near(new Vector3(6, 8, 0), icon._ui.localPosition);
        // A goal yaw of 90 turns the icon to z 270, which is -90.
        Assert.Equal(270f, icon._ui.eulerAngles.z, 3);

        // Waypoint points toward a far target once its delay is over, and hides near it.
        Waypoint arrow = On<Waypoint>(Make<UISprite>("arrow"));
        Transform boss = Node("boss");
        boss.position = new Vector3(10, 0, 0);
        // The arrow stays hidden for the 0.1 s delay: still off after 3 frames, on after 8. With
        // target at the origin and boss at x 10, it sits at (230, 0, 0) turned to z 270; with boss
        // moved to x 3, it hides.
        arrow.ShowGuide(target, boss, 5f, 0.1f);
        target.position = Vector3.zero;
        PlayerLoop.RunFrames(3);
        Assert.False(arrow.GetComponent<UISprite>().enabled);
        PlayerLoop.RunFrames(5);
        Assert.True(arrow.GetComponent<UISprite>().enabled);
        Near(new Vector3(230, 0, 0), arrow.transform.localPosition);
        Assert.Equal(270f, arrow.transform.eulerAngles.z, 3);
        boss.position = new Vector3(3, 0, 0);
        PlayerLoop.Frame();
        Assert.False(arrow.GetComponent<UISprite>().enabled);

        // UIArrows shows the bottom arrow while the list runs past the clip; UIGridItem relays the grid when one hides.
        UIPanel panel = Make<UIPanel>("list", null, false);
        // Five rows of 150 make 750, more than the 400 clip, so after the layout frames the bottom
        // arrow is on and the top one off.
        panel.clipRange = new Vector4(0, 0, 400, 400);
        UIArrows arrows = On<UIArrows>(panel);
        arrows.mTargetPanel = panel;
        arrows.mTargetView = On<UIScrollView>(panel);
        arrows.mLeftOrTop = Node("up", panel.transform).gameObject;
        arrows.mRightOrButtom = Node("down", panel.transform).gameObject;
        UIGrid grid = arrows.mUIGrid = Make<UIGrid>("grid", panel.transform);
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 150;
        UIWidget[] rows = new UIWidget[5];
        for (int i = 0; i < 5; i++)
        {
            rows[i] = Make<UIWidget>("row" + i, grid.transform);
            On<UIGridItem>(rows[i]);
        }
        panel.gameObject.SetActive(true);
        PlayerLoop.RunFrames(11);
        Assert.True(arrows.rightOrButtomActiveSelf && !arrows.leftOrTopActiveSelf);
        rows[1].gameObject.SetActive(false);
        // Hiding row1 relays the grid at once: row2 moves up into the second slot at -150.
        Assert.Equal(new Vector3(0, -150, 0), rows[2].transform.localPosition);

        // NGUIGridLabel cuts its text into columns of cellHeight / fontSize characters.
        NGUIGridLabel columns = Make<NGUIGridLabel>("columns");
        // cellHeight 48 and the label's font give three characters a column here, so ABCDEFG
        // becomes ABC, DEF and G. Each column is a new child, and the third sits at x 400.
        columns.cellHeight = 48;
        Make<UILabel>("label node", columns.transform).trueTypeFont = new Font();
        columns.InitLabelEditor();
        columns.value = "ABCDEFG";
        Assert.Equal(3, columns.transform.childCount);
        Assert.Equal("DEF", columns.transform.GetChild(1).GetComponent<UILabel>().text);
        Assert.Equal(new Vector3(400, 0, 0), columns.transform.GetChild(2).localPosition);
    }

    [Fact]
    public void SystemButtonsFollowTheOpenState()
    {
        Host.Reset();
        EventDispatcher.ClearAll();
        List<string> log = new List<string>();
        bool open = false;
        // The check reads the local open flag, so the same callback reports locked at first and
        // open after open = true. The description keeps its newline on the label, while the notice
        // arrives as "Lv 10needed".
        SysOpenCallEvent.CheckSysOpenCallback = (name, flag) => new SystemNoticObj { flag = open ? SystemResult.enSysopen : SystemResult.enSyslevelnoenough, desc = "Lv 10\nneeded" };
        SysOpenCallEvent.sysnoticecall = m => log.Add("notice " + m);
        SysOpenCallEvent.openSystemUICall = n => log.Add("open " + n);
        SysOpenCallEvent.setlableobj = SysOpenCallEvent.setbtnSprGrayobj = o => { };
        SysOpenCallEvent.IsShowRuleButton = n => n == "bag";
        SysOpenCallEvent.OnRuleEvent = n => log.Add("rule " + n);
        SfxEvent.OnclickSfxEvent = o => log.Add("sfx");
        try
        {
            UIToggleGroup group = Make<UIToggleGroup>("tabs", null, false);
            for (int i = 0; i < 3; i++)
            {
                Make<UILabel>("lbl", Make<UIToggle>("t" + i, group.transform).transform);
            }
            Transform bagTab = group.transform.GetChild(1);
            SystemDesc bag = bagTab.gameObject.AddComponent<SystemDesc>();
            bag.sysname = "bag";
            bag.mDesclbl = Make<UILabel>("desc", bagTab);
            bag.onClickSucceed.Add(() => log.Add("succeed"));
            UIEventTrigger trig = On<UIEventTrigger>(bag);
            trig.onClick.Add(new EventDelegate(bag, "OnClick"));
            SystemRule rule = Make<SystemRule>("bagRule", null, false);
            rule.sysname = "bag";
            SystemRule shopRule = Make<SystemRule>("shopRule", null, false);
            shopRule.sysname = "shop";
            foreach (Component c in new Component[] { group, rule, shopRule }) c.gameObject.SetActive(true);
            PlayerLoop.Frame();

            // GetActiveIndex finds the toggle that carries the SystemDesc for bag, index 1.
            // FillLable fills labels from the first toggle on, so the bag tab gets "B".
            Assert.Equal(1, group.GetActiveIndex("bag"));
            group.Activate(2);
            Assert.Equal(2, group.curActiveIdx);
            group.FillLable(new[] { "A", "B" });
            Assert.Equal("B", bagTab.GetComponentInChildren<UILabel>().text);
            // While bag is locked, its description label shows the callback's text. Only the
            // SystemRule whose IsShowRuleButton answer is true, bag, is active.
            Assert.True(bag.mDesclbl.gameObject.activeSelf);
            Assert.Equal("Lv 10\nneeded", bag.mDesclbl.text);
            Assert.True(rule.gameObject.activeSelf && !shopRule.gameObject.activeSelf);
            // A locked click gives the notice and the click sound. After
            // UIEvent_OnSystemOpenStateModify the description hides, and the next click gives the
            // sound, opens bag and runs onClickSucceed.
            trig.OnClick();
            open = true;
            EventDispatcher.Dispatch((int)UIEventType.UIEvent_OnSystemOpenStateModify, "bag", 1);
            PlayerLoop.Frame();
            Assert.False(bag.mDesclbl.gameObject.activeSelf);
            trig.OnClick();
            rule.OnClick();
            Assert.Equal(new[] { "notice Lv 10needed", "sfx", "sfx", "open bag", "succeed", "rule bag" }, log);
        }
        finally
        {
            SysOpenCallEvent.CheckSysOpenCallback = null;
            SysOpenCallEvent.sysnoticecall = SysOpenCallEvent.openSystemUICall = SysOpenCallEvent.OnRuleEvent = null;
            SysOpenCallEvent.setlableobj = SysOpenCallEvent.setbtnSprGrayobj = null;
            SysOpenCallEvent.IsShowRuleButton = null;
            SfxEvent.OnclickSfxEvent = null;
            EventDispatcher.ClearAll();
        }
    }

    [Fact]
    public void TextureAsyncShowsTheLoadedTextureAndReleasesIt()
    {
        Host.Reset();
        string folder = Path.Combine(Host.Root, "icons");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "icon01.png"), new byte[1]);
        // The bundle is written under Host.Assets/Texture with the resource name; the resource
        // manager started by StartMain loads it from there.
        AssetBundle.BuildFromFolder(folder, Path.Combine(Host.Assets, "Texture", "icon01.Unity3D"));
        StartMain();
        UITextureAsync async = On<UITextureAsync>(Make<UITexture>("icon"));
        PlayerLoop.Frame();
        // The texture stays disabled until the load finishes, which must happen within 20 frames;
        // clearing resName then removes the main texture.
        async.SetResName("icon01", false);
        Assert.False(async.uiTexture.enabled);
        Assert.True(PlayerLoop.RunUntil(() => async.uiTexture.enabled, 20));
        Assert.Equal("icon01", async.uiTexture.mainTexture.name);
        async.resName = null;
        Assert.Null(async.uiTexture.mainTexture);
    }

    [Fact]
    public void ScreensShowTheirPartsOnTheirSettings()
    {
        Host.Reset();
        StartMain();
        // LoginScene: the scene type picks the version-check or the login root; the role camera replaces the login buttons.
        LoginScene login = Make<LoginScene>("login", null, false);
        login.mmeishu = Node("meishu").gameObject;
        Node("SelectRoleCamera");
        Node("LoginCamera");
        login.UILaunchBackground2D = Node("bg").gameObject;
        Make<UITexture>("backmask", login.UILaunchBackground2D.transform);
        Make<UITexture>("launchbg", login.UILaunchBackground2D.transform);
        login.DontDestroyOnLoad = Node("keep").gameObject;
        login.mUIVersionCheckRoot = Node("version").gameObject;
        login.mUILoginRoot = Node("loginRoot").gameObject;
        login.mGenerialUpAndLogin = Node("buttons").gameObject;
        // With versionCheck set before activation, the first frame sets isCheckRes and shows the
        // version-check root. It keeps the login root and the keep object hidden and raises
        // OnLoadLoginScenceFinish.
        LoginScene.mSceneType = LoginScene.eLoadSceneType.versionCheck;
        List<string> log = new List<string>();
        LoginScene.OnLoadLoginScenceFinish = () => log.Add("login loaded");
        login.gameObject.SetActive(true);
        PlayerLoop.Frame();
        LoginScene.OnLoadLoginScenceFinish = null;
        Assert.True(login.isCheckRes && login.mUIVersionCheckRoot.activeSelf);
        Assert.False(login.mUILoginRoot.activeSelf || login.DontDestroyOnLoad.activeSelf);
        // Setting mSceneType to showLogin switches the roots at once, with no frame in between.
        LoginScene.mSceneType = LoginScene.eLoadSceneType.showLogin;
        Assert.True(login.mUILoginRoot.activeSelf && login.DontDestroyOnLoad.activeSelf && !login.mUIVersionCheckRoot.activeSelf);
        // SetXuanren(true) shows ms_xuanren and hides the login buttons.
        LoginScene.SetXuanren(true);
        Assert.True(LoginScene.ms_xuanren.activeSelf && !login.mGenerialUpAndLogin.activeSelf);

        // Delay hides its object and shows it again later.
        Delay delay = Make<Delay>("monster");
        // With delayTime 0.1, the child is hidden after 3 frames, and the object and child are
        // shown again after 8.
        delay.delayTime = 0.1f;
        Transform fx = Node("fx", delay.transform);
        PlayerLoop.RunFrames(3);
        Assert.False(fx.gameObject.activeSelf);
        PlayerLoop.RunFrames(5);
        Assert.True(delay.gameObject.activeSelf && fx.gameObject.activeSelf);

        // RunHorseEffect runs a light round the lamps, slows after its rings and stops on the chosen lamp.
        RunHorseEffect horse = Make<RunHorseEffect>("horse");
        horse.pathGameObject = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            UIObjList lamp = Make<UIObjList>("lamp" + i, horse.transform);
            lamp.mGameObject = new[] { Node("light", lamp.transform).gameObject };
            horse.pathGameObject[i] = lamp.gameObject;
        }
        // DataReset(2) runs the light around the four lamps until it stops on lamp 2 and calls
        // HorseEndCall. RunUntil allows 500 frames, and afterwards only lamp 2's light is on.
        horse.endrate = 0.05f;
        SysOpenCallEvent.HorseEndCall = () => log.Add("horse end");
        PlayerLoop.Frame();
        horse.DataReset(2);
        Assert.True(PlayerLoop.RunUntil(() => log.Contains("horse end"), 500));
        SysOpenCallEvent.HorseEndCall = null;
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i == 2, horse.pathGameObject[i].transform.GetChild(0).gameObject.activeSelf);
        }
        Assert.Equal(new[] { "login loaded", "horse end" }, log);

        // UIEventDelegate resets place and alpha a moment later.
        UIEventDelegate reset = On<UIEventDelegate>(Make<UIWidget>("reset"));
        reset.transform.localPosition = new Vector3(5, 5, 5);
        reset.GetComponent<UIWidget>().alpha = 0.3f;
        // Two frames later, the position is back at zero and alpha is back at 1.
        reset.DelayRestLocalPosition_Rotate_localScale_UIRectAlpha();
        PlayerLoop.RunFrames(2);
        Assert.Equal(Vector3.zero, reset.transform.localPosition);
        Assert.Equal(1f, reset.GetComponent<UIWidget>().alpha);

        // BgAutoSize stretches its sprite over the target's widgets plus borders and sizes the clip panel to match.
        BgAutoSize bg = On<BgAutoSize>(Make<UISprite>("frame"));
        bg.calcSizeTarget = Node("content").gameObject;
        Make<UIWidget>("w", bg.calcSizeTarget.transform).SetDimensions(200, 100);
        // A width of 200 + 5 + 5 = 210 and a height of 100 become the sprite's scale; the clip
        // adds clipPanelSizeOfst 2 to each, giving 212 by 102.
        bg.borderLeft = bg.borderRight = 5;
        bg.clipPanel = Make<UIPanel>("clip");
        bg.clipPanelSizeOfst = 2;
        PlayerLoop.Frame();
        Assert.Equal(new Vector3(210, 100, 1), bg.transform.localScale);
        Assert.Equal(new Vector4(0, 0, 212, 102), bg.clipPanel.clipRange);

        // UGUIObjList's gradient colours a text's vertices from bottom to top.
        GameObject txt = Make<UnityEngine.UI.Text>("txt").gameObject;
        // The vertex at y 10 gets the first colour, red, and the vertex at y 0 gets the second,
        // blue.
        UGUIObjList.SetGradient(txt, Color.red, Color.blue);
        List<UIVertex> verts = new List<UIVertex> { new UIVertex { position = new Vector3(0, 10, 0) }, new UIVertex() };
        txt.GetComponent<Gradient>().ModifyVertices(verts);
        Assert.Equal((Color32)Color.red, verts[0].color);
        Assert.Equal((Color32)Color.blue, verts[1].color);

        // LocalGameUI shows the root of the run type; LoginBackEffect slides with the tilt within its bounds.
        GlobalVariable_Unity._runType = emRunType.rt_gamelocal;
        // _runType is read in the next frame and put back after it; rt_gamelocal shows the local
        // root and hides the net one.
        LocalGameUI modes = Make<LocalGameUI>("modes");
        modes.localGame = Node("local").gameObject;
        modes.netGame = Node("net").gameObject;
        LoginBackEffect back = Make<LoginBackEffect>("back");
        back.minX = -1;
        back.maxX = 0.05f;
        // A tilt of x 1 moves the back to 0.03 in the first frame and to maxX 0.05 in the second.
        // A tilt of -100 sends it to minX -1, so x stays within [minX, maxX].
        Input.acceleration = new Vector3(1, 0, 0);
        PlayerLoop.Frame();
        GlobalVariable_Unity._runType = emRunType.rt_game;
        Assert.True(modes.localGame.activeSelf && !modes.netGame.activeSelf);
        Assert.Equal(0.03f, back.transform.localPosition.x, 4);
        PlayerLoop.Frame();
        Assert.Equal(0.05f, back.transform.localPosition.x, 4);
        Input.acceleration = new Vector3(-100, 0, 0);
        PlayerLoop.Frame();
        Input.acceleration = Vector3.zero;
        Assert.Equal(-1f, back.transform.localPosition.x);

        // PromptScope draws its ring beside itself at start; a pulsing rectangle replaces the ring, tints the line and hides it after its delay.
        PromptScope scope = Make<PromptScope>("scope", Node("ground"));
        scope.mLineMaterial = Make<MeshRenderer>("line").material;
        PlayerLoop.Frame();
        // After DrawRect and one frame, the scope's parent holds two children, and the pulse sets
        // the tint alpha to sin(0.2) × 0.5 + 0.6. The 0.1 s delay then hides the scope.
        scope.DrawRect(Vector3.zero, Vector3.one, 0.1f, Color.red, true);
        PlayerLoop.Frame();
        Assert.Equal(2, scope.transform.parent.childCount);
        Assert.Equal(Mathf.Sin(0.2f) * 0.5f + 0.6f, scope.mLineMaterial.GetColor("_TintColor").a, 4);
        PlayerLoop.RunSeconds(0.1f);
        Assert.False(scope.gameObject.activeSelf);

        // LogGameState runs the game's OnGUI hook, where MXGUI's tinted button reports its press and puts the colour back.
        int quits = 0;
        // PressButton marks the Quit button as pressed for the coming OnGUI. onGUI runs in those
        // frames, and MXGUI.Button returns true once. GUI.color ends white even though green was
        // set before the frames.
        Make<LogGameState>("state").onGUI = () => { if (MXGUI.Button("Quit", Color.red)) quits++; };
        GUI.PressButton("Quit");
        GUI.color = Color.green;
        PlayerLoop.RunFrames(2);
        Assert.Equal(1, quits);
        Assert.Equal(Color.white, GUI.color);
    }
}
