/*
 * Plays a full-screen movie from the Movie path with a black background, and draws a prompt button
 * near the top right on each GUI pass with a skin loaded from Resources.
 */
using UnityEngine;

[AddComponentMenu("Cutscene/Events/Play Movie ")]
[CutsceneEventOverrideName("Play Movie ")]
public class Event_PlayMovie : CutsceneEvent
{

	public string movTextureName = string.Empty;
	
	
	public string playNextCutscene = string.Empty;
	
	public bool mobileClickTake = false;
	
	public string hidePrompt = "跳过视频";
	
	private GUISkin skin = null;
	
	private void Start () 
	{
		skin = (GUISkin)Resources.Load("GUI",typeof(GUISkin));
	}
	
	public void PlayMovie()
	{

		string name = "Movie/" + movTextureName;
		if (mobileClickTake)
		{
			// CancelOnInput lets a touch stop the movie; Hidden shows no controls and ignores
			// input.
			Handheld.PlayFullScreenMovie(name,Color.black,FullScreenMovieControlMode.CancelOnInput);
		}else
		{
			Handheld.PlayFullScreenMovie(name,Color.black,FullScreenMovieControlMode.Hidden);
		}
	}

	void OnGUI()
	{
		GUI.Button(new Rect(Screen.width - 150,-10,120,80),hidePrompt,skin.button);
		
	}
}
