/*
 * Watches when a scene obstruction should appear and starts it once. The setup method picks a rule
 * from mObstructionBirthTriggerType. Time and radius rules are polled from Update every mFrequency
 * seconds, and the trigger rule schedules a check mBirthTriggerDelayTime seconds after the player
 * enters. EnemyFinish asks ObstructionTrigger for the condition and on success calls
 * AddCurrentObstructionRun.
 */
using UnityEngine;
using DG.Tweening;
using Aperture;
using Vectrosity;
using UnityEngine.UI;

public class CorrelationBirthObstructionTrigger : MonoBehaviour
{
    bool isTrigger;
    bool isRadius;
    bool isLastStartTime;
    bool isLastOutTime;
    bool isLastEventStartTime;
    SceneObstructionManager mObstruction;
    /// <summary>
    /// Setup does not reset this value, and it starts above mFrequency, so polling types check on
    /// the first frame.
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
                EnemyFinish();
            }
        }

        if (isLastOutTime)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                EnemyFinish();
            }
        }

        if (isLastEventStartTime)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                EnemyFinish();
            }
        }

        if (isRadius)
        {
            mDataTime += Time.deltaTime;
            if (mDataTime > mFrequency)
            {
                mDataTime = 0;
                EnemyFinish();
            }
        }
    }


    /// <summary>
    /// 触发波次出生器开始检测出生条件
    /// </summary>
    /// <param name="obstruction"></param>
    public void SetCommunicateBirthTrigger(SceneObstructionManager obstruction)
    {
        isDetection = true;
        mObstruction = obstruction;
        isTrigger = false;
        isRadius = false;
        isLastStartTime = false;
        isLastOutTime = false;
        isLastEventStartTime = false;
        switch (mObstruction.mObstructionBirthTriggerType)
        {
            case eObstructionTriggerType.trigger:
                isTrigger = true;
                // Gravity is turned off on the existing or added Rigidbody; a Rigidbody is needed
                // for OnTriggerEnter to be called.
                Rigidbody rigi = this.gameObject.GetComponent<Rigidbody>();
                if (rigi == null)
                {
                    rigi = this.gameObject.AddComponent<Rigidbody>();
                }
                rigi.useGravity = false;
                break;
            case eObstructionTriggerType.radius:
                isRadius = true;
                break;
            case eObstructionTriggerType.LastStartTime:
                isLastStartTime = true;
                break;
            case eObstructionTriggerType.LastOutTime:
                isLastOutTime = true;
                break;
            case eObstructionTriggerType.LastEventStartTime:
                isLastEventStartTime = true;
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject == CreateScene.mPlayerObject && isTrigger)
        {
            // Invoke looks the method up by name, so renaming EnemyFinish stops the delayed check.
            // Each player entry schedules its own call.
            this.Invoke("EnemyFinish", mObstruction.mBirthTriggerDelayTime);
        }
    }

    void EnemyFinish()
    {
        if (CreateScene.isFinishGame || !isDetection)
        {
            return;
        }
        // Obstruction IDs use the same packing as groups, so wave 2 group 5 gives 205.
        int id = mObstruction.mObstructionWave * 100 + mObstruction.mObstructionGroup;
        bool isBirth = ObstructionTrigger.GetCurrentObstructionBirthCondition(id);
        if (isBirth)
        {
            ObstructionTrigger.AddCurrentObstructionRun(id);
            // There is no loop count here. The first success disables the component and
            // deactivates its GameObject, which ends both polling and contacts.
            this.enabled = false;
            this.gameObject.SetActive(false);
        }
    }
}
