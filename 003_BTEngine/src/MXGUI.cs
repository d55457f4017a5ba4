/*
 * Draws a colour-tinted IMGUI layout button, resets GUI.color to white, and returns whether it was
 * clicked.
 */
using UnityEngine;

public static class MXGUI
{
    public static bool Button(string text, Color color, params GUILayoutOption[] options)
    {
        GUI.color = color;
        bool b = GUILayout.Button(text, options) ? true : false;
        GUI.color = Color.white;
        return b;
    }
}
