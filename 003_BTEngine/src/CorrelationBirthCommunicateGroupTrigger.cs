/*
 * Polls one group's activation rule five times a second and fires the group when the rule passes.
 * AddCurrentWaveRun configures it through SetCommunicateBirthTrigger and enables it. Update then
 * calls CommunicateFinish each time the shared timer exceeds mFrequency. CommunicateFinish asks
 * GetCurrentCommunicateGroupCondition and, on success, calls SetCurrentBirthCommunicate while
 * counting down the group's mLoopNum.
 */
using UnityEngine;
using DG.Tweening;
using Aperture;
using Vectrosity;
using UnityEngine.UI;


/// <summary>
/// 触发刷怪波次是否到达指定的时间
/// 挂载脚本在波次物体上
/// </summary>
public class CorrelationBirthCommunicateGroupTrigger : MonoBehaviour
{
    /// <summary>
    /// SetCommunicateBirthTrigger sets at most one of these flags, so the single mDataTime
    /// accumulator serves one rule at a time.
    /// </summary>
    bool isBossHP;
    bool isLastCommunicateNum;
    bool isLastOutTime;
    bool isCurrentOutTime;
    bool isCurrentStartTime;
    bool isLastEventStartTime;
    CreateCommunicateGroup mGroup;
    float mDataTime = 1;
    float mFrequency = 0.2f;
    bool isDetection = true;
    void Start()
    {
    }

    void Update()
    {
        if (isBossHP)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                CommunicateFinish();
                mDataTime = 0;
            }
        }

        if (isLastCommunicateNum)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                CommunicateFinish();
            }
        }

        if (isLastOutTime)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                CommunicateFinish();
            }
        }

        if (isLastEventStartTime)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                CommunicateFinish();
            }
        }

        if (isCurrentOutTime)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                CommunicateFinish();
            }
        }

        if (isCurrentStartTime)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                CommunicateFinish();
            }
        }
    }

    public void SetCommunicateBirthTrigger(CreateCommunicateGroup group)
    {
        isDetection = true;
        isBossHP = false;
        isLastCommunicateNum = false;
        isLastOutTime = false;
        isCurrentOutTime = false;
        isCurrentStartTime = false;
        isLastEventStartTime = false;
        // Resetting the timer means the first check comes just over 0.2 seconds after arming. A
        // rule type with no flag never polls.
        mDataTime = 0;
        mFrequency = 0.2f;
        mGroup = group;
        switch (group.mCommunicateActivateTriggerType)
        {
            case eCommunicateActivateTrigger.outBossHP:
                isBossHP = true;
                break;
            case eCommunicateActivateTrigger.lastEnemyNum:
                isLastCommunicateNum = true;
                break;
            case eCommunicateActivateTrigger.lastOutTime:
                isLastOutTime = true;
                break;
            case eCommunicateActivateTrigger.currentOutTime:
                isCurrentOutTime = true;
                break;
            case eCommunicateActivateTrigger.currentStartTime:
                isCurrentStartTime = true;
                break;
            case eCommunicateActivateTrigger.lastEventStartTime:
                isLastEventStartTime = true;
                break;
            default:
                break;
        }
    }

    void CommunicateFinish()
    {
        if (CreateScene.isFinishGame || !isDetection)
        {
            return;
        }
        // The key is rebuilt as wave*100+group, so wave 3 group 2 gives 302.
        bool isTrigger = CommunicateTrigger.GetCurrentCommunicateGroupCondition(mGroup.mCommunicateWave * 100 + mGroup.mCommunicateGroup);
        if (isTrigger)
        {
            // The count lives on the shared group and is decremented before spawning, so the last
            // allowed pass still spawns: mLoopNum 3 spawns three times and disables this component
            // on the third. Re-arming does not restore the count, so a spent count still allows
            // one more spawn per arming.
            mGroup.mLoopNum--;
            if (mGroup.mLoopNum <= 0)
            {
                isDetection = false;
                this.enabled = false;
            }
            CommunicateTrigger.SetCurrentBirthCommunicate(mGroup.mCommunicateWave * 100 + mGroup.mCommunicateGroup);




        }

    }
}
