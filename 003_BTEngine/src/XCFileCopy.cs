/*
 * Copies single files or whole folder trees into a destination folder. Each file keeps its path
 * below its source folder, existing copies are replaced, and paths containing ".DS_Store" are
 * never copied. Both copy methods log through Debug and return false if any file operation throws.
 * An extension method builds a string array with one entry left out.
 */
using System.IO;
using System;
using UnityEngine;

public static class XCFileCopy
{
    public static bool CopyDirectory(string[] sourceDirNames, string destDirName)
    {
        if (string.IsNullOrEmpty(destDirName))
        {
            Debug.LogError("目标目录不能为空");
        }
        else
        {
            try
            {
                destDirName = destDirName.Replace("\\", "/");
               
                // Walks the sources from last to first, so when two sources hold the same relative
                // file, the one earlier in the array is copied last and its version remains.
                for (var i = sourceDirNames.Length - 1; i >= 0; i--)
                {
                    string sourceDirName = sourceDirNames[i];
                    string _sourceDirName = sourceDirName.Replace("\\", "/");
                    string[] fileList = Directory.GetFiles(sourceDirName, "*.*", SearchOption.AllDirectories);

                    var length = fileList.Length;
                    for (var index = 0; index < length; index++)
                    {
                        string c = fileList[index];
                        string _file = c.Replace("\\", "/");
                        
                        // Swaps the source folder part for the destination, e.g. "Src/Sub/a.txt"
                        // with source "Src" and destination "Out" becomes "Out/Sub/a.txt".
                        var _destFile = _file.Replace(_sourceDirName, destDirName);
                        
                        var fileName = Path.GetFileName(_destFile);
                        // Trims trailing characters found in the file name. Since "/" never occurs
                        // in a name, trimming stops at the last slash, so "Out/Sub/a.txt" yields
                        // "Out/Sub/".
                        var destDir = _destFile.TrimEnd(fileName.ToCharArray());
                        
                        if (!Directory.Exists(destDir))
                        {
                            Directory.CreateDirectory(destDir);
                        }
                        
                        // The existing copy is deleted before the ".DS_Store" check, so such a
                        // file already in the destination is removed and not replaced.
                        if (File.Exists(_destFile))
                        {
                            File.Delete(_destFile);
                        }

                        if (!c.Contains(".DS_Store"))
                        {
                            File.Copy(c, _destFile, true);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Debug.LogError("拷贝失败(可能是你打开了目标目录): " + e.Message);

                return false;
            }
        }
        // Also reached after the empty-destination message, so true is returned in that case too.
        Debug.LogError("拷贝完成！");

        return true;
    }

    public static bool CopyDirectory(string sourceDirName, string destDirName)
    {
        if (string.IsNullOrEmpty(destDirName))
        {
            Debug.LogError("目标目录不能为空");
        }
        else
        {
            try
            {
                // A path naming an existing file is copied straight into the destination; any
                // other path is walked as a folder.
                if (File.Exists(sourceDirName))
                {
                    var fileName = Path.GetFileName(sourceDirName);
                    // Plain concatenation, so destDirName needs a trailing slash to place the file
                    // inside that folder.
                    var destFile = destDirName + fileName;
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }
                    if (!sourceDirName.Contains(".DS_Store"))
                    {
                        File.Copy(sourceDirName, destFile, true);
                    }
                }
                else
                {
                    //将文件信息传入string数组
                    string[] fileList = Directory.GetFiles(sourceDirName, "*.*", SearchOption.AllDirectories);

                    foreach (string c in fileList)
                    {
                        string _file = c.Replace("\\", "/");
                        string _sourceDirName = sourceDirName.Replace("\\", "/");

                        var _destFile = _file.Replace(_sourceDirName, destDirName);
                        var fileName = Path.GetFileName(_destFile);
                        var destDir = _destFile.TrimEnd(fileName.ToCharArray());
                        
                        if (!Directory.Exists(destDir))
                        {
                            Directory.CreateDirectory(destDir);
                        }

                        if (File.Exists(_destFile))
                        {
                            File.Delete(_destFile);
                        }
                        if (!c.Contains(".DS_Store"))
                        {
                            File.Copy(c, _destFile, true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("拷贝失败(可能是你打开了目标目录): " + e.Message);

                return false;
            }
        }
        Debug.LogError("拷贝完成！");

        return true;
    }

    /// <summary>
    /// Returns a new array one shorter and leaves the input unchanged. Example: ["a","b","c"] with
    /// index 1 copies "a", then moves "c" down to give ["a","c"].
    /// </summary>
    public static string[] Remove(this string[] arr, int index)
    {
        if (arr == null)
        {
            return null;
        }

        int length = arr.Length;
        // An empty array gives a length of -1 here, which throws.
        string[] array = new string[length - 1];
        Array.Copy(arr, array, index);        
        for (int j = length - 1; j > index; j--)
        {
            array[j - 1] = arr[j];
        }
        arr = array;
           
        return arr;
    }
}
