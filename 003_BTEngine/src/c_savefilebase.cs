/*
 * Reads key values from a JSON text resource that a subclass names. It parses the text on the
 * first read and caches the result. Every getter refreshes first and returns the given default
 * when the key is absent. Integers and booleans are parsed from the stored string with
 * Extend.GetInt.
 */
using UnityEngine;
using Json;



public abstract class c_savefilebase {
    private JsonObject mData = null;

    protected abstract string savePath { get; }
    protected abstract string saveName { get; }

    protected c_savefilebase() { }

    protected void RefreshData() {
        // Parses only once. A missing or empty resource gives an empty object, so every getter
        // then returns its default.
        if (mData == null) {
            TextAsset asset = Resources.Load(saveName) as TextAsset;
            if (asset != null)
            {
                if (string.IsNullOrEmpty(asset.text))
                {
                    mData = new JsonObject();
                }
                else
                {
                    mData = new JsonObject(asset.text);
                }
            }
            else 
            {
                mData = new JsonObject();
            }
        }
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData() {

    }

    /// <summary>
    /// 读取字符串
    /// </summary>
    public string GetString(string key, string defValue = "") {
        RefreshData();
        JsonProperty value = mData[key];
        return value == null ? defValue : value.Value;
    }

    /// <summary>
    /// 读取整数
    /// </summary>
    public int GetInt(string key, int defValue = 0) {
        RefreshData();
        JsonProperty value = mData[key];
        // A key that is present is always converted with Extend.GetInt; the default applies only
        // when the key is absent.
        return value == null ? defValue : Extend.GetInt(value.Value);
    }

    /// <summary>
    /// 读取布尔值
    /// </summary>
    public bool GetBool(string key, bool defValue = false) {
        RefreshData();
        JsonProperty value = mData[key];
        // Any non-zero number reads as true. For example, a stored "2" is true and "0" is false.
        return value == null ? defValue : !(Extend.GetInt(value.Value) == 0);
    }

    /// <summary>
    /// 设置字符串
    /// </summary>
    public void SetString(string key, string value) {

    }

    /// <summary>
    /// 设置整数
    /// </summary>
    public void SetInt(string key, int value) {

    }

    /// <summary>
    /// 设置布尔值
    /// </summary>
    public void SetBool(string key, bool value) {
        // Encodes true as 1 and false as 0, the same encoding that GetBool reads.
        SetInt(key, value ? 1 : 0);
    }

    public void SetValue(string key, int value) {
        SetInt(key, value);
    }

    public void SetValue(string key, string value) {
        SetString(key, value);
    }
}
