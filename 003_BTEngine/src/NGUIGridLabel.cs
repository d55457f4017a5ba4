/*
 * Lays out a string as a grid of NGUI labels, one label for each chunk of characters, with extra
 * labels cloned from the head label. SetValue splits the value into chunks, reuses child labels in
 * order, clones mHeadNode when more are needed, hides leftover labels and then runs UIGrid's
 * Update. SetFontSize applies one size to every child label. mTransform and mHeadNode are set only
 * by InitLabelEditor and are kept through serialization.
 */
using System;
using UnityEngine;


/// <summary>
/// 按格式显示text
/// </summary>
/// 
[AddComponentMenu("NGUI/UI/NGUIGridLabel")]
public class NGUIGridLabel : UIGrid
{
    [HideInInspector]
    [SerializeField]
    string mValue;
    [SerializeField]
    [HideInInspector]
    Transform mTransform;
    [SerializeField]
    [HideInInspector]
    UILabel mHeadNode;
    [SerializeField]
    [HideInInspector]
    int mFontSize =16;

    #region 属性
    public int fontSize
    {
        get
        {
            return mFontSize;
        }

        // Only a changed size is applied to the children.
        set
        {
            if (value != mFontSize)
            {
                SetFontSize(value);
            }
        }
    }
    public string value
    {
        get
        {
            return mValue;
        }

        // An equal value is ignored; String.Equals also treats two nulls as equal.
        set
        {
            if (String.Equals(mValue, value))
            {
                return;
            }
            SetValue(value);
        }
    }
    #endregion

    #region 方法
    public void SetFontSize(int value)
    {
        mFontSize = value;
          
        // Children without a UILabel are logged and skipped, and the loop carries on.
        for (int i = mTransform.childCount - 1; i >= 0; i--)
        {
            UILabel tx = mTransform.GetChild(i).GetComponent<UILabel>();
            if (tx == null)
            {
                Debug.LogError(mTransform.GetChild(i).name + "节点类型不匹配");
                continue;
            }
            tx.width = mFontSize;
            tx.fontSize = mFontSize;
            tx.spacingX = mFontSize;
        }
    }
    public void SetValue(string value)
    {
        this.mValue = value;
        if (mHeadNode == null)
        {
            Debug.LogError("headNode null");
            return;
        }
        FontStyle fontStyle = mHeadNode.fontStyle;
        Font trueTypeFont = mHeadNode.trueTypeFont;
        if (trueTypeFont == null)
        {
            Debug.LogError("headNode.trueTypeFont null");
            return;
        }

        // Counts the labels used; every child from this index onward is hidden afterwards.
        int instanceIndex = 0;
        if (!String.IsNullOrEmpty(this.mValue))
        {
            int startIndex = 0;
            int length = this.mValue.Length;
            // The chunk length is cellHeight divided by fontSize, truncated, with a minimum of 1.
            // Example: cellHeight 100 and fontSize 16 give 6, so a 14-character value fills [0,5]
            // and [6,11] in the loop, and [12,13] below, using three labels.
            int colCount = (int)cellHeight / this.fontSize;
            if (colCount <= 0)
                colCount = 1;
            while (startIndex + colCount <= length)
            {
                char c = this.mValue[startIndex];

                int endIndex = startIndex + colCount - 1;
                AddText(startIndex, endIndex, instanceIndex++);
                startIndex += colCount;
            }
            //最后一列
            if (startIndex < length)
            {
                AddText(startIndex, length-1, instanceIndex++);
            }
        }

        // A null or empty value leaves the index at 0, so every child is hidden, including the
        // head node.
        for (int count = mTransform.childCount; instanceIndex < count; instanceIndex++)
        {
            mTransform.GetChild(instanceIndex).gameObject.SetActive(false);
        }
        // Runs the inherited UIGrid Update right away instead of waiting for the next frame.
        Update();
    }
    //[startIndex,endIndex]
    private void AddText(int startIndex, int endIndex, int instanceIndex)
    {
        GameObject label;
        if (instanceIndex < mTransform.childCount)
        {
            label = mTransform.GetChild(instanceIndex).gameObject;
        }
        else
        {
            label = (GameObject)GameObject.Instantiate(mHeadNode.gameObject);
            Transform tran = label.transform;
            tran.parent = mTransform;
            tran.localScale = mHeadNode.transform.localScale;
        }

        UILabel tx = label.GetComponent<UILabel>();
        // The chunk is dropped, but SetValue has already counted its index.
        if (tx == null)
        {
            Debug.LogError("mTransform下不应该有其他不相关的节点");
            return;
        }
        tx.text = mValue.Substring(startIndex, endIndex - startIndex + 1);
        label.SetActive(true);
    }


    /// <summary>
    /// 只是编辑器用
    /// </summary>
    public void InitLabelEditor()
    {
        if (mHeadNode == null)
        {
            mTransform = base.transform;
            // The first child becomes the head node; if it has no UILabel, a new "label node" is
            // created below.
            if (mTransform.childCount > 0)
            {
                Transform tran = mTransform.GetChild(0);
                mHeadNode = tran.GetComponent<UILabel>();
                if (mHeadNode == null)
                {
                    Debug.LogError("所有节点必须为label node");
                }
            }
            if (mHeadNode == null)
            {
                GameObject label = new GameObject("label node");
                mHeadNode = label.AddComponent<UILabel>();
                mHeadNode.transform.parent = mTransform;
                mHeadNode.transform.localScale = Vector3.one;
                Debug.Log("NGUIGridLabel自动生成了一个节点label node");
            }

            for (int i = mTransform.childCount-1; i >= 0; i--)
            {
                UILabel tx = mTransform.GetChild(i).GetComponent<UILabel>();
                if (tx == null)
                {
                    Debug.LogError(mTransform.GetChild(i).name + "节点类型不匹配");
                    continue;
                }
                // ResizeHeight with a top pivot lets each label grow downward as its text wraps.
                tx.overflowMethod = UILabel.Overflow.ResizeHeight;
                tx.pivot = UIWidget.Pivot.Top;
            }

            // UIGrid skips inactive children when laying out, so labels hidden by SetValue leave
            // no gaps.
            hideInactive = true;
            // SetValue runs before SetFontSize, so labels cloned for the current value also get
            // the size.
            SetValue(mValue);
            SetFontSize(mFontSize);
        }
    }
    #endregion
}
