/*
 * Runs a marquee light: one frame in pathGameObject is lit at a time, and the light steps backward
 * through the array, wrapping from the first frame to the last. It stays idle until DataReset
 * starts it. After ring frames the step interval switches from beginrate to endrate. The fourth
 * time the light lands on EndPos at endrate, it stops and raises HorseEndCall.
 */
using UnityEngine;

public class RunHorseEffect : MonoBehaviour
{
    /// <summary>
    /// 灯框数组
    /// </summary>
    public GameObject[] pathGameObject;

    public int beginPos = 0;

    /// <summary>
    /// 结束标志
    /// </summary>
    public int ring = 5;

    /// <summary>
    /// 停止位置
    /// </summary>
    public int EndPos = 3;

    private float rate = 0f;

    /// <summary>
    /// 开始速度
    /// </summary>
    public float beginrate;

    /// <summary>
    /// 减速速度
    /// </summary>
    public float endrate;

    /// <summary>
    /// 闪烁时间
    /// </summary>
    public float timer = 0.2f;

    /// <summary>
    /// True means stopped; Start sets it so nothing runs before DataReset.
    /// </summary>
    private bool isLock = false;

    /// <summary>
    /// Landings on EndPos at endrate still left before stopping.
    /// </summary>
    private int count = 4;

    void Start()
    {
        rate = beginrate;
        isLock = true;
    }

    void RunTestCode()
    {
        DataReset(3);
    }

    void Update()
    {
        if (!isLock)
        {
            RunLightEffect();
        }
    }

    private void RunLightEffect()
    {
        if (timer > rate)
        {
            timer = 0;

            // With 8 frames the lit order is 0, 7, 6, …, 1, 0.
            if (beginPos < 0)
            {
                beginPos = pathGameObject.Length - 1;
            }

            foreach (GameObject ds in pathGameObject)
            {
                ds.GetComponent<UIObjList>().mGameObject[0].gameObject.SetActive(false);

            }
            pathGameObject[beginPos].GetComponent<UIObjList>().mGameObject[0].SetActive(true);


            if (SysOpenCallEvent.HorseFrameNewPosCall != null)
            {
                SysOpenCallEvent.HorseFrameNewPosCall();
            }

            if (beginPos == EndPos)
            {
                if (rate == endrate)
                {
                    count -= 1;
                    if (count == 0)
                    {
                        isLock = true;
                        if (SysOpenCallEvent.HorseEndCall != null)
                        {
                            SysOpenCallEvent.HorseEndCall();
                        }
                    }
                }
            }
            beginPos -= 1;

        }
        timer += Time.deltaTime;

        // ring counts frames, not steps; rate stays at endrate after it reaches zero until
        // DataReset.
        ring -= 1;

        if (ring == 0)
        {
            rate = endrate;
        }
    }


    /// <summary>
    /// Restarts from frame 0 with 100 frames at beginrate; an out-of-range stop index becomes 0.
    /// </summary>
    public void DataReset(int endpos)
    {
        if (endpos >= pathGameObject.Length)
            endpos = 0;
        ring = 100;
        rate = beginrate;
        isLock = false;
        beginPos = 0;
        EndPos = endpos;
        count = 4;
    }
}
