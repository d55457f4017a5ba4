/*
 * Static extension helpers for the UI code. Transform methods keep a parent's children laid out
 * with active children first and inactive ones at the tail, by cloning a template child and
 * toggling activity; others set layers or scales, or search names recursively. NGUI tween and
 * panel helpers reset and restart animations. Add, Insert and Remove never resize in place but
 * build a new array, so callers must keep the returned reference. Parsing helpers log and fall
 * back to 0 or a given default, and several conversions borrow a List or StringBuilder from
 * ObjectPool and recycle it once the result is copied out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RaldaVel;

static public class Extend
{
    /// <summary>
    /// Grows the child count to at least len by instantiating copies of child 0, so the parent
    /// needs at least one child to serve as the template; children are never removed or hidden.
    /// Assigning Transform.parent keeps the world transform, which is why localScale is copied from
    /// the template afterward so clones match it. Clones keep Unity's default instance name.
    /// </summary>
    static public void EnsureChildNumber(this Transform transform, int len)
    {
        //make enough position child for show grid child use
        int num = len - transform.childCount;
        // Example: len 5 with 3 children gives num 2, so two clones are made; len at or below
        // childCount gives num ≤ 0 and nothing happens.
        if (num > 0)
        {
            Transform item0 = transform.GetChild(0);
            GameObject itemClone = item0.gameObject;
            for (int i = 0; i < num; i++)
            {
                GameObject insObj = (GameObject)UnityEngine.Object.Instantiate(itemClone);
                Transform insTransform = insObj.transform;
                insTransform.parent = transform;
                insTransform.localScale = item0.localScale;
            }
        }
    }

    /// <summary>
    /// Same growth as the two-argument overload, but each clone takes the template's exact name and
    /// is set active or inactive by newShow, whatever the template's own state.
    /// </summary>
    static public void EnsureChildNumber(this Transform transform, int len, bool newShow)
    {
        //make enough position child for show grid child use
        int num = len - transform.childCount;
        if (num > 0)
        {
            Transform item0 = transform.GetChild(0);
            GameObject itemClone = item0.gameObject;
            for (int i = 0; i < num; i++)
            {
                GameObject insObj = (GameObject)UnityEngine.Object.Instantiate(itemClone);
                Transform insTransform = insObj.transform;
                insTransform.parent = transform;
                insTransform.localScale = item0.localScale;
                insObj.name = itemClone.name;
                insObj.SetActive(newShow);
            }
        }
    }

    /// <summary>
    /// Makes exactly the first len children active and hides the active ones after them, cloning
    /// the child at copyIndex when there are fewer than len children. Clones get the template name
    /// and sit at local origin. actionFlag records whether anything was created or toggled, and
    /// only then is the optional grid repositioned, so repeated calls with an unchanged layout skip
    /// the reposition.
    /// </summary>
    static public void EnsureChildNumberSpareFlase(this Transform transform, int len, UIGrid addRefreshGrid = null, int copyIndex = 0)
    {
        bool actionFlag = false;
        // childCount is captured before cloning, so the hide pass below only walks children that
        // existed on entry; every new clone falls inside the first len.
        int childCount = transform.childCount;
        int num = len - childCount;
        if (num > 0)
        {
            actionFlag = true;
            //make enough position child for show grid child use
            Transform item0 = transform.GetChild(copyIndex);
            GameObject itemClone = item0.gameObject;
            for (int i = 0; i < num; i++)
            {
                GameObject insObj = (GameObject)UnityEngine.Object.Instantiate(itemClone);
                Transform insTransform = insObj.transform;
                insTransform.parent = transform;
                insTransform.localScale = item0.localScale;
                insTransform.localPosition = new Vector3(0, 0, 0);
                insObj.name = itemClone.name;
            }
        }

        //遍历并在列表内激活
        for (int i = 0; i < len; i++)
        {
            // Clones copy the template's active state, so inactive clones are switched on here
            // along with older hidden children.
            GameObject childObj = transform.GetChild(i).gameObject;
            if (!childObj.activeSelf)
            {
                actionFlag = true;
                childObj.SetActive(true);
            }
        }

        //遍历并在列表外隐藏
        for (; len < childCount; len++)
        {
            // The hide pass relies on inactive children forming a tail and stops at the first
            // already inactive one. Example: 5 children with the first 3 active and len 2 hides
            // index 2, then meets inactive index 3 and breaks.
            GameObject childObj = transform.GetChild(len).gameObject;
            if (childObj.activeSelf)
            {
                childObj.SetActive(false);
                actionFlag = true;
            }
            else
            {
                break;
            }
        }
        // Reposition lays the children out at once, after which the grid component is disabled.
        if (actionFlag && addRefreshGrid != null)
        {
            addRefreshGrid.Reposition();
            addRefreshGrid.enabled = false;
        }
    }

    /// <summary>
    /// Returns the first inactive child in index order as a free slot. When every child is active,
    /// child 0 is cloned, given its name and appended as the last child; since child 0 is active in
    /// that case, the returned clone is active too. Needs at least one child.
    /// </summary>
    static public Transform EnsureGetFirstFlaseOfChild(this Transform transform)
    {
        for (int i = 0, iLen = transform.childCount; i < iLen; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                return child;
        }
        //不存在至少一个的没有激活的节点
        //make enough position child for show grid child use

        Transform item0 = transform.GetChild(0);
        GameObject itemClone = (GameObject)UnityEngine.Object.Instantiate(item0.gameObject);
        Transform insTransform = itemClone.transform;
        insTransform.parent = transform;
        insTransform.localScale = item0.localScale;
        itemClone.name = item0.name;
        return insTransform;
    }


    /// <summary>
    /// Hides children from index 0 onward and stops at the first already inactive one, matching the
    /// active-first layout kept by EnsureChildNumberSpareFlase; any active child after an inactive
    /// one is left as it is.
    /// </summary>
    static public void EnsureChildFalseIsStop(this Transform transform)
    {
        int childCount = transform.childCount;
        //依次隐藏，遇到未激活的节点停止
        for (int len = 0; len < childCount; len++)
        {
            GameObject childObj = transform.GetChild(len).gameObject;
            if (childObj.activeSelf)
                childObj.SetActive(false);
            else
                break;
        }
    }

    /// <summary>
    /// Returns the first child whose own active flag is set, or null when none is; activeSelf does
    /// not depend on whether this parent is active.
    /// </summary>
    static public Transform GetFirstShowingChild(this Transform transform)
    {
        for (int i = 0, childCount = transform.childCount; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
                return child;
        }
        return null;
    }
    //按顺序播放transform下前len个子节点的UITweeners
    static public bool BeginChildNodeUITweeners(this Transform transform, int len)
    {
        // Checked before anything plays, so a too-large len starts no tweens at all and reports
        // false. Each of the first len children must carry a UITweeners component.
        if (len > transform.childCount)
            return false;
        for (int i = 0; i < len; i++)
        {
            transform.GetChild(i).GetComponent<UITweeners>().Begins();
        }
        return true;
    }

    //设置children的缩放
    static public void SetChildLocalScale(this Transform transform, Vector3 localScale, int len)
    {
        if (len <= 0)
            return;
        // len ≤ 0 returns early and larger values are clamped to the child count, so any len is
        // accepted.
        int childCount = transform.childCount;
        if (len > childCount)
            len = childCount;
        for (int i = 0; i < len; i++)
        {
            transform.GetChild(i).localScale = localScale;
        }
    }

    /// <summary>
    /// Sets the layer on this object and then, recursively and depth-first, on every descendant,
    /// active or not.
    /// </summary>
    static public void SetLayers(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;

        int childCount = transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);

            SetLayers(child, layer);
        }
    }

    static public void SetLayers(this Transform transform, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        // LayerMask.NameToLayer returns -1 for an unknown name; that case is logged and no layer
        // changes.
        if (layer < 0)
        {
            MyDebug.LogFormat("set layer not font layerName:{0}", layerName);
            return;
        }
        SetLayers(transform, layer);
    }

    //查找相关名字
    static public void FindNamesInChilder(this Transform transform, string name, List<Transform> vessel)
    {
        // Walks the subtree depth-first in pre-order, adding every transform whose name matches
        // exactly, the starting node included. Matches are appended without clearing vessel, so
        // one list can gather results from several roots.
        if(transform == null)
        {
            return;
        }
        if (string.Equals(transform.name, name))
        {
            vessel.Add(transform);
        }
        int childCount = transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);

            FindNamesInChilder(child, name, vessel);
        }
    }

    //---------------------扩展函数--------------------
    static public string FormatExtend(this string format, object arg0, object arg1)
    {
        // string.Format throws on a malformed format or a placeholder beyond the supplied
        // arguments; the error is logged and the raw format string is returned, so a bad format
        // shows up as the unformatted template rather than an exception.
        try {
            return string.Format(format, arg0, arg1);
        }catch (Exception e)
        {
            Debug.LogError(string.Format("字符串格式化 出问题 error:{0}", e.Message));
            return format;
        }
    }

    /// <summary>
    /// Same fallback as the two-argument form: "{0}-{2}" with two arguments logs and returns
    /// "{0}-{2}" unchanged.
    /// </summary>
    static public string FormatExtend(this string format, params object[] args)
    {
        try {
            return string.Format(format, args);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("字符串格式化 出问题 error:{0}", e.Message));
            return format;
        }
    }

    /// <summary>
    /// Unparsable input logs an error and yields 0, which looks the same as a parsed "0"; TryToInt
    /// takes an explicit default instead.
    /// </summary>
    static public int GetInt(this string str)
    {
        int num;
        if (int.TryParse(str, out num))
        {
            return num;
        }
        Debug.LogError("Error GetInt(), str: " + str);
        return 0;
    }


    /// <summary>
    /// Returns datas[index] when index is below Length; otherwise logs and returns default(T), such
    /// as null or 0.
    /// </summary>
    static public T GetValue_s<T>(this T[] datas, int index)
    {
        if (datas.Length > index)
        {
            return datas[index];
        }
        Debug.LogError("Error GetValue_s(), datas.Length:" + datas.Length + ", index:" + index);
        return default(T);
    }


    //停止拖动速度，并回位
    static public void StopMoveRePosition(this UIPanel that, Vector3 reLocalPosition)
    {
        if (that == null)
        {
            MyDebug.LogWarning ("UIPanel == null");
            return;
        }
        // Acts only when the panel has a SpringPanel: disabling it stops the spring from moving
        // the panel further, and clipOffset is zeroed together with setting the new local position
        // so both are reset in one step.
        SpringPanel sp = that.GetComponent<SpringPanel>();
        if (sp != null)
        {
            that.clipOffset = Vector2.zero;
            sp.enabled = false;
            that.transform.localPosition = reLocalPosition;
        }  
    }

    //播放动画tweeners
    static public void Begin(this TweenScale ts, Vector3 _from, Vector3 _to)
    {
        if (ts == null)
        {
            MyDebug.LogWarning ("TweenScale == null");
            return;
        }
        ts.from = _from;
        ts.to = _to;
        // The reset comes after from and to are set so the restart begins at the new start value;
        // enabling the component is what starts it playing.
        ts.ResetToBeginning();
        ts.enabled = true;
    }

    static public void Begin(this TweenScale ts, Vector3 _from, Vector3 _to, EventDelegate.Callback del)
    {
        if (ts == null)
        {
            MyDebug.LogWarning ("TweenScale == null");
            return;
        }
        ts.from = _from;
        ts.to = _to;
        ts.ResetToBeginning();
        // SetOnFinished replaces any earlier finish callbacks with del rather than adding to them.
        ts.SetOnFinished(del);
        ts.enabled = true;
    }

    /// <summary>
    /// Expects a non-null tween; duration is set before the reset so the restarted run uses it.
    /// </summary>
    static public void Begin(this TweenScale ts, Vector3 _from, Vector3 _to, float duration)
    {
        ts.duration = duration;
        ts.from = _from;
        ts.to = _to;
        ts.ResetToBeginning();
        ts.enabled = true;
    }
    /// <summary>
    /// Same reset-then-enable sequence applied to a TweenSpriteAmount's float range.
    /// </summary>
    static public void Begin(this TweenSpriteAmount ts, float _from, float _to)
    {
        ts.from = _from;
        ts.to = _to;
        ts.ResetToBeginning();
        ts.enabled = true;
    }

    static public void Begin(this TweenSpriteAmount ts, float _from, float _to, float duration)
    {
        ts.duration = duration;
        ts.from = _from;
        ts.to = _to;
        ts.ResetToBeginning();
        ts.enabled = true;
    }

    /// <summary>
    /// Restarts a tween with its current settings by rewinding and enabling it; a null tween is
    /// logged and ignored.
    /// </summary>
    static public void RePlay(this UITweener t)
    {
        if (t == null)
        {
            MyDebug.LogError("t == null");
            return;
        }
        t.ResetToBeginning();
        t.enabled = true;
    }

    static public void RePlay(this UITweener t, float duration)
    {
        if (t == null)
        {
            MyDebug.LogError("t == null");
            return;
        }
        t.duration = duration;
        t.ResetToBeginning();
        t.enabled = true;
    }
    //所有UITweener重置初值
    static public void ResetValues(this UITweener[] ts)
    {
        // Calls ResetValue on each tween from last to first; elements must be non-null.
        if (ts == null)
        {
            MyDebug.LogError("ts == null");
            return;
        }
        for (int i = ts.Length - 1; i >= 0; i--)
        {
            ts[i].ResetValue();
        }
    }

    //所有UITweener重新播放
    static public void RePlays(this UITweener[] ts)
    {
        if (ts == null)
        {
            MyDebug.LogError("ts == null");
            return;
        }
        for (int i = ts.Length - 1; i >= 0; i--)
        {
            ts[i].ResetToBeginning();
            ts[i].enabled = true;
        }
    }

    //所有UITweener播放
    static public void Plays(this UITweener[] ts, bool value)
    {
        if (ts == null)
        {
            MyDebug.LogError("ts == null");
            return;
        }
        // Play(true) runs each tween forward and Play(false) in reverse, continuing from its
        // current position rather than after a reset.
        for (int i = ts.Length - 1; i >= 0; i--)
        {
            ts[i].Play(value);
        }
    }

    //所有tweener数组停止
    static public void Stops(this UITweener[] ts)
    {
        if (ts == null)
        {
            MyDebug.LogError("ts == null");
            return;
        }
        // Stopping here means disabling each component, which freezes the tween where it is
        // without resetting it.
        for (int i = ts.Length - 1; i >= 0; i--)
        {
            ts[i].enabled = false;
        }
    }

    //tweeners批量停止
    static public void Stops(this UITweeners[] ts)
    {
        if (ts == null)
        {
            MyDebug.LogError("ts == null");
            return;
        }
        // Hands off to each UITweeners group's own Stops.
        for (int i = ts.Length - 1; i >= 0; i--)
        {
            ts[i].Stops();
        }
    }

    //获取一个整数的位数长度
    static public int GetCount(this int value)
    {
        // Counts decimal digits by dividing by 10 until zero. Example: -305 becomes 305, then 30,
        // 3 and 0, giving 3; zero is special-cased to 1 because the loop would count none.
        value = Mathf.Abs(value);
        if (value == 0)
            return 1;
        int sum = 0;
        for (; value != 0; value /= 10)
            sum++;
        return sum;
    }

    #region 数组扩展

    /// <summary>
    /// Returns a new array one longer with data at the end; the original is left unchanged, so the
    /// caller must store the result. A null array yields a one-element array.
    /// </summary>
    static public T[] Add<T>(this T[] ts, T data)
    {
        if (ts == null)
        {
            ts = new T[]{ data};
            return ts;
        }
        int len = ts.Length;
        T[] tempArr = new T[len + 1];
        System.Array.Copy(ts, tempArr, len);
        tempArr[len] = data;
        ts = tempArr;
        return ts;
    }

    //数组交换两个元素的位置
    static public void Swap<T>(this T[] ts, int a, int b)
    {
        // Null or out-of-range input is logged and leaves the array unchanged; a equal to b swaps
        // an element with itself.
        if (ts == null || a < 0 || b < 0 || ts.Length <= a || ts.Length <= b)
        {
            MyDebug.LogErrorFormat("数据下标越界: a:{0}, b:{1}", a, b);
            return;
        }
        T data = ts[a];
        ts[a] = ts[b];
        ts[b] = data;
    }

    //数组中插入一个元素
    static public T[] Insert<T>(this T[] ts, T data, int index)
    {
        // A null array counts as empty, so only index 0 is accepted there.
        if (ts == null)
        {
            if (index != 0)
                throw new System.Exception("越界, len:" + 0 + " index:" + index);
            ts = new T[1] { data };
            return ts;
        }
        int len = ts.Length;
        // index may equal len, which appends at the end.
        if (len < index)
            throw new System.Exception("越界, len:" + len + " index:" + index);
        T[] tempArr = new T[len + 1];
        System.Array.Copy(ts, tempArr, index);
        // Elements from index onward shift up by one, copied from the end backward. Example:
        // [a,b,c] with d at index 1 copies a, puts c at 3 and b at 2, then d at 1, giving
        // [a,d,b,c].
        for (int i = ts.Length; i > index; i--)
        {
            tempArr[i] = ts[i - 1];
        }
        tempArr[index] = data;
        ts = tempArr;
        return ts;
    }

    //数组中移除一个元素
    static public T[] Remove<T>(this T[] ts, int index)
    {
        if (ts == null)
        {
            throw new System.Exception("参数为空.");
        }
        int len = ts.Length;
        // index must be below len, since it names an existing element.
        if (len <= index)
            throw new System.Exception("越界, len:" + len + " index:" + index);
        T[] tempArr = new T[len - 1];
        System.Array.Copy(ts, tempArr, index);
        // Example: removing index 1 from [a,b,c,d] copies a, moves d to 2 and c to 1, giving
        // [a,c,d].
        for (int i = ts.Length - 1; i > index; i--)
        {
            tempArr[i - 1] = ts[i];
        }
        ts = tempArr;
        return ts;
    }

    //返回一个object在数组中的下标
    static public int IndexOf<T>(this T[] ts, T data)
    {
        if (ts != null)
        {
            // Searches from the end, so with duplicates the last matching index wins: 5 in [5,7,5]
            // gives 2. EqualityComparer<T>.Default uses the type's Equals and also compares null
            // elements.
            for (int i = ts.Length - 1; i >= 0; i--)
            {
                if (EqualityComparer<T>.Default.Equals(ts[i], data))
                {
                    return i;
                }
            }
        }
        return -1;
    }

    //返回一个object在数组中的下标
    static public int IndexOf<T>(this T[] ts, T data, int len)
    {
        if (ts != null)
        {
            // Only the first len elements are searched, with len clamped to the array length: 5 in
            // [5,7,5] with len 2 gives 0.
            if (len > ts.Length)
                len = ts.Length;
            for (int i = len - 1; i >= 0; i--)
            {
                if (EqualityComparer<T>.Default.Equals(ts[i], data))
                {
                    return i;
                }
            }
        }
        return -1;
    }
    static public T GetLastValue<T>(this T[] ts)
    {
        // Null or empty gives default(T) without logging, unlike List Last below.
        if (ts == null || ts.Length == 0)
            return default(T);
        return ts[ts.Length - 1];
    }

    static public void SetActives(this GameObject[] objs, bool value)
    {
        // A null array is ignored, but each element must be non-null.
        if (objs == null)
            return;
        for (int i = objs.Length - 1; i >= 0; i--)
        {
            objs[i].SetActive(value);
        }
    }

    #endregion

    #region Dictionary相关

    /// <summary>
    /// A missing key gives default(V) with no error; GetValue takes a different fallback.
    /// </summary>
    static public V TryGetValue<K, V>(this Dictionary<K, V> that, K key)
    {
        V value;
        that.TryGetValue(key, out value);
        return value;
    }

    static public V GetValue<K, V>(this Dictionary<K, V> that, K key, V defValue)
    {
        V value;
        if (that.TryGetValue(key, out value))
        {
            return value;
        }
        return defValue;
    }
    #endregion

    #region ObjectPoolBase Extend
    //回收child节点的依次实例化的节点回对象池
    static public void RecycleChildAllAndHide(this ObjectPoolBase<Transform> objpool, Transform parent)
    {
        // Each child is hidden and handed to the pool in index order; this method itself does not
        // reparent or destroy it.
        for (int i = 0, iLen = parent.childCount; i < iLen; i++)
        {
            Transform trans = parent.GetChild(i);
            //隐藏
            trans.gameObject.SetActive(false);
            //回收
            objpool.Recycle(trans);
        }
    }

    static public Transform AllotShow(this ObjectPoolBase<Transform> objpool)
    {
        // Activates whatever the pool returns, pairing with RecycleHide, which deactivates an
        // object before returning it to the pool.
        Transform trans = objpool.Allot();
        //显示
        trans.gameObject.SetActive(true);
        return trans;
    }

    static public void RecycleHide(this ObjectPoolBase<Transform> objpool, Transform trans)
    {
        //隐藏
        trans.gameObject.SetActive(false);
        //回收
        objpool.Recycle(trans);
    }

    //回收child节点的依次实例化的节点回对象池
    static public void RecycleChildAllAndHide(this ObjectPoolBase<GameObject> objpool, Transform parent)
    {
        // GameObject-pool version of the loop above, recycling each child's GameObject.
        for (int i = 0, iLen = parent.childCount; i < iLen; i++)
        {
            Transform trans = parent.GetChild(i);
            //隐藏
            trans.gameObject.SetActive(false);
            //回收
            objpool.Recycle(trans.gameObject);
        }
    }

    static public GameObject AllotShow(this ObjectPoolBase<GameObject> objpool)
    {
        GameObject obj = objpool.Allot();
        //显示分配出的gameObject
        obj.SetActive(true);
        return obj;
    }

    static public void RecycleHide(this ObjectPoolBase<GameObject> objpool, GameObject obj)
    {
        //隐藏
        obj.SetActive(false);
        //回收
        objpool.Recycle(obj);
    }
    #endregion

    #region String Extend

    /// <summary>
    /// Returns defValue for null, empty or unparsable text, with no logging.
    /// </summary>
    public static int TryToInt(this string str, int defValue)
    {
        int result;
        if (int.TryParse(str, out result))
            return result;
        return defValue;
    }

    public static int ToInt(this string str)
    {
        int result;
        if (int.TryParse(str, out result))
            return result;
        MyDebug.LogError("Int解析出错: " + str);
        return 0;
    }

    /// <summary>
    /// Text outside 0 to 65535, negatives included, fails to parse and gives 0 with a log.
    /// </summary>
    public static ushort ToUInt16(this string str)
    {
        ushort result;
        if (ushort.TryParse(str, out result))
            return result;
        MyDebug.LogError("Int解析出错: " + str);
        return 0;
    }

    /// <summary>
    /// float.TryParse follows the current culture's number format; a failure logs and returns 0.
    /// </summary>
    public static float ToFloat(this string str)
    {
        float result;
        if (float.TryParse(str, out result))
            return result;
        MyDebug.LogError("float解析出错: " + str);
        return 0f;
    }

    public static float TryToFloat(this string str, float defValue)
    {
        float result;
        if (float.TryParse(str, out result))
            return result;
        return defValue;
    }

    /// <summary>
    /// "nil", null and empty give an empty array. Each token that fails to parse is logged with the
    /// whole input and skipped, so the result can be shorter than the token count: "1,x,3" split on
    /// ',' gives [1,3]. The pooled list is copied into a new array before it is recycled.
    /// </summary>
    public static int[] ToIntArray(this string str, char splitTab)
    {
        List<int> list = ObjectPool.Allot<List<int>>();
        if (!string.Equals(str, "nil") && !string.IsNullOrEmpty(str))
        {
            string[] temp = str.Split(splitTab);
            int num = 0;
            for (int i = 0, iLen = temp.Length; i < iLen; i++)
            {
                if (int.TryParse(temp[i], out num))
                {
                    list.Add(num);
                }
                else
                {
                    MyDebug.LogError("IntArray解析出错: " + str);
                }
            }
        }
        int[] databuffer = list.ToArray();
        ObjectPool.Recycle(list);
        return databuffer;
    }


    #endregion

    #region List扩展

    public static void SetActiveList(this List<Transform> transList, bool value)
    {
        if (transList == null)
        {
            MyDebug.LogError("transList == null");
            return;
        }

        // Walks from the last entry to the first; null entries are logged and skipped without
        // ending the loop.
        int len = transList.Count, i = len - 1;
        for (; i >= 0; i--)
        {
            if (transList[i] == null)
            {
                MyDebug.LogError("transList index: " + i + " == null");
                continue;
            }
            transList[i].gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Null or empty lists log an error and return default(T); Front below handles them the same
    /// way.
    /// </summary>
    public static T Last<T>(this List<T> that)
    {
        if (that == null || that.Count == 0)
        {
            MyDebug.LogError("List<T> == null || List<T>.Count == 0");
            return default(T);
        }
        return that[that.Count - 1];
    }

    public static T Front<T>(this List<T> that)
    {
        if (that == null || that.Count == 0)
        {
            MyDebug.LogError("List<T> == null || List<T>.Count == 0");
            return default(T);
        }
        return that[0];
    }

    public static void SetActiveList(this List<GameObject> objList, bool value)
    {
        if (objList == null)
        {
            MyDebug.LogError("objList == null");
            return;
        }

        int len = objList.Count, i = len - 1;
        for (; i >= 0; i--)
        {
            if (objList[i] == null)
            {
                MyDebug.LogError("objList index: " + i + " == null");
                continue;
            }
            objList[i].SetActive(value);
        }
    }


    /// <summary>
    /// Copies the list to an array and passes it to the array overload.
    /// </summary>
    public static string ToStringAll(this List<string> strList, bool isOrder)
    {
        return ToStringAll(strList.ToArray(), isOrder);
    }

    /// <summary>
    /// Concatenates with no separator, forward when isOrder is true and in reverse otherwise; null
    /// or empty gives an empty string. GetTransParentAllName depends on the reverse mode.
    /// </summary>
    public static string ToStringAll(this string[] strList, bool isOrder)
    {
        if (strList == null || strList.Length == 0)
            return string.Empty;
        int num = strList.Length;
        StringBuilder sb = new StringBuilder();
        if (isOrder)
        {
            for (int i = 0, iLen = num; i < iLen; i++)
            {
                sb.Append(strList[i]);
            }
        }
        else
        {
            for (int i = num - 1; i >= 0; i--)
            {
                sb.Append(strList[i]);
            }
        }
        return sb.ToString();
    }

    //返回转成字符串的对象
    public static string ToStringJson(this IEnumerable dataarray, char split)
    {
        // Converts each element with ToString, then joins them with split through the string[]
        // overload.
        string[] strArr = dataarray.ToStringArray();

        return ToStringJson(strArr, split);
    }

    //返回转成字符串的对象
    public static string[] ToStringArray(this IEnumerable dataarray)
    {
        // Elements must be non-null; the pooled list is recycled after its contents are copied
        // into the returned array.
        List<string> strList = ObjectPool.Allot<List<string>>();

        foreach (object data in dataarray)
        {
            strList.Add(data.ToString());
        }

        string[] strArr = strList.ToArray();
        ObjectPool.Recycle(strList);
        return strArr;
    }

    public static string ToStringJson(this string[] strList, char sl)
    {
        if (strList == null || strList.Length == 0)
            return string.Empty;
        int num = strList.Length;

        StringBuilder sb = new StringBuilder();

        // The first item is written alone and each later one is preceded by the separator, so
        // there is none at either end: ["1","2","3"] with ',' gives "1,2,3". Items are not quoted
        // or escaped.
        sb.Append(strList[0]);
        for (int i = 1; i < num; i++)
        {
            sb.Append(sl);
            sb.Append(strList[i]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Null or empty input gives a new empty array rather than null; elements must be non-null.
    /// </summary>
    public static string[] ToStringArror<T>(this T[] objList)
    {
        if (objList == null || objList.Length == 0)
            return new string[0];
        string[] strList = new string[objList.Length];
        for (int i = 0, iLen = strList.Length; i < iLen; i++)
        {
            strList[i] = objList[i].ToString();
        }
        return strList;
    }

    public static string[] ToStringArror<T>(this List<T> objList)
    {
        if (objList == null || objList.Count == 0)
            return new string[0];
        string[] strList = new string[objList.Count];
        for (int i = 0, iLen = strList.Length; i < iLen; i++)
        {
            strList[i] = objList[i].ToString();
        }
        return strList;
    }

    public static string ToStringJson<T>(this T[] objList, char sl)
    {
        if (objList == null || objList.Length == 0)
            return string.Empty;
        int num = objList.Length;

        // Borrows a StringBuilder from ObjectPool and recycles it only after the string has been
        // read out.
        StringBuilder sb = ObjectPool.Allot<StringBuilder>();

        sb.Append(objList[0].ToString());
        for (int i = 1; i < num; i++)
        {
            sb.Append(sl);
            sb.Append(objList[i].ToString());
        }
        string str = sb.ToString();
        ObjectPool.Recycle(sb);
        return str;
    }

    #endregion

    #region Transform扩展

    /// <summary>
    /// Climbs from the node to the root, collecting its name and then "/" at each step, and joins
    /// the list in reverse to get a root-first path. Example: leaf L under root R collects [L, /,
    /// R, /], which reversed gives "/R/L".
    /// </summary>
    public static string GetTransParentAllName(this Transform node)
    {
        List<string> list = new List<string>();
        while (node != null)
        {
            list.Add(node.name);
            list.Add("/");
            node = node.parent;
        }
        return list.ToStringAll(false);
    }

    public static string GetTransParentAllName(this GameObject node)
    {
        return node.transform.GetTransParentAllName();
    }

    public static Transform FindChild(this Transform node, string childName, bool all)
    {
        if (node == null)
            return null;
        // With all false, the one-argument call resolves to Unity's own Transform.FindChild.
        if (!all)
            return node.FindChild(childName);
        // Passing true makes GetComponentsInChildren include inactive objects and the node itself;
        // scanning from the end returns the last match in that order.
        Transform[] trans = node.GetComponentsInChildren<Transform>(true);
        for (int i = trans.Length - 1; i >= 0; i--)
        {
            Transform child = trans[i];
            if (string.Equals(child.name, childName))
            {
                return child;
            }
        }

        return null;
    }

    #endregion
 
    /// <summary>
    /// Wraps the callback in a new EventDelegate and appends it; adding the same callback twice
    /// gives two entries.
    /// </summary>
    public static void Add(this List<EventDelegate> eventList, EventDelegate.Callback oncall)
    {
        if (eventList == null)
        {
            MyDebug.LogError("eventList == null");
            return;
        }
        eventList.Add(new EventDelegate(oncall));
    }
}
