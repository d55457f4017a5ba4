/*
 * Prompt-text table keyed by integer id, holding text and a display time for each row. Load fills
 * a static map from the last row down to row 1. For a repeated id the row nearest the end wins and
 * the others are logged. GetThis returns null for a missing id and logs unless isLog is false.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 提示语句
/// </summary>
public class c_gamePrompttext
{
    private c_gamePrompttext(TableFile file, int row)
    {
        id = file.GetInteger(row, "id");
        txt = file.GetString(row, "txt");
        showTime = file.GetInteger(row, "showTime");
    }
    public readonly int id;
    public readonly string txt;
    /// <summary>
    /// 显示时间
    /// </summary>
    public readonly int showTime;

    static Dictionary<int, c_gamePrompttext> mInfos = new Dictionary<int, c_gamePrompttext>();
    public static c_gamePrompttext GetThis(int id,bool isLog=true)
    {
        if (mInfos.ContainsKey(id))
        {
            return mInfos[id];
        }
        else
        {
            if (isLog)
            {
                MyDebug.LogError("c_gamePrompttext 未能发现id:" + id);
            }
            return null;

        }
    }

    /// <summary>
    /// Number of distinct ids loaded; it is 0 before Load runs or when the table has only row 0.
    /// </summary>
    public static int GetGamePrompCount
    {
        get { return mInfos.Count; }
    }

    public static void Load(TableFile file)
    {
        for (int i = file.ReadRowNum - 1; i > 0; i--)
        {
            c_gamePrompttext p = new c_gamePrompttext(file, i);

            if (mInfos.ContainsKey(p.id))
            {

                MyDebug.LogError("c_gamePrompttext配置表p.id重复:" + p.id);
            }
            else
            {
                mInfos.Add(p.id, p);
            }
        }
    }
}
