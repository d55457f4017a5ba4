/*
 * Forwards trigger entries and string events from this object to the EventDispatcher listeners
 * registered under _id.
 */
using UnityEngine; 

public class EventReciver : MonoBehaviour {

	public  int _id;
	
	public void OnTriggerEnter(Collider col)
	{
	    EventDispatcher.Dispatch(_id, col);
	}
	
	public void OnEvent(string str)
	{
	    EventDispatcher.Dispatch(_id, str);
	}
}
