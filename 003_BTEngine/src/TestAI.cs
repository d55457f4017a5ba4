/*
 * Draws a debug panel, also in edit mode, with three integer fields and a button that passes their
 * values in field order to SfxEvent.OnLocalGameObjectEvent. The panel appears only when
 * UIResLoad.isGlobalGameLocal is true.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestAI : MonoBehaviour
{
    public GUISkin skin;

    string txt1 = string.Empty;
    string txt2 = string.Empty;
    string txt3 = string.Empty;

    private float FONT_BACKGROUND_HEIGHT = 20.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnGUI()
    {
        if (!UIResLoad.isGlobalGameLocal)
        {
            return;
        }

        int id = 0;
        GUI.Label(new Rect(Screen.width - 380, 260, 100, 30), "输入怪物ID", skin.label);
        // Each frame the stored text is parsed and redrawn as its number, so non-numeric input
        // turns into 0. For example, typing "12a" shows 0 on the next repaint.
        int.TryParse(txt1, out id);
        txt1 = GUI.TextField(new Rect(Screen.width - 240, 260, 100, 30), id.ToString(), skin.textField);

        int lv = 0;
        GUI.Label(new Rect(Screen.width - 380, 300, 100, 30), "输入怪物LV", skin.label);
        int.TryParse(txt2, out lv);
        txt2 = GUI.TextField(new Rect(Screen.width - 240, 300, 100, 30), lv.ToString(), skin.textField);

        int side = 0;
        GUI.Label(new Rect(Screen.width - 380, 360, 100, 30), "输入阵营", skin.label);
        int.TryParse(txt3, out side);
        txt3 = GUI.TextField(new Rect(Screen.width - 240, 360, 100, 30), side.ToString(), skin.textField);

        // The button sends the values parsed in this same OnGUI pass.
        if (GUI.Button(new Rect(Screen.width - 120, 360, 100, 30), "执行", skin.button))
        {
            if (SfxEvent.OnLocalGameObjectEvent != null)
            {
                SfxEvent.OnLocalGameObjectEvent(id, lv, side);
            }
        }
    }
}
