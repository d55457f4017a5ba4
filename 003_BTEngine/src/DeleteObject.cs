using UnityEngine;

public class DeleteObject : MonoBehaviour {
    public objectType mTargetObject;    //物体类型
    public GameObject mTarget = null;

	// Use this for initialization
	void Start () {
       
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
