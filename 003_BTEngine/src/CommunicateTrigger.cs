/*
 * Decides when a scripted wave, or a group inside a wave, may fire, and carries out what firing
 * does. The polling components call GetCurrentCommunicateWaveCondition or
 * GetCurrentCommunicateGroupCondition. On true they call AddCurrentWaveRun, which stamps the
 * wave's start time and arms a group trigger for each of its groups, or
 * SetCurrentBirthCommunicate, which stamps the group and dispatches by its type to spawners, scene
 * callbacks, camera offsets, story lines or guides. All state is shared through the static lists
 * and hooks on CreateScene. Groups are keyed as wave*100+group, so wave 3 group 2 is 302, and a
 * group's predecessor is looked up inside the same wave.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;
using Aperture;
using Vectrosity;
using UnityEngine.UI;

// 敌人波次的触发条件
/// <summary>
/// 检查波次触发条件
/// </summary>
public class CommunicateTrigger
{
    /// <summary>
    /// 获取当前通信波次的条件
    /// 返回True 可以播放
    /// 返回False 不能播放
    /// </summary>
    /// <returns><c>true</c>, if current communicate wave condition was gotten, <c>false</c> otherwise.</returns>
    /// <param name="communicateWave">Communicate wave.</param>
    public static bool GetCurrentCommunicateWaveCondition(int communicateWave)
    {
        // An unregistered wave ID falls straight through to false. In each trigger type below, a
        // wave whose mLastCommunicateWave is not registered counts as having no predecessor and
        // fires at once.
        bool isTrigger = false;
        if (CreateScene.mAllBirthCommunicateWaveList.ContainsKey(communicateWave))
        {
            CreateCommunicateWave wave = CreateScene.mAllBirthCommunicateWaveList[communicateWave];
            switch (wave.mCommunicateBirthTriggerType)
            {
                case eCommunicateTriggerType.trigger:
                    // The trigger type only requires the previous wave to be finished here; the
                    // collider contact itself is detected by
                    // CorrelationBirthCommunicateWaveTrigger before it calls in.
                    if (CreateScene.mAllBirthCommunicateWaveList.ContainsKey(wave.mLastCommunicateWave))
                    {
                        bool isLastTrigger = CreateScene.GetFinishWave(wave.mLastCommunicateWave);
                        if (isLastTrigger)
                        { 
                            isTrigger = true;
                        }
                    }
                    else
                    {
                        isTrigger = true;
                    }
                    break;
                case eCommunicateTriggerType.radius:
                    if (CreateScene.mAllBirthCommunicateWaveList.ContainsKey(wave.mLastCommunicateWave))
                    {
                        bool isLastTrigger = CreateScene.GetFinishWave(wave.mLastCommunicateWave);
                        // The player must exist and be strictly inside mBirthRadius of
                        // mTriggerCentre, and the previous wave must be finished; with radius 5
                        // this passes at distance 4.9 but not at 5.0.
                        if (isLastTrigger && CreateScene.mPlayerObject != null && Vector3.Distance(wave.mTriggerCentre.transform.position, CreateScene.mPlayerObject.transform.position) < wave.mBirthRadius)
                        {
                            isTrigger = true;
                        }
                    }
                    else
                    {
                        isTrigger = true;
                    }
                    break;
                case eCommunicateTriggerType.LastStartTime:
                    if (CreateScene.mAllBirthCommunicateWaveList.ContainsKey(wave.mLastCommunicateWave))
                    {
                        // The previous wave must be in the running list and must have started more
                        // than mBirthStartTime seconds ago: started at 10 with a delay of 5, this
                        // first passes once Time.time exceeds 15. Its birth time starts at
                        // int.MaxValue, so the sum stays far above Time.time until
                        // AddCurrentWaveRun stamps it.
                        if (CreateScene.mCurrentRunningWaveID.Contains(wave.mLastCommunicateWave) && CreateScene.mAllBirthCommunicateWaveList[wave.mLastCommunicateWave].mCurrentCommunicateBirthTime + wave.mBirthStartTime < Time.time)
                        {
                            isTrigger = true;
                        }
                    }
                    else
                    {
                        isTrigger = true;
                    }
                    break;
                case eCommunicateTriggerType.LastOutTime:
                    if (CreateScene.mAllBirthCommunicateWaveList.ContainsKey(wave.mLastCommunicateWave))
                    {
                        // Same as above, but measured from the previous wave's end time plus
                        // mBirthOutTime; that end time also starts at int.MaxValue and blocks
                        // firing until it is set.
                        if (CreateScene.mCurrentRunningWaveID.Contains(wave.mLastCommunicateWave) && CreateScene.mAllBirthCommunicateWaveList[wave.mLastCommunicateWave].mCurrentCommunicateEndTime + wave.mBirthOutTime < Time.time)
                        {
                            isTrigger = true;
                        }
                    }
                    else
                    {
                        isTrigger = true;
                    }
                    break;
                default:
                    break;
            }

            // A passing check hides the wave's mLineCentre object when one is assigned.
            if (isTrigger && wave.mLineCentre != null)
            {
                wave.mLineCentre.SetActive(false);
            }
        }
        return isTrigger;
    }

    /// <summary>
    /// Checks one group's activation rule against its predecessor group in the same wave. The key
    /// must be registered, since the list is indexed here without a ContainsKey check. Only the
    /// listed communicate types are evaluated; any other type returns false.
    /// </summary>
    public static bool GetCurrentCommunicateGroupCondition(int communicateWaveGroup)
    {
        bool isTrigger = false;
        // Integer division recovers the wave, so this holds only while group numbers stay below
        // 100: 302 with mLastCommunicateGroup 1 gives wave 3 and predecessor 301.
        int communicateWave = communicateWaveGroup / 100;
        int lastID = CreateScene.mAllBirthCommunicateGroupList[communicateWaveGroup].mLastCommunicateGroup;
        int lastWaveGroup = communicateWave * 100 + lastID;
        CreateCommunicateGroup group = CreateScene.mAllBirthCommunicateGroupList[communicateWaveGroup];
        switch (group.mCommunicateType)
        {
            case eCommunicateType.monster:
            case eCommunicateType.tower:
            case eCommunicateType.pitfall:
            case eCommunicateType.buff:
            case eCommunicateType.baseMat:
            case eCommunicateType.storyLineTrigger:
            case eCommunicateType.grainCar:
            case eCommunicateType.npc:
            case eCommunicateType.cameraOffset:
            case eCommunicateType.player:
            case eCommunicateType.eventTrigger:
            case eCommunicateType.remotePlayer:
            case eCommunicateType.playGuide:
            case eCommunicateType.birthBossAnimation:
                switch (group.mCommunicateActivateTriggerType)
                {
                    case eCommunicateActivateTrigger.currentOutTime:
                        // mCurrentLoopCommunicateEndTime starts at 0, so this first fires once
                        // Time.time passes mCurrentOutTime. It is then pushed to 100000, which
                        // keeps the check false until something lowers it again.
                        if (group.mCurrentLoopCommunicateEndTime + group.mCurrentOutTime < Time.time)
                        {
                            isTrigger = true;
                            group.mCurrentLoopCommunicateEndTime = 100000;
                        }
                        break;
                    case eCommunicateActivateTrigger.currentStartTime:
                        // Re-stamping the birth time on success makes this a repeating timer. With
                        // mCurrentStartTime 3 it fires at roughly 3, 6 and 9 seconds, rounded up
                        // to the 0.2 second polling of the trigger component.
                        if (group.mCurrentLoopCommunicateBirthTime + group.mCurrentStartTime < Time.time)
                        {
                            isTrigger = true;
                            group.mCurrentLoopCommunicateBirthTime = Time.time;
                        }
                        break;
                    case eCommunicateActivateTrigger.lastEnemyNum:
                        // Counts the predecessor group's running objects that are still active. If
                        // that group has no entry in the running list, the result stays false,
                        // unlike the rules below.
                        int num = 0;
                        if (CreateScene.mRunningCommunicateObjectList.ContainsKey(lastWaveGroup))
                        {
                            List<RuningCommunicateInfo> infoArray = CreateScene.mRunningCommunicateObjectList[lastWaveGroup];
                            for (int i = 0, max = infoArray.Count; i < max; i++)
                            {
                                if (infoArray[i].obj.activeSelf)
                                {
                                    num++;
                                }
                            }
                            // Fires when the active count has dropped to the threshold or below.
                            // With mLastCommunicateNum 2, three live objects keep it false, and it
                            // passes after one is deactivated.
                            if (group.mLastCommunicateNum >= num)
                            {
                                isTrigger = true;
                            }
                        }
                        break;
                    case eCommunicateActivateTrigger.lastOutTime:
                        // A predecessor key that is not registered fires at once. A registered one
                        // must also be running and must have ended more than mLastOutTime seconds
                        // ago.
                        if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup))
                        {
                            if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup))
                            {
                                CreateCommunicateGroup lastGroup = CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup];
                                if (lastGroup.mCurrentCommunicateEndTime + group.mLastOutTime < Time.time)
                                {
                                    isTrigger = true;
                                }
                            }
                        }
                        else
                        {
                            isTrigger = true;
                        }
                        break;
                    case eCommunicateActivateTrigger.outBossHP:
                        if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup))
                        {
                            if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup))
                            {
                                CreateCommunicateGroup lastGroup = CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup];
                                // Boss HP is only consulted for monster or grain car groups of
                                // elite or boss type; any other predecessor keeps this false.
                                if (lastGroup.mCommunicateType == eCommunicateType.monster || lastGroup.mCommunicateType == eCommunicateType.grainCar)
                                {
                                    if (lastGroup.mEnemyType == eEnemyType.eliteMonster || lastGroup.mEnemyType == eEnemyType.boss)
                                    {
                                        // The HP must be strictly below the threshold:
                                        // mLastOutBossHP 500 passes at 499 HP, not at 500.
                                        // mCurrentBossHP starts at int.MaxValue, so nothing fires
                                        // before it is updated.
                                        if (group.mLastOutBossHP > lastGroup.mCurrentBossHP)
                                        {
                                            isTrigger = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            isTrigger = true;
                        }
                        break;
                    case eCommunicateActivateTrigger.lastEventStartTime:
                        if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup))
                        {
                            if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup))
                            {
                                CreateCommunicateGroup lastGroup = CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup];
                                // Measured from the predecessor's event birth time, which also
                                // starts at int.MaxValue and must be set before this can pass.
                                if (lastGroup.mCurrentCommunicateEventBirthTime + group.mLastEventStartTime < Time.time)
                                {
                                    isTrigger = true;
                                }
                            }
                        }
                        else
                        {
                            isTrigger = true;
                        }
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        return isTrigger;
    }

    /// <summary>
    /// Marks a wave as running and arms its groups. The running list gets the ID only once, but the
    /// birth time is re-stamped on every call, and that stamp is what the LastStartTime rule of a
    /// later wave measures from.
    /// </summary>
    public static void AddCurrentWaveRun(int communicateWave)
    {
        //插入当前执行的波次
        if (!CreateScene.mCurrentRunningWaveID.Contains(communicateWave))
        {
            CreateScene.mCurrentRunningWaveID.Add(communicateWave);
        }
        CreateScene.mAllBirthCommunicateWaveList[communicateWave].mCurrentCommunicateBirthTime = Time.time;

        List<GameObject> waveGroup = CreateScene.mAllBirthCommunicateWaveList[communicateWave].mCommunicateGroupList;
        // Every entry in mCommunicateGroupList must carry CreateCommunicateGroup and must point
        // mActivateTriggerGameObject at an object with CorrelationBirthCommunicateGroupTrigger.
        // Configuring before enabling means the first Update already polls the right rule.
        for (int i = 0, max = waveGroup.Count; i < max; i++)
        {
            CreateCommunicateGroup group = waveGroup[i].GetComponent<CreateCommunicateGroup>();
            CorrelationBirthCommunicateGroupTrigger correlation = group.mActivateTriggerGameObject.GetComponent<CorrelationBirthCommunicateGroupTrigger>();
            correlation.SetCommunicateBirthTrigger(group);
            correlation.enabled = true;
        }
    }

    /// <summary>
    /// Fires one group. Unknown keys are ignored. Otherwise the group's birth time is stamped and
    /// its key is added to the running list that the lastOutTime, outBossHP and lastEventStartTime
    /// rules check. The group's type then decides what is produced.
    /// </summary>
    public static void SetCurrentBirthCommunicate(int communicateWaveGroup)
    {
        if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(communicateWaveGroup))
        {
            CreateCommunicateGroup getGroup = CreateScene.mAllBirthCommunicateGroupList[communicateWaveGroup];
            getGroup.mCurrentCommunicateBirthTime = Time.time;
            CreateScene.mCurrentRunningID.Add(communicateWaveGroup);
            switch (getGroup.mCommunicateType)
            {
                case eCommunicateType.monster:
                case eCommunicateType.tower:
                case eCommunicateType.pitfall:
                case eCommunicateType.buff:
                case eCommunicateType.baseMat:
                case eCommunicateType.grainCar:
                case eCommunicateType.npc:
                    // Spawnable types go through ShuaGuaiEventTrigger, with the scene's spawn
                    // callback as the delegate.
                    ShuaGuaiEventTrigger.BrithCommunicateEvent(communicateWaveGroup, getGroup, CreateScene.BrithCommunicateEvent);

                    break;
                case eCommunicateType.player:
                    // Player and remote player points are only reported through their scene hooks;
                    // with no hook set, nothing happens.
                    if (CreateScene.BrithPlayerPointEvent != null)
                    {
                        CreateScene.BrithPlayerPointEvent(communicateWaveGroup, getGroup.mCommunicateList);
                    }
                    break;
                case eCommunicateType.remotePlayer:
                    if (CreateScene.BrithRemotePlayerPointEvent != null)
                    {
                        CreateScene.BrithRemotePlayerPointEvent(communicateWaveGroup, getGroup.mCommunicateList);
                    }
                    break;
                case eCommunicateType.cameraOffset:
                    for (int i = 0, max = getGroup.mCommunicateList.Count; i < max; i++)
                    {
                        // Each entry gets its own holder object named from the key and offset,
                        // e.g. 302_ followed by mCameraOffset. Its ScenceCameraRotate receives the
                        // offset through EventCameraOffset.
                        GameObject cameraOffsetObj = new GameObject();
                        ObjectParam param = getGroup.mCommunicateList[i];
                        cameraOffsetObj.name = communicateWaveGroup + "_" + param.mCameraOffset;
						ScenceCameraRotate scenceContraol = cameraOffsetObj.AddComponent<ScenceCameraRotate>();
                        param.EventCameraOffset(communicateWaveGroup, scenceContraol.SetCameraRotate);

                    }
                    break;
                case eCommunicateType.storyLineTrigger:
                    {
                        // Story line groups use the same spawn path, but the callback is
                        // TriggerStoryLine instead of the scene's spawn event.
                        ShuaGuaiEventTrigger.BrithCommunicateEvent(communicateWaveGroup, getGroup, new BrithPlayerPointDelegate(TriggerStoryLine));
                    }
                    break;

                case eCommunicateType.eventTrigger:
                    for (int i = 0, max = getGroup.mCommunicateList.Count; i < max; i++)
                    {
                        ObjectParam param = getGroup.mCommunicateList[i];
                        // Each event gets a PlayGuidObject holder, registered with the group
                        // before the event starts, so that OnEventProcessEnd can close it.
                        GameObject eventTriggerObj = new GameObject();
                        PlayGuidObject guidObject = eventTriggerObj.AddComponent<PlayGuidObject>();
                        CreateScene.SetWaveGroupCommunicate(communicateWaveGroup, eventTriggerObj, param);

                        if (CreateScene.BrithEventTriggerEvent != null)
                        {
                            param.EventBirthTrigger(CreateScene.BrithEventTriggerEvent, guidObject.OnEventProcessEnd);
                        }
                        else
                        {
                            // With no event handler, the holder is reported dead and destroyed at
                            // once instead of waiting for an event.
                            CreateScene.OnCommunicateDeath(eventTriggerObj);
                            UnityEngine.Object.Destroy(eventTriggerObj);
                        }
                    }
                    break;

                case eCommunicateType.playGuide:
                    // Only the first entry of mCommunicateList is read, so a playGuide group must
                    // have at least one. The guide needs the exTaskID task to match state 2;
                    // without the IsTaskStateMatch hook it never plays.
                    bool isPlay = false;
                    if(CreateScene.IsTaskStateMatch != null)
                    {
                        isPlay = CreateScene.IsTaskStateMatch(getGroup.mCommunicateList[0].exTaskID, 2);
                    }
                    

                    GameObject playGuid = new GameObject();
                    PlayGuidObject guidObjectS = playGuid.AddComponent<PlayGuidObject>();

                    //判断process是否播放过
                    bool canPlayGuide = true;
                    // A missing CanPlayGuide hook allows the guide and only logs a warning.
                    if(CreateScene.CanPlayGuide != null)
                    {
                        canPlayGuide = CreateScene.CanPlayGuide();
                    }
                    else
                    {
                        Debug.LogWarning("not set CreateScene.CanPlayGuide");
                    }

                    if (isPlay && canPlayGuide)
                    {
                        // mPlayerRole 1 to 4 selects the story ID; any other value logs an error
                        // and plays nothing.
                        switch (CreateScene.mPlayerRole)
                        {
                            case 1:
                                GuidePlayer.PlayGuide(getGroup.mCommunicateList[0].role_1_StoryID, guidObjectS.OnEventProcessEnd); break;
                            case 2:
                                GuidePlayer.PlayGuide(getGroup.mCommunicateList[0].role_2_StoryID, guidObjectS.OnEventProcessEnd); break;
                            case 3:
                                GuidePlayer.PlayGuide(getGroup.mCommunicateList[0].role_3_StoryID, guidObjectS.OnEventProcessEnd); break;
                            case 4:
                                GuidePlayer.PlayGuide(getGroup.mCommunicateList[0].role_4_StoryID, guidObjectS.OnEventProcessEnd); break;
                            default:
                                Debug.LogError("not find mPlayerType" + CreateScene.mPlayerRole);
                                break;
                        }
                    }

                    // The holder is registered whether or not the guide plays. When the guide does
                    // not play, its OnEventProcessEnd is called right away instead of waiting for
                    // a guide to end it.
                    CreateScene.SetWaveGroupCommunicate(communicateWaveGroup, playGuid, null);
                    if (!isPlay || !canPlayGuide)
                    {
                        guidObjectS.OnEventProcessEnd();
                    }
                    break;

                case eCommunicateType.birthBossAnimation:
                    // Each entry requests a boss entrance animation through
                    // BrithBossAnimationEvent.
                    for (int i = 0, max = getGroup.mCommunicateList.Count; i < max; i++)
                    {
                        ObjectParam param = getGroup.mCommunicateList[i];
                        param.EnemytBirthTrigger(communicateWaveGroup, CreateScene.BrithBossAnimationEvent);
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Callback for story line groups. For each entry, when a StoryLinePrefab instance exists, it
    /// decides whether the cutscene may play and plays the one for the player's role.
    /// </summary>
    private static void TriggerStoryLine(int communicateWaveGroup,List<ObjectParam> communicateList)
    {
        for (int i = 0, max = communicateList.Count; i < max; i++)
        {
            ObjectParam param = communicateList[i];

            if (StoryLinePrefab.instance != null)
            {
                bool isTaskS = false;
                if (CreateScene.IsTaskStateMatch != null)
                {
                    isTaskS = CreateScene.IsTaskStateMatch(param.exTaskID, 2);
                }
                
                bool canPlayPlot = false;
                // taskStory and ordinaryStoryTask both need the exTaskID task to match state 2,
                // ordinaryStory always plays, and any other story type plays nothing.
                switch (param.storyType)
                {
                    case eStoryType.taskStory:
                        if (isTaskS)
                        {
                            canPlayPlot = true;
                        }
                        else
                        {
                            canPlayPlot = false;
                        }
                        break;

                    case eStoryType.ordinaryStory:
                        canPlayPlot = true;
                        break;

                    case eStoryType.ordinaryStoryTask:
                        if (isTaskS)
                        {
                            canPlayPlot = true;
                        }
                        else
                        {
                            canPlayPlot = false;
                        }
                        break;
                }

                if (canPlayPlot)
                {
                    //只播放剧情
                    switch (CreateScene.mPlayerRole)
                    {
                        case 1:
                            StoryLinePrefab.instance.PlayCutscene(param.role_1_StoryID);break;
                        case 2:
                            StoryLinePrefab.instance.PlayCutscene(param.role_2_StoryID); break;
                        case 3:
                            StoryLinePrefab.instance.PlayCutscene(param.role_3_StoryID); break;
                        case 4:
                            StoryLinePrefab.instance.PlayCutscene(param.role_4_StoryID); break;
                        default:
                            Debug.LogError("not find mPlayerType" + CreateScene.mPlayerRole);
                            break;
                    }
                   
                    // StartStoryLine is raised after each played entry whenever it has
                    // subscribers, including when an unknown role logged an error instead of
                    // playing.
                    if (StoryLinePrefab.StartStoryLine != null)
                    {
                        StoryLinePrefab.StartStoryLine();
                    }
                }
            }
        }
    }


}
