/*
 * Runs one guide step's on-screen highlight. SetInfo stores the step's settings and calls Prepare,
 * which saves the UI and tips cameras' event masks and drag thresholds and, when locking, blanks
 * them. SetInfo then moves the target onto the guide layer inside a temporary UIPanel and places
 * the highlight rectangle and arrow. FixedUpdate keeps the rectangle and arrow on the target every
 * physics step. Release undoes each change in turn and deactivates the display; the prepared flag
 * turns it into a no-op unless Prepare ran first.
 */
using UnityEngine;
using DG.Tweening;

public class GuideDisplay : MonoBehaviour
{
    /// <summary>
    /// Shared by all displays; 0 means not looked up yet, and Prepare fills it from the UI camera's
    /// layer.
    /// </summary>
    public static int uiLayer;
    /// <summary>
    /// Layer the target had before it was moved to the guide layer; Release puts it back.
    /// </summary>
    private int targetOrgLayer;
    public GameObject arrow;//小人引导图
    public UILabel lblText;//文本框
    /// <summary>
    /// Label's parent before showArrow moved the label under the arrow; null means the label was
    /// not moved.
    /// </summary>
    private Transform lblTextOrgParent;
    public UILabel lblTimer;//倒计时
	public float moveTime = 0.5f;
	/// <summary>
	/// SetInfo sets this to false before calcDisplayRotation runs, so the manual-offset branch is
	/// the one used after SetInfo.
	/// </summary>
	private bool autoOffsetFinger = true;
	public float showStringInterval = 0.3f;
	/// <summary>
	/// World-space offset from the target's position to the arrow, used by showArrow and
	/// FixedUpdate.
	/// </summary>
	private Vector3 fingerOffset = Vector3.zero;
	private Quaternion arrowtRot = Quaternion.identity;
	private Vector3 moveVelocity = Vector3.zero;
	private GameObject target;
    private UIPanel targetPanel;
	/// <summary>
	/// Saved masks; 0 is read as "nothing saved", so Release restores a mask only if it is
	/// non-zero.
	/// </summary>
	private int preEventReceiverLayerMask;
    private int preEventReceiverLayerMaskTips;
	private int curTextIndex = 0;
	/// <summary>
	/// Starts as a local offset; SetInfo turns it into a world vector so FixedUpdate can add it to
	/// the target's world position.
	/// </summary>
	public Vector3 sprTargetRectOfst = Vector3.zero; 
	private float showStringTimer;
	private string showString = string.Empty;
    public UISprite sprTargetRect;

	private GuidePlayer guidePlayer;
	private Transform oldParent;
	private float oldMouseDragThreld;
	private float oldTouchDragThreld;
	private float oldMouseDragThreldTips;
	private float oldTouchDragThreldTips;
    private bool lockTarget = true;
    private bool prepared;
    /// <summary>
    /// Either a new wrapper object holding the target or a UIPanel added to the target itself;
    /// Release tells the two apart by comparing its gameObject with the target.
    /// </summary>
    private UIPanel targetTempPanel;
    /// <summary>
    /// Target's place among its siblings before wrapping, so Release can return it to the same
    /// order.
    /// </summary>
    private int siblingIndex;

    /// <summary>
    /// Set when Prepare turned off the target's UIDragScrollView, so Release turns it back on.
    /// </summary>
    private bool bRecoverScroll = false;
    xDirection myxdiv = xDirection.left;
    /// <summary>
    /// 0 means not looked up yet; LayerMask.NameToLayer returns -1 when no such layer exists.
    /// </summary>
    public static int guideLayer=0;
    void Prepare()
    {
        prepared = true;
        if (guideLayer == 0)
        {
            guideLayer = LayerMask.NameToLayer("UIGuide"); 
        }
        if (uiLayer == 0)
        {
            uiLayer = GlobalVariable_Unity.cameraUI.gameObject.layer;
        }
        
        // A missing layer is only logged and setup carries on.
        if (guideLayer == -1 || uiLayer == -1)
        {
            Debug.LogError("not found layer named UIGuide");
        }
        GuidePanelRoot.DisableNpcClick();
        oldParent = this.transform.parent;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        UICamera uicam = GlobalVariable_Unity.cameraUI;
        // Saved before being overwritten so Release can restore it.
        preEventReceiverLayerMask = (int)uicam.eventReceiverMask;
        if (preEventReceiverLayerMask == 0)
        {
            Debug.LogError("preEventReceiverLayerMask = uicam.eventReceiverMask;");
        } 
        // With the mask at 0 the UI camera delivers no events, and the huge thresholds keep
        // presses from becoming drags, so only the display's own camera, set up in SetInfo,
        // reaches the lifted target.
        if (lockTarget)
        {
            uicam.eventReceiverMask = 0;
            oldMouseDragThreld = uicam.mouseDragThreshold;
            oldTouchDragThreld = uicam.touchDragThreshold;
            uicam.mouseDragThreshold = 999999;
            uicam.touchDragThreshold = 9999999;
        }

        UICamera uicamTips = GlobalVariable_Unity.cameraTips;
        preEventReceiverLayerMaskTips = (int)uicamTips.eventReceiverMask; 
        if (lockTarget)
        {
            uicamTips.eventReceiverMask = 0;
            oldMouseDragThreldTips = uicamTips.mouseDragThreshold;
            oldTouchDragThreldTips = uicamTips.touchDragThreshold;
            uicamTips.mouseDragThreshold = 999999;
            uicamTips.touchDragThreshold = 9999999;
            // Stops the target from scrolling its list while it is the guide target.
            if (target != null)
            {
                UIDragScrollView uds = target.GetComponent<UIDragScrollView>();
                if (uds != null)
                {
                    uds.enabled = false;
                    bRecoverScroll = true;
                }
            }
        }
       
    }

    public void SetInfo(string text,
        GameObject guideTarget, 
        bool bLock,
        GuidePlayer gp,//所属guideElement
        bool showShadow,
        bool autoOffset,
        xDirection xpiv, 
        yDirection ypiv, 
        Vector3 manulOffset,
        bool showClose,
        UIAnchor anchorWidget, 
        Vector2 rectOffset,
        bool nextByMouse
        )
    {
        if (!string.IsNullOrEmpty(text))
        {
            this.gameObject.SetActive(true);
        }

        autoOffsetFinger  = false;
        fingerOffset = manulOffset;
        sprTargetRectOfst.x = rectOffset.x;
        sprTargetRectOfst.y = rectOffset.y;
        target = guideTarget;
        guidePlayer = gp;
        lockTarget = bLock;
        // Prepare reads target and lockTarget, so it has to come after they are assigned.
        Prepare();

        // The display's own UICamera drops the guide-layer bit only when the step advances by
        // mouse and the target has no BoxCollider; otherwise the bit is added. The & 31 keeps the
        // shift in 0..31, so guideLayer 8 gives bit 256.
        if (nextByMouse &&
            target != null && 
            target.GetComponent<BoxCollider>() == null)
        {
            UICamera uc = this.GetComponent<UICamera>();
            uc.eventReceiverMask &= ~(1 << (guideLayer & 31));
        }
        else
        {
            UICamera uc = this.GetComponent<UICamera>();
            uc.eventReceiverMask |= 1 << (guideLayer & 31);
        }
    
        if (gp.isFirstGuide && arrow != null)
        {
      
        }


        showString = text;
		if (lblText != null) {
            lblText.gameObject.SetActive(!string.IsNullOrEmpty(text));
            lblText.text = text;
            // With no arrow, the label goes to the display's local position, which Prepare has
            // just set to zero.
            if (arrow == null)
            {
                lblText.transform.localPosition = this.transform.localPosition;
            } 

            if (anchorWidget != null)
            {
                UIAnchor lblanco = lblText.GetComponent<UIAnchor>(); 
                // Copies side and pixel offset from the step's anchor and runs it once right away,
                // so the label is placed now rather than on a later frame.
                if (lblanco != null && anchorWidget != null)
                {
                    lblanco.side = anchorWidget.side;
                    lblanco.pixelOffset = anchorWidget.pixelOffset;
                    lblanco.runOnlyOnce = true;
                    lblanco.enabled = true;
                    lblanco.Update();
                }
            }
        }
       
        if (target != null)
        {           
            targetOrgLayer = target.layer;
        }

        if (target != null)
        {
            UIPanel exsitPanel = target.GetComponent<UIPanel>();
            // A target that already has a UIPanel is left unwrapped, with no temporary panel to
            // remove later.
            if (exsitPanel != null)
            {
                Debug.LogWarning("oh no!  the guidtarget alreay has a ngui panel, that's not be excepeted! " + NGUITools.GetHierarchy(target));
            }
            else
            {
                //如果目标是控件
                if (target.GetComponent<UIWidget>() != null)
                {
                    targetTempPanel = new GameObject(target.name, typeof(UIPanel)).GetComponent<UIPanel>();
                    siblingIndex = target.transform.GetSiblingIndex();
                    targetTempPanel.transform.parent = target.transform.parent;
                    targetTempPanel.transform.localScale = target.transform.localScale;
                    targetTempPanel.transform.localPosition = target.transform.localPosition;
                    NGUITools.SetLayer(targetTempPanel.gameObject, guideLayer);
                    target.transform.parent = targetTempPanel.transform;
                    target.transform.localScale = Vector3.one;
                    target.transform.localPosition = Vector3.zero;
                }
                else
                {
                    targetTempPanel = target.AddComponent<UIPanel>();
                    NGUITools.SetLayer(targetTempPanel.gameObject, guideLayer);
                }

                // The target is drawn at the guide root's panel depth.
                targetTempPanel.depth = GuidePanelRoot.panelLayer;
                NGUITools.SetLayer(target, guideLayer);
                // Turning the target off and on again re-enables its widgets under the new panel
                // and layer.
                target.SetActive(false);
                target.SetActive(true);
            }
          
        } 
        moveVelocity = Vector3.zero;
        if (target != null) {

            if (lockTarget)
            {
                NGUITools.SetLayer(target, guideLayer);  
            } 
            if (arrow != null)
            {
                calcDisplayRotation(ref xpiv, ref ypiv);
            }
            if (this.sprTargetRect != null)
            {
                sprTargetRect.gameObject.SetActive(true);
                // The target's bounds in its parent's space are mapped to world space at their min
                // corner, then into the rectangle's parent space. The rectangle gets that corner
                // plus the offset, and the bounds' size.
                var tbs = NGUIMath.CalculateRelativeWidgetBounds(target.transform.parent, target.transform);
                var x1 = target.transform.parent.localToWorldMatrix.MultiplyPoint3x4(tbs.min); 
                var x = sprTargetRect.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(x1);
                sprTargetRect.SetRect(x.x + sprTargetRectOfst.x,
                    x.y + sprTargetRectOfst.y, 
                    tbs.size.x,
                    tbs.size.y);
                UITweener[] buds = sprTargetRect.GetComponents<UITweener>();
            
                // MultiplyVector applies scale and rotation but no translation, so with a parent
                // scale of 0.5 an offset of (10, 4) becomes (5, 2).
                sprTargetRectOfst = sprTargetRect.transform.parent.localToWorldMatrix.MultiplyVector(sprTargetRectOfst);
                foreach(var bu in buds)
                {
                    // Restarts each tween on the rectangle from its beginning for this step.
                    bu.ResetToBeginning();
                    bu.Play(true);
                }
            }   
		} else {
            if (this.sprTargetRect != null)
            {
                sprTargetRect.gameObject.SetActive(false);
            } 
			if (arrow != null) {
				arrow.transform.localPosition = Vector3.zero;
			}
		} 

		if (showShadow) {
			GuidePanelRoot.mInstance.shadow.gameObject.SetActive (true);
		} else {
			GuidePanelRoot.mInstance.shadow.gameObject.SetActive (false);
		} 

		curTextIndex = 0;
		showStringTimer = showStringInterval; 
        myxdiv = xpiv;
    } 
    void OnDisable()
    {
    }
    void OnEnable()
    {
      
    }
    /// <summary>
    /// A click delivered to this display moves the guide to its next step.
    /// </summary>
    void OnClickEvent(GameObject obj)
    {
        guidePlayer.PlayNextGuide(); 
    }

   

    public void OnDestroy()
    {
       
    }
    public void Release()
    {
        if (!prepared)
        {
            return;
        }

        if (lblTextOrgParent != null)
        {
            lblText.transform.parent = lblTextOrgParent;
        }
        lblTextOrgParent = null;
        prepared = false;
        this.transform.parent = oldParent; 
        UICamera uicam = GlobalVariable_Unity.cameraUI;
        if (uicam != null && preEventReceiverLayerMask != 0)
        {
            uicam.eventReceiverMask = preEventReceiverLayerMask;
        }
        else
        {
            Debug.LogWarning("if (uicam != null && preEventReceiverLayerMask != 0)");
        }
        // Thresholds were only saved under lock, so they are restored only then.
        if (lockTarget && uicam != null)
        {
            uicam.mouseDragThreshold = oldMouseDragThreld;
            uicam.touchDragThreshold = oldTouchDragThreld;
        }

        UICamera uicamTips = GlobalVariable_Unity.cameraTips;
        if (uicamTips != null && preEventReceiverLayerMaskTips != 0)
        {
            uicamTips.eventReceiverMask = preEventReceiverLayerMaskTips;
        }
        if (lockTarget && uicamTips != null)
        {
            uicamTips.mouseDragThreshold = oldMouseDragThreldTips;
            uicamTips.touchDragThreshold = oldTouchDragThreldTips;
        }

        GuidePanelRoot.EnableNpcClick();
        this.preEventReceiverLayerMask = 0;
        this.preEventReceiverLayerMaskTips = 0;
        if (target != null)
        {
            if (bRecoverScroll)
            {
                UIDragScrollView uds = target.GetComponent<UIDragScrollView>();
                if (uds != null)
                {
                    uds.enabled = true;
                }
            }
            if (targetTempPanel != null)
            {
                if (targetTempPanel.gameObject != target)
                {
                    target.transform.parent = targetTempPanel.transform.parent;
                    target.transform.SetSiblingIndex(siblingIndex);
                    GameObject.Destroy(targetTempPanel.gameObject);
                }
                else
                {
                    GameObject.Destroy(targetTempPanel);
                }
            }
            targetTempPanel = null;
            // Restores the layer and re-enables the target's widgets under their old panel.
            NGUITools.SetLayer(target, targetOrgLayer);
            target.SetActive(false);
            target.SetActive(true);
            // Clearing the target stops FixedUpdate from moving the rectangle and arrow, and makes
            // a pending showArrow return early.
            target = null;
            targetPanel = null;
        }
        this.gameObject.SetActive(false);
    }



    void calcDisplayRotation(ref xDirection xpiv, ref yDirection ypiv)
    {
        if (arrow == null)
        {
            return;
        }

        Camera cam = GlobalVariable_Unity.cameraUI.camera;
        // Viewport coordinates run 0..1 across the screen.
        Vector3 screenPos = cam.WorldToViewportPoint(target.transform.position);
		float rot = 0.0f;
		float cornerOffset = .25f;
		int offset_x = 0;
		int offset_y = 0;
		xDirection xDir = xDirection.mid;
		yDirection yDir = yDirection.mid;
		// left or right
		if (xpiv != 0) {
			xDir = xpiv;
		} else if (screenPos.x <= cornerOffset) {
			xDir = xDirection.left;
		} else if (screenPos.x >= (1f - cornerOffset)) {
			xDir = xDirection.right;
		} else {
			xDir = xDirection.mid;
		}
		// top or down
		if (ypiv != 0) {
			yDir = ypiv;
		} else if (screenPos.y <= cornerOffset) {
			yDir = yDirection.down;
		} else if (screenPos.y >= (1f - cornerOffset)) {
			yDir = yDirection.top;
		} else {
			yDir = yDirection.mid;
		}

		// Maps side to direction and Z rotation, e.g. left and top gives offsets (-1, 1) and 45
		// degrees, right and down gives (1, -1) and -135.
		if (xDir == xDirection.left) {
			offset_x = -1;
			if (yDir == yDirection.down) {
				offset_y = -1;
				rot = 135.0f;
			} else if (yDir == yDirection.top) {
				offset_y = 1;
				rot = 45.0f;
			} else {
				rot = 90.0f;
			}
		} else if (xDir == xDirection.right) {
			offset_x = 1;
			if (yDir == yDirection.down) {
				offset_y = -1;
				rot = -135.0f;
			} else if (yDir == yDirection.top) {
				offset_y = 1;
				rot = -45.0f;
			} else {
				rot = -90.0f;
			}

		}else {
			if (yDir == yDirection.down) {
				offset_y = -1;
				rot = -180.0f;
			} else if (yDir == yDirection.top) {
				offset_y = 1;
				rot = 0.0f;
			} else {
				rot = -90.0f;
			}
		}
        arrowtRot = Quaternion.Euler(new Vector3(0f, 0f, rot));
        if (autoOffsetFinger && target != null)
        {
            fingerOffset = Vector3.zero;
            Bounds bd = NGUIMath.CalculateAbsoluteWidgetBounds(target.transform);
           
            // Puts the finger on the bounds edge opposite the arrow's side. For bounds x 0..2
            // (center 1) and a left side, x becomes 1.
            if (offset_x < 0)
                fingerOffset.x = bd.max.x - bd.center.x;
            else if (offset_x > 0)
                fingerOffset.x = bd.min.x - bd.center.x;
            if (offset_y < 0)
                fingerOffset.y = bd.max.y - bd.center.y;
            else if (offset_y > 0)
                fingerOffset.y = bd.min.y - bd.center.y;
        }
         
        //世界，是block+offset
        if (!autoOffsetFinger && target != null)
        {
            // The manual offset is taken in the target's parent space, added to the target's local
            // position, mapped to world space, and then the target's world position is subtracted.
            // The result is a world-space offset.
            fingerOffset = target.transform.parent.localToWorldMatrix.MultiplyPoint3x4(fingerOffset + target.transform.localPosition) - target.transform.position;
        }
      
        // The arrow is hidden now and shown by showArrow 0.25 seconds later.
        this.Invoke("showArrow", 0.25f);
        arrow.SetActive(false);
    }

    void showArrow()
    {
        if (target == null)
            return;
        arrow.SetActive(true);

        arrow.transform.position = target.transform.position +fingerOffset;

        // The label rides under the arrow; its old parent is saved for Release.
        lblTextOrgParent = lblText.transform.parent;
        lblText.transform.parent = arrow.transform;
    }



    public void UpdateCounterDown(int counter, string format)
    {
        if (lblTimer != null)
        {
            if (counter > 0)
            {
                if (!string.IsNullOrEmpty(format))
                {
                    lblTimer.text = string.Format(format, counter);
                }
                else
                {
                    lblTimer.text = counter.ToString();
                }
            }
            else
            {
                lblTimer.text = string.Empty;
            }
        }
    }

    public void FixedUpdate()
    {
        if (target != null)
        {
            if (sprTargetRect != null)
            {
                sprTargetRect.transform.position = target.transform.position + sprTargetRectOfst; 
            }

            if (arrow != null)
                arrow.transform.position = target.transform.position + fingerOffset;
        }
    }
}
