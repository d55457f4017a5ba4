/*
 * Keeps its GameObject alive across scene loads, then disables this component while leaving the
 * object active.
 */
using UnityEngine; 


public class NoDestroy : MonoBehaviour 
{	
    void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		enabled = false;
	}
}
