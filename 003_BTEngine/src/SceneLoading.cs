/*
 * Init rebuilds the resource set for the current scene. It asks the LoadBattlePool callback, when
 * one is assigned, to build a SceneBattleLoading from two id lists, and copies in the story
 * entries gathered by StorySpwanPrefab. It then flattens every ModelPrefab into two name lists:
 * entity, weapon and summon names go to curEnityPrefab, and battle and effect names go to
 * curEffectPrefab. Finally it clears the story collector, so each story object must be scanned
 * before Init runs. GetStartLoadPrefab then picks from curScencePrefab the subset needed at game
 * start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 刷怪器
/// </summary>
public class SceneLoading
{
    /// <summary>
    /// 当前刷怪器
    /// </summary>
    public static SceneBattleLoading curScencePrefab = new SceneBattleLoading();

    /// <summary>
    /// 特殊的场景 东西对象
    /// </summary>
    static List<GameObject> mLevelGameObject = new List<GameObject>();

    static MonoBehaviour mMone = null;

    static int loadPrefabCount = 0;

    static int loadAudioCount = 0;

    public static void Init(List<int> prefabList, List<int> prefabList1)
    {
        // With no loader assigned, curScencePrefab keeps its previous instance, so its model and
        // common entries carry over from the last call.
        if (LoadBattlePool != null)
        {
            curScencePrefab = LoadBattlePool(prefabList, prefabList1);
        }
        // Replaces any story entries from the loader's result with a copy of those collected by
        // StorySpwanPrefab.SetPrefabName.
        curScencePrefab.mStoryPrefab = new Dictionary<GameObject, ModelPrefab>(StorySpwanPrefab.storyPrefab.mStoryPrefab);

        // Both lists are emptied so they hold only this scene's names; duplicates across prefabs
        // are kept, e.g. two prefabs each listing entity "a" put "a" twice in curEnityPrefab.
        curEnityPrefab.Clear();
        curEffectPrefab.Clear();
        //-----------资源列表-----------
        List<ModelPrefab> storyPrefab = new List<ModelPrefab>(curScencePrefab.mModelPrefab.Count + curScencePrefab.mCommonPrefab.Count + curScencePrefab.mStoryPrefab.Count);
        storyPrefab.AddRange(curScencePrefab.mModelPrefab.Values);
        storyPrefab.AddRange(curScencePrefab.mCommonPrefab);
        storyPrefab.AddRange(curScencePrefab.mStoryPrefab.Values);

        // Audio and weapon-effect pools are not gathered into either list.
        for (int i = 0, max = storyPrefab.Count; i < max; i++)
        {
            curEnityPrefab.AddRange(storyPrefab[i].mEntityPool);
            curEnityPrefab.AddRange(storyPrefab[i].mWeaponPool);
            curEnityPrefab.AddRange(storyPrefab[i].mCallPool);
            curEffectPrefab.AddRange(storyPrefab[i].mBattlePool);
            curEffectPrefab.AddRange(storyPrefab[i].mEffectPool);
        }
        // Resets the story collector so the next scene starts with no leftover names.
        StorySpwanPrefab.Clear();
    }

    public delegate List<MainCityNpcMajoText> GetMapNpcCfgDelegate();

    public static GetMapNpcCfgDelegate funcGetMapNpcCfg;

    /// <summary>
    /// 开始的时候加载 剧情播放器
    /// </summary>
    public static SceneBattleLoading GetStartLoadPrefab(List<int> startGameStoryLinePrefabListWaveGroup, List<int> startGameBossShowPrefabListWaveGroup, List<int> startGameEnemyPrefabListWaveGroup)
    {
        // Only entries already present in curScencePrefab are copied, so Init must have run for
        // this scene first; ids missing from the group map or the resource maps are skipped.
        SceneBattleLoading startScencePrefab = new SceneBattleLoading();

        //---------------加载剧情---------------
        for (int i = 0, max = startGameStoryLinePrefabListWaveGroup.Count; i < max; i++)
        {
            int id = startGameStoryLinePrefabListWaveGroup[i];
            if (!CreateScene.mAllBirthCommunicateGroupList.ContainsKey(id))
                continue;

            // A story group with no story object is logged as an error and skipped, and the loop
            // continues.
            if (!CreateScene.storyLineList.ContainsKey(id))
            {
                MyDebug.LogError("没有找到游戏开始时候必须加载的剧情！！！！！很严重请策划确认  刷怪器索引：" + id);
                continue;
            }
            var storyTransform = CreateScene.storyLineList[id];
            if (!curScencePrefab.mStoryPrefab.ContainsKey(storyTransform))
                continue;

            // Story objects are the keys, so an id listed twice just overwrites the same entry.
            startScencePrefab.mStoryPrefab[storyTransform] = curScencePrefab.mStoryPrefab[storyTransform];
        }

        //---------------加载BOSS秀-------------
        for (int i = 0, max = startGameBossShowPrefabListWaveGroup.Count; i < max; i++)
        {
            int id = startGameBossShowPrefabListWaveGroup[i];
            if (!CreateScene.mAllBirthCommunicateGroupList.ContainsKey(id))
                continue;
            CreateCommunicateGroup createGroup = CreateScene.mAllBirthCommunicateGroupList[id];
            for (int j = 0, max1 = createGroup.mCommunicateList.Count; j < max1; j++)
            {
                // communicateName serves as the integer prefab key into mModelPrefab.
                int prefabId = createGroup.mCommunicateList[j].communicateName;
                if (!curScencePrefab.mModelPrefab.ContainsKey(prefabId))
                    continue;
                startScencePrefab.mModelPrefab[prefabId] = curScencePrefab.mModelPrefab[prefabId];
            }
        }

        //----------加载队伍怪 --AI怪-----------
        for (int i = 0, max = startGameEnemyPrefabListWaveGroup.Count; i < max; i++)
        {
            int id = startGameEnemyPrefabListWaveGroup[i];
            if (!CreateScene.mAllBirthCommunicateGroupList.ContainsKey(id))
                continue;
            CreateCommunicateGroup createGroup = CreateScene.mAllBirthCommunicateGroupList[id];
            // Player and remote-player groups are excluded here, unlike the boss-show loop, which
            // takes every group.
            if (createGroup.mCommunicateType == eCommunicateType.player || createGroup.mCommunicateType == eCommunicateType.remotePlayer)
                continue;

            for (int j = 0, max1 = createGroup.mCommunicateList.Count; j < max1; j++)
            {
                int prefabId = createGroup.mCommunicateList[j].communicateName;
                if (!curScencePrefab.mModelPrefab.ContainsKey(prefabId))
                    continue;
                startScencePrefab.mModelPrefab[prefabId] = curScencePrefab.mModelPrefab[prefabId];
            }
        }


        return startScencePrefab;
    }


    /// <summary>
    /// 当前需要加载的资源列表
    /// </summary>
    static List<String> curEnityPrefab = new List<string>();
    static List<String> curEffectPrefab = new List<string>();

    public delegate SceneBattleLoading ListIntDelegate(List<int> str, List<int> str1);
    public delegate List<string> ListStringDelegate(List<string> str);
    /// <summary>
    /// Only LoadBattlePool is invoked in this class; the other hooks are only declared here.
    /// </summary>
    public static ListIntDelegate LoadBattlePool;
    public static VoidStringStringDelegate PrefabLoadAllFinish;
    public static VoidDelegate AudioLoadFinish;
}
