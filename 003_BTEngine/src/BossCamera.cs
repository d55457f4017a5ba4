/*
 * While iflag is set and all references exist, sets follow.angle each frame from where the player
 * stands relative to the boss.
 */
using UnityEngine;

public class BossCamera : MonoBehaviour {

	public Transform BossTrans;
	public Transform PlayerTransForm;
	public Transform CameraTrans;
	public SmoothFollow follow;
	public bool iflag=false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(!iflag)return;
		if(follow==null || BossTrans==null || PlayerTransForm ==null || CameraTrans==null)
		{
				return ;

		}
				
		// Vector3.Angle is unsigned, 0 to 180; the tests below widen it by quadrant, e.g. a player
		// at larger x and z with 30 degrees gives 210, and equal x or z keeps the raw angle.
		float angleY=Vector3.Angle(PlayerTransForm.position-BossTrans.position,BossTrans.forward);
	

		if(BossTrans.position.x<PlayerTransForm.position.x )
		{
			if(BossTrans.position.z<PlayerTransForm.position.z )
			{
				angleY=180+angleY;
			}
		}

		if(BossTrans.position.x>PlayerTransForm.position.x )
		{
			if(BossTrans.position.z<PlayerTransForm.position.z )
			{
				angleY=180-angleY;
			}
		}


		if(BossTrans.position.x<PlayerTransForm.position.x )
		{
			if(BossTrans.position.z>PlayerTransForm.position.z )
			{
				angleY=angleY-180;
			}
		}


		if(BossTrans.position.x>PlayerTransForm.position.x )
		{
			if(BossTrans.position.z>PlayerTransForm.position.z )
			{
				angleY=180-angleY;
			}
		}

		follow.angle=angleY;  
	}


}
