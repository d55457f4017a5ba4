// Stand-in for NGUI 3's UILabel: text and font settings are kept; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    public string text = "";
    public int fontSize = 16;
    public FontStyle fontStyle = FontStyle.Normal;
    public Font trueTypeFont;
    public int spacingX = 0;
    public Overflow overflowMethod = Overflow.ShrinkContent;

    /// <summary>
    /// Plain: no glyphs are laid out, so the first [url=...] link in the text stands for the one hit.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        Match m = Regex.Match(text ?? "", @"\[url=([^\]]*)\]");
        return m.Success ? m.Groups[1].Value : null;
    }
}
