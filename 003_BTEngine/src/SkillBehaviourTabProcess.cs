/*
 * Splits the skill behaviour table into one file per id. Do reads and then deletes the exported
 * Settings/cs_skill_behaviour.txt under the data path and parses it with TableFile. DoBuildTabFile
 * groups the rows by their first column and writes each group, headed by the title row, to its own
 * cs_skill_behaviour_<id>.txt. Rows are rebuilt as tab-joined text, and within one id a later row
 * with the same second-column key is dropped.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class BehaviourStateProcessLineInfo
{	
	public string _lineText = string.Empty;
}

public class BehaviourStateLine
{
	public int _gameUnitId = 0;
	
	/// <summary>
	/// Keyed by the row's second column; Add keeps the first entry for a key and ignores null info.
	/// </summary>
	public Dictionary<string, BehaviourStateProcessLineInfo> _disInfo = new Dictionary<string, BehaviourStateProcessLineInfo>();
	
	public void Add(string strKey , BehaviourStateProcessLineInfo actionStateInfo)
	{
		if(_disInfo.ContainsKey(strKey))
			return ;
		
		if(null == actionStateInfo)
			return ;
		
		_disInfo.Add(strKey, actionStateInfo);
	}
	
	public BehaviourStateProcessLineInfo Get(string strKey)
	{
		if(!_disInfo.ContainsKey(strKey))
			return null;
		
		return _disInfo[strKey];
	}
}

/// <summary>
/// 技能连续攻击表打表工具
/// </summary>
public static class SkillBehaviourTabProcess
{
	private static TableFile _tabBehaviourState = null;
	private static MonoBehaviour _monoBehaviour = null;
	private static Dictionary<int, BehaviourStateLine> _behaviourState = new Dictionary<int, BehaviourStateLine>();
	
	/// <summary>
	/// The name argument only names the TableFile; the input path is fixed.
	/// </summary>
	public static void Do(string buildroot ,string name = "cs_skill_behaviour")
	{
		string strBuildOutPath = System.IO.Path.Combine(Application.dataPath , buildroot);
		strBuildOutPath = System.IO.Path.Combine(strBuildOutPath , "Settings/cs_skill_behaviour.txt");
		
		if(!System.IO.File.Exists(strBuildOutPath))
		{
			Debug.LogError(strBuildOutPath + " not exist!");
			return;
		}
		
		byte[] byteData = System.IO.File.ReadAllBytes(strBuildOutPath);
		MemoryStream sm = new MemoryStream(byteData);
		StreamReader sr = new StreamReader(sm);
		
		TableFile fileStateCfg = new TableFile(name);
		List<string[]> aLine = fileStateCfg.AnalyzeStringstream(sr);
		
		sr.Close();
		sm.Close();
		
		//删除导出文件
		System.IO.File.Delete(strBuildOutPath);
		
		// DoBuildTabFile reads rows through this field, so the assignment comes before the build
		// and the Clear calls come after it; the static grouping is reset on each run.
		_tabBehaviourState = fileStateCfg;
		_behaviourState.Clear();
		DoBuildTabFile();
		
		fileStateCfg.Clear();
		aLine.Clear();
		_tabBehaviourState = null;
	}
	
	private static void DoBuildTabFile()
	{
		List<string[]> aLine = _tabBehaviourState.LstInfo;		
		string[] _element = null;
		
		string[] _strTitle = null;
		Dictionary<string, int> dictTitle = new Dictionary<string, int>();	
		// Row 0 is the header, and a repeated column name makes Add throw.
		if(aLine.Count > 0)
		{
			_strTitle = aLine[0];
			int nLength = _strTitle.Length;
			for(int i = 0 ; i < nLength ; ++i)
			{
				dictTitle.Add(_strTitle[i], i);
			}	
		}
		
		int nId = 0;
		BehaviourStateLine line = null;
		int count = aLine.Count;
		
		for(int i = 1 ; i < count ; ++i)
		{
			_element = aLine[i];
			
			// Column 0 must parse as an integer or int.Parse throws; column 1 is the key within
			// the id.
			nId = int.Parse(_element[0]);
			
			if(_behaviourState.ContainsKey(nId))
			{
				line = _behaviourState[nId];
			}
			else
			{
				line = new BehaviourStateLine();
				line._gameUnitId = nId;
				_behaviourState.Add(nId, line);
			}			
			
			BehaviourStateProcessLineInfo info = new BehaviourStateProcessLineInfo();
			// For example, the row 101, 2, a becomes the text 101\t2\ta in the group for id 101.
			for(int j = 0 ; j < _element.Length ; ++j)
			{
				info._lineText += _element[j];
				if(j+1 < _element.Length)
				{
					info._lineText += "\t";
				}			
			}
			line.Add(_element[1], info);
		}
		
		
		string _strTitleTxt = string.Empty;
		for(int i = 0, nLen = _strTitle.Length; i < nLen; ++i)
		{
			_strTitleTxt += _strTitle[i];
			if(i + 1 < nLen)
			{
				_strTitleTxt += "\t";
			}			
		}
		
		
		int nTxtCount = 0;
		
		// Each id yields one file, for example cs_skill_behaviour_101.txt for id 101, replacing
		// any existing one; rows follow the group's dictionary enumeration.
		foreach(KeyValuePair<int, BehaviourStateLine> kvp in _behaviourState)
		{
			string strFilePath = Application.dataPath + "/a___res_pool/__forPackage/ResourcesSet/SkillBehaviour/" + "cs_skill_behaviour_" + kvp.Key + ".txt";
			using(StreamWriter outStream = new StreamWriter(strFilePath))
			{
				outStream.WriteLine(_strTitleTxt);
				foreach(KeyValuePair<string, BehaviourStateProcessLineInfo> kvpData in kvp.Value._disInfo)
				{
					outStream.WriteLine(kvpData.Value._lineText);
				}
				outStream.Close();
				nTxtCount++;
			}
		}
		
		Debug.Log("分表完成，共计" + nTxtCount + "个文件");
	}
}
