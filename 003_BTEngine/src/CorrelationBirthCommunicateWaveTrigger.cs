/*
 * Watches one wave's start rule and starts the wave when the rule passes.
 * SetCommunicateBirthTrigger picks the rule. The time and radius rules are polled from Update
 * every mFrequency seconds, while the trigger rule waits for a collider contact from the sponsor.
 * Either path goes through CommunicateFinish, which asks GetCurrentCommunicateWaveCondition and on
 * success calls AddCurrentWaveRun.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Aperture;
using Vectrosity;
using UnityEngine.UI;

//Correlation 关联 关联出生通信波次
/// <summary>
/// 通信波次关联出生触发脚本 Communicate
/// 挂载脚本在波次物体上
/// </summary>
public class CorrelationBirthCommunicateWaveTrigger : MonoBehaviour
{
    bool isTrigger;
    bool isRadius;
    bool isLastStartTime;
    bool isLastOutTime;
    CreateCommunicateWave mWave;
    /// <summary>
    /// The timer starts at 1 rather than 0, and SetCommunicateBirthTrigger does not reset it, so
    /// the first Update after arming already exceeds mFrequency and checks at once.
    /// </summary>
    float mDataTime = 1;
    float mFrequency = 0.2f;
    bool isDetection = true;


    void Start()
    {
    }

    void Update()
    {
        if (isLastStartTime)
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

        if (isRadius)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                CommunicateFinish();
            }
        }
    }

    /// <summary>
    /// 触发波次出生器开始检测出生条件
    /// </summary>
    /// <param name="wave"></param>
    public void SetCommunicateBirthTrigger(CreateCommunicateWave wave)
    {
        isDetection = true;
        isTrigger = false;
        isRadius = false;
        isLastStartTime = false;
        isLastOutTime = false;
        mWave = wave;
        switch (wave.mCommunicateBirthTriggerType)
        {
            case eCommunicateTriggerType.trigger:
                isTrigger = true;
                // Unity reports trigger contacts only when one of the two colliders has a
                // Rigidbody, so one is added, with gravity off so the trigger object does not
                // fall.
                Rigidbody rigi = this.gameObject.GetComponent<Rigidbody>();
                if (rigi == null)
                {
                    rigi = this.gameObject.AddComponent<Rigidbody>();
                }
                rigi.useGravity = false;
                break;
            case eCommunicateTriggerType.radius:
                isRadius = true;
                break;
            case eCommunicateTriggerType.LastStartTime:
                isLastStartTime = true;
                break;
            case eCommunicateTriggerType.LastOutTime:
                isLastOutTime = true;
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (mWave.mSponsorType==eSponsorTriggerType.enemy)
        {
            // For an enemy sponsor, mSponsorID is looked up in the running object list, which is
            // keyed the same wave*100+group way, and a contact from any of that group's objects
            // counts.
            if (CreateScene.mRunningCommunicateObjectList.ContainsKey(mWave.mSponsorID))
            {
                List<RuningCommunicateInfo> group = CreateScene.mRunningCommunicateObjectList[mWave.mSponsorID];
                for (int i = 0, max = group.Count; i < max; i++)
                {
                    if (collider.gameObject == group[i].obj && isTrigger)
                    {
                        CommunicateFinish();
                    }
                }
            }
        }
        else if (mWave.mSponsorType==eSponsorTriggerType.player)
        {
            if (collider.gameObject == CreateScene.mPlayerObject && isTrigger)
            {
                CommunicateFinish();
            }
        }
    }

    void CommunicateFinish()
    {
        if (CreateScene.isFinishGame || !isDetection)
        {
            return;
        }
        bool isBirth = CommunicateTrigger.GetCurrentCommunicateWaveCondition(mWave.mCommunicateWave);
        if (isBirth)
        {
            // The wave starts before the loop count drops, so mLoopNum 2 starts it twice. The
            // second start deactivates this GameObject, which ends both polling and contacts.
            CommunicateTrigger.AddCurrentWaveRun(mWave.mCommunicateWave);
            mWave.mLoopNum--;
            if (mWave.mLoopNum <= 0)
            {
                isDetection = false;
                this.gameObject.SetActive(false);
            }
        }
    }
}
