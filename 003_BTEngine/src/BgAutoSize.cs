/*
 * Fits a UISprite around the widgets under a target object, pads it by four border values, and can
 * make a clip panel match the result. Start fills in a missing target (the nearest parent UIPanel)
 * and a missing sprite (this object's UISprite). OnEnable sets updateNow. The next Update then
 * calls UpdateSize, which clears the flag, so the fit runs once per enable. To refit at another
 * time, call UpdateSize directly or set updateNow.
 */
using UnityEngine;

public class BgAutoSize : MonoBehaviour {

	public GameObject calcSizeTarget;

	public UISprite sp;
	
	public UIPanel clipPanel;
	
	public  float clipPanelSizeOfst = 0;
	
	public float borderLeft = 0;
	public float borderRight= 0;
	public float borderTop = 0;
	public float borderBottom = 0;

	// Use this for initialization
	void Start () {

		if(calcSizeTarget == null)
            this.calcSizeTarget = NGUITools.FindInParents<UIPanel>(this.gameObject).gameObject;
		if(sp == null)
        {
            sp = GetComponent<UISprite>();
			
            if(sp == null)
            {
				MyDebug.LogWarning("should attach this script to a uisprite");
            }
		}
		
	}
	
	public		bool	updateNow;
	public void  OnEnable()
	{
		updateNow = true;
	}

	public void UpdateSize()
	{
        // The z value is saved here and restored after all x/y changes, so resizing never moves
        // the sprite in depth.
        var originZ = sp.transform.localPosition.z;

        // The bounds cover every widget under the target and are expressed in the space of the
        // target's parent.
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(this.calcSizeTarget.transform.parent, this.calcSizeTarget.transform, true, true);
        sp.transform.localPosition = bounds.center;
        // Scale is used as size: bounds spanning -50..50 in x and -20..20 in y give a scale of
        // (100, 40, 1).
        sp.transform.localScale = new Vector3(bounds.max.x - bounds.min.x, bounds.max.y - bounds.min.y, 1);

		// This shifts the sprite from the bounds centre according to its pivotOffset. A
		// pivotOffset of (-0.5, 0.5) gives a zero offset. (0, 0) gives (0.5, -0.5), which moves a
		// 100x40 sprite by -50 in x and +20 in y.
		var offset = sp.pivotOffset + new Vector2(0.5f, -0.5f);
		sp.transform.localPosition -= new Vector3(offset.x * sp.transform.localScale.x, offset.y * sp.transform.localScale.y);

		
		Vector3 pos = sp.transform.localPosition;
		
		Vector3 offpos = Vector3.zero;
		// Worked case with a pivotOffset of (0, 0): both products are zero, so the checks below
		// set x to -borderLeft and y to +borderTop.
		offpos.x = (borderLeft - borderRight) * sp.pivotOffset.x;
		offpos.y = (-borderBottom + borderTop) * sp.pivotOffset.y;
		
		if(sp.pivotOffset.x == 0)
			offpos.x -= borderLeft;
		
		// With pivotOffset.y of 1, the product gives borderTop - borderBottom. Subtracting
		// borderTop leaves -borderBottom.
		if(sp.pivotOffset.y == 1f)
			offpos.y -= borderTop;
		else if(sp.pivotOffset.y == 0)
			offpos.y += borderTop;
		
		Vector3 offscale = Vector3.zero;
		// The size grows by both borders on each axis: left 5 and right 5 add 10 to the width.
		offscale.x = borderLeft + borderRight;
		offscale.y = borderTop + borderBottom;
		
		sp.transform.localPosition = pos + offpos;
		sp.transform.localScale += offscale;
		
        sp.transform.localPosition = new Vector3(
            sp.transform.localPosition.x,
            sp.transform.localPosition.y,
            originZ);

		updateNow = false;
		
		if(clipPanel!= null)
		{
			Vector4 clip = clipPanel.clipRange;
			
			// Only the clip size changes: width and height follow the sprite's final scale plus
			// clipPanelSizeOfst, and the clip centre is left as it was.
			clip.z = sp.transform.localScale.x +clipPanelSizeOfst;
			clip.w = sp.transform.localScale.y +clipPanelSizeOfst;
			
			clipPanel.clipRange = clip;
			
			// The panel takes the sprite's final local position, including the restored z.
			clipPanel.transform.localPosition = sp.transform.localPosition;
		}
	}

    public void Update()
    {
        // UpdateSize clears updateNow, so this runs only on the first frame after each enable in
        // which both references are set.
        if(sp != null && calcSizeTarget != null && updateNow)
        {
            UpdateSize();
        }
    }
}
