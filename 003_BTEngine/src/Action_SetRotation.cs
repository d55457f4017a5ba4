/*
 * Holds a target local Euler rotation for mRotationParent and enforces it every Update, including
 * in the editor; each setter changes one axis and applies it at once by calling Update.
 */
using UnityEngine;
[CutsceneEventOverrideName("SetRotation")]
[AddComponentMenu("Cutscene/Actions/SetRotation")]
[ExecuteInEditMode]
public class Action_SetRotation : CutsceneAction
{

    public GameObject mRotationParent;
    private Vector3 rotation;

	[CutsceneEventExclude]
	void Update () 
	{
	    if (mRotationParent != null && mRotationParent.transform.localEulerAngles != rotation)
		{
			mRotationParent.transform.localEulerAngles = rotation;
		}
	}

    public void SetRotation(Vector3 value)
    {
        rotation = value;
        this.Update();
    }

    [CutsceneActionAttribute("Set Rotation X")]
	public void SetRotationX(float value)
	{
        // The other axes keep their stored values, zero until set, so setting only X to 90 gives
        // (90, 0, 0) whatever the parent had.
        rotation.x = value;
        this.Update();
	}

	[CutsceneActionAttribute("Set Rotation Y")]
	public void SetRotationY(float value)
	{
		rotation.y = value;
		this.Update();
	}

    [CutsceneActionAttribute("Set Rotation Z")]
	public void SetRotationZ(float value)
	{
		rotation.z = value;
		this.Update();
	}
}
