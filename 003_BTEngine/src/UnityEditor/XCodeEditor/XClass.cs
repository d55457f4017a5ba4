/*
 * Patches a text file in place by reading it whole, editing the string and writing it back, either
 * adding text near a marker or replacing every copy of a marker.
 */
using System;
using UnityEngine;
using System.IO;

namespace UnityEditor.XCodeEditor {
	public class XClass : IDisposable {
		private string filePath;

		public XClass(string fPath) {
			filePath = fPath;

			// A missing file is only logged; the object is still built, and later WriteBelow or
			// Replace calls fail when StreamReader opens the path.
			if(!File.Exists(filePath)) {
                Debug.LogError(filePath + "路径下文件不存在");
                return;
            }
		}

        /// <summary>
        /// 在指定的位置下面插入新的字符串
        /// </summary>
		public void WriteBelow(string below, string text) {
			StreamReader reader = new StreamReader(filePath);
            string result = reader.ReadToEnd();
            reader.Close();

			Int32 pos = result.IndexOf(below);
		   	if(pos == -1)
		   	{
                Debug.LogError(filePath+"中没有找到标致"+below);
		   		return;
			}
			
			// Takes the first newline at or after the character right after the marker (or the end
			// of the text), so "a\nfoo\nb" with marker "foo" becomes "a\nfoo\n", then text, then "\n\nb".
			Int32 end = result.IndexOf("\n",pos + below.Length);
			if(end == -1) end = result.Length;
			result = result.Substring(0,end) + "\n" + text + "\n"+ result.Substring(end);
			
			StreamWriter writer = new StreamWriter(filePath);
            writer.Write(result);
            writer.Close();
		}

        public void Replace(string below,string newText)
        {
            StreamReader reader = new StreamReader(filePath);
            string result = reader.ReadToEnd();
            reader.Close();

            Int32 pos = result.IndexOf(below);
            if (pos == -1)
            {
                Debug.LogError(filePath + "中没有找到标致" + below);
                return;
            }

            // Replaces every occurrence, not only the first one found above.
            result = result.Replace(below, newText);

            StreamWriter writer = new StreamWriter(filePath);
            writer.Write(result);
            writer.Close();
        }

        #region IDisposable Implementation
        public void Dispose () {
		}
		#endregion
	}
}
