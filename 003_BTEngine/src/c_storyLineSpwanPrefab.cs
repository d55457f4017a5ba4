/*
 * Caches stage-entry weapon presentation rows from a TableFile in a static map keyed by id. Load
 * fills the map, and GetThis returns null for unknown ids.
 */
using System.Collections.Generic;
/// <summary>
///<para>关卡表现---出场武器表现表</para>
/// </summary>
public class c_storyLineSpwanPrefab
{
  public readonly int id;
  public readonly string prefabName;
  public readonly string weaponName;
  public readonly float shadowScale;
 
    private c_storyLineSpwanPrefab(TableFile file, int row)
    {
      id = file.GetInteger(row, "id");
      prefabName = file.GetString(row, "prefabName");
      weaponName = file.GetString(row, "weaponName");
      shadowScale = file.Getfloat(row, "shadowScale");
    }
  private static Dictionary<int, c_storyLineSpwanPrefab> mInfos = new Dictionary<int, c_storyLineSpwanPrefab>();
  /// <summary>
  /// Logs a missing id unless isLog is false, so optional lookups can probe quietly.
  /// </summary>
  public static c_storyLineSpwanPrefab GetThis(int id, bool isLog = true)
  {
    if (mInfos.ContainsKey(id))
    {
      return mInfos[id];
    }
    if (isLog)
    {
      MyDebug.LogError("c_storyLineSpwanPrefab 未能发现id:" + id);
    }
    return null;
  }
  public static void Load(TableFile file)
  {
    // Walks rows from the last one down to 1, so row 0 is never read. Because of this order, a
    // duplicate id keeps its highest row, and lower rows with that id are logged and skipped.
    for (int i = file.ReadRowNum - 1; i > 0; i--)
    {
      c_storyLineSpwanPrefab p = new c_storyLineSpwanPrefab(file, i);
      if (mInfos.ContainsKey(p.id))
      {
        MyDebug.LogError("c_storyLineSpwanPrefab配置表p.id重复:" + p.id);
        continue;
      }
      mInfos.Add(p.id, p);
    }
  }
}
