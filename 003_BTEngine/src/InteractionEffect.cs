using UnityEngine;

public class InteractionEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void StartPlay()
    {
	
	}

    public virtual void OutPlay()
    {

    }
}
