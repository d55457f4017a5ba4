/*
 * When its event process ends, the object reports its own death to CreateScene and then destroys
 * itself.
 */
using UnityEngine;

public class PlayGuidObject : MonoBehaviour {

	// Use this for initialization
	private void Start () {

	}
	
	// Update is called once per frame
	private void Update () {
		
	}	
	
	public void OnEventProcessEnd() {
		CreateScene.OnCommunicateDeath(this.gameObject);
		Object.Destroy(this.gameObject);
	}
}
