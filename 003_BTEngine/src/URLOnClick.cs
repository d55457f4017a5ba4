/*
 * On an NGUI click, finds the link under the last touch point on this object's UILabel. It passes
 * the link to onClickUrl only when both the link and the delegate exist.
 */
using UnityEngine;

public class URLOnClick : MonoBehaviour
{
    public VoidStringDelegate onClickUrl;
    void OnClick()
    {
        UILabel lab = GetComponent<UILabel>();

        if (lab != null)
        {
            string url = lab.GetUrlAtPosition(UICamera.lastWorldPosition);

            if (!string.IsNullOrEmpty(url) && onClickUrl != null)
            {
                onClickUrl(url);
            }
        }
    }
}
