/*
 * Loads the game's data tables at startup in two stages. First a start config table is loaded;
 * each of its rows names a bundle path and an asset name. Each listed asset is then requested and
 * handed to listeners as a StreamReader. The constructor resets the shared static dictionaries and
 * starts loading at once, so a second instance wipes what the first one stored.
 * OnLoadStartCfgFinish fires once every request is issued, OnFileLoaded fires for each table, and
 * OnFileReadFinish fires after the last one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class TableMgr
{ 
	public int mCount;//记下开始table文件需要读取文件总数
	public static System.Collections.Generic.Dictionary<string,string> mfiledic;//读取完成之后用来储存读出来内存的
	public static System.Collections.Generic.Dictionary<string,StreamReader> mfiledicstream;//读取完成启动配置文件之后用来储存读出来内存的
	public static List<string[]>  startlines;//启动配置文件数组
	public static string firstfilename = "startcfg/fileCfg";//第一个文件的名字
    public string mCurFileName = string.Empty;
    public static VoidDelegate OnFileReadFinish;
    public static VoidDelegate OnLoadStartCfgFinish;
    public static VoidStringDelegate OnFileLoaded;
	public TableMgr ()
	{
		mCount = 0;
         mfiledic = new Dictionary<string,string>();
		 mfiledicstream = new Dictionary<string,StreamReader>();
		 startlines = new List<string[]>();
              StartLoad();
	}
	
	public void StartLoad()
	{
		if(GlobalVariable_Unity._runType == emRunType.rt_skill_dev || GlobalVariable_Unity._runType == emRunType.rt_multiplayer_dev)
		{
			firstfilename = "startcfg/fileCfg_skillDev";
		}
		// Only the part after the last slash is used as the asset name, so "startcfg/fileCfg"
		// gives "fileCfg"; the bundle path is always the same.
		string filename = firstfilename.Substring(firstfilename.LastIndexOf("/")+1);
		LocalResMgr.Instance.GetLocalResource(this, "Settings/startcfg.Unity3D", filename, new ResourceReadyCallback(this.ResourceReadyCallback), eResourceType.t_tablegroup, eOrder.o_default, string.Empty);
	}
	
	public static string GetFileCfg( string key )
	{
		if( mfiledic.ContainsKey(key) )
		{
			return mfiledic[key];
		}
		return string.Empty;
	}

	public static StreamReader GetFileCfgstream( string key )
	{
		if( mfiledicstream.ContainsKey(key) )
		{
			return mfiledicstream[key];
		}
		return null;
	}

	//清除一个加载完成后的dic内存块
	public static void ClearFildCfg( string key )
	{
		//因为之后会需要重新读取，故清掉，为了避免读取的时候重复的问题，所以清掉
		if( mfiledic.ContainsKey(key) )
		{
			// The string entry is blanked rather than removed, so GetFileCfg returns an empty
			// string whether or not the key was cleared.
			mfiledic[key] = string.Empty;
		}
		if( mfiledicstream.ContainsKey(key) )
		{
			mfiledicstream[key].Close();
			mfiledicstream.Remove(key);
		}
	}

	
	public static void ClearGetFileCfg()
	{
		startlines.Clear();
		mfiledic.Clear();
		mfiledicstream.Clear();
	}
	
	//读取
	public void ResourceReadyCallback( string path,string name ,UnityEngine.Object obj,object customData)
	{
		UnityEngine.TextAsset tempfile = obj as UnityEngine.TextAsset;
		string mstrcontext  =  tempfile.text;
		
        // Every double quote in the text is stripped before parsing, so quoted cells lose their
        // quotes.
        mstrcontext = mstrcontext.Replace("\"", string.Empty);

		TableFile tf_1 = new TableFile(name);
 		startlines = tf_1.AnalyzeString(mstrcontext);

		// The counter is set before any request goes out, so each ResourceReadyCallback2 can count
		// it down to zero. In each row, column 0 is the bundle path without its extension and
		// column 1 is the asset name.
		mCount = startlines.Count;
		
		for ( int i = 0 ; i < startlines.Count ; i++)
		{
			LocalResMgr.Instance.GetLocalResource(this, startlines[i][0]+GlobalVariable_Unity.u3dExtName, startlines[i][1], new ResourceReadyCallback(ResourceReadyCallback2), eResourceType.t_tablegroup, eOrder.o_default, string.Empty);
		}
		
		LocalResMgr.Instance.DiscardUsage(this, "Settings/startcfg.Unity3D", null);
		
		if( OnLoadStartCfgFinish != null )
		{
			OnLoadStartCfgFinish();
		}

	}
	
	public void ResourceReadyCallback2( string path,string name ,UnityEngine.Object obj,object customData)
	{
        // A missing table still counts down, so the read-finished event fires and the bundle is let go.
        if (obj == null)
        {
            Debug.LogError(path + "  " + name + " Load null ");
        }
        else
        {
            TextAsset u3dTextAsset = obj as TextAsset;

            MemoryStream temp = new MemoryStream(u3dTextAsset.bytes);
            StreamReader sr = new StreamReader(temp);

            mfiledicstream[name] = sr;

            // When a listener is attached, the stream exists only during this call: the listener reads
            // it through GetFileCfgstream(name), and then it is closed and removed. With no listener,
            // it stays stored until ClearFildCfg.
            if (OnFileLoaded != null)
            {
                OnFileLoaded(name);
                temp.Close();
                mfiledicstream.Remove(name);
                sr.Close();
            }
        }

		mCount--;
		   
		if( mCount == 0 )
		{
			if( OnFileReadFinish != null )
			{
				OnFileReadFinish();
			}
            MyDebug.Log("Unity read table finish");
		}

		LocalResMgr.Instance.DiscardUsage(this, path, null);
	}
}
