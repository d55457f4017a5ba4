/*
 * Holds one tab-separated table in memory as a list of string rows plus a map from header name to
 * column index. AnalyzeStringstream or AnalyzeString fills both, and the first non-empty line
 * becomes header row 0. Typed getters find a column by header name, index the stored row and
 * convert the cell. They treat the literal "nil" as an absent value, and they log instead of
 * throwing on an unknown column or a value that will not parse. The array, vector and color
 * getters split a cell with a separator the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using RaldaVel;
using UnityEngine;
public partial class TableFile
{
    public TableFile(string name)
    {
        mName = name;
        mLstInfo = new List<string[]>();
        mHeaderIndex = new Dictionary<string, int>();
    }

    /// <summary>
    /// The caller's list and dictionary are reused and emptied, so their earlier contents are lost
    /// and the caller shares these objects with the table from then on.
    /// </summary>
    public TableFile(string name, List<string[]> LstInfo, Dictionary<string, int> HeaderIndex)
    {
        mName = name;
        mLstInfo = LstInfo;
        mHeaderIndex = HeaderIndex;
        mLstInfo.Clear();
        mHeaderIndex.Clear();
    }
    public static string emty = string.Empty;
    static string[] emtyStrArray = new string[0];
    static char[] splitArray1 = new char[1];

    public void Clear()
    {
        if(mLstInfo != null)
        {
            mLstInfo.Clear();
        }
        if (mHeaderIndex != null)
        {
            mHeaderIndex.Clear();
        }
        mLstInfo = null;
        mHeaderIndex = null;
    }

    /// <summary>
    /// Reads every line first, then splits each non-empty line on tabs by hand. The j ==
    /// line.Length case closes the last cell, so a\tb\t yields three cells, the last one empty.
    /// Header indices are recorded only while no row is stored yet, which means only for the first
    /// line. A repeated header name keeps its later index.
    /// </summary>
    public List<string[]> AnalyzeStringstream(StreamReader str)
    {
        List<string> lines = new List<string>();
        List<string> itemStr = new List<string>();
        String strLine = string.Empty;
        while ((strLine=str.ReadLine()) != null)
        {
            lines.Add(strLine);
        }
        for(int i = 0; i < lines.Count; ++i)
        {
            string line = lines[i];
            if(line.Length <= 0)
            {
                continue;
            }
            itemStr.Clear();
            int itemStart = 0;
            int headerIndex = 0;
            int j = 0;
            for (; j <= line.Length; ++j)
            {
                if (j == line.Length || line[j] == '\t')
                {
                    string curStr = line.Substring(itemStart, j - itemStart);
                    itemStr.Add(curStr);
                    itemStart = j + 1;
                    if (mLstInfo.Count == 0)
                    {
                        mHeaderIndex[curStr] = headerIndex;
                    }
                    headerIndex++;
                }
            }
            mLstInfo.Add(itemStr.ToArray());
        }
        mLstInfo.TrimExcess();
        return mLstInfo;
    }

    /// <summary>
    /// Splits on \r and \n separately, so a \r\n pair leaves an empty piece between them, which the
    /// length check skips. Tabs are split without dropping empty cells. The first row kept fills
    /// the header map, logging each duplicate name, and the last column with that name wins.
    /// </summary>
    public List<string[]> AnalyzeString(string txt)
    {
        string[] allLines = txt.Split("\r\n".ToCharArray());
        foreach (string allLine in allLines)
        {
            if (allLine.Length <= 0)
                continue;

            string[] curRow = allLine.Split("\t".ToCharArray());
            if (curRow == null || curRow.Length <= 0)
            {
                MyDebug.LogError("Table " + mName + "is error! ");
                continue;
            }

            if (mLstInfo.Count == 0)
            {
                for (int i = 0, j = curRow.Length; i < j; ++i)
                {
                    string key = curRow[i];
                    if (mHeaderIndex.ContainsKey(key))
                    {
                        Debug.LogError(mName + " duplicate col name:" + key);
                    }
                    mHeaderIndex[key] = i;
                }
            }
            mLstInfo.Add(curRow);
        }
        mLstInfo.TrimExcess();
        return mLstInfo;
    }

    public string FileName
    {
        get
        {
            return mName;
        }
    }

    public List<string[]> LstInfo
    {
        get
        {
            return mLstInfo;
        }
    }

    /// <summary>
    /// The count includes the header row, so data rows run from 1 to ReadRowNum - 1.
    /// </summary>
    public int ReadRowNum
    {
        get
        {
            return mLstInfo.Count;
        }
    }

    public int ColumnNum
    {
        get
        {
            return mHeaderIndex.Count;
        }
    }

    /// <summary>
    /// An unknown column returns 0. It is logged once per run of the same name, because precol
    /// remembers the last name reported and repeat calls stay silent until a different missing name
    /// appears. A nil cell returns 0 silently. A cell that will not parse is logged and also
    /// returns 0, the value TryParse leaves in result.
    /// </summary>
    public int GetInteger(int row, string col)
    {
        if (!mHeaderIndex.ContainsKey(col))
        {
            if (!precol.Equals(col))
            {
                MyDebug.LogError(mName + " not find  row: " + row + " col: " + col);
                precol = col;
            }
            return 0;
        }
        int header = mHeaderIndex[col];
        int result = 0;
        string data = mLstInfo[row][header];
        if (string.Equals(data, invalid))
        {
            return result;
        }
        if (!int.TryParse(data, out result))
        {
            MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, data);
            return result;
        }

        return result;
    }

    public long GetInt64(int row, string col)
    {
        if (!mHeaderIndex.ContainsKey(col))
        {
            MyDebug.LogError(mName + " not find  row: " + row + " col: " + col);
            return 0;
        }
        int header = mHeaderIndex[col];
        long result = 0;

        string data = mLstInfo[row][header];
        if (string.Equals(data, invalid))
        {
            return result;
        }
        if (!long.TryParse(data, out result))
        {
            MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, data);
            return result;
        }

        return result;
    }

    /// <summary>
    /// Parses with the invariant culture, so the decimal separator is a dot whatever the device
    /// locale.
    /// </summary>
    public float Getfloat(int row, string col)
    {
        if (!mHeaderIndex.ContainsKey(col))
        {
            MyDebug.LogError(mName + " not find  row: " + row + " col: " + col);
            return 0;
        }
        int header = mHeaderIndex[col];
        float result = 0.0f;
        string data = mLstInfo[row][header];

        if (string.Equals(data, invalid))
        {
            return result;
        }

        if (!float.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, data);
            return result;
        }

        return result;
    }

    /// <summary>
    /// Uses GetStringArray, so empty pieces are dropped and a nil or empty cell gives an empty
    /// array. A single bad piece turns the whole result into an empty array.
    /// </summary>
    public float[] GetFloatArray(int row, string col, char split)
    {
        string[] strArray = GetStringArray(row, col, split);
        float[] result = new float[strArray.Length];
        for(int i = 0, imax = strArray.Length; i < imax; ++i)
        {
            if (!float.TryParse(strArray[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]))
            {
                MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, strArray);
                return new float[0];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the raw cell, "nil" included. GetStringReplaceNil maps nil to an empty string.
    /// </summary>
    public string GetString(int row, string col)
    {
        if (!mHeaderIndex.ContainsKey(col))
        {
            MyDebug.LogError(mName + " not exist  row: " + row + " col: " + col);
            return emty;
        }
        int header = mHeaderIndex[col];
        string data = mLstInfo[row][header];
        return data;
    }

    public string GetStringReplaceNil(int row, string col)
    {
        if (!mHeaderIndex.ContainsKey(col))
        {
            MyDebug.LogError(mName + " not exist  row: " + row + " col: " + col);
            return emty;
        }
        int header = mHeaderIndex[col];

        string data = mLstInfo[row][header];

        if (string.Equals(data, invalid))
        {
            return emty;
        }

        return data;
    }

    public string GetString(int row, int col)
    {
        if (row >= mLstInfo.Count || col >= mLstInfo[row].Length)
        {
            return string.Empty;
        }
        return mLstInfo[row][col];
    }

    public int[] GetIntegerArray(int row, string col, char split)
    {
        string text = GetStringReplaceNil(row, col);
        int[] result = GetIntegerArray(text, split);
        return result;
    }

    public string[] GetStringArray(int row, string col, char split)
    {
        string text = GetStringReplaceNil(row, col);
        string[] result = GetStringArray(text, split);
        return result;
    }

    /// <summary>
    /// Takes a list from ObjectPool.Allot and hands it back with ObjectPool.Recycle on both the
    /// success and the failure path. Empty pieces are kept, so "1,,2" fails at the empty piece. Any
    /// piece that fails int parsing yields an empty array, and so does null or empty input.
    /// </summary>
    public static int[] GetIntegerArray(string value, char split)
    {
        List<int> result = RaldaVel.ObjectPool.Allot<List<int>>();
        if(!string.IsNullOrEmpty(value))
        {
            string[] arr = value.Split(split);
            int intValue = 0;
            for (int i = 0, j = arr.Length; i < j; i++)
            {
                if (int.TryParse(arr[i], out intValue))
                {
                    result.Add(intValue);
                }
                else
                {
                    ObjectPool.Recycle(result);
                    return new int[0];
                }
            }
        }
        var resArray = result.ToArray(); ;
        ObjectPool.Recycle(result);
        return resArray;
    }

    /// <summary>
    /// Unlike the integer version this drops empty pieces, so "1,,2" split on ',' gives two items.
    /// Null or empty input returns the shared static empty array.
    /// </summary>
    public static string[] GetStringArray(string value, char split)
    {
        if (string.IsNullOrEmpty(value))
        {
            return emtyStrArray;
        }
        // splitArray1 is a single static buffer that is rewritten on every call.
        splitArray1[0] = split;
        string[] strArray = value.Split(splitArray1, StringSplitOptions.RemoveEmptyEntries);
        return strArray;
    }

    public bool IsInvalid(int row, string col)
    {
        return string.Equals(GetString(row, col), invalid);
    }

    /// <summary>
    /// A nil or empty cell gives Vector3.zero. On a parse failure the error is logged and whatever
    /// the TryParse overload wrote to value is returned.
    /// </summary>
    public Vector3 GetVector3(int row, string col, char split)
    {
        string strValue = GetStringReplaceNil(row, col);
        if (string.IsNullOrEmpty(strValue))
        {
            return Vector3.zero;
        }
        Vector3 value;
        if (!TryParse(strValue, split, out value))
        {
            MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, strValue);
        }
        return value;
    }

    /// <summary>
    /// splitArray divides the cell into items and split divides each item into components. One bad
    /// item empties the whole result.
    /// </summary>
    public Vector3[] GetVector3Array(int row, string col, char splitArray, char split)
    {
        string[] strArray = GetStringArray(row, col, splitArray);

        Vector3[] result = new Vector3[strArray.Length];
        for (int i = 0, imax = strArray.Length; i < imax; ++i)
        {
            if (!TryParse(strArray[i], split, out result[i]))
            {
                MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, strArray);
                return new Vector3[0];
            }
        }
        return result;
    }

    /// <summary>
    /// Needs exactly two components, so "1.5|2" split on '|' gives (1.5, 2). Any other count, or a
    /// bad number, is logged and gives Vector2.zero.
    /// </summary>
    public Vector2 GetVector2(int row, string col, char split)
    {
        string strValue = GetStringReplaceNil(row, col);
        if (string.IsNullOrEmpty(strValue))
        {
            return Vector2.zero;
        }
        string[] arr = strValue.Split(split);
        float v1, v2;
        if (arr.Length == 2 && float.TryParse(arr[0], NumberStyles.Float, CultureInfo.InvariantCulture, out v1) && float.TryParse(arr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v2))
        {
            return new Vector2(v1, v2);
        }
        MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, strValue);
        return Vector2.zero;
    }

    /// <summary>
    /// Components are channel values from 0 to 255, scaled to Unity's 0-1 range. "255,128,0" gives
    /// (1, 0.502, 0) with alpha defaulting to 1, and four components supply alpha as well. An empty
    /// or nil cell gives white, and a failed parse also gives white after logging.
    /// </summary>
    public Color GetColor(int row, string col, char split)
    {
        string strValue = GetStringReplaceNil(row, col);
        if (string.IsNullOrEmpty(strValue))
        {
            return Color.white;
        }
        string[] arr = strValue.Split(split);
        if (arr.Length == 4)
        {
            float v1, v2, v3, v4;
            if (float.TryParse(arr[0], NumberStyles.Float, CultureInfo.InvariantCulture, out v1) && float.TryParse(arr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v2) && float.TryParse(arr[2], NumberStyles.Float, CultureInfo.InvariantCulture, out v3) && float.TryParse(arr[3], NumberStyles.Float, CultureInfo.InvariantCulture, out v4))
            {
                return new Color(v1 / 255.0f, v2 / 255.0f, v3 / 255.0f, v4 / 255.0f);
            }
        }
        else
        {
            float v1, v2, v3;
            if (arr.Length == 3 && float.TryParse(arr[0], NumberStyles.Float, CultureInfo.InvariantCulture, out v1) && float.TryParse(arr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v2) && float.TryParse(arr[2], NumberStyles.Float, CultureInfo.InvariantCulture, out v3))
            {
                return new Color(v1 / 255.0f, v2 / 255.0f, v3 / 255.0f, 1.0f);
            }
        }

        MyDebug.LogErrorFormat("{0} parse error row:{1}. col:{2}, data:{3}", mName, row, col, strValue);
        return Color.white;
    }

    /// <summary>
    /// These static overloads ignore row and col and only parse input. Their Getfloat counterpart
    /// uses the invariant culture.
    /// </summary>
    public static bool GetInteger(int row, int col, string input, out int result)
    {
        if (!int.TryParse(input, out result))
        {
            return false;
        }
        return true;
    }

    public static bool Getfloat(int row, int col, string input, out float result)
    {
        if (!float.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return false;
        }
        return true;
    }

    public static bool GetString(int row, int col, string input, out string result)
    {
        result = input;
        return true;
    }


    private string mName;
    private List<string[]> mLstInfo;
    private Dictionary<string, int> mHeaderIndex;
    /// <summary>
    /// The cell text every getter treats as an absent value.
    /// </summary>
    const string invalid = "nil";
    /// <summary>
    /// The last missing column name GetInteger reported, used to keep it from logging the same name
    /// again.
    /// </summary>
    private string precol = string.Empty;
}
