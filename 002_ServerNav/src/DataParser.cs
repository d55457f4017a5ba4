/*
 * Saves a navigation mesh to a text file and loads it back. The writer emits sections separated by
 * ';'. Each section is a tag, then ':', then comma-joined values: i for triangle indices, v for
 * vertices, s for grid size, and one p_<list index>_<path id> section per stored road. The reader
 * splits on the same separators and acts on each tag in turn. Its s branch rebuilds the triangle
 * area, the grid and their mapping from the i and v data read earlier, and creates the road
 * containers that later p sections fill, so the written order i, v, s, p is required.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace ServerNav
{
    public class DataParser
    {
        /// <summary>
        /// Writes the sections in the order i, v, s, p; the finally block closes the writer even if
        /// formatting throws.
        /// </summary>
        public static void SerializeData(SMeshData data, string filename)
        {
            StreamWriter sw = new StreamWriter(filename);
            try
            {

            sw.Write("i:");
            string[] indices = new string[data.indices.Count];
            for (int i = 0; i < indices.Length; ++i)
            {
                indices[i] = data.indices[i].ToString();
            }
            string text = "";
            text = string.Join(",", indices);
            sw.Write(text);
            sw.Write(";");

            sw.Write("v:");
            string[] vertices = new string[data.vertices.Count];
            for (int i = 0; i < vertices.Length; ++i)
            {
                // Each vertex becomes x_y_z, so the comma stays free to separate vertices.
                vertices[i] = Utils.Vector3ToStr(data.vertices[i]);
            }
            text = string.Join(",", vertices);
            sw.Write(text);
            sw.Write(";");

            sw.Write("s:" + data.mGridSize);
            sw.Write(";");

            List<List<int>> nodeLists = data.mTriRoads;
            Dictionary<int, int> pathIds = data.mTriRoadIndexes;

            // Inverts mTriRoadIndexes (path id to road list index) so each road can be written
            // with its path id. Every value must lie in 0..road count-1, and a road with no entry
            // is written with path id 0.
            int[] arr = new int[nodeLists.Count];
            foreach (KeyValuePair<int, int> item in pathIds)
            {
                arr[item.Value] = item.Key;
            }
            for (int i = 0; i < nodeLists.Count; ++i)
            {
                // A road with no nodes is still written, as an empty section such as p_2_30012:;
                // this keeps road positions aligned on reload.
                sw.Write("p_" + i + "_" + arr[i] + ":");
                if (nodeLists[i].Count > 0)
                {
                    string[] array = new string[nodeLists[i].Count];
                    for (int j = 0; j < nodeLists[i].Count; ++j)
                    {
                        array[j] = nodeLists[i][j].ToString();
                    }
                    sw.Write(string.Join(",", array));
                }
                sw.Write(";");
            }
            }
            finally
            {
                sw.Close();
            }
        }

        /// <summary>
        /// Returns null when the file is missing; otherwise each section is applied in file order
        /// to a fresh SMeshData.
        /// </summary>
        public static SMeshData UnSerializeData(string filename)
        {
            if (!File.Exists(filename))
            {
                Debug.LogError("File not Exists " + filename);
                return null;
            }
            SMeshData data = new SMeshData();

            StreamReader sr = new StreamReader(filename);
            string text = sr.ReadToEnd();
            // The trailing ';' yields a final empty string; its tag is empty, so the p branch's
            // header check drops it.
            string[] strs = text.Split(';');
            for (int i = 0; i < strs.Length; ++i)
            {
                string item = strs[i];
                string[] tmp = item.Split(':');
                if (tmp[0] == "i")
                {
                    string[] arrs = tmp[1].Split(',');
                    for (int j = 0; j < arrs.Length; ++j)
                    {
                        data.indices.Add(int.Parse(arrs[j]));
                    }
                }
                else if (tmp[0] == "v")
                {
                    string[] arrs = tmp[1].Split(',');
                    for (int j = 0; j < arrs.Length; ++j)
                    {
                        data.vertices.Add(Utils.Str2Vector3(arrs[j]));
                    }
                }
                else if (tmp[0] == "s")
                {
                    data.mGridSize = float.Parse(tmp[1]);
                    data.mTriArea = data.GenTriArea();
                    data.mGridArea = data.GenGridArea();
                    // The triangle area, grid and triangle-to-cell map are rebuilt here rather
                    // than stored, so the i and v sections must already have been read.
                    data.MapTriGrid();
                    data.mTriRoads = new List<List<int>>();
                    data.mTriRoadIndexes = new Dictionary<int, int>();
                }
                else
                {
                    string header = tmp[0].Split('_')[0];
                    if (header != "p")
                    {
                        continue;
                    }
                    int myId = int.Parse(tmp[0].Split('_')[1]);
                    int pathId = int.Parse(tmp[0].Split('_')[2]);
                    List<int> nodes = new List<int>();
                    Tri[] tris = data.mTriArea.Tris;
                    string[] arrs = tmp[1].Split(',');
                    for (int j = 0; j < arrs.Length; ++j)
                    {
                        // An empty road section splits into one empty string, which is skipped so
                        // the road loads as an empty list.
                        if (arrs[j] == "")
                        {
                            continue;
                        }
                        nodes.Add(int.Parse(arrs[j]));
                    }
                    // Roads are appended in file order, so a road's list index matches myId
                    // because the writer emits roads by ascending index.
                    data.mTriRoads.Add(nodes);
                    // Maps the path id back to the road's list index, restoring the dictionary the
                    // writer inverted.
                    data.mTriRoadIndexes[pathId] = myId;
                }
            }
            sr.Close();
            return data;
        }
    }
}
