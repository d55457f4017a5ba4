// Stand-in for the ScreenOverlay image effect: keeps its values, renders nothing.
using UnityEngine;

public class ScreenOverlay : MonoBehaviour
{
    public enum OverlayBlendMode
    {
        Additive,
        ScreenBlend,
        Multiply,
        Overlay,
        AlphaBlend
    }

    public OverlayBlendMode blendMode = OverlayBlendMode.Overlay;
    public Texture2D texture;
    public Shader overlayShader;
}
