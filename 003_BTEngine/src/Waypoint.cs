/*
 * Places an arrow on a ring around its parent's origin, pointing on screen from a start transform
 * toward a target. ShowGuide sets both transforms, the distance threshold, the delay and the arrow
 * sprite. Update waits out the delay, then each frame either hides the arrow or positions and
 * rotates it. OnRemove deactivates the object and restarts the delay, so the object can be reused.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    [HideInInspector]
    public enum eWayPointStyle
    {
        commonEnemy = 1,					//Boss箭头
        npc = 2,								//普通NPC箭头
    }
    
    private UISprite mDirectionIcon;
    private Transform mStartTransfrom;            //trans of main character
    private Transform mTargetTransfrom;           //trans of Boss
	private float mMinDistance;                   //view distance
    private bool mShowIcon = true;
    /// <summary>
    /// Seconds to wait before showing, counted only while CreateScene.isPause is false.
    /// </summary>
    private float mDelayTime;
    bool mFlag;
    Vector3 targetPosition = Vector3.zero;
    Vector3 startPosition = Vector3.zero;
    Vector3 forword = Vector3.zero;
    float deltaTime;
    void Awake()
    {
        mDirectionIcon = GetComponent<UISprite>();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!mFlag && !CreateScene.isPause)
        {
            deltaTime += Time.deltaTime;
            if (deltaTime > mDelayTime)
            {
                mFlag = true;
            }
        }
        if (!mFlag || mStartTransfrom == null || mTargetTransfrom == null)
        {
            showIcon = false;
            return;
        }
        else
        {
            float distance = Vector3.Distance(mStartTransfrom.position, mTargetTransfrom.position);
            // Hidden when the target is closer than mMinDistance in world units or its object is
            // inactive.
            if ((distance < mMinDistance) || !mTargetTransfrom.gameObject.activeSelf)
            {
                showIcon = false;
                return;
            }
            else
            {
                showIcon = true;
                // A point a tenth of the way to the target, used only for its direction. Both
                // points are projected to screen space so the arrow follows the on-screen
                // direction.
                targetPosition = mStartTransfrom.position + (mTargetTransfrom.position - mStartTransfrom.position) * 0.1f;
                if (Camera.main != null)
                {
                    targetPosition = Camera.main.WorldToScreenPoint(targetPosition);
                    startPosition = Camera.main.WorldToScreenPoint(mStartTransfrom.position);
                }

                forword = (targetPosition - startPosition).normalized;
                // The arrow sits 230 local units from its parent's origin along that direction.
                mDirectionIcon.transform.localPosition = new Vector3(forword.x, forword.y, 0) * 230;


                // Vector3.Angle gives 0 to 180 measured from +x, so the sign of y picks the
                // branch: (0,1) gives 0, (1,0) gives 270, and (0,-1) gives 180.
                float angle = Vector3.Angle(forword, Vector3.right);
                if (forword.y > 0)
                {
                    mDirectionIcon.transform.eulerAngles = new Vector3(0, 0, angle - 90);
                }
                else
                {
                    mDirectionIcon.transform.eulerAngles = new Vector3(0, 0, 270 - angle);
                }
            }
        }
    }

    /// <summary>
    /// Setting it enables or disables the sprite and every UISprite under it, including itself, and
    /// snaps each to pixel-perfect size. Update sets it every frame.
    /// </summary>
    private bool showIcon
    {
        get { return mShowIcon; }
        set
        {
            mShowIcon = value;
            mDirectionIcon.enabled = mShowIcon;
            UISprite[] cSpArry = mDirectionIcon.GetComponentsInChildren<UISprite>();
            if (cSpArry.Length > 0)
            {
                for (int i = 0, max = cSpArry.Length; i < max; ++i)
                {
                    cSpArry[i].enabled = mShowIcon;
                    cSpArry[i].MakePixelPerfect();
                }
            }
        }
    }

    public void ShowGuide(Transform startTransfrom, Transform targetTransfrom, float minDistance, float delayTime, int showStyle = 0)
    {
        mStartTransfrom = startTransfrom;
        mTargetTransfrom = targetTransfrom;
        mMinDistance = minDistance;
        mDelayTime = delayTime;
        // The targets are stored first, so a missing sprite only skips the sprite choice and the
        // hiding.
        if (mDirectionIcon == null) return;
        // Style 0 and any unknown value fall back to the same sprite as commonEnemy.
        switch ((eWayPointStyle)showStyle)
        {
            case eWayPointStyle.commonEnemy:
                mDirectionIcon.spriteName = "ZD_jiantou02";
                break;
            case eWayPointStyle.npc:
                mDirectionIcon.spriteName = "ZD_jiantou01";
                break;
            default:
                mDirectionIcon.spriteName = "ZD_jiantou02";
                break;
        }
        // Starts hidden, and the next Update decides whether to show it.
        showIcon = false;
    }

    public void OnRemove()
    {
        // Clearing these makes the next use wait the full delay again.
        mFlag = false;
        gameObject.SetActive(false);
        deltaTime = 0;
    }
}
