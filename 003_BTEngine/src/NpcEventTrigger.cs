/*
 * Watches the distance from one NPC to a player transform shared by all NPCs, and fires an event
 * when the player enters the NPC's configured radius. SetNPCEvent must be called first: it
 * supplies the config, entity, index and type, and it hooks the entity's GameObjectBinder so this
 * component is destroyed when the NPC despawns. FixedUpdate plays a random idle animation at
 * random intervals. Once mDataTime has reached mFrequency, it compares squared distances; entering
 * the radius raises onPlayerTouchNpcEvent and may play an interaction animation. Click forwards to
 * onClick.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// npcController控制器,主要功能控制NPC触发播放动画
/// </summary>
public class NPCEventTrigger : MonoBehaviour
{

    /// <summary>
    /// Shared by all NPCs; it receives npcFacadeID, the NPC index and the GameObject's name.
    /// </summary>
    public static VoidIntIntStringDelegate onPlayerTouchNpcEvent = null;
    /// <summary>
    /// The type-4 NPC entered most recently; it is cleared once the player is outside that NPC's
    /// radius again.
    /// </summary>
    public static NPCEventTrigger prevNPCEventTrigger;
    /// <summary>
    /// One target for every instance; each SetNPCEvent call overwrites it.
    /// </summary>
    public static Transform mTarget;
    public Transform mNpcTransform;

    private float mSqrDistance;
    private float mFrequency = 0.3f;//0.3单位为秒
    /// <summary>
    /// Arms the trigger. Entering the radius fires once and disarms it. Only type-4 NPCs re-arm by
    /// leaving the radius; other types re-arm only when this public field is set again.
    /// </summary>
    public bool isDetection;

    public VoidObjectDelegate onClick;

    private float mDataTime;

    private float mIdleDataTime = 0;//空闲动玩
    private float mIdleIntervalTime = 0;//空闲动玩间隔.

    private MainCityNpcMajoText mNpcMajorFile;
    private EntityController mNpcEntity;
    private int mNpcIndex;

    private int mNPCType;

    void Start()
    {
    }


    /// <summary>
    /// Destroys only this component, not the NPC.
    /// </summary>
    void OnNpcDespawned()
    {
        Destroy(this);
    }


    void FixedUpdate()
    {
        // Nothing runs until SetNPCEvent has supplied the config and the shared target.
        if (mNpcTransform == null || mTarget == null || mNpcMajorFile == null)
        {
            return;
        }
        mIdleDataTime += Time.deltaTime;
        if (mIdleDataTime > mIdleIntervalTime)
        {
            List<string> idleResNameList = mNpcMajorFile.idleResName;
            // The int overload of Random.Range excludes its upper bound, so every index can be
            // picked; the list needs at least one entry.
            mNpcEntity.PlayAnimation(idleResNameList[UnityEngine.Random.Range(0, idleResNameList.Count)]);

            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timers advance in
            // fixed steps.
            mIdleIntervalTime = UnityEngine.Random.Range(mNpcMajorFile.idleMinIntervalTime, mNpcMajorFile.idleMaxIntervalTime);
            mIdleDataTime = 0;
        }

        mDataTime += Time.deltaTime;
        if (mDataTime < mFrequency)
        {
            return;
        }

        // Compared with the radius squared, so no square root is needed. Example: radius 3 gives
        // 9, so a distance of 2.5 (6.25) is in range.
        mSqrDistance = Vector3.SqrMagnitude(mNpcTransform.position - mTarget.position);


        if (mNPCType == 4 && mSqrDistance > mNpcMajorFile.radius * mNpcMajorFile.radius)
             isDetection = true;


        if (isDetection)
        {
            if (prevNPCEventTrigger == this)
            {
                prevNPCEventTrigger = null;
            }

            if (mSqrDistance < mNpcMajorFile.radius * mNpcMajorFile.radius && isDetection)
            {
                isDetection = false;
                if (mNPCType == 4)
                {
                    NPCEventTrigger.prevNPCEventTrigger = this;
                }

                if (onPlayerTouchNpcEvent != null)
                {
                    onPlayerTouchNpcEvent(mNpcMajorFile.npcFacadeID, mNpcIndex, this.gameObject.name);
                }

                // playProbability is counted out of 10000: Random.Range yields 0 to 9999, so 2500
                // plays about a quarter of the time and 10000 plays every time.
                if (UnityEngine.Random.Range(0, 10000) < mNpcMajorFile.playProbability)
                { 
                    mNpcEntity.PlayAnimation(mNpcMajorFile.interactionResName);
                }
            }
        }
    }

    public void Click()
    {
        if (onClick != null)
        {
            onClick(this.gameObject);
        }
    }
    ///<summary>
    ///初始化
    /// <para>    npc </para>
    /// <para>     target:玩家</para>
    /// <para>     npcIndex:npcIndex唯一标志</para>
    /// <para>     npcType:0 MainScrenNpcType.normalNpc;1 MainScrenNpcType.taskNpc</para>
    /// </summary>
    public void SetNPCEvent(MainCityNpcMajoText npcMajorFile, Transform target, EntityController npcEntity, int npcIndex, int npcType) 
    {
        // The first idle animation also waits a random interval taken from the config.
        this.mIdleIntervalTime = UnityEngine.Random.Range(npcMajorFile.idleMinIntervalTime, npcMajorFile.idleMaxIntervalTime);

        this.mNpcEntity = npcEntity;
        this.mNpcMajorFile = npcMajorFile;
        NPCEventTrigger.mTarget = target;
        this.mNpcIndex = npcIndex;
        this.mNpcTransform = npcEntity.characterTrans;

        this.mNPCType = npcType;

        GameObjectBinder goBinder = npcEntity.GetComponent<GameObjectBinder>();
        if (goBinder == null)
        {
            goBinder = npcEntity.gameObject.AddComponent<GameObjectBinder>();
        }

        goBinder.onDespawnedEvent += OnNpcDespawned;
    }
}
