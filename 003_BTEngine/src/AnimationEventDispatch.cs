/*
 * Forwards an animation event string to EventDispatcher under the entity controller's _id.
 */
using UnityEngine;

public class AnimationEventDispatch : MonoBehaviour {

	public EntityController _entityController;

	public void OnEvent(string str)
	{
		EventDispatcher.Dispatch (_entityController._id, str);
	}
}
