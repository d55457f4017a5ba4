/*
 * Holds the effect table keyed by resName. Load reads the rows into a static map and logs
 * duplicate names. GetThis returns the matching row, or logs and returns null when the name is
 * unknown.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public  class c_effectParam
{
    private c_effectParam(TableFile file, int row)
    {
    	resName = file.GetString(row,"resName");
    	folderName = file.GetString(row,"folderName");
    }
    public readonly string resName;
    public readonly string folderName;

    static Dictionary<string, c_effectParam> mInfos = new Dictionary<string, c_effectParam>();
    public static c_effectParam GetThis(string resName)
    {
        if (mInfos.ContainsKey(resName))
        {
            return mInfos[resName];
        }
        else
        {

            MyDebug.LogError("c_effectParam 未能发现resName:"+resName);
            return null;

        }
    }

    public static void Load(TableFile file)
    {
        // Rows are read from the last one down to row 1, and row 0 is never read. With a duplicate
        // resName the row nearest the end wins; e.g. if rows 3 and 5 share a name, row 5 is kept.
        for (int i = file.ReadRowNum - 1; i > 0; i--)
        {
            c_effectParam p = new c_effectParam(file, i);

            if (mInfos.ContainsKey(p.resName))
            {

                MyDebug.LogError("c_effectParam配置表p.resName重复:"+p.resName);
            }
            else
            {
                mInfos.Add(p.resName, p);
            }
        }
    }
}
