/*
 * Plays the cutscene named cutsceneName and shows the seconds since Play in mTime each frame until
 * Stop. It also copies runType into GlobalVariable_Unity._runType on Awake and whenever RunType is
 * set.
 */
using UnityEngine;

public class ShowCutsceneTime : MonoBehaviour
{
	public UILabel mTime;
	public string cutsceneName = string.Empty;
	public emRunType runType = emRunType.rt_skill_dev;
	private bool isShowCutsceneTime;
	private float dataTime;
	private Cutscene c;

	public emRunType RunType 
	{ 
		set 
		{ 
			GlobalVariable_Unity._runType = runType = value; 	
		} 
	}

	private void Awake()
	{
		GlobalVariable_Unity._runType = runType ;
	}

	void Update()
	{
		if (isShowCutsceneTime)
		{
			dataTime += Time.deltaTime;
			mTime.text = dataTime.ToString();
		}
	}

	public void Play()
	{
		c = Cutscene.Find(cutsceneName);
		if (c != null)
		{
			c.Play();
			dataTime = 0;
			isShowCutsceneTime = true;
		}
		else
		{
			Debug.LogError("没有找到ID为" + cutsceneName + "的剧情");
		}
	}

	public void Stop()
	{
		if (c != null)
			c.Stop();
		isShowCutsceneTime = false;
	}
}
