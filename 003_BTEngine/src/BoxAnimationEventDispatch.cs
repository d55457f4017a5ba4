/*
 * Forwards animation events under id to EventDispatcher, ignoring them while id is -999.
 */
using UnityEngine;

public class BoxAnimationEventDispatch : MonoBehaviour {

	public int id = -999;
	public void OnAnimEvent(string str)
	{
        if (id != -999) {
            EventDispatcher.Dispatch (id, str);
        }
	}
}
