/*
 * Value parsing for TableFile: a Vector3 cell holds three floats joined by the split char.
 */
using UnityEngine;

public partial class TableFile
{
    public static bool TryParse(string value, char split, out Vector3 result)
    {
        string[] arr = value.Split(split);
        float x, y, z;
        if (arr.Length == 3 && float.TryParse(arr[0], out x) && float.TryParse(arr[1], out y) && float.TryParse(arr[2], out z))
        {
            result = new Vector3(x, y, z);
            return true;
        }
        result = Vector3.zero;
        return false;
    }
}
