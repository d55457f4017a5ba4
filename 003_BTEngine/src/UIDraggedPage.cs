/*
 * Pages or scrolls a target transform in response to NGUI press and drag events. Awake records the
 * target's starting position and a page size taken from the panel clip, a custom range or the
 * content bounds. OnDrag moves the target along the chosen axis, and OnPress on release turns
 * distance and speed into a target page or a free-scroll position. Either path then starts a
 * SpringPosition whose finish runs OnSpringFinish, which commits the page index, refreshes the
 * arrow sprites, relays the three recycled children and sends OnPageChanged. Update recomputes
 * bounds when flagged and applies focus requests made by moveToTarget and MoveToPos.
 */
using UnityEngine;

public class UIDraggedPage : MonoBehaviour
{
    public enum enDirection {    ed_horizontal, ed_vertical  }
    /// <summary>
    /// When true, press and drag are ignored while a spring is running, and a release aims one page
    /// from the origin. When the spring ends, the first three children of mTarget are relaid around
    /// the origin, so three objects can stand for any number of pages.
    /// </summary>
    public  bool AutoSwitch = false;
    public  enDirection  mDirection = enDirection.ed_horizontal;
    public GameObject mTarget;
    public UISprite mPromptUp;   //向上滑动按钮
    public UISprite mPromptDown;   //向下滑动按钮
    /// <summary>
    /// Called with a child GameObject and the page index whose content that child should now show.
    /// </summary>
    public delegate void funcFillPageInfo(GameObject  g, int pageIndex); //通知请求数据函数
    public funcFillPageInfo  fillContentFunc = null;
    /// <summary>
    /// Changed only in OnSpringFinish, which copies mTargetPageIndex into it once the spring has
    /// settled.
    /// </summary>
    public int  mCurPageIndex = 0;
    public int  mTargetPageIndex = 0;
    /// <summary>
    /// A drag release clamps the target page to the range 0 to mPageCount - 1.
    /// </summary>
    public int  mPageCount = 1;

    /// <summary>
    /// Mouse position and time recorded on press; on release they give the swipe distance and
    /// velocity.
    /// </summary>
    Vector3  mLastPos;
    float  mLastTm ;
    /// <summary>
    /// Destination handed to SpringPosition; Update also applies it directly when mWantFocus is
    /// set.
    /// </summary>
    Vector3 mTargetPos;
    /// <summary>
    /// The target's local position at Awake; every page offset and recycled child position is
    /// measured from it.
    /// </summary>
    Vector3 mOrgPos;
    /// <summary>
    /// In paged mode this is the visible width or height. CalcPageSize replaces it with the floored
    /// content size along the axis.
    /// </summary>
    int  mPageSize = 1;
    public UIGrid  pageSlot;
    public GameObject mSendMsgObj;

    /// <summary>
    /// Free mode: a release throws the content by its velocity and clamps it to minv..maxv instead
    /// of snapping to a page.
    /// </summary>
    public bool mDragedFree = false;
    public bool mAutoCalcPageSize = false;
    /// <summary>
    /// Together with mAutoCalcPageSize, makes Update reset the target and call CalcPageSize;
    /// CalcPageSize clears it.
    /// </summary>
    public bool mSizeChanged = true;
    /// <summary>
    /// Clamps a horizontal drag between the first and last page positions.
    /// </summary>
    public bool mRestrict = false;
    public bool mBAutoScrollToBottom = false;
    public bool mBTargetSizeAutoBottom = false;

    public static string slotActiveName = "icon_pageSlotActive";
    public static string slotUnActiveName = "icon_pageSlotNoneActive";

    BoxCollider  mClipBoxCollider;
    Bounds  mTargetBounds;

    /// <summary>
    /// Limits on the target position along the scroll axis in free mode, filled in by CalcPageSize.
    /// </summary>
    public float minv = 0f, maxv = 0f ;
    /// <summary>
    /// Applied only to horizontal drags, and only when both are nonzero: distX is capped at most at
    /// minx and at least at maxx.
    /// </summary>
    public float minx, maxx;
    /// <summary>
    /// Same layout as the panel clipRange: x and y are the centre, z and w are the width and
    /// height.
    /// </summary>
    public Vector4 mCustomRange = Vector4.zero;
    /// <summary>
    /// Divisor used to turn flick velocity into a page count when onePagePerTm is false.
    /// </summary>
    public float MoveDistanceScale = 12f;
    /// <summary>
    /// Limits a drag to one page from where the press began, and a flick to exactly one page.
    /// </summary>
    public bool onePagePerTm = true;

    //
    void Awake()
    {
        if (mTarget == null)
        {
            mTarget = this.gameObject;
        }

        UIPanel pCompent = this.gameObject.GetComponent<UIPanel>();

        if ( pCompent != null)
        {
            // NGUI delivers OnPress and OnDrag only through a collider, so one sized to the clip
            // rectangle makes the whole visible area respond.
            BoxCollider  boxc = this.gameObject.GetComponent<BoxCollider>();
            //panel 没有BoxCollider 依赖  
            if (boxc == null)
            {
                boxc = this.gameObject.AddComponent<BoxCollider>();
                boxc.center = new Vector3(0, 0, 1f);
                boxc.center = new Vector3(pCompent.clipRange.x, pCompent.clipRange.y, -3f);
                boxc.size = new Vector3(pCompent.clipRange.z, pCompent.clipRange.w, 1f);
            }

            mClipBoxCollider = boxc;

            // Page size is the clip extent along the scroll axis unless the custom range gives
            // one. For example, a 640x960 clip scrolling horizontally gives 640.
            switch (mDirection)
            {
                case enDirection.ed_horizontal:
                    if (mCustomRange.z == 0)
                    {
                        mPageSize = (int)pCompent.clipRange.z;
                    }
                    else
                    {
                        mPageSize = (int)mCustomRange.z;
                    }
                    break;
                case enDirection.ed_vertical:
                    if (mCustomRange.w == 0)
                    {
                        mPageSize = (int)pCompent.clipRange.w;
                    }
                    else
                    {
                        mPageSize = (int)mCustomRange.w;
                    }
                    break;
                default:
                    break;
            }
        }

        if (mTarget)
        {
            // The starting position becomes mOrgPos, the zero point for all page offsets.
            mTargetPos = mTarget.transform.localPosition;
            mOrgPos = new Vector3(mTargetPos.x, mTargetPos.y, mTargetPos.z);
        }
        mCurPageIndex = 0;
        mTargetPageIndex = 0;
        // Free mode measures the content at once; otherwise an empty custom range is filled from
        // the panel clip.
        if(mDragedFree && mSizeChanged)
        {
            CalcPageSize();
        }
        //AutoCalcPageSize的状态;
        else if(mCustomRange.Equals(Vector4.zero))
        {
            //auto calcPageSize;
            UIPanel uiPagenl = this.gameObject.GetComponent<UIPanel>();
            mCustomRange = uiPagenl.clipRange;
        }

    }

    void Start()
    {
        UpdateCurSlot(-1, 0);
    }

    //
    public void CalcPageSize()
    {
        // Measures mTarget's widgets relative to this panel and derives the free-scroll limits
        // from them. Example, vertical: target y 0, bounds y from -900 to 100, clip w 400 and y 0
        // give minv = 0 - (100 - 200) - 5 = 95 and maxv = 0 - (-900 + 200) = 700. At 700, the
        // content bottom (-900 + 700) meets the clip bottom at -200.
        if (mTarget == null)
            return;

        //获取自己的bound
        mTargetBounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform, mTarget.transform);

        if (mCustomRange.Equals(Vector4.zero))
        {
            //auto calcPageSize;
            UIPanel uiPagenl = this.gameObject.GetComponent<UIPanel>();
            mCustomRange = uiPagenl.clipRange;
        }

        if (mDirection == enDirection.ed_vertical)
        {
            Vector3   tmmmmm = mTargetBounds.size;
            // In free mode the page size is the whole content height, which OnPress compares with
            // the viewport.
            mPageSize = Mathf.FloorToInt (mTargetBounds.size.y);

            minv = ((mTarget.transform.localPosition.y)
                           - (mTargetBounds.max.y - mCustomRange.w / 2f - mCustomRange.y)) - 5f;

            maxv = mTarget.transform.localPosition.y
                    - (mTargetBounds.min.y + mCustomRange.w / 2f - mCustomRange.y);

            // Jumps to maxv, where the content bottom lines up with the clip bottom.
            if (mBAutoScrollToBottom)
            {
                ScrollToBottom();
            }

            // Scrolls to the bottom only when the content is taller than the viewport.
            if (mBTargetSizeAutoBottom)
            {
                float fTargetSize = mTargetBounds.size.y;
                if (fTargetSize > mCustomRange.w)
                {
                    ScrollToBottom();
                }
            }
        }
        else
        {
            mPageSize = Mathf.FloorToInt(mTargetBounds.size.x);
            minv = (mTarget.transform.localPosition.x)
                       - (mTargetBounds.max.x - mCustomRange.z / 2 - mCustomRange.x);

            maxv = mTarget.transform.localPosition.x
                    - (mTargetBounds.min.x + mCustomRange.z / 2 - mCustomRange.x);

        }
        // Clearing the flag stops Update from recalculating every frame.
        mSizeChanged = false;
    }

    public void ScrollToBottom()
    {
        // Uses the maxv from the last CalcPageSize and moves the target at once, without a spring.
        mTargetPos = mTarget.transform.localPosition;
        mTargetPos.y = maxv;
        mTarget.transform.localPosition = mTargetPos;
    }

    public float PageSize
    {
        get
        {
            return mPageSize;
        }
    }

    //
    //滑动到指定页面
    public bool SwitchToPage(int nPageIndex, bool imm = false)
    {
        // Vertical pages are clamped to 0..mPageCount-1 and move the content up by index × page
        // size. Horizontal indices are negated and clamped to -(mPageCount-1)..0. Example: page 2
        // of 5 with size 640 gives -1280 + mOrgPos.x, and mTargetPageIndex becomes 2.
        int    pageindex = nPageIndex;
        float  offset_x = 0;
        if (mDirection == enDirection.ed_vertical)
        {
            if (pageindex < 0)
            {
                pageindex = 0;
            }
            else if (pageindex > mPageCount - 1)
            {
                pageindex = mPageCount - 1;
            }
            offset_x = pageindex * mPageSize;
        }
        else
        {
            pageindex = -Mathf.Abs(nPageIndex);
            if (pageindex > 0)
            {
                pageindex = 0;
            }
            else if (pageindex < -mPageCount + 1)
            {
                pageindex = -mPageCount + 1;
            }
            offset_x = pageindex * mPageSize;
        }
        mTargetPos = mTarget.transform.localPosition;
        if (mDirection == enDirection.ed_vertical)
        {
            offset_x += mOrgPos.y;
            mTargetPos.y = offset_x;
        }
        else
        {
            offset_x += mOrgPos.x;
            mTargetPos.x = offset_x;
        }

        SpringPosition pSp = null;
        // Places the target at once. A very stiff spring still reports completion through
        // OnSpringFinish.
        if (imm)
        {
            mTarget.transform.localPosition = mTargetPos;
            pSp = SpringPosition.Begin(mTarget, mTargetPos, 100000);

            // Fills the three children modulo 3. For page 4: child 1 gets 4, child 2 gets 5 and
            // child 0 gets 3; the previous page is filled only from page 1 on.
            int prevIndex = (nPageIndex - 1) % 3;
            int nextIndex = (nPageIndex + 1) % 3;
            if (fillContentFunc != null)
            {
                fillContentFunc(mTarget.transform.GetChild(nextIndex).gameObject, nPageIndex + 1);
                if (nPageIndex >= 1)
                {
                    fillContentFunc(mTarget.transform.GetChild(prevIndex).gameObject, nPageIndex - 1);
                }
                fillContentFunc(mTarget.transform.GetChild(nPageIndex % 3).gameObject, nPageIndex);
            }
        }
        else
        {
            // Strength 13 animates to the page instead of jumping.
            pSp = SpringPosition.Begin(mTarget, mTargetPos, 13);

        }
        pSp.ignoreTimeScale = true;
        pSp.worldSpace = false;
        pSp.onFinished = OnSpringFinish;

        // The stored index is never negative, even though horizontal offsets run in negative
        // pages.
        mTargetPageIndex = Mathf.Abs(pageindex);
        return true;
    }

    public int PageCount
    {
        get
        {
            return mPageCount;
        }
        set
        {
            // A new count resets mTargetPos to the origin but leaves the target where it is; the
            // arrows refresh only when on page 0.
            if (mPageCount != value)
            {
                mTargetPos = mOrgPos;
                mPageCount = value;
                //更新页签;
                if (mCurPageIndex == 0)
                    UpdateCurSlot(mCurPageIndex, 0);
            }
        }
    }

    void Update()
    {
        // The target is reset to the origin and its spring disabled first, so an old spring target
        // cannot pull the content back after the bounds are measured.
        if (mSizeChanged && mAutoCalcPageSize == true)
        {
            mTarget.transform.localPosition = mOrgPos;
            SpringPosition springP1 = mTarget.GetComponent<SpringPosition>();
            if (springP1 != null)
            {
                springP1.enabled = false;
            }
            CalcPageSize();
        }

        // Applies a request from moveToTarget or MoveToPos: the target snaps to the position, and
        // a very stiff spring replaces any running one.
        if (mWantFocus)
        {
            mTarget.transform.localPosition = mTargetPos;
            SpringPosition pSp = SpringPosition.Begin(mTarget, mTargetPos, 100000);
            mWantFocus = false;
        }
    }

    //更新页签状态
    public void UpdateCurSlot(int oldPage, int curPage)
    {
        // The down arrow shows while a later page exists and the up arrow shows while past page 0,
        // both judged from mCurPageIndex.
        if (mPromptDown != null)
        {
            mPromptDown.enabled = (mCurPageIndex < mPageCount - 1);
        }
        if (mPromptUp != null)
        {
            mPromptUp.enabled = (mCurPageIndex > 0);
        }
    }

    //最终的目标页面
    public int targetPageIndex
    {
        // Where the current drag or spring will settle; it can run ahead of CurPage until the
        // spring finishes.
        get { return mTargetPageIndex; }
    }
    //当前显示的页面
    public int CurPage
    {
        get { return mCurPageIndex; }
    }
    //pg----
    /*
        0  | [1 .. ]  |--  index:2
        1  | ---------|--  index:1
        2  | [0 .. ]  |--  index:0
        3  | [1 .. ]  |--  index:2   mCurpageIndex == 0
        4  | ---------|--  index:1
        5  | [0 ..]   |--  index:0

    */

    private Vector3 getPagePos(int pg, Vector3 orgPagePos)
    {
        // Position for a recycled child pg pages from the origin. Vertical subtracts, so a
        // positive pg lies below; horizontal adds, so a positive pg lies to the right. The other
        // axis keeps the child's current value, and z is taken from mTarget. Example: page size
        // 640, origin x 0, pg -1 gives x -640.
        Vector3 pos = mTarget.transform.localPosition;
        float offset_x = pg * mPageSize;

        if (mDirection == enDirection.ed_vertical)
        {
            offset_x = mOrgPos.y - offset_x;
            pos.y = offset_x;
            pos.x = orgPagePos.x;
        }
        else
        {
            offset_x += mOrgPos.x;
            pos.x = offset_x;
            pos.y = orgPagePos.y;
        }
        return pos;
    }

    private void SwitchPageGameObject(int oldpage, int newpage)
    {
        // Only AutoSwitch uses recycling. The child for newpage (index modulo 3) sits at slot 0
        // with its neighbours at ±1, and the container returns to the origin. Page 0 and page
        // mPageCount use fixed layouts instead.
        if (!AutoSwitch)
            return;
        if (newpage == 0)
        {
            Transform page = mTarget.transform.GetChild(0);
            page.localPosition = getPagePos(0, page.localPosition);
            page = mTarget.transform.GetChild(1);
            page.localPosition = getPagePos(1, page.localPosition);
            page = mTarget.transform.GetChild(2);
            page.localPosition = getPagePos(2, page.localPosition);
            // The container is moved back to the origin after the children are relaid, so the
            // visible child stays where it was on screen.
            mTarget.transform.localPosition = mOrgPos;
        }
        else if (newpage == mPageCount)
        {
            Transform page = mTarget.transform.GetChild(0);
            page.localPosition = getPagePos(-2, page.localPosition);
            page = mTarget.transform.GetChild(1);
            page.localPosition = getPagePos(-1, page.localPosition);
            page = mTarget.transform.GetChild(2);
            page.localPosition = getPagePos(0, page.localPosition);
            mTarget.transform.localPosition = mOrgPos;
        }
        else
        {
            // Example: moving from 3 to 4 gives prev 0, next 2 and current 1. Child 2 is then
            // filled with page 5, the one newly exposed in the direction of travel.
            int prevIndex = (newpage - 1) % 3;
            int nextIndex = (newpage + 1) % 3;
            Transform page = mTarget.transform.GetChild(prevIndex);
            page.localPosition = getPagePos(-1, page.localPosition);
            page = mTarget.transform.GetChild(nextIndex);
            page.localPosition = getPagePos(1, page.localPosition);
            page = mTarget.transform.GetChild(newpage % 3);
            page.localPosition = getPagePos(0, page.localPosition);
            mTarget.transform.localPosition = mOrgPos;

            if (fillContentFunc != null)
            {
                if (newpage > oldpage)
                {
                    //向后翻游戏物体就需要填充下一个物体 如果prev小于next
                    fillContentFunc(mTarget.transform.GetChild(nextIndex).gameObject, newpage + 1);
                }
                else
                {
                    //向前翻游戏物体就需要填充Prev物体 如果prev大于next
                    fillContentFunc(mTarget.transform.GetChild(prevIndex).gameObject, newpage - 1);
                }
            }
        }

    }

    //滑动完成消息函数
    void OnSpringFinish()
    {
        // Hides the child named "slot" under pageSlot whenever a spring settles.
        if (pageSlot != null)
        {
            Transform pSlot = pageSlot.transform.FindChild("slot");
            if (pSlot != null)
            {
                pSlot.gameObject.SetActive(false);
            }
        }

        // The page index is committed only after motion ends, so drags and flicks change
        // targetPageIndex first and CurPage later.
        if (mCurPageIndex != mTargetPageIndex)
        {
            int oldPage = mCurPageIndex > 0 ? mCurPageIndex : -mCurPageIndex;
            mCurPageIndex = mTargetPageIndex;
            int curPage = mCurPageIndex > 0 ? mCurPageIndex : -mCurPageIndex;
            UpdateCurSlot(oldPage, curPage);
            SwitchPageGameObject(oldPage, curPage);
            //滑出屏幕的远端对象，指向新的近端对象;
        }

        if (mSendMsgObj != null)
        {
            // Listeners hear every spring finish, including ones that leave the page unchanged;
            // DontRequireReceiver means no error when nothing handles it.
            mSendMsgObj.SendMessage("OnPageChanged", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    private bool mIsDragging = false;
    private bool mWantFocus = false;
    public bool isDraging
    {
        get
        {
            // A running spring counts as dragging, so the target reports motion until it has
            // settled.
            SpringPosition sp = mTarget.GetComponent<SpringPosition>();
            if (sp != null && sp.enabled)
            {
                return true;
            }
            return mIsDragging;
        }
    }
    public float curDragingIndex
    {
        get
        {
            // Fractional page offset of mTargetPos from the origin. Horizontal values are
            // negative, so -960 with page 640 gives -1.5. Free mode always returns 0.
            switch (mDirection)
            {
                case enDirection.ed_horizontal:
                    //最接近的为整数索引;
                    if (!mDragedFree)
                        return (mTargetPos.x - mOrgPos.x) / mPageSize;
                    break;
                case enDirection.ed_vertical:
                    if (!mDragedFree)
                        return (mTargetPos.y - mOrgPos.y) / mPageSize;
                    break;

            }
            return 0;
        }
    }

    Vector3 mDragOrg = Vector3.zero;
    //拉拽控制的瞬间被调用
    public void OnPress(bool bPress)
    {
        // In AutoSwitch mode a press or release during a running spring is ignored, so the
        // recycled pages are never relaid mid-animation.
        if (AutoSwitch)
        {
            SpringPosition sp1 = mTarget.GetComponent<SpringPosition>();
            if (sp1 != null && sp1.enabled)
            {
                return;
            }
        }

        if (!bPress)
        {
            mIsDragging = false;
            // A release with no time elapsed since the press is dropped, because the velocity
            // below divides by that time.
            if (Time.time.CompareTo(mLastTm) == 0)
            {
                return;
            }

            // 松开时设定
            Vector3 ddd = Input.mousePosition - mLastPos;
            // Screen-pixel distance from press to release, and pixels per second scaled by 10.
            Vector3  velocity = ddd / (Time.time - mLastTm) * 10;
            int  dir = 0;

            if (mDirection == enDirection.ed_horizontal)
            {
                //----------------------------如果没有拖动
                if (Mathf.Abs(ddd.x) < (UICamera.current.useMouse ? UICamera.current.mouseDragThreshold : UICamera.current.touchDragThreshold))
                        dir = 0;
                else
                {
                    if (velocity.x < 0)
                    {
                        if (onePagePerTm)
                            dir = -1;
                        else
                            dir = (int)(velocity.x / (PageSize * mPageCount * MoveDistanceScale));
                    }
                    else if (onePagePerTm)
                        dir = 1;
                    else
                        dir = (int)(velocity.x / (PageSize * mPageCount * MoveDistanceScale));

                    // Subtracting makes a leftward swipe (dir -1) advance the page index. For a
                    // vertical swipe, screen y grows upward, so an upward swipe adds one.
                    mTargetPageIndex -= dir;
                }
            }
            else
            {
                if (Mathf.Abs(ddd.y) < (UICamera.current.useMouse ? UICamera.current.mouseDragThreshold : UICamera.current.touchDragThreshold))
                    dir = 0;
                else
                {
                    if (velocity.y < 0)
                    {
                        if (onePagePerTm)
                            dir = -1;
                        else
                            dir = (int)(velocity.y / (PageSize * mPageCount * MoveDistanceScale));
                    }
                    else if (onePagePerTm)
                        dir = 1;
                    else
                        dir = (int)(velocity.y / (PageSize * mPageCount * MoveDistanceScale));

                    mTargetPageIndex += dir;
                }
            }

            // Clamps the page to the valid range; clearing dir also stops AutoSwitch from moving
            // past an end.
            if (mTargetPageIndex >= mPageCount)
            {
                mTargetPageIndex = mPageCount - 1;
                dir = 0;
            }

            if (mTargetPageIndex < 0)
            {
                mTargetPageIndex = 0;
                dir = 0;
            }

            //
            mTargetPos = mOrgPos;
            // AutoSwitch aims one page from the origin, because the container is re-centred after
            // every settle. Otherwise the position is absolute: negative index × size for
            // horizontal, positive for vertical.
            if (!mDragedFree)
            {
                if (AutoSwitch)
                {
                    if (mDirection == enDirection.ed_horizontal)
                        mTargetPos.x = dir * mPageSize + mOrgPos.x;
                    else
                        mTargetPos.y = dir * mPageSize + mOrgPos.y;
                }
                else
                {
                    if (mDirection == enDirection.ed_horizontal)
                        mTargetPos.x = -mTargetPageIndex * mPageSize + mOrgPos.x;
                    else
                        mTargetPos.y = mTargetPageIndex * mPageSize + mOrgPos.y;
                }
            }
            //已拉拽自由模式;
            else if (mDirection == enDirection.ed_horizontal)
            {
                // The viewport width comes from the custom range, or the screen width plus x when
                // that is 0.
                float fScreenWidth = mCustomRange.z;
                if (fScreenWidth == 0)
                {
                    fScreenWidth = Screen.width + mCustomRange.x;
                }

                // Throws the content by velocity / content width × 5. For example, -2000 px/s over
                // a 2000-wide content moves it -5. Content narrower than the viewport returns to
                // the origin.
                mTargetPos.x = ((mTarget.transform.localPosition.x) + (velocity.x / mPageSize * (5)));
                if (fScreenWidth > mPageSize)
                {
                    mTargetPos.x = mOrgPos.x;
                }
                else if (mTargetPos.x < minv)
                    mTargetPos.x = minv;
                else if (mTargetPos.x > maxv)
                    mTargetPos.x = maxv;

            }
            else
            {
                // The vertical throw works the same way, clamped to minv..maxv from CalcPageSize.
                mTargetPos.y = ((mTarget.transform.localPosition.y) + (velocity.y / mPageSize * (5)));
                float curt = mCustomRange.w;
                if (curt == 0)
                {
                    curt = Screen.height + mCustomRange.y;
                }
                if (mPageSize < curt)
                {
                    mTargetPos.y = mOrgPos.y;
                }
                else if (mTargetPos.y < minv)
                    mTargetPos.y = minv;
                else if (mTargetPos.y > maxv)
                    mTargetPos.y = maxv;
            }

            // OnSpringFinish runs when this settles and commits mTargetPageIndex.
            SpringPosition pSp = SpringPosition.Begin(mTarget, mTargetPos, 13);
            pSp.ignoreTimeScale = true;
            pSp.worldSpace = false;
            pSp.onFinished = OnSpringFinish;
        }
        else
        {
            if (mSendMsgObj != null)
            {
                // On press, listeners are notified, and the start position and time are kept for
                // the release and for the one-page drag cap.
                mSendMsgObj.SendMessage("OnTauchPressDown", SendMessageOptions.DontRequireReceiver);
            }
            mLastPos = Input.mousePosition;
            mLastTm = Time.time;
            mDragOrg = mTarget.transform.localPosition;
        }
    }

    //拉拽控制在拉拽过程中被循环调用
    public void OnDrag(Vector2 delta)
    {
        // Horizontal drags move the target directly. Vertical drags steer a fast spring toward the
        // new position.
        if (mTarget == null)
            return;

        if (AutoSwitch)
        {
            SpringPosition sp1 = mTarget.GetComponent<SpringPosition>();
            if (sp1 != null && sp1.enabled)
            {
                return;
            }
        }

        switch (mDirection)
        {
            case enDirection.ed_horizontal:
                //x移动位置 = 当前位置 + 拖动量
                float distX = mTarget.transform.localPosition.x + delta.x;
                //然后误差不超过一个屏幕
                if (onePagePerTm)
                {
                    // Caps the drag to one page from mDragOrg, the position at press time.
                    if (distX - mDragOrg.x > mPageSize)
                        distX = mDragOrg.x + mPageSize;
                    else if (distX - mDragOrg.x < -mPageSize)
                        distX = mDragOrg.x - mPageSize;
                }
                //
                if (mRestrict)
                {
                    if (distX < mOrgPos.x - ((mPageCount - 1) * mPageSize))
                        distX = mOrgPos.x - ((mPageCount - 1) * mPageSize);
                    else if (distX > mOrgPos.x)
                        distX = mOrgPos.x;
                }

                // Estimates the page from the position with integer division: an offset of -1000
                // with page 640 gives 1.
                if (!mDragedFree && !onePagePerTm)
                {
                    mTargetPageIndex = -(int)(distX - mOrgPos.x) / mPageSize;
                }

                //拖动范围限制
                if (maxx != 0 && minx != 0)
                {
                    if (distX > minx)
                        distX = minx;
                    if (distX < maxx)
                        distX = maxx;
                }

                mTarget.transform.localPosition = new Vector3(distX, mTarget.transform.localPosition.y, mTarget.transform.localPosition.z);
                break;
            case enDirection.ed_vertical:
                float distY = mTarget.transform.localPosition.y + delta.y;
                if (onePagePerTm)
                {
                    if (distY - mDragOrg.y > mPageSize)
                        distY = mDragOrg.y + mPageSize;
                    else if (distY - mDragOrg.y < -mPageSize)
                        distY = mDragOrg.y - mPageSize;
                }

                // Rounds half a page toward the drag direction. An upward offset of 0.3 page gives
                // round(0.8), which is 1; a downward one gives round(-0.2), which is 0.
                if (!mDragedFree && !onePagePerTm)
                {
                    //计算拖拽到哪页，大于0.5下一页，小于0.5上一页
                    if (delta.y > 0)
                        mTargetPageIndex = Mathf.RoundToInt((distY - mOrgPos.y) / mPageSize + 0.5f);
                    else
                        mTargetPageIndex = Mathf.RoundToInt((distY - mOrgPos.y) / mPageSize - 0.5f);
                }

                mTargetPos = new Vector3(mTarget.transform.localPosition.x, distY, mTarget.transform.localPosition.z);
                // This spring's finish also runs OnSpringFinish.
                SpringPosition pSp = SpringPosition.Begin(mTarget, mTargetPos, 100);
                pSp.ignoreTimeScale = true;
                pSp.worldSpace = false;
                pSp.onFinished = OnSpringFinish;
                break;
        }
        // Keeps mTargetPos at the target's current position once the drag step is done.
        mTargetPos = mTarget.transform.localPosition;
        mIsDragging = true;
    }


    //
    public void ReInitDraggedPage(bool calcPageSize, bool sizeChanged)
    {
        // Passing true for both makes the next Update reset the target and measure the content
        // again.
        mAutoCalcPageSize = calcPageSize;
        mSizeChanged = sizeChanged;
    }


    //如果物体在窗口外移动控制窗口到可视区域
    /**
     BoxCollider Bounds相对窗口的范围
     CustomRange 窗口的clip值
     */
    public void moveToTargetIfNotVisible(string objName)
    {
        // Only works when the named child exists under mTarget and mTarget carries a UIGrid.
        if (mTarget == null || mTarget.transform.FindChild(objName) == null)
        {
            return;
        }

        UIGrid uiGrid = mTarget.GetComponent<UIGrid>();
        if (uiGrid == null)
        {
            Debug.LogWarning("target only support UIGrid Component");
            return;
        }

        Vector3 targetPos = calcTargetPos(objName);

        UIPanel uiPanel = this.gameObject.GetComponent<UIPanel>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(uiPanel.transform, mTarget.transform.FindChild(objName));
        if (mDirection == enDirection.ed_horizontal)
        {
            // Example, horizontal: a child at x 700 gives targetPos -700. That is at or below
            // custom range x 0, so it becomes -700 + 320 and is applied on the next Update.
            if (targetPos.x <= mCustomRange.x || targetPos.x >= mCustomRange.z)
            {
                targetPos.x += mCustomRange.z * 0.5f;
                MoveToPos(targetPos, true);
            }

        }
        else
        {
            if (targetPos.y <= mCustomRange.y || targetPos.y >= mCustomRange.w)
            {

                targetPos.y -= mCustomRange.w * 0.5f;
                MoveToPos(targetPos, true);
            }
        }
    }

    public void moveToTarget(string objName)
    {
        if (mTarget == null || string.IsNullOrEmpty(objName) || mTarget.transform.FindChild(objName) == null)
        {
            return;
        }

        UIGrid uiGrid = mTarget.GetComponent<UIGrid>();
        if (uiGrid == null)
        {
            Debug.LogWarning("target only support UIGrid Component");
            return;
        }


        Vector3 targetPos = calcTargetPos(objName);
        // Keeps the current z, so only x and y change when Update applies it.
        mTargetPos = new Vector3(targetPos.x, targetPos.y, mTarget.transform.localPosition.z);
        mWantFocus = true;

    }

    public void MoveToPos(Vector3 localPos, bool bImm)
    {
        // The move is stored and applied in the next Update.
        mTargetPos = localPos;
        mWantFocus = true;
    }

    private Vector3 calcTargetPos(string objName)
    {
        // The container position that brings the child to the origin: with a child at (0,-300) and
        // an origin of (0,0), it gives (0,300).
        Vector3 localP = mTarget.transform.FindChild(objName).localPosition;
        return mOrgPos - localP;
    }
}
