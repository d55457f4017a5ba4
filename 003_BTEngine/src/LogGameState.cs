/*
 * Forwards Unity's OnGUI callback to the optional onGUI delegate on every GUI pass.
 */
using UnityEngine;

public class LogGameState : MonoBehaviour 
{
    public VoidDelegate onGUI;

	void Awake()
	{

	}

	void OnGUI()
	{
		if(onGUI!=null)
			onGUI();
	}
}
