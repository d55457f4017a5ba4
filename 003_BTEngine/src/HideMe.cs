/*
 * Deactivates the GameObject this component is attached to whenever Hide is called.
 */
using UnityEngine;

public class HideMe : MonoBehaviour {

	public void Hide() {
		this.gameObject.SetActive (false);
	}
}
