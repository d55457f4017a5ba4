/*
 * Records an object's local position over one animation state and writes it to a per-model text
 * file under Config/Move, next to the project's Assets folder. Init creates that folder and loads
 * a tab-separated table that maps prefab base names to file names. SetAnimationPosition starts a
 * recording only for names in that table, Update samples every 0.1 seconds of the time it is
 * given, and SaveAnimationPosition writes one line per state. All state is static, so only one
 * recording runs at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class SaveSkillPosition
{
    private static Dictionary<string, string> PrefabOrFBX = new Dictionary<string, string>();
    private static string fbxorPrefabPath = UnityEngine.Application.dataPath + "/a___res_pool/__forPackage/ResourcesSet/Settings/c_fbx_build.txt";
    private static string savePath = Application.dataPath;
    private static GameObject prefab = null;
    private static string stateName = null;
    private static Vector3 forword = Vector3.forward;
    private static List<Vector3> posList = new List<Vector3>();
    private static string prefabName = string.Empty;
    private static bool isSet = false;
    private static float maxTime = 0.1f;
    private static float dataTime = 0f;


    public static void LoadFbxTxtFile(string fbxTxtPath)
    {
        FileInfo t = new FileInfo(fbxTxtPath);
        StreamReader sr = t.OpenText();
        // The first line is read and discarded as a header.
        string tempString = sr.ReadLine();
        while (true)
        {
            tempString = sr.ReadLine();
            if (tempString == null) break;

            string[] s1 = tempString.Split(new char[] { '\t' });
            // A row needs at least three tab-separated columns, but only the first two are kept; a
            // later duplicate name overwrites an earlier one.
            if (s1.Length > 2)
            {
                PrefabOrFBX[s1[0]] = s1[1];
            }
        }
        sr.Close();
    }

    public static void Init()
    {
        savePath = Application.dataPath.Substring(0, Application.dataPath.IndexOf("/Assets")) + "/Config/Move/";

        if (!Directory.Exists(savePath))
        {
            Directory.CreateDirectory(savePath);
        }

        LoadFbxTxtFile(fbxorPrefabPath);
    }

    public static void Update(float _dataTime)
    {
        if (!isSet) { return; }

        dataTime += _dataTime;

        if (dataTime >= maxTime)
        {
            // Takes at most one sample per call and carries the remainder. For example, a 0.25
            // step records once and leaves 0.15.
            dataTime -= maxTime;

            posList.Add(prefab.transform.localPosition);
        }
    }

    public static void SetAnimationPosition(GameObject _prefab, string _stateName) 
    {
        if (_stateName.Equals(string.Empty)) { return; }

        isSet = false;

        prefab = _prefab;
        stateName = _stateName;
        dataTime = 0f;
        // The base name is everything before the last underscore, for example "hero_01" gives
        // "hero"; a name with no underscore throws.
        prefabName = prefab.name.Substring(0, prefab.name.LastIndexOf("_"));
        if (PrefabOrFBX.ContainsKey(prefabName))
        {
            posList.Clear();


            // Index 0 holds the forward vector rather than a position, and the saved line format
            // depends on this.
            posList.Add(prefab.transform.forward);
            posList.Add(prefab.transform.localPosition);
            isSet = true;
        }
    }
    
    public static void SaveAnimationPosition()
    {
        if (!isSet) { return; }

        if (!Directory.Exists(savePath))
        {
            Directory.CreateDirectory(savePath);
        }

        // The final position is appended when saving.
        posList.Add(prefab.transform.localPosition);

        List<string> FileString = new List<string>();

        string fileName = PrefabOrFBX[prefabName];

        string saveFile = savePath + fileName + ".txt";

        if (File.Exists(saveFile))
        {
            FileInfo t = new FileInfo(saveFile);
            StreamReader sr = t.OpenText();
            while (true)
            {
                string tempString = sr.ReadLine();
                if (tempString == null) break;
                // Drops existing lines whose text before the first '|' (within the part before
                // ':') equals stateName, so the new line replaces that state and other states are
                // kept.
                string[] s1 = tempString.Split(new char[] { ':' });

                string[] s1_1 = s1[0].Split(new char[] { '|' });
                if (!s1_1[0].Equals(stateName))
                {
                    FileString.Add(tempString);
                }
            }
            sr.Close();
        }

        // FileMode.Create truncates the file, which is why the kept lines were read into memory
        // first.
        FileStream fileStream = new FileStream(saveFile, FileMode.Create);
        StreamWriter sw = new StreamWriter(fileStream);

        if (FileString.Count > 0)
        {
            for (int i = 0, imax = FileString.Count; i < imax; i++)
            {
                sw.WriteLine(FileString[i]);
            }
        }

        // The line format is state|interval:forward|(x,y,z);(x,y,z);... The forward vector uses
        // Vector3's default string form, while the positions write their raw float components.
        string strLine = stateName + "|" + maxTime.ToString(CultureInfo.InvariantCulture) + ":" + posList[0] + "|";

        for (int i = 1,imax = posList.Count; i < imax; i++)
        {
            Vector3 a = posList[i];

            strLine = strLine + "(" + a.x.ToString(CultureInfo.InvariantCulture) + "," + a.y.ToString(CultureInfo.InvariantCulture) + "," + a.z.ToString(CultureInfo.InvariantCulture) + ");";
        }

        sw.WriteLine(strLine);

        //关闭文件
        sw.Close();
        fileStream.Close();

        isSet = false;
    }

}
