// Stand-in for NGUI 3's UIBasicSprite, UISprite (with the project's AddDynamicAtlas) and UITexture; drawing is plain.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360,
    }

    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Radial360;
    public bool invert = false;

    [SerializeField] float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public string spriteName;

    /// <summary>
    /// Atlases loaded at run time, by path name.
    /// </summary>
    public static Dictionary<string, UIAtlas> dynamicAtlases = new Dictionary<string, UIAtlas>();

    public static void AddDynamicAtlas(string name, UIAtlas atlas)
    {
        dynamicAtlases[name] = atlas;
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    /// <summary>
    /// Takes the size of the texture.
    /// </summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}
