/*
 * Cycles through the NGUI textures under this object, including inactive ones. It shows exactly
 * one texture at a time and moves to the next every interval seconds.
 */
using UnityEngine;

public class UITextureAnimX : MonoBehaviour
{
    public float interval;
    UITexture[] textures;
    float fcurtm;
    int curindex = -1;


    void Awake()
    {
        textures = GetComponentsInChildren<UITexture>(true);
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i].enabled = i == 0;
        }
        fcurtm = 0f;
        if (textures.Length > 0)
        {
            curindex = 0;
        }
        else
        {
            // With no textures, the component turns itself off and curindex stays -1.
            enabled = false;
        }
    }

    void Update()
    {
        if (curindex < 0)
            return;
        fcurtm += Time.deltaTime;
        if (fcurtm >= interval)
        {
            textures[curindex].enabled = false;
            ++curindex;
            // Wraps to the first texture. For example, with three textures the index runs 0, 1, 2,
            // 0.
            curindex = curindex % textures.Length;
            textures[curindex].enabled = true;
            fcurtm = 0f;
        }
    }

}
