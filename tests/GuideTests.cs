// Tests of the tutorial guide: a guide bundle loaded and played step by step on the scene's guide panel.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GuideTests
{
    /// <summary>
    /// Drives the guide bundle through a scene built in code: an intro page that waits on
    /// "continue", a step that needs both a click and a UI opening, a timed step and a mouse-click
    /// step. It then checks that the finish callback runs, the button's layer and the camera's
    /// event mask come back, and the guide object is gone.
    /// </summary>
    [Fact]
    public void GuideBundlePlaysStepsOnTheirConditions()
    {
        // Reset gives a fresh player loop and temporary paths, so PlaceBundle's built bundle lands
        // where the loader reads "Guide/guide_demo.Unity3D".
        Host.Reset();
        Host.PlaceBundle("guide", "Guide/guide_demo.Unity3D");

        // The scene: UI and tips event cameras, a button to point at, the guide panel, and Main.
        Transform root = UITests.Make<UIRoot>("UI Root").transform;
        // The UI camera both draws and receives events on this layer alone, so the later mask
        // asserts can compare against 1 << ui.
        int ui = LayerMask.NameToLayer("UI");
        UICamera uiCam = UITests.Make<Camera>("Camera", root).gameObject.AddComponent<UICamera>();
        uiCam.camera.cullingMask = 1 << ui;
        uiCam.eventReceiverMask = 1 << ui;
        // The tips camera's receiver mask is copied from its culling mask, so it takes events only
        // on the "tips" layer.
        UICamera tipsCam = UITests.Make<Camera>("TipsCamera", root).gameObject.AddComponent<UICamera>();
        tipsCam.camera.cullingMask = 1 << LayerMask.NameToLayer("tips");
        tipsCam.eventReceiverMask = tipsCam.camera.cullingMask;
        // btnBag is the step's target: it gets a sprite and sits on the UI layer, so the test can
        // watch its layer change while the step points at it.
        UIEventTrigger trig = UITests.Button("btnBag", null, root);
        GameObject btn = trig.gameObject;
        btn.AddComponent<UISprite>();
        btn.layer = ui;
        // A second button, whose click must not count as the step's button click.
        UIEventTrigger otherTrig = UITests.Button("btnOther", null, root);

        GameObject panelGo = new GameObject("GuidePanel");
        panelGo.AddComponent<UIPanel>();
        GuidePanelRoot panel = panelGo.AddComponent<GuidePanelRoot>();
        GuideDisplay display = UITests.Make<GuideDisplay>("display", panelGo.transform);
        // The display carries a UICamera whose receiver mask is 0.
        display.gameObject.AddComponent<UICamera>().eventReceiverMask = 0;
        panel.guideDisplays = new List<GuideDisplay> { display };
        panel.shadow = UITests.Make<UISprite>("shadow", panelGo.transform);
        panel.girlPanel = new GameObject("girl");
        panel.girlPanelObj = panel.girlPanel;
        panel.lblDesc = UITests.Make<UILabel>("desc", panelGo.transform);
        panel.lblTitle = UITests.Make<UILabel>("title", panelGo.transform);
        panel.lblContinue = UITests.Make<UILabel>("continue", panelGo.transform);
        panel.clderContinue = UITests.Make<BoxCollider>("continueBox", panelGo.transform);
        // Empty arrays rather than null tween lists.
        panel.twnObjsForGirl = new GameObject[0];
        panel.twnObjsForAll = new GameObject[0];
        // Main starts and one frame runs before the guide loads.
        UITests.StartMain();
        PlayerLoop.Frame();

        // Set only by the callback given to LoadAndPlayGuide; asserted false while steps remain
        // and true after the last.
        bool finished = false;
        GuidePlayer.LoadAndPlayGuide("guide_demo", () => finished = true);
        // Passes once the loaded guide object is in the scene, within a limit of 20.
        Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("guide_demo") != null, 20));
        // includeInactive is true because steps stay inactive until their turn, as the assert on
        // step 0 shows.
        GuideElement[] steps = GameObject.Find("guide_demo").GetComponentsInChildren<GuideElement>(true);
        // guideCondition and guideParams are filled in step, so each condition's parameter sits at
        // the same index: the click pairs with "btnBag".
        steps[0].guideTargetPath = "UI Root/btnBag";
        steps[0].guideCondition.Add(enTriggerBy.etb_button_clicked);
        steps[0].guideParams.Add("btnBag");
        // The first step needs all its conditions: the click and the bag's UI opening.
        steps[0].conditionType = enGuideConditionType.matchAll;
        steps[0].guideCondition.Add(enTriggerBy.etb_ui_opened);
        steps[0].guideParams.Add("BagPanel");
        // Step 1 waits "2" seconds: 1.5 s in, the guide is unfinished, and after 1 s more (2.5 s)
        // step 2 is active.
        steps[1].guideCondition.Add(enTriggerBy.etb_after_seconds);
        steps[1].guideParams.Add("2");
        steps[2].guideCondition.Add(enTriggerBy.etb_mouse_clicked);
        // An empty parameter keeps the mouse-click condition aligned with its slot.
        steps[2].guideParams.Add("");
        // Texts come in as the exported strings: '|' stands for a line break.
        GuidePlayer player = steps[0].GetComponentInParent<GuidePlayer>();
        // The trailing tab leaves an empty last field, and exportString must give back the exact
        // joined string.
        player.ImportAsString("1\tguide_demo\tWelcome|hero\t".Split('\t'));
        steps[0].ImportAsString("2\tguide_demo/step1\tOpen|the bag\tsnd".Split('\t'));
        Assert.Equal("1\tguide_demo\tWelcome|hero\t", player.exportString);
        PlayerLoop.RunFrames(2);

        // The intro waits on the girl's "continue" button.
        Assert.Equal("Welcome\nhero", panel.lblDesc.text);
        Assert.False(steps[0].gameObject.activeSelf);
        // The continue trigger reaches the panel's OnClickEvent by name through an EventDelegate.
        UIEventTrigger cont = UITests.Make<UIEventTrigger>("continue", panelGo.transform);
        cont.onClick.Add(new EventDelegate(panel, "OnClickEvent"));
        cont.OnClick();
        PlayerLoop.Frame();
        Assert.True(steps[0].gameObject.activeSelf);
        Assert.Equal("Open\nthe bag", panel.lblDesc.text);
        // While step 0 points at btnBag, the button sits on the UIGuide layer and the UI camera
        // takes no events.
        Assert.Equal(LayerMask.NameToLayer("UIGuide"), btn.layer);
        Assert.Equal(0, (int)uiCam.eventReceiverMask);

        // The clicks below run with uiCam as the current event camera.
        UICamera.current = uiCam;
        otherTrig.OnClick();
        PlayerLoop.RunFrames(2);
        // A click on a button other than btnBag leaves step 0 waiting.
        Assert.True(steps[0].gameObject.activeSelf);

        trig.OnClick();
        PlayerLoop.RunFrames(2);
        // Under matchAll the btnBag click alone is not enough; the "BagPanel" ui_opened event is
        // the second condition, and only then does step 1 take over.
        Assert.True(steps[0].gameObject.activeSelf);
        player.ProcessGameEvent(enTriggerBy.etb_ui_opened, "BagPanel");
        PlayerLoop.RunFrames(2);
        Assert.False(steps[0].gameObject.activeSelf);
        Assert.True(steps[1].gameObject.activeSelf);
        // Leaving the step puts the button back on its layer and under the UI root.
        Assert.Equal(ui, btn.layer);
        Assert.Same(root, btn.transform.parent);

        PlayerLoop.RunSeconds(1.5f);
        Assert.False(finished);
        PlayerLoop.RunSeconds(1f);
        Assert.True(steps[2].gameObject.activeSelf);
        // A press, then a release a frame later; the finish callback has run after the release
        // frame.
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
        Assert.True(finished);
        PlayerLoop.Frame();
        // Once finished, the UI camera receives on its layer again and the guide object is
        // destroyed.
        Assert.Equal(1 << ui, (int)uiCam.eventReceiverMask);
        Assert.Null(GameObject.Find("guide_demo"));
    }
}
