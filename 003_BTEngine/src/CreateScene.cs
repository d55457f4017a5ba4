/*
 * Static hub that tracks a dungeon run. Spawned units are filed under wave-group IDs (wave * 100 +
 * group), deaths shrink those groups, and each change re-evaluates the level's win and fail
 * conditions. No method here adds entries to the wave, group, obstruction or condition
 * collections; the methods only read, update and clear them. LoadStoryLinePrefab and LoadPlayGuide
 * load per-role story and guide prefabs, and StartBattleDetection arms the wave, obstruction and
 * timer triggers and subscribes OnFinishGame. During play, SetWaveGroupCommunicate and
 * OnCommunicateDeath keep the groups current, GameFinish and the timer callbacks set each
 * condition's isFinish, and OnFinishGame reports the first finished condition once through
 * GameEndEvent. FinishGame and InitCreateScene reset this shared static state between runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateScene
{
    #region 公共参数
    /// <summary>
    /// Set to true by OnFinishGame when it reports an outcome; while true, GameFinish stops
    /// updating conditions and OnFinishGame returns at once. InitCreateScene clears it.
    /// </summary>
    public static bool isPause = false;//战斗结束
    /// <summary>
    /// This class only reads it as a guard in OnFinishGame and resets it in InitCreateScene;
    /// nothing here sets it to true.
    /// </summary>
    public static bool isFinishGame = false;//游戏结束
    /// <summary>
    /// Set by StartBattleDetection from the timePass win or timeEnd fail condition, whichever of
    /// them is processed last; stays 0 when the level has neither.
    /// </summary>
    public static int GameMaxTime = 0;//游戏最大时间
    /// <summary>
    /// Written on every nature-time tick, even when isSetNatureTime is false.
    /// </summary>
    public static int GameNatrueTime = 0;//游戏已过时间

    public static bool isStartGameStoryLine = false;//游戏初始是否有剧情要播放
    public static bool isStartGameBossShow = false;//游戏初始是否有Boss出场要播动画
    /// <summary>
    /// These start lists are appended to by LoadStoryLinePrefab with the IDs of groups that have no
    /// predecessor wave or group, and are only cleared by FinishGame.
    /// </summary>
    public static List<int> startGameStoryLinePrefabListWaveGroup = new List<int>();//剧情偶极列表
    public static List<int> startGameBossShowPrefabListWaveGroup = new List<int>();//Boss出场要播动画 偶极列表
    public static List<int> startGameEnemyPrefabListWaveGroup = new List<int>();//怪物出生偶极列表

    public static GameObject mPlayerEntityController = null;
    public static GameObject mPlayerObject = null;
    public static List<GameObject> mNPCObjectList = new List<GameObject>();
    public static List<GameObject> mPetObjectList = new List<GameObject>();

    /// <summary>
    /// Chooses which role_N_StoryID field LoadPlayGuide and LoadStoryLinePrefab read; any value
    /// outside 1 to 4 logs an error and loads nothing for that entry.
    /// </summary>
    public static int mPlayerRole = 1;//玩家身份类型.1.米亚(米亚,泰娜) 2.阿多尼斯(阿,阿玲) 3.王志事(鲁以,阿陶) 4.桑德拉(？，？）
    public static string mPlayerName = string.Empty;
    public static int mPlayerTypeId = 0;//玩家选择职业 类型ID(临时用)
    public static int mWeaponID = 0;//玩家选择武器ID(临时用)

    public static float mGameEndDelay = 2f;

    #endregion

    #region 副本参候
    public delegate List<string> ListStringStrDelegate(int a);
    //类型ID 转 PrefabName  怪物
    public static ListStringStrDelegate TypeIDListToPrefabNameEvent;

    /// <summary>
    /// Win (passWin) and fail (passFail) conditions. GameFinish and the timer callbacks set their
    /// isFinish flags, and OnFinishGame scans them in list order, so when both a win and a fail are
    /// finished the earlier entry decides the result.
    /// </summary>
    public static List<LevelConditionParam> mLevelCondition = new List<LevelConditionParam>();

    /// <summary>
    /// Keyed by wave number, which is the hundreds part of a wave-group ID.
    /// </summary>
    public static Dictionary<int, CreateCommunicateWave> mAllBirthCommunicateWaveList = new Dictionary<int, CreateCommunicateWave>();//允许生成组顺序
    /// <summary>
    /// Keyed by wave-group ID = wave * 100 + group, so group 5 of wave 3 is 305; the division by
    /// 100 used elsewhere only recovers the wave while group numbers stay below 100.
    /// </summary>
    public static Dictionary<int, CreateCommunicateGroup> mAllBirthCommunicateGroupList = new Dictionary<int, CreateCommunicateGroup>();//允许生成组顺序
    public static Dictionary<int, SceneObstructionManager> mAllObstructionList = new Dictionary<int, SceneObstructionManager>();//场景阻隔器

    /// <summary>
    /// SetBossHP only records a boss HP percentage for groups listed here.
    /// </summary>
    public static List<int> mCurrentRunningID = new List<int>();//当前执行通讯组
    public static List<int> mCurrentRunningWaveID = new List<int>();//当前执行通讯波


    /// <summary>
    /// Live units per wave-group ID; OnCommunicateDeath removes dead units and treats an emptied
    /// list as a finished group.
    /// </summary>
    public static Dictionary<int, List<RuningCommunicateInfo>> mRunningCommunicateObjectList = new Dictionary<int, List<RuningCommunicateInfo>>();//正在运行中的通讯波通讯组





    /// <summary>
    /// Wave of the most recent spawn, e.g. 305 / 100 = 3; GetNextEnemyPoint searches onward from
    /// it.
    /// </summary>
    static int mCurrentCommunicateWave = 0;
    /// <summary>
    /// Wave-group IDs whose units have all died; read by GameFinish, SetFinishWave, GetFinishWave
    /// and GetNextEnemyPoint.
    /// </summary>
    static List<int> finishWaveGroupID = new List<int>();//已经完成的出生点
    /// <summary>
    /// Reverse lookup from each spawned object to its wave-group ID, so HP and death reports that
    /// carry only the GameObject can find their group.
    /// </summary>
    static Dictionary<GameObject, int> mGameObjectWaveGroup = new Dictionary<GameObject, int>();//字典:每个生成对象.都有他对应的出生点



    /// <summary>
    /// Raised for each boss spawned in a monster or grainCar group and lowered by GameFinish under
    /// a bossDeath condition; that condition completes when the count reaches 0 or less.
    /// </summary>
    static int mBossNum = 0;//boss数量

    public static Dictionary<int, GameObject> storyLineList = new Dictionary<int, GameObject>();//故事prefab
    public static List<GameObject> playGuideList = new List<GameObject>();//剧情提示prefab


    public delegate void VoidDelegate();
    /// <summary>
    /// Re-check hook raised after deaths, player HP updates and timer ticks. StartBattleDetection
    /// subscribes OnFinishGame to it, and InitCreateScene does not clear it.
    /// </summary>
    public static VoidDelegate CurLevelConditionEvent;//每一帧获取胜利失败条件




    public delegate void BrithPlayerPointDelegate(ObjectParam op);
    public static global::BrithPlayerPointDelegate BrithCommunicateEvent;//出生通讯
    public static global::BrithPlayerPointDelegate BrithPlayerPointEvent;//出生点 
    public static global::BrithPlayerPointDelegate BrithRemotePlayerPointEvent;//出生点 远端玩家


    public delegate void VoidStrStrCallBackDelegate(string eventID,string msg);
    public static global::VoidStrStrCallBackDelegate BrithEventTriggerEvent;//事件触发 出生

    public static global::BrithPlayerPointDelegate BrithBossAnimationEvent;//出生boss动画


    public delegate void VoidBoolDelegate(bool a);
    public static VoidBoolDelegate GameEndEvent;//游戏结束事件 传出 是否是胜利 ,true:胜利  ,false:失败
    /// <summary>
    /// Receives every countdown tick from GamePassTimeTriggerEvent.
    /// </summary>
    public static VoidIntDelegate CurTimeEvent;//游戏时间事件
    /// <summary>
    /// Receives nature-time ticks only while isSetNatureTime is true.
    /// </summary>
    public static VoidIntDelegate CurNatrueTimeEvent;//游戏时间事件

    /// <summary>
    /// Raised by SetFinishWave after each death in a registered group, with whether that group's
    /// wave is now complete.
    /// </summary>
    public static VoidBoolDelegate CurWaveEndEvent;//当前这波结束事件

    /// <summary>
    /// Helper object and component created by StartBattleDetection; it drives the countdown,
    /// nature-time and player-move-end callbacks below.
    /// </summary>
    static GamePassTrigger passTrigger = null;
    static GameObject passTriggerObject = null;

    public delegate void VoidIntDelegate(int a);
    /// <summary>
    /// Called by OnCommunicateDeath once per removed entry that carries an ObjectParam, passing
    /// that entry's enemyMapID.
    /// </summary>
    public static VoidIntDelegate DungeonScoreIncreasedById;//根据怪物表ID累加服务区连击数量值


    public delegate bool BoolIntDelegate(int a);
    /// <summary>
    /// Queried by GameFinish with argument 1 for a TotalScore win; with no subscriber, the
    /// condition keeps its previous isFinish value.
    /// </summary>
    public static BoolIntDelegate CheckTotalScoreEvent;//检测服务区得分是否达到条件返回值

    public delegate bool BoolIntIntDelegate(int a, int b);//a是否完成
    public static BoolIntIntDelegate IsTaskStateMatch;//任务完成检测

    public static TemplateDelegate<bool> CanPlayGuide;

    #region prefab加载表现
    /// <summary>
    /// Callback stored by LoadPlayGuide and fired once by onGuideFinish when every started guide
    /// load has returned.
    /// </summary>
    static VoidDelegate loadGuideFinish = null;
    static int loadGuideNum = 0;
    #endregion
    #endregion




    #region 这个功能是CreateScene的辅助功能 ,发送 boss血量信息 和 交战信息 到副本创建

  


    //当一个通讯人员出生
    public static void SetWaveGroupCommunicate(int communicateWaveGroup, GameObject communicateObject, ObjectParam op = null)
    {
        // Registers a spawned unit under its wave-group ID; integer division keeps the wave part,
        // so 305 sets the current wave to 3.
        mCurrentCommunicateWave = communicateWaveGroup / 100;
        // The first unit of a group creates its live list, and later units append to it.
        if (!mRunningCommunicateObjectList.ContainsKey(communicateWaveGroup))
        {
            mRunningCommunicateObjectList[communicateWaveGroup] = new List<RuningCommunicateInfo>();
        }

        // Bosses are only counted for monster or grainCar groups, matching the check GameFinish
        // uses when it subtracts them again.
        if (mAllBirthCommunicateGroupList.ContainsKey(communicateWaveGroup))
        {
            if (mAllBirthCommunicateGroupList[communicateWaveGroup].mCommunicateType == eCommunicateType.monster
                || mAllBirthCommunicateGroupList[communicateWaveGroup].mCommunicateType == eCommunicateType.grainCar)
            {
                if (mAllBirthCommunicateGroupList[communicateWaveGroup].mEnemyType == eEnemyType.boss)
                {
                    mBossNum++;
                }
            }
        }

        // Registering the same object twice adds two entries; OnCommunicateDeath removes every
        // entry for it.
        mRunningCommunicateObjectList[communicateWaveGroup].Add(new RuningCommunicateInfo(communicateObject, op));

        // Replaces any earlier group for this object, so each object maps to a single group.
        mGameObjectWaveGroup[communicateObject] = communicateWaveGroup;
    }



    //设置通讯人员boss 血量
    public static void SetBossHP(GameObject gameObject,int maxBossHP,int mCurrentBossHP)
    {
        // Stores HP as a whole percentage, e.g. 250 of 1000 gives (int)(250 * 100f / 1000) = 25,
        // but only for a registered object whose group is in mCurrentRunningID.
        if (mGameObjectWaveGroup.ContainsKey(gameObject))
        {
            int communicateWaveGroup = mGameObjectWaveGroup[gameObject];
            if(mCurrentRunningID.Contains(communicateWaveGroup))
            {
                mAllBirthCommunicateGroupList[communicateWaveGroup].mCurrentBossHP = (int)(mCurrentBossHP * 100f / maxBossHP);
            }
            
        }

        // An HP update on the player's own object triggers a condition re-check, so OnFinishGame
        // can react to it.
        if (gameObject == mPlayerObject)
        {
            if (CurLevelConditionEvent != null)
            {
                CurLevelConditionEvent();
            }
        }
    }
    


    //当一个通讯人员死亡
    public static void OnCommunicateDeath(GameObject communicateObject)
    {

        // Forces the dying unit's recorded boss HP to 0 percent (0 * 100 / 100), under the same
        // group checks as SetBossHP.
        SetBossHP(communicateObject, 100, 0);

        // Objects never registered by SetWaveGroupCommunicate skip the group bookkeeping but still
        // trigger the condition re-check at the end.
        if (mGameObjectWaveGroup.ContainsKey(communicateObject))
        {
            //完成整个通讯波
            int communicateWaveGroup = mGameObjectWaveGroup[communicateObject];
            // A group with no live list is skipped here but is still passed to GameFinish and
            // SetFinishWave.
            if (mRunningCommunicateObjectList.ContainsKey(communicateWaveGroup))
            {
                bool isFinishGroup = true;
                List<RuningCommunicateInfo> currentWaveList = mRunningCommunicateObjectList[communicateWaveGroup];
                // Removes every entry for this object; the i-- keeps the index on the element that
                // shifted into the removed slot.
                for (int i = 0; i < currentWaveList.Count; i++)
                {
                    if (currentWaveList[i].obj == communicateObject)
                    {
                        // 刷新连击游戏积分
                        if (DungeonScoreIncreasedById != null)
                        {
                            if (currentWaveList[i].op != null)
                            {
                                DungeonScoreIncreasedById(currentWaveList[i].op.enemyMapID);
                            }
                        }
                        
                        
                        currentWaveList.RemoveAt(i);
                        i--;
                    }
                }


                // With no live units left, the group is timestamped and marked finished; the group
                // must be registered in mAllBirthCommunicateGroupList, since its indexer is used
                // directly.
                if (currentWaveList.Count <= 0)
                {
                    finishWaveGroupID.Add(communicateWaveGroup);
                    mAllBirthCommunicateGroupList[communicateWaveGroup].mCurrentCommunicateEndTime = Time.time;
                    mAllBirthCommunicateGroupList[communicateWaveGroup].isFinish = true;
                }

            }



            // Conditions are updated before the wave check and before CurLevelConditionEvent, so
            // OnFinishGame sees the new isFinish flags during this same call.
            GameFinish(communicateWaveGroup);


            // The wave number again comes from integer division, e.g. 305 / 100 = 3.
            SetFinishWave(communicateWaveGroup/100);
        }





        if (CurLevelConditionEvent != null)
        {
            CurLevelConditionEvent();
        }
    }

    /// <summary>
    /// Returns null while any must-trigger group of the current wave is unfinished; otherwise
    /// returns the mLineCentre transform of the nearest later wave that is not yet finished.
    /// </summary>
    public static Transform GetNextEnemyPoint()
    {

        Transform mReturn = null;

        if(mAllBirthCommunicateWaveList.ContainsKey(mCurrentCommunicateWave))
        {
            CreateCommunicateWave mCreateCommunicateWave = mAllBirthCommunicateWaveList[mCurrentCommunicateWave];


            List<GameObject> temp = mCreateCommunicateWave.mCommunicateGroupList;
            for (int i = 0, max = temp.Count; i < max; i++)
            {
                // Group IDs are rebuilt as wave * 100 + group to look them up in
                // finishWaveGroupID; groups without isMusttrigger never block.
                CreateCommunicateGroup t = temp[i].GetComponent<CreateCommunicateGroup>();
                int w = mCurrentCommunicateWave * 100 + t.mCommunicateGroup;
                if (t.isMusttrigger)
                {
                    if (!finishWaveGroupID.Contains(w))
                    {
                        return mReturn;
                    }
                }

            }


            CreateCommunicateWave currentNextWave = null;
            // Scans wave numbers current+1 to current+99 and takes the first registered wave not
            // yet finished; e.g. with current wave 2, wave 3 finished and wave 4 open, wave 4 is
            // chosen. Gaps in the numbering are skipped.
            for (int i = 1; i < 100; i++)
            {
                if (mAllBirthCommunicateWaveList.ContainsKey(mCurrentCommunicateWave + i))
                {
                    CreateCommunicateWave nextCreateCommunicateWave = mAllBirthCommunicateWaveList[mCurrentCommunicateWave + i];
                    if (!nextCreateCommunicateWave.isFininsh)
                    {
                        currentNextWave = nextCreateCommunicateWave;
                        break;
                    }
                }

            }

            if (currentNextWave != null)
            {
                // A chosen wave without an mLineCentre still yields null.
                if (currentNextWave.mLineCentre != null)
                {
                    mReturn = currentNextWave.mLineCentre.transform;
                }
                return mReturn;
            }
        }

        // Also null when the current wave is not registered or no later unfinished wave exists.
        return mReturn;
    }



    /// <summary>
    /// Updates each level condition's isFinish for a death in the given wave-group, and does
    /// nothing once isPause is set; OnFinishGame turns the flags into an outcome.
    /// </summary>
    static void GameFinish(int communicateWaveGroup)
    {
        if (isPause)
        {
            return;
        }
        for (int i = 0, max = mLevelCondition.Count; i < max; i++)
        {
            if (mLevelCondition[i].levelCondition == eLevelConditionType.passWin)
            {
                // For a timePass win, isFinish tracks whether every must-trigger group other than
                // player and remotePlayer groups has finished; the countdown callback can also set
                // it when time runs out.
                if (mLevelCondition[i].gamePassWin == eGamePassWinParam.timePass)
                {
                    bool mFinish = true;
                    foreach (var item in mAllBirthCommunicateGroupList)
                    {
                        int waveGroup = item.Key;
                        CreateCommunicateGroup tempCreateCommunicateGroup = item.Value;
                        if (tempCreateCommunicateGroup.isMusttrigger && !finishWaveGroupID.Contains(waveGroup) && tempCreateCommunicateGroup.mCommunicateType != eCommunicateType.player && tempCreateCommunicateGroup.mCommunicateType != eCommunicateType.remotePlayer)
                        {
                            mFinish = false;
                            break;
                        }
                    }
                    mLevelCondition[i].isFinish = mFinish;
                }

                // timePass is handled above and falls to default here.
                switch (mLevelCondition[i].gamePassWin)
                {
                    case eGamePassWinParam.allEnemyDeath:
                    case eGamePassWinParam.storyLineEnd:
                        //是远端玩家
                        if (mAllBirthCommunicateGroupList.ContainsKey(communicateWaveGroup))
                        {
                            if (mAllBirthCommunicateGroupList[communicateWaveGroup].mCommunicateType == eCommunicateType.remotePlayer)
                            {
                                mLevelCondition[i].isFinish = true;
                                return;
                            }
                        }

                        bool allDeath = true;
                        foreach (var item in mAllBirthCommunicateGroupList)
                        {
                            int waveGroup = item.Key;

                            //检测所有的出生组是否完成.如果有一个出生组还没有完成,就不结束战斗.
                            CreateCommunicateGroup tempCreateCommunicateGroup = item.Value;
                            // Unlike the timePass check, remotePlayer groups are not excluded
                            // here; only unfinished player groups are ignored.
                            if (tempCreateCommunicateGroup.isMusttrigger)
                            {
                                //死亡 或者 假死.都算死了
                                eCommunicateType eCommunicateType = tempCreateCommunicateGroup.mCommunicateType;
                                bool isDeath = finishWaveGroupID.Contains(waveGroup);
                                if (!isDeath && eCommunicateType != eCommunicateType.player)
                                {
                                    allDeath = false;
                                    break;
                                }
                            }

                        }
                        mLevelCondition[i].isFinish = allDeath;
                        break;
                    case eGamePassWinParam.bossDeath:
                        // The count only falls for a boss group of type monster or grainCar,
                        // mirroring SetWaveGroupCommunicate; e.g. two bosses spawned need two such
                        // deaths before the count reaches 0.
                        if (mAllBirthCommunicateGroupList.ContainsKey(communicateWaveGroup))
                        {
                            if (mAllBirthCommunicateGroupList[communicateWaveGroup].mCommunicateType == eCommunicateType.monster
                            || mAllBirthCommunicateGroupList[communicateWaveGroup].mCommunicateType == eCommunicateType.grainCar)
                            {
                                if (mAllBirthCommunicateGroupList[communicateWaveGroup].mEnemyType == eEnemyType.boss)
                                {
                                    mBossNum--;
                                    if (mBossNum <= 0)
                                    {
                                        mLevelCondition[i].isFinish = true;
                                    }
                                }
                            }

                        }
                        break;
                    case eGamePassWinParam.TotalScore:
                        if (CheckTotalScoreEvent != null)
                        {
                            // Re-queried on every death, so this condition can return to false
                            // when the check fails.
                            if (CheckTotalScoreEvent(1))
                            {
                                mLevelCondition[i].isFinish = true;
                            }
                            else
                            {
                                mLevelCondition[i].isFinish = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            if (mLevelCondition[i].levelCondition == eLevelConditionType.passFail)
            {
                eGamePassFailParam passFail = mLevelCondition[i].gamePassFail;
                switch (passFail)
                {
                    case eGamePassFailParam.timeEnd:
                        // A timeEnd fail is marked finished when the dead object's group ID is not
                        // in mAllBirthCommunicateGroupList; the countdown callback also sets it
                        // when time runs out.
                        if (!mAllBirthCommunicateGroupList.ContainsKey(communicateWaveGroup))
                        {
                            mLevelCondition[i].isFinish = true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Marks a wave finished, with its end time, when every group in its list is in
    /// finishWaveGroupID. CurWaveEndEvent fires on every call, with false as well as true. The wave
    /// must be registered in mAllBirthCommunicateWaveList.
    /// </summary>
    static void SetFinishWave(int communicateWave)
    {
        bool isFinish = false;

        int mMax = mAllBirthCommunicateWaveList[communicateWave].mCommunicateGroupList.Count;
        // The first unfinished group breaks out with false; an empty group list also leaves false,
        // so such a wave is never marked done.
        for (int i = 0, max = mMax; i < max; i++)
        {
            CreateCommunicateGroup mCreateCommunicateGroup = mAllBirthCommunicateWaveList[communicateWave].mCommunicateGroupList[i].GetComponent<CreateCommunicateGroup>();
            // Group ID = group + wave * 100, using the wave's own mCommunicateWave.
            int mCurrentWaveGroupID = mCreateCommunicateGroup.mCommunicateGroup + mAllBirthCommunicateWaveList[communicateWave].mCommunicateWave * 100;
            if (finishWaveGroupID.Contains(mCurrentWaveGroupID))
            {
                isFinish = true;
            }
            else
            {
                isFinish = false;
                break;
            }
        }



        if (isFinish)
        {
            mAllBirthCommunicateWaveList[communicateWave].mCurrentCommunicateEndTime = Time.time;
            mAllBirthCommunicateWaveList[communicateWave].isFininsh = true;
        }


        if (CurWaveEndEvent != null)
        {
            CurWaveEndEvent(isFinish);
        }
    }

    /// <summary>
    /// Same check as SetFinishWave, without marking the wave or raising events.
    /// </summary>
    public static bool GetFinishWave(int communicateWave)
    {
        bool isFinish = false;

        int mMax = mAllBirthCommunicateWaveList[communicateWave].mCommunicateGroupList.Count;
        for (int i = 0, max = mMax; i < max; i++)
        {
            CreateCommunicateGroup mCreateCommunicateGroup = mAllBirthCommunicateWaveList[communicateWave].mCommunicateGroupList[i].GetComponent<CreateCommunicateGroup>();
            int mCurrentWaveGroupID = mCreateCommunicateGroup.mCommunicateGroup + mAllBirthCommunicateWaveList[communicateWave].mCommunicateWave * 100;
            if (finishWaveGroupID.Contains(mCurrentWaveGroupID))
            {
                isFinish = true;
            }
            else
            {
                isFinish = false;
                break;
            }
        }
        return isFinish;
    }


    #endregion


    #region 发送消息
    /// <summary>
    /// Destroys spawned objects that belong to storyLineTrigger groups and hides the obstruction
    /// objects flagged gameObjectActive; StartBattleDetection shows the same set again.
    /// </summary>
    public static void LoadMapFinish()
    {


        // GameObject.Destroy takes effect later in the frame and the dictionary itself is not
        // changed, so iterating its keys here stays valid.
        foreach(var item in mGameObjectWaveGroup.Keys)
        {
            int waveGroup = mGameObjectWaveGroup[item];
            if(mAllBirthCommunicateGroupList.ContainsKey(waveGroup))
            {
                if (mAllBirthCommunicateGroupList[waveGroup] != null)
                {
                    CreateCommunicateGroup temp = mAllBirthCommunicateGroupList[waveGroup];
                    if (temp.mCommunicateType == eCommunicateType.storyLineTrigger)
                    {
                        GameObject.Destroy(item);
                    }
                }
            }
        }

        if (mAllObstructionList.Count > 0)
        {
            foreach (var item in mAllObstructionList.Values)
            {
                if (item.gameObjectActive)
                {
                    if (item.CurrentGameObject != null)
                    {
                        item.CurrentGameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 退出地下城
    /// </summary>
    public static void FinishGame()
    {
        //清空副本创建开始组
        mLevelCondition.Clear();

        //清空副本创建中创建组
        InitCreateScene();

        // Resets the start flags and lists that LoadStoryLinePrefab appends to.
        isStartGameBossShow = false;
        isStartGameStoryLine = false;

        startGameStoryLinePrefabListWaveGroup.Clear();
        startGameBossShowPrefabListWaveGroup.Clear();
        startGameEnemyPrefabListWaveGroup.Clear();

        //清楚story
        foreach (var item in storyLineList.Values)
        {
            // Each story prefab is handed back to LocalResMgr before being destroyed; the second
            // null test after DiscardUsage means Destroy only runs on an object that still
            // compares non-null.
            if (item != null)
            {
                LocalResMgr.Instance.DiscardUsage(Main.instance,string.Empty,item);
                if (item != null)
                {
                    GameObject.Destroy(item);
                }
            }
        }
    }




    /// <summary>
    /// Clears the registries, spawn hooks, GameEndEvent, CurWaveEndEvent, flags, timers and player
    /// references. It leaves mLevelCondition, CurLevelConditionEvent, the time events and the start
    /// lists alone, which is why FinishGame clears the condition list and start lists itself.
    /// </summary>
    public static void InitCreateScene()
    {
        #region prefab加载表现


        #region 预加载地图场景中的prefab
        LoadSaveMap.ClearScenePrefab();
        #endregion
        #endregion


        #region 地下城
        mAllBirthCommunicateWaveList.Clear();
        mAllBirthCommunicateGroupList.Clear();
        mAllObstructionList.Clear();

        mCurrentRunningID.Clear();
        mCurrentRunningWaveID.Clear();

        mRunningCommunicateObjectList.Clear();

        finishWaveGroupID.Clear();
        mGameObjectWaveGroup.Clear();


        BrithCommunicateEvent = null;
        BrithPlayerPointEvent = null;
        BrithRemotePlayerPointEvent = null;
        BrithEventTriggerEvent = null;


        GameEndEvent = null;
        CurWaveEndEvent = null;
        isFinishGame = false;

        isPause = false;
        GameMaxTime = 0;
        GameNatrueTime = 0;

        mPlayerEntityController = null;
        mPlayerObject = null;
        mNPCObjectList.Clear();
        mPetObjectList.Clear();





        mBossNum = 0;

        mCurrentCommunicateWave = 0;


        // passTrigger is nulled before the checks below, so only passTriggerObject is destroyed
        // here; destroying that GameObject also removes the GamePassTrigger component on it.
        passTrigger = null;



        if (passTriggerObject != null)
        {
            GameObject.Destroy(passTriggerObject);
        }

        if (passTrigger != null)
        {
            GameObject.Destroy(passTrigger);
        }
        #endregion

    }

    /// <summary>
    /// Subscribed to CurLevelConditionEvent. Walks mLevelCondition in order and ends the game on
    /// the first finished condition: a passWin gives GameEndEvent(true), a passFail gives
    /// GameEndEvent(false).
    /// </summary>
    static void OnFinishGame()
    {
        if (isPause)
        {
            return;
        }
        for (int i = 0, max = mLevelCondition.Count; i < max; i++)
        {
            if (mLevelCondition[i].levelCondition == eLevelConditionType.passWin && mLevelCondition[i].isFinish && !isFinishGame)
            {
                // isPause is set first so that GameFinish and later calls stop changing the
                // result.
                isPause = true;
                if (GameEndEvent != null)
                {
                    GameEndEvent(true);
                }
                // Unsubscribing while the event is being raised is allowed because the delegate
                // being invoked is immutable; the handler simply won't run on later raises.
                CurLevelConditionEvent -= OnFinishGame;
                return;
            }
            else if (mLevelCondition[i].levelCondition == eLevelConditionType.passFail && mLevelCondition[i].isFinish && !isFinishGame)
            {
                isPause = true;
                if (GameEndEvent != null)
                {
                    GameEndEvent(false);
                }
                CurLevelConditionEvent -= OnFinishGame;
                return;
            }
        }
    }
    #endregion



    #region 操作
    /// <summary>
    /// 加载场景剧情提示
    /// </summary>
    /// <returns>.True 表示正在加载  False:表示没有必要加载</returns>
    public static bool LoadPlayGuide(VoidDelegate onLoadGuideFinish)
    {
        bool isLoad = false;
        // The pending-load counter restarts for this batch, and onGuideFinish counts it down.
        loadGuideNum = 0;


        // Guide prefabs from an earlier call are released and destroyed before new ones load.
        if(playGuideList.Count>0)
        {
            for (int i = 0,mMax = playGuideList.Count; i < mMax; i++)
            {
                if (playGuideList[i] != null)
                {
                    LocalResMgr.Instance.DiscardUsage(Main.instance, string.Empty, playGuideList[i]);
                    if (playGuideList[i] != null)
                    {
                        GameObject.Destroy(playGuideList[i]);
                    }
                }
            }
        }
        
        playGuideList.Clear();

        foreach (var item in mAllBirthCommunicateGroupList)
        {

            if (item.Value.mCommunicateType == eCommunicateType.playGuide)
            {
                List<ObjectParam> tempObjectParam = item.Value.mCommunicateList;
                for (int i = 0, max = tempObjectParam.Count; i < max; i++)
                {
                    // One guide per ObjectParam, chosen by mPlayerRole; an ID of "0" or empty
                    // means none for that role. Each started load raises loadGuideNum.
                    switch (mPlayerRole)
                    {
                        case 1:
                            if (!tempObjectParam[i].role_1_StoryID.Equals("0") && !tempObjectParam[i].role_1_StoryID.Equals(string.Empty))
                            {
                                isLoad = true;
                                GuidePlayer.LoadGuide(tempObjectParam[i].role_1_StoryID.ToString(), onGuideFinish);
                                loadGuideNum++;
                            }

                            break;
                        case 2:
                            if (!tempObjectParam[i].role_2_StoryID.Equals("0") && !tempObjectParam[i].role_2_StoryID.Equals(string.Empty))
                            {
                                isLoad = true;
                                GuidePlayer.LoadGuide(tempObjectParam[i].role_2_StoryID.ToString(), onGuideFinish);
                                loadGuideNum++;
                            }
                            break;
                        case 3:
                            if (!tempObjectParam[i].role_3_StoryID.Equals("0") && !tempObjectParam[i].role_3_StoryID.Equals(string.Empty))
                            {
                                isLoad = true;
                                GuidePlayer.LoadGuide(tempObjectParam[i].role_3_StoryID.ToString(), onGuideFinish);
                                loadGuideNum++;
                            }

                            break;
                        case 4:
                            if (!tempObjectParam[i].role_4_StoryID.Equals("0") && !tempObjectParam[i].role_4_StoryID.Equals(string.Empty))
                            {
                                isLoad = true;
                                GuidePlayer.LoadGuide(tempObjectParam[i].role_4_StoryID.ToString(), onGuideFinish);
                                loadGuideNum++;
                            }

                            break;
                        default:
                            Debug.LogError("not find mPlayerType" + mPlayerRole);
                            break;
                    }


                }
            }
        }
        // When nothing was started, the callback is stored but never fired, so callers rely on the
        // returned false instead of waiting.
        loadGuideFinish = onLoadGuideFinish;

        return isLoad;
    }

    /// <summary>
    /// Called once per finished guide load. The stored callback fires when the counter reaches 0
    /// (e.g. with three loads, on the third completion) and is then cleared so it cannot fire
    /// twice. A loaded object that is not a GameObject is added as null.
    /// </summary>
    static void onGuideFinish(UnityEngine.Object obj)
    {
        loadGuideNum--;
        playGuideList.Add(obj as GameObject);
        if (loadGuideNum <= 0 && loadGuideFinish != null)
        {
            loadGuideFinish();
            loadGuideFinish = null;
        }
    }

    /// <summary>
    /// True unless a timeEnd fail condition exists; when true, each nature-time tick is published
    /// and re-checks the conditions, otherwise the countdown callback does that.
    /// </summary>
    static bool isSetNatureTime = false;
    /// <summary>
    ///加载场景剧情 
    /// </summary>
    /// <returns>.True 表示正在加载  False:表示没有必要加载</returns>
    public static bool LoadStoryLinePrefab()
    {
        bool isLoad = false;



        // Story prefabs from an earlier call are released and destroyed, and the StoryLinePrefab
        // counter is reset, before new ones load.
        foreach (var item in storyLineList.Values)
        {
            if (item != null)
            {
                LocalResMgr.Instance.DiscardUsage(Main.instance, string.Empty, item);
                if (item != null)
                {              
                        GameObject.Destroy(item);
                }
            }
        }

        StoryLinePrefab.curDungeonStoryLineGameObject = 0;
        storyLineList.Clear();


        foreach (var item in mAllBirthCommunicateGroupList)
        {
            //此通讯组单出生为boss出生动画
            if (item.Value.mCommunicateType == eCommunicateType.birthBossAnimation)
            {
                CreateCommunicateWave mCreateCommunicateWave = mAllBirthCommunicateWaveList[item.Value.mCommunicateWave];
                // A group counts as a starting group when neither its wave's mLastCommunicateWave
                // nor its mLastCommunicateGroup key in the same wave is registered; e.g. group 2
                // of wave 1 with mLastCommunicateGroup 1 checks key 101. The group's wave must be
                // in mAllBirthCommunicateWaveList.
                if (!mAllBirthCommunicateWaveList.ContainsKey(mCreateCommunicateWave.mLastCommunicateWave) &&
                    !mAllBirthCommunicateGroupList.ContainsKey(item.Value.mCommunicateWave * 100 + item.Value.mLastCommunicateGroup))
                {
                    startGameBossShowPrefabListWaveGroup.Add(item.Key);
                    isStartGameBossShow = true;
                }
            }


            //监测上一波是否结束
            if (item.Value.mCommunicateType == eCommunicateType.monster || item.Value.mCommunicateType == eCommunicateType.grainCar)
            {
                CreateCommunicateWave mCreateCommunicateWave = mAllBirthCommunicateWaveList[item.Value.mCommunicateWave];
                if (!mAllBirthCommunicateWaveList.ContainsKey(mCreateCommunicateWave.mLastCommunicateWave) &&
                    !mAllBirthCommunicateGroupList.ContainsKey(item.Value.mCommunicateWave * 100 + item.Value.mLastCommunicateGroup))
                {

                    // Starting monster and grainCar groups go into the enemy start list but set no
                    // flag.
                    startGameEnemyPrefabListWaveGroup.Add(item.Key);

                }
            }



            //监测上一波是否结束
            if (item.Value.mCommunicateType == eCommunicateType.storyLineTrigger)
            {
                CreateCommunicateWave mCreateCommunicateWave = mAllBirthCommunicateWaveList[item.Value.mCommunicateWave];
                if (!mAllBirthCommunicateWaveList.ContainsKey(mCreateCommunicateWave.mLastCommunicateWave) &&
                    !mAllBirthCommunicateGroupList.ContainsKey(item.Value.mCommunicateWave * 100 + item.Value.mLastCommunicateGroup))
                {
                    startGameStoryLinePrefabListWaveGroup.Add(item.Key);
                    isStartGameStoryLine = true;
                }


                // Story prefabs are loaded for every storyLineTrigger group, not only starting
                // ones, and are tagged with the group key as a string.
                List<ObjectParam> tempObjectParam = item.Value.mCommunicateList;
                for (int i = 0, max = tempObjectParam.Count; i < max; i++)
                {
                    bool isTaskFinish = false;
                    if (IsTaskStateMatch != null)
                    {
                        // Without a subscriber, the task counts as not finished.
                        isTaskFinish = IsTaskStateMatch(tempObjectParam[i].exTaskID, 2);
                    }
                    bool flag = false;
                    // taskStory and ordinaryStory always load; ordinaryStoryTask loads only while
                    // the task check is false; any other type loads nothing.
                    switch (tempObjectParam[i].storyType)
                    {
                        case eStoryType.taskStory:
                            flag = true;
                            break;
                        case eStoryType.ordinaryStory:
                            flag = true;
                            break;
                        case eStoryType.ordinaryStoryTask:
                            if (isTaskFinish) {
                                flag = false;
                            }
                            else
                            {
                                flag = true;
                            }
                            break;
                        default:
                            break;
                    }

                    if (flag)
                    {
                        switch (mPlayerRole)
                        {
                            case 1:
                                if (!tempObjectParam[i].role_1_StoryID.Equals("0") && !tempObjectParam[i].role_1_StoryID.Equals(string.Empty))
                                {
                                    isLoad = true;
                                    StoryLinePrefab.LoadStoryLine(tempObjectParam[i].role_1_StoryID.ToString(), item.Key.ToString());
                                }
                                break;
                            case 2:
                                if (!tempObjectParam[i].role_2_StoryID.Equals("0") && !tempObjectParam[i].role_2_StoryID.Equals(string.Empty))
                                {
                                    isLoad = true;
                                    StoryLinePrefab.LoadStoryLine(tempObjectParam[i].role_2_StoryID.ToString(), item.Key.ToString());
                                }
                                break;
                            case 3:
                                if (!tempObjectParam[i].role_3_StoryID.Equals("0") && !tempObjectParam[i].role_3_StoryID.Equals(string.Empty))
                                {
                                    isLoad = true;
                                    StoryLinePrefab.LoadStoryLine(tempObjectParam[i].role_3_StoryID.ToString(), item.Key.ToString());
                                }
                                break;
                            case 4:
                                if (!tempObjectParam[i].role_4_StoryID.Equals("0") && !tempObjectParam[i].role_4_StoryID.Equals(string.Empty))
                                {
                                    isLoad = true;
                                    StoryLinePrefab.LoadStoryLine(tempObjectParam[i].role_4_StoryID.ToString(), item.Key.ToString());
                                }
                                break;
                            default:
                                Debug.LogError("not find mPlayerType" + mPlayerRole);
                                break;
                        }
                    }
                }
            }
        }

        return isLoad;
    }




    /// <summary>
    /// 开始战斗检测
    /// </summary>
    public static void StartBattleDetection()
    {


        // Removing before adding keeps OnFinishGame subscribed exactly once, even if this method
        // runs again.
        CurLevelConditionEvent -= OnFinishGame;
        CurLevelConditionEvent += OnFinishGame;
        //设置遍历关卡上每个出生都能订阅本组出生点
        foreach (var item in mAllBirthCommunicateWaveList.Values)
        {
            // Every registered wave needs a trigger object carrying
            // CorrelationBirthCommunicateWaveTrigger; the component is enabled and handed its
            // wave.
            CorrelationBirthCommunicateWaveTrigger t = item.mBirthTriggerGameObjectGame.GetComponent<CorrelationBirthCommunicateWaveTrigger>();
            t.enabled = true;
            t.SetCommunicateBirthTrigger(item);
        }



        foreach (var item in mAllObstructionList.Values)
        {
            // Obstruction triggers are skipped when the object is missing, the flag is off or the
            // component is absent.
            if (item.mBirthTriggerGameObject != null && item.mBirthTriggerFlag)
            {
                CorrelationBirthObstructionTrigger t = item.mBirthTriggerGameObject.GetComponent<CorrelationBirthObstructionTrigger>();
                if (t != null)
                {
                    t.enabled = true;
                    t.SetCommunicateBirthTrigger(item);
                }
            }
        }


        if (mAllObstructionList.Count > 0)
        {
            foreach (var item in mAllObstructionList.Values)
            {
                if (item.gameObjectActive)
                {
                    if (item.CurrentGameObject != null)
                    {
                        item.CurrentGameObject.SetActive(true);
                    }
                }
            }
        }



        // Any pass trigger from an earlier call is destroyed, and a new one is created and
        // initialised for this run.
        if (passTriggerObject != null)
        {
            GameObject.Destroy(passTriggerObject);
        }

        if (passTrigger != null)
        {
            GameObject.Destroy(passTrigger);
        }



        passTriggerObject = new GameObject();
        passTrigger = passTriggerObject.AddComponent<GamePassTrigger>();
        passTrigger.Init();

        // Nature-time reporting starts enabled and is switched off below if a timeEnd fail
        // condition exists.
        isSetNatureTime = true;

        foreach (var item in mLevelCondition)
        {
            if (item.levelCondition == eLevelConditionType.passWin)
            {
                switch (item.gamePassWin)
                {
                    case eGamePassWinParam.playerMoveEnd:
                        passTrigger.SetPlayerMoveEnd(item.mPassWinPlayerMoveEnd, GamePassTriggerEvent);
                        break;
                    case eGamePassWinParam.timePass:
                        // Both time conditions share the countdown callback; GameMaxTime takes the
                        // limit of whichever is processed last.
                        passTrigger.SetTime(item.mPassWinTimePass, 0f, false, GamePassTimeTriggerEvent);
                        GameMaxTime = item.mPassWinTimePass;
                        break;
                    case eGamePassWinParam.bossDeath:
                        break;
                    default:
                        break;
                }
            }

            if (item.levelCondition == eLevelConditionType.passFail)
            {
                eGamePassFailParam passFail = item.gamePassFail;
                switch (passFail)
                {
                    case eGamePassFailParam.timeEnd:
                        isSetNatureTime = false;
                        passTrigger.SetTime(item.mPassFailTimeEnd, 0f, false, GamePassTimeTriggerEvent);
                        GameMaxTime = item.mPassFailTimeEnd;
                        break;
                    default:
                        break;
                }
            }
        }


        // Nature time is started from 0 for every level and reports through GameNatureTimeEvent.
        passTrigger.SetNatureTime(0f, GameNatureTimeEvent);
        
    }

    /// <summary>
    /// Countdown callback: forwards the time value to CurTimeEvent and re-checks the conditions on
    /// every tick.
    /// </summary>
    static void GamePassTimeTriggerEvent(bool isFinish, int time)
    {

        if (CurTimeEvent != null)
        {
            CurTimeEvent(time);
        }

        // On expiry, every timePass win and every timeEnd fail is marked finished; if a level has
        // both, OnFinishGame's list order decides the outcome.
        if (isFinish)
        {
            for (int i = 0, max = mLevelCondition.Count; i < max; i++)
            {
                if (mLevelCondition[i].levelCondition == eLevelConditionType.passWin)
                {
                    eGamePassWinParam winParam = mLevelCondition[i].gamePassWin;
                    switch (winParam)
                    {
                        case eGamePassWinParam.timePass:

                            mLevelCondition[i].isFinish = true;
                            break;
                        default:
                            break;
                    }
                }

                if (mLevelCondition[i].levelCondition == eLevelConditionType.passFail)
                {
                    eGamePassFailParam passFail = mLevelCondition[i].gamePassFail;
                    switch (passFail)
                    {
                        case eGamePassFailParam.timeEnd:
                            mLevelCondition[i].isFinish = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        if (CurLevelConditionEvent != null)
        {
            CurLevelConditionEvent();
        }
    }

    /// <summary>
    /// The time is always stored, but it is only published and the conditions re-checked when
    /// isSetNatureTime is true.
    /// </summary>
    static void GameNatureTimeEvent(int time)
    {
        GameNatrueTime = time;
        if (isSetNatureTime)
        {
            if (CurNatrueTimeEvent != null)
            {
                CurNatrueTimeEvent(GameNatrueTime);
            }

            if (CurLevelConditionEvent != null)
            {
                CurLevelConditionEvent();
            }
        }
    }

    /// <summary>
    /// Marks playerMoveEnd wins finished without raising CurLevelConditionEvent, so the win takes
    /// effect at the next re-check, such as a nature-time tick or a death.
    /// </summary>
    static void GamePassTriggerEvent(int time)
    {
        foreach (var item in mLevelCondition)
        {
            if (item.levelCondition == eLevelConditionType.passWin)
            {
                eGamePassWinParam winParam = item.gamePassWin;
                switch (winParam)
                {
                    case eGamePassWinParam.playerMoveEnd:
                        item.isFinish = true;
                        break;
                    default:
                        break;
                }
            }
        }
    }
    #endregion
}
