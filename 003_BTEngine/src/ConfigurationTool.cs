/*
 * Generates a C# class from a tab-separated table whose first row holds column names.
 * GetColumnType infers int, float or string for each column from the data rows. GetKeyNumber
 * decides whether the first column alone identifies a row or the first two columns together form
 * the key. The emitted class has one readonly field per column and a private constructor that
 * fills each field through the matching TableFile reader. It also gets a static Load that indexes
 * every data row in a dictionary, and GetThis for lookup by key. GetSpace pads the emitted lines
 * so names and assignments line up.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class ConfigurationTool
{
    /// <summary>
    /// A keyNumber of 1 or 2 is used as given, and any other value falls back to detection. The
    /// source needs at least one line, and at least two columns when a two-column key is used,
    /// because datas[0] and types[1] are read without checks.
    /// </summary>
    public static void Parse(string sourceFile, string destPath, int keyNumber, System.Text.Encoding type)
    {
        // The values are the names of the TableFile readers the generated constructor calls for
        // each inferred type.
        Dictionary<string, string> parseMethod = new Dictionary<string, string> { { "int", "GetInteger" }, { "string", "GetString" }, { "float", "Getfloat" } };

        string[] lines = File.ReadAllLines(sourceFile);
        List<string[]> datas = new List<string[]>();
        for (int i = 0, max = lines.Length; i < max; ++i)
            datas.Add(lines[i].Split('\t'));

        string[] names = datas[0];
        string[] types = GetColumnType(datas);

        if (keyNumber > 2 || keyNumber <= 0)
            keyNumber = GetKeyNumber(datas);

        string type_KeyIndex;
        // With one key the dictionary key type is the first column's type. With two keys the
        // shared type is kept when both columns agree, so int and int gives int, while int and
        // string gives string.
        if (keyNumber == 1)
            type_KeyIndex = types[0];
        else
            type_KeyIndex = types[0].Equals(types[1]) ? types[0] : "string";

        string genName = Path.GetFileNameWithoutExtension(sourceFile);

        int len = names.Length;

        List<string> strs = new List<string>();
        strs.Add("using System;");
        strs.Add("using System.Collections.Generic;");
        strs.Add("using UnityEngine;");
        strs.Add(string.Empty);
        strs.Add("namespace GameMain");
        strs.Add("{");
        strs.Add("    public class " + genName);
        strs.Add("    {");

        string[] spaces = GetSpace(types);
        for (int i = 0, max = names.Length; i < max; ++i)
        {
            // spaces[k] holds k+1 spaces, so the longest type gets one space and shorter types get
            // more. With types int and string, int gets count 3, which means four spaces, and
            // every field name starts in the same column.
            int count = spaces.Length - types[i].Length;
            strs.Add("        public readonly " + types[i] + spaces[count] + names[i] + ';');
        }
        strs.Add(string.Empty);

        string kek;
        if (keyNumber == 1)
        {
            strs.Add("        public static " + genName + " GetThis(" + types[0] + " " + names[0] + ", bool isLog = true)");
            strs.Add("        {");
            kek = names[0];
        }
        else
        {
            strs.Add("        public static " + genName + " GetThis(" + types[0] + " " + names[0] + ", " + types[1] + " " + names[1] + ", bool isLog = true)");
            strs.Add("        {");
            // GetThis and Load both emit the same OnGetRowKey call, so a key built for lookup
            // matches the key stored for the row.
            strs.Add("            " + type_KeyIndex + " key = CfgParseMethod.L1000.Instance.OnGetRowKey(" + names[0] + ", " + names[1] + ");");
            kek = "key";
            strs.Add(string.Empty);
        }

        strs.Add("            if (mInfos.ContainsKey(" + kek + "))");
        strs.Add("                return mInfos[" + kek + "];");
        strs.Add(string.Empty);
        strs.Add("            if (isLog)");
        strs.Add("                MyDebug.LogError(\"" + genName + " 未能发现" + kek + ":\" + " + kek + ");");
        strs.Add("            return null;");

        strs.Add("        }");
        strs.Add(string.Empty);
        strs.Add("        #region 私有部分");

        string s1 = "        private static Dictionary<{0}, {1}> mInfos = new Dictionary<{0}, {1}>();";
        strs.Add(string.Format(s1, type_KeyIndex, genName));
        strs.Add(string.Empty);

        strs.Add("        private " + genName + "(TableFile file, int row)");
        strs.Add("        {");
        string[] spaces2 = GetSpace(names);
        for (int i = 0, max = types.Length; i < max; ++i)
        {
            int count = spaces2.Length - names[i].Length;
            strs.Add("            " + names[i] + spaces2[count] + "= file." + parseMethod[types[i]] + "(row, \"" + names[i] + "\");");
        }
        strs.Add("        }");
        strs.Add(string.Empty);

        strs.Add("        public static void Load(TableFile file)");
        strs.Add("        {");
        // The generated loop runs from the last row down to row 1 and skips header row 0. When two
        // rows share a key, the lower row in the file is stored and the upper one is logged as a
        // duplicate.
        strs.Add("            for (int i = file.ReadRowNum - 1; i > 0; --i)");
        strs.Add("            {");
        strs.Add("                " + genName + " p = new " + genName + "(file, i);");

        string s2;
        if (keyNumber == 1)
            s2 = "p." + names[0];
        else
        {
            s2 = "soleID";
            strs.Add("                " + type_KeyIndex + " soleID = CfgParseMethod.L1000.Instance.OnGetRowKey(p." + names[0] + ", p." + names[1] + ");");
        }
        strs.Add(string.Empty);
        strs.Add("                if (mInfos.ContainsKey(" + s2 + "))");
        strs.Add("                    MyDebug.LogError(\"" + genName + "配置表" + s2 + "重复:\" + " + s2 + ");");
        strs.Add("                else");
        strs.Add("                    mInfos.Add(" + s2 + ", p);");
        strs.Add("            }");
        strs.Add(string.Empty);
        strs.Add("        }");
        strs.Add("        #endregion");
        strs.Add("    }");
        strs.Add("}");
        File.WriteAllLines(destPath + '/' + genName + ".cs", strs.ToArray(), type);
    }

    /// <summary>
    /// Returns 2 as soon as any first-column value, the header cell included, appears in two rows,
    /// and 1 when all values are distinct. Every pair of rows is compared.
    /// </summary>
    public static int GetKeyNumber(List<string[]> datas)
    {
        string[] names = datas[0];
        int dataCount = datas.Count;

        for (int i = dataCount - 1; i >= 0; --i)
        {
            string key = datas[i][0];
            for (int j = 0; j < i; ++j)
            {
                if (key.Equals(datas[j][0]))
                {
                    return 2;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Scans each column from the last row up to row 1 and skips cells that read "nil". A dot-free
    /// value that parses as int marks the column int but the scan continues, so a later non-int
    /// value turns it to string and stops. A dotted value stops the scan as float if it parses, or
    /// as string if it does not. A column reading 2.5, nil, 5 from top to bottom gives int at 5,
    /// skips nil, then ends as float at 2.5. An all-nil column defaults to string.
    /// </summary>
    public static string[] GetColumnType(List<string[]> datas)
    {
        string[] types = new string[datas[0].Length];
        for (int i = types.Length - 1; i >= 0; i--)
        {
            for (int j = datas.Count - 1; j > 0; j--)
            {
                string s = datas[j][i];
                if (s.Equals("nil"))
                    continue;

                if (s.IndexOf('.').Equals(-1))
                {
                    int t;
                    if (int.TryParse(s, out t))
                        types[i] = "int";
                    else
                    {
                        types[i] = "string";
                        break;
                    }
                }
                else
                {
                    float t;
                    if (float.TryParse(s, out t))
                    {
                        types[i] = "float";
                        break;
                    }
                    else
                    {
                        types[i] = "string";
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(types[i]))
                types[i] = "string";
        }
        return types;
    }

    /// <summary>
    /// Element k is k+1 spaces, and the array length equals the longest input. Callers therefore
    /// index with (longest minus own length) to pad each string to a shared width. At least one
    /// input must be non-empty, because array[0] is always written.
    /// </summary>
    public static string[] GetSpace(string[] names)
    {
        int len = 0;
        for (int i = names.Length - 1; i >= 0; --i)
        {
            if (names[i].Length > len)
                len = names[i].Length;
        }

        string[] array = new string[len];
        array[0] = " ";
        for (int i = 1; i < len; ++i)
        {
            array[i] = array[i - 1] + " ";
        }
        return array;
    }
}
