using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 群组对象 Communicate
/// </summary>
public class CreateCommunicateGroup : MonoBehaviour
{
    public eEnemyType mEnemyType;
    /// <summary>
    /// 通信类型
    /// </summary>
    public eCommunicateType mCommunicateType = eCommunicateType.monster;
    /// <summary>
    /// 怪物波次
    /// </summary>
    public int mCommunicateWave;
    /// <summary>
    /// 播放次数
    /// </summary>
    public int mLoopNum = 1;
    /// <summary>
    /// 怪物群组
    /// </summary>
    public int mCommunicateGroup = 1;
    /// <summary>
    /// 管理器边上前波次群ID
    /// </summary>
    public int mLastCommunicateGroup;
    public eCommunicateActivateTrigger mCommunicateActivateTriggerType;
    public GameObject mActivateTriggerGameObject;
    public int mLastCommunicateNum;
    public float mLastOutTime;
    public int mLastOutBossHP;
    public int mCurrentOutTime;
    public int mCurrentStartTime;
    public int mLastEventStartTime;
    public float mCurrentLoopCommunicateBirthTime = 0;
    public float mCurrentLoopCommunicateEndTime = 0;
    public bool isMusttrigger = true;
    public bool isFinish = false;
    /// <summary>
    /// 生成信息
    /// </summary>
    public List<ObjectParam> mCommunicateList = new List<ObjectParam>();

    /// <summary>
    /// 记录当前出生的时间
    /// </summary>
    public float mCurrentCommunicateBirthTime = int.MaxValue;

    /// <summary>
    /// 记录当前群体怪物结束的时间
    /// </summary>
    public float mCurrentCommunicateEndTime = int.MaxValue;
    /// <summary>
    /// 记录当前事件出生时间
    /// </summary>
    public float mCurrentCommunicateEventBirthTime = int.MaxValue;
    public int mCurrentBossHP = int.MaxValue;
}
