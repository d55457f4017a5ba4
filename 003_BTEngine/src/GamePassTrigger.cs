/*
 * Runs the level timers and arrival checks once per frame while CreateScene.isPause is false, each
 * part gated by its own flag that one of the Set methods arms together with the delegate to call
 * back. The level timer moves mCurTime one step per accumulated second towards mEndTime and stops
 * there; a separate nature counter climbs by one each second with no end. The player and NPC
 * checks poll every 0.2 seconds for a position within 2 units of a target. The time fields are
 * static, so all instances share them.
 */
using UnityEngine;

public class GamePassTrigger : MonoBehaviour {

    public static float mStartTime;
    public static float mEndTime = 0;
    public static float mCurTime;
    /// <summary>
    /// Static like the level-timer fields; Init does not reset it, so the nature count keeps
    /// running across Init calls.
    /// </summary>
    private static float mNatureTime;

    public event VoidIntBoolDelegate TimeChangeEvent;
    public event VoidIntDelegate PlayerMoveEndEvent;
    public event VoidIntDelegate NPCMoveEvent;
    public event VoidIntDelegate TimeNatureChangeEvent;

    private float mTimeDataTime = 0f;
	private float mPlayerDataTime = 0f;
    private float mNPCDataTime = 0f;
    private float mNatureDataTime = 0f;
    private bool isAddTime = false;
    private bool isTimeFlag = false;
	private bool isPlayerMoveFlag = false;
    private bool isNPCMoveFlag = false;
    /// <summary>
    /// Starts armed, so the nature counter ticks from 0 even before SetNatureTime is called.
    /// </summary>
    private bool isNatureTimeFlag = true;
    private Vector3 playerEndPosition = Vector3.zero;
    private Vector3 npcEndPosition = Vector3.zero;

    void Start () {
	
	}

    /// <summary>
    /// Clears the level timer and both arrival checks and drops the time callback, but leaves the
    /// nature counter, its callback and the move callbacks in place.
    /// </summary>
    public void Init() {
        TimeChangeEvent = null;
        mEndTime = 0;
        mStartTime = 0;
        mCurTime = 0;
        isAddTime = false;
        isTimeFlag = false;
        isPlayerMoveFlag = false;
        isNPCMoveFlag = false;
        playerEndPosition = Vector3.zero;
        npcEndPosition = Vector3.zero;
    }
	
	void Update () {
        if (!CreateScene.isPause) {
            if (isTimeFlag)
            {
                // Subtracting one second instead of zeroing keeps the remainder: 0.98 plus a 0.05
                // frame gives 1.03, one tick, and 0.03 carries over. At most one tick happens per
                // frame, even after a long frame.
                mTimeDataTime += Time.deltaTime;
                if (mTimeDataTime >= 1.0f)
                {
                    if (isAddTime){
                        mCurTime++;
                        if (mCurTime >= mEndTime)
                        {
                            mCurTime = mEndTime;
                            isTimeFlag = false;
                        }
                    }
                    else
                    {
                        mCurTime--;
                        if (mCurTime <= mEndTime)
                        {
                            mCurTime = mEndTime;
                            isTimeFlag = false;
                        }
                    }
                    if (TimeChangeEvent != null)
                    {
                        // Reports true only on the tick that reaches the end. SetTime(10, 0)
                        // reports 9 down to 1 with false, then 0 with true, and stops.
                        if (mCurTime == mEndTime)
                        {
                            TimeChangeEvent(true, (int)mCurTime);
                        }
                        else
                        {
                            TimeChangeEvent(false, (int)mCurTime);
                        }
                    }
                    mTimeDataTime--;
                }
            }

            if (isNatureTimeFlag)
            {
                mNatureDataTime += Time.deltaTime;
                if (mNatureDataTime >= 1.0f)
                {
                    mNatureTime ++;
                    if (TimeNatureChangeEvent != null)
                    {
                        TimeNatureChangeEvent((int)mNatureTime);
                    }
                    mNatureDataTime--;
                }
            }

            if (isPlayerMoveFlag)
            {
                mPlayerDataTime += Time.deltaTime;
                // Unlike the timer, the accumulator is reset to zero, so any time past 0.2 seconds
                // is dropped.
                if (mPlayerDataTime > 0.2f)
                {
                    if (CreateScene.mPlayerObject != null && Vector3.Distance(CreateScene.mPlayerObject.transform.position, playerEndPosition) < 2f)
                    {
                        // The flag is cleared only when a handler is set, so without one the check
                        // keeps polling.
                        if (PlayerMoveEndEvent != null)
                        {
                            PlayerMoveEndEvent(0);
                            isPlayerMoveFlag = false;
                        }
                    }
                    mPlayerDataTime = 0f;
                }
            }

            if (isNPCMoveFlag)
            {
                mNPCDataTime += Time.deltaTime;
                if (mNPCDataTime > 0.2f)
                {
                    if (CreateScene.mNPCObjectList.Count > 0)
                    {
                        for (int i = 0, imax = CreateScene.mNPCObjectList.Count; i < imax; i++)
                        {
                            // Any NPC in the list within 2 units of the target ends the check, and
                            // the loop stops at the first one.
                            if (Vector3.Distance(CreateScene.mNPCObjectList[i].transform.position, npcEndPosition) < 2f)
                            {
                                if (NPCMoveEvent != null)
                                {
                                    NPCMoveEvent(0);
                                    isNPCMoveFlag = false;
                                    break;
                                }
                            }
                        }
                    }
                    mNPCDataTime = 0f;
                }
            }
        }
	}

	/// <summary>
	/// With isAdd left false the timer counts down. The passed delegate replaces every earlier
	/// subscriber rather than being added.
	/// </summary>
	public void SetTime(float startTime , float endTime , bool isAdd = false , VoidIntBoolDelegate timeChangeEvent = null ){
        mStartTime = startTime;
		mCurTime = startTime;
		mEndTime = endTime;
        isAddTime = isAdd;
        isTimeFlag = true;
        TimeChangeEvent = timeChangeEvent;       
	}

    public void SetNatureTime(float startTime , VoidIntDelegate timeNatureChangeEvent = null)
    {
        mNatureTime = startTime;
        isNatureTimeFlag = true;
        TimeNatureChangeEvent = timeNatureChangeEvent;
    }

	public void SetPlayerMoveEnd(Vector3 endPosition ,VoidIntDelegate playerMoveEndEvent = null){
		playerEndPosition = endPosition;
		isPlayerMoveFlag = true;
		PlayerMoveEndEvent = playerMoveEndEvent;
	}

    public void SetNPCMoveEnd(Vector3 endPosition, VoidIntDelegate npcMoveEvent = null)
    {
        npcEndPosition = endPosition;
        isNPCMoveFlag = true;
        NPCMoveEvent = npcMoveEvent;
    }
}
