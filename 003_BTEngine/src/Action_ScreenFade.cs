/*
 * Draws a full-screen rectangle in fadeColor whose opacity is the timeline-driven fadeValue, using
 * a lazily created 1x1 white texture tinted through GUI.color.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Cutscene/Actions/Screen Fade")]
[CutsceneEventOverrideName("Screen Fade")]
public class Action_ScreenFade : CutsceneAction
{
    public Color fadeColor = Color.black;

    public float fadeValue = 0;

    private Texture2D whiteTex;

    void OnGUI()
    {
        // At zero or below nothing is drawn, so a faded-out state costs no GUI work.
        if (fadeValue <= 0)
        {
            return;
        }
        GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeValue);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GetWhiteTex());
        // Restores opaque white so later GUI drawing in this pass is not tinted.
        GUI.color = new Color(1, 1, 1, 1);
        



    }

    [CutsceneActionAttribute("SetFadeValue")]
    public void SetFadeValue(float value)
    {
        fadeValue = value;
        if (!Application.isPlaying)
        {
            Vector3 v = this.transform.localPosition;
            this.transform.localPosition = v;
        }
    }

    Texture2D GetWhiteTex()
    {
        // The test also catches a destroyed texture, which is recreated; HideAndDontSave keeps it
        // out of the hierarchy and unsaved.
        if (!whiteTex)
        {
            whiteTex = new Texture2D(1, 1);
            whiteTex.SetPixel(0, 0, new Color(1, 1, 1, 1));
            whiteTex.Apply();
            whiteTex.hideFlags = HideFlags.HideAndDontSave;
        }
        return whiteTex;
    }
}
