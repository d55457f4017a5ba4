/*
 * Drives the alpha of a full-screen NGUI grey overlay sprite from a timeline value. The overlay is
 * fetched from StoryLinePrefab on the first SetGreyValue call, sized to the screen and anchored to
 * its parent; later calls only change the sprite name and alpha. During play the alpha is applied
 * at once, while in the editor OnGUI applies it on each GUI pass.
 */
using UnityEngine;

[ExecuteInEditMode]
[CutsceneEventOverrideName("Screen Grey")]
[AddComponentMenu("Cutscene/Actions/Screen Grey")]
public class Action_GreyScreen : CutsceneAction
{

    public float greyValue = 0;
	
	private Transform back = null;
	private UISprite tmpSprite = null;
	
	
	public string spriteName = string.Empty;

	// Use this for initialization
	void Start() 
	{
		
	}

    /// <summary>
    /// Clamps the stored field to 0..1 in place before returning it, so 1.4 is saved and used as 1.
    /// </summary>
    private float greyValues
    {
        get
        {
            if (greyValue > 1)
            {
                greyValue = 1;
            }
            if (greyValue < 0)
            {
                greyValue = 0;
            }

            return greyValue;
        }
    }
	
	void OnGUI()
	{
        if (!Application.isPlaying && tmpSprite != null)
        {
            tmpSprite.color = new Color(1, 1, 1, this.greyValues);
        }
	}
	
	[CutsceneActionAttribute("SetGreyValue")]
	public void SetGreyValue(float value)
	{
        greyValue = value;
        if (back == null)
        {
            back = StoryLinePrefab.instance.GetGreyScreenEffect();
            if (back != null)
            {
                tmpSprite = back.FindChild("back").GetComponent<UISprite>();
                tmpSprite.width = Screen.width;
                tmpSprite.height = Screen.height;
                tmpSprite.SetAnchor(back.gameObject, 0, 0, 0, 0);
                tmpSprite.color = new Color(1, 1, 1, this.greyValues);
            }
        }
		
        if (tmpSprite == null)
        {
            return;
        }
		tmpSprite.spriteName = spriteName;
        if (!Application.isPlaying)
        {
            Vector3 v = this.transform.localPosition;
            this.transform.localPosition = v;
        }
        else
        {
            tmpSprite.color = new Color(1, 1, 1, this.greyValues);
        }
	}
}
