using System.Collections.Generic;

/// <summary>
/// 刷怪器调用的时候代表一个战斗场景所加载的音效特效Npc 马甲
/// </summary>
public class SceneBattleLoading
{
    /// <summary>
    /// 当前刷怪器引用的所有模型
    /// </summary>
    public Dictionary<int, ModelPrefab> mModelPrefab = new Dictionary<int, ModelPrefab>();

    /// <summary>
    /// 当前场景公用的资源让服务器去管理
    /// </summary>
    public List<ModelPrefab> mCommonPrefab = new List<ModelPrefab>();

    /// <summary>
    /// 当前刷怪器引用的剧情资源
    /// </summary>
    public Dictionary<UnityEngine.GameObject, ModelPrefab> mStoryPrefab = new Dictionary<UnityEngine.GameObject, ModelPrefab>();
}
