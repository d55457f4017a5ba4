/// <summary>
/// Turns table rows into read-only entries held in one static dictionary by id; Load must run
/// before GetThis, which returns null for unknown ids.
/// </summary>
public class c_storyLineMusic
{
    
    public readonly int id;
    
    public readonly int groudid;
    
    public readonly int gui;
    
    public readonly string audioidentifystr;
    
    private c_storyLineMusic(TableFile file, int row)
    {
	id = file.GetInteger(row, "id");
	groudid = file.GetInteger(row, "groudid");
	gui = file.GetInteger(row, "gui");
	audioidentifystr = file.GetString(row, "audioidentifystr");
    }

    /// <summary>
    /// Never cleared, so reloading keeps old entries.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, c_storyLineMusic> mInfos = new System.Collections.Generic.Dictionary<int, c_storyLineMusic>();
    
    public static c_storyLineMusic GetThis(int id)
    {

	if(mInfos.ContainsKey(id)){
		return mInfos[id];
	}
	
	return null;
    }
    
    public static void Load(TableFile file) {
	// Walks rows from last down to 1, skipping row 0; on duplicate ids the highest row wins.
	for (var i = (file.ReadRowNum - 1); i > 0; i--)
	{
		var t = new c_storyLineMusic(file, i);
		if(mInfos.ContainsKey(t.id)){
			UnityEngine.Debug.Log("c_storyLineMusic配置表p.id重复:" + t.id);
			continue;
		}
		mInfos.Add(t.id, t);
	}
    }
}
