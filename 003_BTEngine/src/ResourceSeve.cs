/*
 * File helpers behind a lazily created shared instance: platform-specific streaming-asset URLs,
 * the persistent data folder, and saving, checking and emptying folders on disk.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

public class ResourceSeve
{
	private static ResourceSeve instanes=null;
    public static ResourceSeve instance
    {
        get
        {
            if (instanes == null)
            {
                instanes = new ResourceSeve();
            }
            return instanes;
        }
    }
	private string path=string.Empty;
	public string streamingPath
	{
		get {
			if(Application.platform==RuntimePlatform.Android)
			{
				//apk包
				path="jar:file://" + Application.dataPath + "!/assets/";
			}
			else if(Application.platform==RuntimePlatform.IPhonePlayer)
			{
				path="file://" + Application.dataPath + "/Raw/";
			}
			else if(Application.platform==RuntimePlatform.WindowsPlayer)
			{
				path="file:///" + Application.streamingAssetsPath + "/";
				
			}
			else if (Application.platform == RuntimePlatform.WindowsEditor) {
				path="file:///" + Application.streamingAssetsPath + "/";
			}else if(Application.platform==RuntimePlatform.OSXEditor){
				path="file://" + Application.streamingAssetsPath + "/";
			}
			else
			{
				Debug.LogError("not support     streamingPath"+Application.platform.ToString());
			}
			return path;
		}
	}
	public string persistentPath
	{
		get{
            string path = Application.persistentDataPath;
            if (string.IsNullOrEmpty(path))
            {
                MyDebug.LogError("Unity persistentPath error:" + path);
            }
			return path;
		}
	}
	
	/// <summary>
	/// Creates the folder if needed and replaces any existing file of the same name at path + "/" +
	/// name.
	/// </summary>
	public void SaveResource(string path, string name, byte[] data)
	{
		string path1;
		path1 = path+"/" + name;
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);
		
		if (File.Exists(path1))
		{
			File.Delete(path1);
		}
		
		File.WriteAllBytes(path1,data); 
		MyDebug.Log("保存文件成功："+path1);
	}
	/// <summary>
	/// Only checks that the file exists; its contents are not read.
	/// </summary>
	public bool GetResource (string path,string name)
	{
		string path1;
		path1 = path+"/" + name;
		return File.Exists(path1);
	}
	/// <summary>
	/// Empties the folder but keeps it. Returns true also when the folder doesn't exist, and false
	/// on any exception, which may leave the folder partly emptied.
	/// </summary>
	public bool DeleteDir(string strPath)//传入文件夹的路径
	{
		try{
			strPath = strPath.Trim().ToString();
			if (Directory.Exists(strPath))
			{
				string [] strDirs = Directory.GetDirectories(strPath); 
				string [] strFiles = Directory.GetFiles(strPath);
				
				foreach (string strFile in strFiles)
				{
					File.Delete(strFile);
				}
				
				foreach (string strDir in strDirs)
				{
					Directory.Delete(strDir, true);
				}
			}
			return true;
		}
		catch{
			return false;
		}
    }
}
