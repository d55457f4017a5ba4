/*
 * Each frame, if flag is set and the root's layer differs from layer, moves the whole hierarchy to
 * layer. rotf 1 turns rotatransfrom 25 degrees per second about local X, rotf 3 or 4 turns it
 * about local Z, and other values leave it still.
 */
using UnityEngine;


public class WeapModelParam : MonoBehaviour
{
	public Transform topleft;
	public Transform bottomright;
	public int layer = 0;
	public bool flag = false;
	public GameObject[] tr;
	public Transform rotatransfrom;
	public int rotf = 0;
	// Use this for initialization
	void Start ()
	{
		
	}
	// Update is called once per frame
	void Update ()
	{
		if(flag && layer != gameObject.layer)
		{
			NGUITools.SetLayer(this.gameObject, layer);	
		}
		if( rotatransfrom != null)
		{
			if(rotf == 1)
			{
				rotatransfrom.Rotate(-25 * Time.deltaTime, 0f, 0f, Space.Self);
			}
			else if(rotf == 3 || rotf == 4)
			{
				rotatransfrom.Rotate(0f, 0f, -25 * Time.deltaTime, Space.Self);
			}
		}
	}
}
