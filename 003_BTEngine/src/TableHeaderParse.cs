/*
 * Maps column names of a table's title row to their indexes. For the title row id, name,
 * Get("name") returns 1, and an unknown name logs an error and returns -1.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TableHeaderParse
{
	private static Dictionary<string, int> _dictTitle = new Dictionary<string, int>();

	public static void ReBuild(string[] titleLine)
	{
		if(null == titleLine)
			return ;

		_dictTitle.Clear();
		int nLength = titleLine.Length;
		for(int i = 0; i < nLength ; ++i)
		{
			_dictTitle.Add(titleLine[i], i);
		}	
	}

	public static int Get(string key)
	{
		int nIndex = -1;

		if(_dictTitle.ContainsKey(key))
		{
			nIndex = _dictTitle[key];
		}
		else{
			Debug.LogError(string.Format("invalid  col name! [{0}]", key) );
		}

		return nIndex;
	}
}
