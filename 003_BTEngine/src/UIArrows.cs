/*
 * Shows or hides two arrows that tell whether scrollable content reaches past the panel's clipped
 * area. Every tenth frame, Update compares the content bounds with the clip region along the
 * scroll axis. The bounds come from mTargetObj if set, otherwise from the scroll view.
 * RefreshState also runs whenever the grid repositions; it takes that axis and the cell size from
 * the grid and hides both arrows until the next check. Awake disables the component when the
 * panel, either arrow, or both bounds sources are missing.
 */
using UnityEngine;

/// <summary>
/// UI箭头指示器
/// </summary>
public class UIArrows : MonoBehaviour 
{
    const int refreshFrame = 10;

    int mCurRefreshFrame;
    bool mIsInit;
    public bool mIsGridVertical = true;
    public float mGridCellHeightOfWidth = 200;
    public UIPanel mTargetPanel;
    public UIScrollView mTargetView;
    public GameObject mLeftOrTop;
    public GameObject mRightOrButtom;
    public UIGrid mUIGrid;
    public int mGapSize;
    public GameObject mTargetObj;

    void Awake()
    {
        if (mTargetPanel == null || (mTargetView == null && mTargetObj == null)
            || mLeftOrTop == null || mRightOrButtom == null)
        {
            enabled = false;
            return;
        }
        mIsInit = true;
        if (mUIGrid != null)
        {
            // Subscribed only after initialization; OnDestroy unsubscribes under the same
            // condition.
            mUIGrid.onReposition += OnUIGridReposition;
        }
    }

    void OnDestroy()
    {
        if (mIsInit)
        {
            if (mUIGrid != null)
            {
                mUIGrid.onReposition -= OnUIGridReposition;
            }
        }
    }

    /// <summary>
    ///  LeftOrTop
    /// </summary>
    public bool leftOrTopActiveSelf
    {
        get 
        {
            return mLeftOrTop == null ? false : mLeftOrTop.activeSelf;
        }
    }

    ///  RightOrButtom
    public bool rightOrButtomActiveSelf
    {
        get 
        {
            return mRightOrButtom == null ? false : mRightOrButtom.activeSelf;
        }
    }

    void OnUIGridReposition()
    {
        RefreshState();
    }

    /// <summary>
    /// 网格重新排列时调用, 刷新网格方向和单元尺寸, 并隐藏箭头.
    /// </summary>
    public void RefreshState()
    {
        if (mTargetView != null)
        {
            mTargetView.InvalidateBounds();
            var bounds = mTargetView.bounds;
            var boundsSize = bounds.size;
        }

        var panelSize = mTargetPanel.GetViewSize();

        if (mUIGrid != null)
        {
            // With maxPerLine set, the items wrap and the scroll axis turns: Horizontal with
            // maxPerLine 3 fills rows of three and scrolls vertically.
            mIsGridVertical = mUIGrid.arrangement == UIGrid.Arrangement.Vertical;
            if (mUIGrid.maxPerLine > 0)
            {
                mIsGridVertical = !mIsGridVertical;
            }

            if (mIsGridVertical)
            {
                mGridCellHeightOfWidth = mUIGrid.cellHeight;
            }
            else
            {
                mGridCellHeightOfWidth = mUIGrid.cellWidth;
            }
        }

        mLeftOrTop.SetActive(false);
        mRightOrButtom.SetActive(false);
    }

    void Update()
    {
        // mCurRefreshFrame starts at 0, so the first Update checks at once; after that, nine
        // frames skip between checks.
        if (--mCurRefreshFrame > 0)
        {
            return;
        }
        mCurRefreshFrame = refreshFrame;

        Vector4 clipRegion = mTargetPanel.finalClipRegion;
        Bounds bounds = default(Bounds);
        if (mTargetView != null)
        {
            bounds = mTargetView.bounds;
        }

        if (mTargetObj != null)
        {
            // Takes precedence over the scroll view bounds when both are set, and is measured
            // relative to this transform.
            bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, mTargetObj.transform);
        }

        // z and w of finalClipRegion are the clip width and height, so half reaches from the
        // center to an edge. A zero size means no clipping, and the full screen size is used
        // instead.
        var offsetX = clipRegion.z == 0 ? Screen.width : clipRegion.z * 0.5f;
        var offsetY = clipRegion.w == 0 ? Screen.height : clipRegion.w * 0.5f;

        if (mIsGridVertical)
        {
            // An arrow shows only when content passes the edge by more than one cell minus
            // mGapSize. E.g. clip center 0, height 400, cell 200 and gap 0 show the bottom arrow
            // when bounds.min.y < -400.
            mRightOrButtom.SetActive(bounds.min.y < clipRegion.y - offsetY - mGridCellHeightOfWidth + mGapSize);
            mLeftOrTop.SetActive(bounds.max.y > clipRegion.y + offsetY + mGridCellHeightOfWidth - mGapSize);
        }
        else
        {
            mLeftOrTop.SetActive((bounds.min.x < clipRegion.x - offsetX - mGridCellHeightOfWidth + mGapSize));
            mRightOrButtom.SetActive(bounds.max.x > clipRegion.x + offsetX + mGridCellHeightOfWidth - mGapSize);
        }
    }
}
