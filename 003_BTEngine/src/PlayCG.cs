/*
 * Plays a full-screen movie from the Movie folder, then reports completion through the static
 * PlayCGEvent. Init must be called to start it. Init adds a child audio object on non-Android
 * platforms and enables the skip prompt drawn in OnGUI.
 */
using UnityEngine;
using System.Collections;

public class PlayCG : MonoBehaviour {

	public static PlayCG instance=null;
	public static event VoidBoolDelegate PlayCGEvent;

	/// <summary>
	/// When true, the movie plays with CancelOnInput so a touch can skip it; otherwise controls are
	/// hidden.
	/// </summary>
	public bool isClickTake=false;
	//添加可以跳过视频，用来从游戏中读取视频名字

	public string movTextureName=string.Empty;
	public string hidePrompt="跳过视频";
	private GUISkin skin;
	
	private bool isMovie;
	private bool isPlay = true;
	
	private int movieWidth=1280;
	private int movieHeight=720;

	private AudioSource audio;
	private AudioListener mAudioListener;
	private GameObject mAudioObject;
	
	void Awake () {
		instance=this;
		skin = (GUISkin)Resources.Load("GUI", typeof(GUISkin));
		// Fits a 1280x720 frame to the screen while keeping its aspect ratio. For 2560x1080:
		// 2560*720/1280 = 1440 > 1080, giving height 1080, width 1920 and side offset 320. For
		// 1280x1024: width 1280, height 720 and top offset 152.
		if ((1.0f*Screen.width*movieHeight/movieWidth)>Screen.height)
		{
			curMovieHeight=Screen.height;
			curMovieWidth=(int)(Screen.height*1.0f*movieWidth/movieHeight);
			offsetWidth=(int)(Screen.width - Screen.height*1.0f*movieWidth/movieHeight )/2;
		}
		else
		{
			curMovieHeight=(int)(Screen.width*1.0f*movieHeight/movieWidth);
			curMovieWidth=Screen.width;
			offsetHeight=(int) (Screen.height-Screen.width*1.0f*movieHeight/movieWidth )/2;
		}
	}

	private int curMovieWidth;
	private int curMovieHeight;
	private int offsetWidth;
	private int offsetHeight;
	private bool isInit=false;
	
	public void Init()
	{
		isInit=true;
		if(Application.platform ==RuntimePlatform.Android)
		{
		}
		else
		{
			mAudioObject=new GameObject();
			mAudioObject.transform.parent=this.transform;
			audio=mAudioObject.AddComponent<AudioSource>();
			mAudioObject.AddComponent<AudioListener>();
		}
		
		PlayMovie();
	}
	
	private void Update()
	{
	}
	
	IEnumerator IPlayMovie(string path)
	{
		WWW www = new WWW(path);
		yield return www;
	}

    private void OnGUI()
    {
    	if(isInit==false)
    		return;
		if (skin != null)
		{
			GUI.Label(new Rect(Screen.width - 150, -10, 120, 80), hidePrompt,skin.button);
		}
    }
	
	public void PlayMovie()
    {
		string movURl="Movie/"+movTextureName;
		if (isClickTake==true)
		{
			Handheld.PlayFullScreenMovie(movURl, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}
		else
		{
			Handheld.PlayFullScreenMovie(movURl, Color.black, FullScreenMovieControlMode.Hidden);
		}
		// On handheld platforms PlayFullScreenMovie pauses the player until the movie ends, so
		// this fires after playback.
		PlayCGEndEvent(true);
    }

	public void PlayCGEndEvent(bool flag)
	{
		if (PlayCGEvent != null)
		{
			PlayCGEvent(flag);
			this.enabled=false;
			Destroy(mAudioObject);
		}
	}
}
