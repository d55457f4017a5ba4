using System.Collections.Generic;

public class ModelPrefab
{
    /// <summary>
    /// 实体
    /// </summary>
    public List<string> mEntityPool=new List<string>();
    /// <summary>
    /// 武器
    /// </summary>
    public List<string> mWeaponPool = new List<string>();

    /// <summary>
    /// 特效
    /// </summary>
    public List<string> mEffectPool = new List<string>();

    /// <summary>
    /// 战斗特效
    /// </summary>
    public List<string> mBattlePool = new List<string>();
    /// <summary>
    /// 声音音乐
    /// </summary>
    public List<string> mAudioPool = new List<string>();
    /// <summary>
    /// 召唤
    /// </summary>
    public List<string> mCallPool = new List<string>();
    /// <summary>
    /// 武器特效
    /// </summary>
    public List<string> mWeaponEffectPool = new List<string>();
}
