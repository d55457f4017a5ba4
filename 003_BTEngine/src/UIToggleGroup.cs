/*
 * Collects the UIToggle components on this object's direct children, in child order, and treats
 * them as one indexed group. Callers can read the first toggle that is on, switch on a single
 * index, find an index by the SystemDesc name on a toggle, and fill the toggles' labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIToggleGroup : MonoBehaviour
{
    List<UIToggle> toggles;


    void Awake()
    {
        FillUIToggle();
    }


    void FillUIToggle()
    {
        // The null check lets both Awake and Start call this while the list is filled only once.
        // Toggles added to the children later are never picked up.
        if (toggles == null)
        {
            toggles = new List<UIToggle>();

            for (int i = 0; i < this.transform.childCount; i++)
            {
                UIToggle item = this.transform.GetChild(i).GetComponent<UIToggle>();
                if (item != null)
                {
                    toggles.Add(item);
                }
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        FillUIToggle();
    }


    public int curActiveIdx
    {
        get
        {
            // Returns the lowest index whose toggle is on, or -1 when all are off.
            for (int i = 0; i < toggles.Count; i++)
            {
                if (toggles[i].value == true)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Switches on the matching toggle and switches off all the others. An index out of range, such
    /// as -1, switches every toggle off.
    /// </summary>
    public void Activate(int idx)
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            if (i == idx)
            {
                toggles[i].value = true;
            }
            else
            {
                toggles[i].value = false;
            }
        }
    }


    /// <summary>
    /// 根据系统窗口获取索引
    /// </summary>
    public int GetActiveIndex(string sysname)
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            SystemDesc desc = toggles[i].transform.GetComponent<SystemDesc>();

            if (desc != null && desc.sysname == sysname)
            {
                return i;
            }
        }
        return -1;
    }

    public GameObject GetActiveObj(int idx)
    {
        return toggles[idx].transform.gameObject;
    }

    public void FillLable(string[] names)
    {
        // Stops at the shorter of the two collections, so extra names or extra toggles are
        // ignored.
        for (int i = 0; i < names.Length && i < toggles.Count; i++)
        {
            UILabel lable = toggles[i].GetComponentInChildren<UILabel>();
            if (lable != null)
            {
                lable.text = names[i];
            }
        }
    }
}
