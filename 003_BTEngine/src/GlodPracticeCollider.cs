/*
 * Runs one gold pickup in the practice field. Spwan stores its parameters and arms it. Update then
 * polls every 0.1 seconds whether the player object is within mGetRange, and separately counts up
 * toward mShowTime. A pickup in range goes through SendGoldEvent, which clears the armed flag,
 * raises OnGoldEvent, hands the transform to EffectManager.Despawn and deactivates the object.
 * When the timer runs out, a nonzero mTimeEndEffect takes that same path, and zero only despawns.
 */
using UnityEngine;

/// <summary>
/// 金币练习场金币交互
/// </summary>
public class GlodPracticeCollider : MonoBehaviour
{

    Transform transformCache;
    //属性
    //显示时间
    public int mShowTime;
    //金币类型
    public int mGoldType;
    //金币数量
    public int mGoldNum;
    //收取范围
    public int mGetRange;
    //金币 tableID
    public int mGoldID;
    //timeEndEffect 消失特效显示时间
    public int mTimeEndEffect;

    /// <summary>
    /// 协议接口 返回的参数为GameObject（本身） 金币类型  金币数量
    /// </summary>
    public VoidTransformIntIntIntDelegate OnGoldEvent;


    /// <summary>
    /// Armed flag. Update does nothing until Spwan sets it, and SendGoldEvent or the expiry branch
    /// clears it.
    /// </summary>
    bool isFlag = false;
    /// <summary>
    /// Poll accumulator. It is reset to 0 rather than reduced by frequency, so leftover time is
    /// dropped. With frames of 0.03 s it reaches 0.12 on the fourth frame, and only then does a
    /// range check run.
    /// </summary>
    float dataTime = 0;
    //时间轮询
    float frequency = 0.1f;
    //显示时间差
    float showDataTime = 0;
    private NavMeshAgent mNavMeshAgent;
    /// <summary>
    /// 用此方法代替 start 防止需经过几帧刷新后才可被取走
    /// </summary>
    void Awake()
    {
        transformCache = transform;
    }
    void Update()
    {
        if (!isFlag)
            return;

        dataTime += Time.deltaTime;
        if (dataTime > frequency)
        {
            dataTime = 0;
            RangeDetection();
        }
        showDataTime += Time.deltaTime;
        // mShowTime is whole seconds compared against a float. A showTime of 0 expires on the
        // first armed Update.
        if (showDataTime >= mShowTime)
        {
            isFlag = false;
            ShowTimeEnd();
        }
    }

    /// <summary>
    /// 生成金币
    /// </summary>
    /// <param name="showTime"></param>
    /// <param name="goldType"></param>
    /// <param name="goldID"></param>
    /// <param name="goldNum"></param>
    /// <param name="getRange"></param>
    /// <param name="timeEndEffect"></param>
    public void Spwan(int showTime, int goldType, int goldID, int goldNum, int getRange, int timeEndEffect)
    {

        // Restart the countdown so a reused instance gets its full show time again.
        showDataTime = 0;
        mShowTime = showTime;
        mGoldType = goldType;
        mGoldID = goldID;
        mGoldNum = goldNum;
        mGetRange = getRange;
        mTimeEndEffect = timeEndEffect;
        isFlag = true;
    }

    /// <summary>
    /// 范围探测
    /// </summary>
    void RangeDetection()
    {
        if (CreateScene.mPlayerObject != null)
        {
            float distance = Vector3.Distance(CreateScene.mPlayerObject.transform.position, transformCache.position);
            // The comparison is strict, so an mGetRange of 0 or less can never trigger a pickup by
            // distance.
            if (distance < mGetRange)
            {
                SendGoldEvent();
            }
        }
    }
    //消失
    void ShowTimeEnd()
    {
        // Zero means no end effect: the gold just disappears without raising OnGoldEvent. Any
        // other value reports it exactly like a collection.
        if (mTimeEndEffect == 0)
        {
            Despwan();
        }
        else
            SendGoldEvent();
    }



    public void Despwan()
    {
        EffectManager.Despawn(transformCache);
    }

    void SendGoldEvent()
    {
        isFlag = false;
        if (OnGoldEvent != null)
            OnGoldEvent(transformCache, mGoldType, mGoldID, mGoldNum);
        Despwan();
        // Hidden after the despawn call, so the object is inactive even if Despawn leaves it
        // active.
        transformCache.gameObject.SetActive(false);
    }
}
