/*
 * Applies one width, one height, or both to every UIWidget in uiWidgets. A null array makes each
 * call do nothing.
 */
using UnityEngine;

public class UIWidgets : MonoBehaviour
{
    public UIWidget[] uiWidgets;

    public void SetWidths(int width)
    {
        if (uiWidgets == null) return;

        for (int i = uiWidgets.Length - 1; i >= 0; --i)
        {
            uiWidgets[i].width = width;
        }
    }

    public void SetHeights(int height)
    {
        if (uiWidgets == null) return;
        for (int i = uiWidgets.Length - 1; i >= 0; --i)
        {
            uiWidgets[i].height = height;
        }
    }

    public void SetWidthAndHeights(int width,int height)
    {
        if (uiWidgets == null) return;
        for (int i = uiWidgets.Length - 1; i >= 0; --i)
        {
            // SetDimensions sets both sides in one call instead of using the width and height
            // setters separately.
            uiWidgets[i].SetDimensions(width, height);
        }
    }
}
