using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


/// <summary>
/// 通信波次出生器
/// 出生挂载出生触发器的脚本
/// </summary>
public class CreateCommunicateWave : MonoBehaviour
{
    /// <summary>
    /// 波次的游戏物体，搜寻用
    /// </summary>
    public GameObject waveGameObject;
    /// <summary>
    /// 波次的发起者类型
    /// </summary>
    public eSponsorTriggerType mSponsorType;
    /// <summary>
    /// 波次的赞助者ID
    /// </summary>
    public int mSponsorID;
    /// <summary>
    /// 本波次的波次ID
    /// </summary>
    public int mCommunicateWave;
    /// <summary>
    /// 关联上一波次的波次ID
    /// </summary>
    public int mLastCommunicateWave;
    /// <summary>
    /// 触发波次中心点
    /// </summary>
    public GameObject mTriggerCentre;
    public GameObject mLineCentre;
    /// <summary>
    ///通信波次出生触发的类型
    /// </summary>
    public eCommunicateTriggerType mCommunicateBirthTriggerType;
    ///// <summary>
    ///// 触发游戏物体
    ///// </summary>
    public GameObject mBirthTriggerGameObject;
    /// <summary>
    /// 触发走到中心点的距离
    /// </summary>
    public float mBirthRadius;


    public float mBirthStartTime;

    public float mBirthOutTime;
    /// <summary>
    /// 监听的触发物体
    /// </summary>
    public GameObject mBirthTriggerGameObjectGame;


    /// <summary>
    /// 出生次数
    /// </summary>
    public int mLoopNum = 1;
    /// <summary>
    /// 波次中的群组信息 怪物的列表
    /// </summary>
    public List<GameObject> mCommunicateGroupList = new List<GameObject>();

    public bool isFininsh = false;


    /// <summary>
    /// 记录当前通信波次引发的时间
    /// </summary>
    public float mCurrentCommunicateBirthTime = int.MaxValue;
    /// <summary>
    /// 记录当前波次结束的时间
    /// </summary>
    public float mCurrentCommunicateEndTime = int.MaxValue;

    public float mCurrentLoopCommunicateBirthTime = int.MaxValue;
    /// <summary>
    /// 记录当前波次结束的时间
    /// </summary>
    public float mCurrentLoopCommunicateEndTime = int.MaxValue;

    void Start()
    {

    }

    void Update()
    {

    }
}
