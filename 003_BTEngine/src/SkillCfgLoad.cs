/*
 * A static relay for skill-table loading: OnLoadStart and OnLoadFinish pass their argument to the
 * matching delegate when one is assigned and do nothing otherwise.
 */
using System.Collections.Generic;

/// <summary>
/// 技能表 加载
/// </summary>
public class SkillCfgLoad
{
    public static VoidListIntDelegate OnLoadStartSkillCfg = null;

    /// <summary>
    /// 开始加载技能表
    /// </summary>
    public static void OnLoadStart(List<int> typeIdList)
    {
        if (OnLoadStartSkillCfg != null)
        {
            OnLoadStartSkillCfg(typeIdList);
        }
    }

    public static VoidBoolDelegate OnLoadFinishSkillCfg;
    //技能加载完成
    public static void OnLoadFinish(bool flag)
    {
        if (OnLoadFinishSkillCfg != null)
        {
            OnLoadFinishSkillCfg(flag); 
        }
    }
}
