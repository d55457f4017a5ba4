/*
 * Loads the FBX build table into a static map keyed by prefabName and serves lookups by that name.
 * Load reads rows from the last down to row 1, skipping row 0. For a repeated name it keeps the
 * row nearest the end of the file and logs the others. GetThis returns null for an unknown name
 * and logs only when isLog is true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public  class c_fbx_build_param
{
    private c_fbx_build_param(TableFile file, int row)
    {
    	prefabName = file.GetString(row,"prefabName");
    	skinName = file.GetString(row,"skinName");
    	texTureName = file.GetString(row,"texTureName");
        // Any texture name containing "0_mat" is replaced with String.Empty, so callers get an
        // empty string instead of that name.
        if(texTureName.Contains("0_mat"))
            texTureName = String.Empty;
    	animationName = file.GetString(row,"animationName");
    }
    public readonly string prefabName;
    public readonly string skinName;
    public readonly string texTureName;
    public readonly string animationName;

    static Dictionary<string, c_fbx_build_param> mInfos = new Dictionary<string, c_fbx_build_param>();
    public static c_fbx_build_param GetThis(string prefabName,bool isLog=true)
    {
        if (mInfos.ContainsKey(prefabName))
        {
            return mInfos[prefabName];
        }
        else
        {
            if (isLog)
            {
                MyDebug.LogError("c_fbx_build_param 未能发现prefabName:" + prefabName);
            }
            return null;

        }
    }

    public static void Load(TableFile file)
    {
        for (int i = file.ReadRowNum - 1; i > 0; i--)
        {
            c_fbx_build_param p = new c_fbx_build_param(file, i);

            if (mInfos.ContainsKey(p.prefabName))
            {

                MyDebug.LogError("c_fbx_build_param配置表p.prefabName重复:"+p.prefabName);
            }
            else
            {
                mInfos.Add(p.prefabName, p);
            }
        }
    }
}
