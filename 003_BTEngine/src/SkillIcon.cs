/*
 * Turns presses, clicks and drags on a skill icon into UIEvent_SkillIconMsg dispatches that carry
 * the icon itself, with 1 for a press and 0 for a click or drag.
 */
using UnityEngine;

public class SkillIcon : MonoBehaviour
{
	public UISprite skillsp;
	public UILabel mDesclbl;

	public int skillid;
	public int skilllevel;
	public int skilladvlevel;

	public int Parma1;
	public int Parma2;
	// Use this for initialization
	void Start()
	{
	}

	public void OnPressed()
	{
		EventDispatcher.Dispatch((int)UIEventType.UIEvent_SkillIconMsg, this, 1);
    }

	public void OnClicked()
	{
		EventDispatcher.Dispatch((int)UIEventType.UIEvent_SkillIconMsg, this, 0);
	}


	public void OnDraged()
	{
		EventDispatcher.Dispatch((int)UIEventType.UIEvent_SkillIconMsg, this, 0);
    }

}
