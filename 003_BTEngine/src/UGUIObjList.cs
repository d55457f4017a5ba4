/*
 * Holds arrays of GameObjects, Images and Texts filled in the inspector, so other code can change
 * texts, fonts and sprites by index. The text and font setters write only when the value differs
 * and then set mDirty. The static helpers work on any GameObject: they read an Image's
 * overrideSprite, and they add or toggle a Gradient component.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  ui节点列表
/// </summary>
public class UGUIObjList : MonoBehaviour 
{
    [HideInInspector]
    public GameObject[] mGameObjects;
    [HideInInspector]
    public Image[] mImages;
    [HideInInspector]
    public Text[] mTexts;

    bool mDirty;

    void LateUpdate()
    {
        if (!mDirty)
        {
            return;
        }
    }

    public void SetTxtFont(int index, Font font)
    {
        // Indices are used as given, so an index outside mTexts throws.
        if (mTexts[index].font != font)
        {
            mTexts[index].font = font;
            mDirty = true;
        }
    }

    /// <summary>
    /// 设置所有Text字体
    /// </summary>
    public void SetTxtFontAll(Font font)
    {
        for (int i = 0, max = mTexts.Length; i < max; i++)
        {
            if (mTexts[i].font != font)
            {
                mTexts[i].font = font;
                mDirty = true;
            }
        }
    }

    public void SetTxt(int index, string text)
    {
        if (mTexts[index].text != text)
        {
            mTexts[index].text = text;
            mDirty = true;
        }
    }

    public string GetTxt(int index)
    {
        return mTexts[index].text;
    }

    public void SetImg(int index, Sprite obj)
    {
        // Unity's Image draws overrideSprite in place of its sprite; passing null shows the
        // assigned sprite again.
        mImages[index].overrideSprite = obj;
    }

    public Sprite GetImg(int index)
    {
        return mImages[index].overrideSprite;
    }

    //GameObject
    public GameObject GetTxtToGameObject(int index)
    {
        return mTexts[index].gameObject;
    }

    public GameObject GetImgToGameObject(int index)
    {
        return mImages[index].gameObject;
    }

    public static Sprite GetImageToSprite(GameObject obj)
    {
        var image = obj.GetComponent<Image>();
        return image == null ? null : image.overrideSprite;
    }

    /// <summary>
    /// 设置渐变颜色
    /// </summary>
    public static void SetGradient(GameObject obj, Color top, Color bottom)
    {
        Gradient gradient = obj.GetComponent<Gradient>();
        if (gradient == null)
        {
            // Adds the component on first use, and enables it on every call, so colors set here
            // show even after SetGradientEnable(false).
            gradient = obj.AddComponent<Gradient>();
        }
        gradient.topColor = top;
        gradient.bottomColor = bottom;
        gradient.enabled = true;
    }

    /// <summary>
    /// 设置渐变是否启用
    /// </summary>
    public static void SetGradientEnable(GameObject obj, bool value)
    {
        Gradient gradient = obj.GetComponent<Gradient>();
        if (gradient == null)
        {
            // Does nothing when no Gradient exists rather than adding one.
            return;
        }
        gradient.enabled = value;
    }
}
