/*
 * Caches subtitle lines in a static map keyed by id, each with text, a size and a screen position
 * parsed from text. Load fills the map, and GetThis returns null silently for unknown ids.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
/// <summary>
///<para>关卡表现---字幕文本表</para>
/// </summary>
public class c_storyLineSubtitleText
{
    public readonly int id;
    public readonly int dialogSize;
    public readonly Vector3 dialogPosition;
    public readonly string dialogText;
 
    private c_storyLineSubtitleText(TableFile file, int row)
    {
        id = file.GetInteger(row, "id");
        // Position is stored as "x;y;z", so "1.5;-2;0" gives (1.5, -2, 0). A value with fewer than
        // three parts throws, and float.Parse uses the invariant culture.
        string[] position = file.GetString(row, "dialogPosition").Split(';');
        dialogPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), float.Parse(position[2], CultureInfo.InvariantCulture));
        dialogSize = file.GetInteger(row, "dialogSize");
        dialogText = file.GetString(row, "dialogText");
    }
    private static Dictionary<int, c_storyLineSubtitleText> mInfos = new Dictionary<int, c_storyLineSubtitleText>();
    public static c_storyLineSubtitleText GetThis(int id)
    {
        if (mInfos.ContainsKey(id))
        {
            return mInfos[id];
        }
        return null;
    }
    public static void Load(TableFile file)
    {
        // Rows run from last down to 1, so a duplicate id keeps its highest row.
        for (int i = file.ReadRowNum - 1; i > 0; i--)
        {
            c_storyLineSubtitleText p = new c_storyLineSubtitleText(file, i);
            if (mInfos.ContainsKey(p.id))
            {
                Debug.Log("c_storyLineSubtitleText配置表p.id重复:" + p.id);
                continue;
            }
            mInfos.Add(p.id, p);
        }
    }
}
