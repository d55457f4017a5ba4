/*
 * On the first lookup, loads a key and value settings table from the bundled c_init_info text
 * resource. TryInit removes double quotes, parses the text with TableFile and fills a dictionary.
 * GetThis returns the row object or null, and GetValue returns the value or the caller's default.
 */
using UnityEngine;
using System.Collections.Generic;


public class c_init_info
{
    public readonly string Key;
    public readonly string Value;

    #region xml-implement
    static bool _init = false;
    static Dictionary<string, c_init_info> mInfos = new Dictionary<string, c_init_info>();
    private c_init_info(TableFile file, int row)
    {
        Key = file.GetString(row, "Key");
        Value = file.GetString(row, "Value");
    }

    private static void TryInit()
    {
        if (_init) return;
        // The flag is set before loading, so a missing resource is never retried and the table
        // stays empty.
        _init = true;

        var textAsset = Resources.Load<TextAsset>("c_init_info");
        if (textAsset == null)
        {
            return;
        }
        var text = textAsset.text;
        text = text.Replace("\"", "");
        var file = new TableFile("c_init_info");
        var data = file.AnalyzeString(text);

        Load(file);
    }
    public static c_init_info GetThis(string Key, bool isLog = true)
    {
        TryInit();
        if (mInfos.ContainsKey(Key))
            return mInfos[Key];
        if (isLog)
            MyDebug.LogError("c_init_info 未能发现Key:" + Key);
        return null;
    }
    public static string GetValue(string Key, string defaultValue)
	{
        TryInit();
        c_init_info info;
        if (mInfos.TryGetValue(Key,out info))
            return info.Value;
        return defaultValue;
	}
    #endregion

    static void Load(TableFile file)
    {
        // Reads from the last row down to row 1, so row 0 is never read. Because the rows run
        // backwards, the last row with a repeated key is kept, and earlier duplicates are logged
        // and skipped.
        for (int i = file.ReadRowNum - 1; i > 0; --i)
        {
            c_init_info param = new c_init_info(file, i);
            if (mInfos.ContainsKey(param.Key))
            {
                MyDebug.LogError("c_init_info配置表p.Key重复:" + param.Key);
                continue;
            }
            mInfos.Add(param.Key, param);
        }
    }
}


/// <summary>
/// Reading goes through Resources.Load by saveName, while savePath points into the project's
/// Resources folder under Application.dataPath.
/// </summary>
public class c_savefile : c_savefilebase
{
	public c_savefile()
	{
	}

	public static readonly c_savefile instance = new c_savefile();

	protected override string savePath
	{
		get
		{
			return Application.dataPath + "/a___res_pool/Resources/c_savefile.txt";
		}
	}

	protected override string saveName
	{
		get
		{
			return "c_savefile";
		}
	}
}
