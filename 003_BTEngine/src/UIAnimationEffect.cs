/*
 * Animates the attached NGUI sprite by switching its sprite name to spriteName_1 through
 * spriteName_count, advancing one frame each time speed seconds have passed.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UIAnimationEffect : MonoBehaviour {

    /// <summary>
    /// 更新时间
    /// </summary>
    public float speed = 1.0f;

    /// <summary>
    /// 绑定的图片
    /// </summary>
    public string spriteName = string.Empty;

    /// <summary>
    /// 动画图片数量
    /// </summary>
    public int count = 0;
    /// <summary>
    /// 是否自动开始动画
    /// </summary>
    public bool playOnAwake = false;

     private UISprite mUISprite;

     private float dataTime = 0.0f;

     private int curIndex = 0;

     private bool isPlay = false;
     // Use this for initialization
    void Awake()
    {
        mUISprite = base.GetComponent<UISprite>();
        // The animation plays on its own only when playOnAwake is set; otherwise it waits for
        // Play.
        isPlay = playOnAwake;
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (!isPlay)
            return;
        dataTime += Time.deltaTime;

        if(dataTime < speed)
            return;
        dataTime = 0.0f;
        curIndex++;
        // Frames are numbered from 1 and wrap after the last one. For example, count 3 cycles
        // through _1, _2, _3, _1.
        if(curIndex > count){
           curIndex = 1;
        }
        mUISprite.spriteName = spriteName +"_"+curIndex;
	}

    public void Play()
    {
         isPlay = true;
    }
}
