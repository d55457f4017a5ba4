/*
 * Walks an NPC through patrol points, each with its own wait time. processpathpoint picks the
 * point and hands TimeManager its wait and On_Invoke. On_Invoke sets the flags that let Update
 * call _moveto once. Later frames poll the nav agent until it is within stopping distance, then
 * call _stopmove and go on to the next point. With loop 0 the walk ends after the last point.
 * Other values, except -1, wrap around to the first point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCMovePoint : MonoBehaviour
{
	
	public   int				uniqueId = 0;
	public   int				npcIndex = 0;
	public   int				loop = 0;
	public   int				curidx = 0;
	public   float				CurTime = 0;
	public   Vector3			mCurrPoint = new Vector3();
	public   EntityController	_entityController = null;
	public   List<float>		timeDuringlist = null;
	public   List<Vector3>		patrolPointList = null;
	public VoidVector3Delegate _moveto;
	public VoidDelegate _stopmove;
	static     int         ssss_ss = 0;
	private bool flag;
	private bool ismove;
	
	
	void Start()
	{
		flag = false;
		ismove = false;
		// Patrolling starts only when loop is not -1 and both lists have the same non-zero count.
		if (loop!=-1 && patrolPointList.Count != 0 && timeDuringlist.Count == patrolPointList.Count) 
		{
			curidx = 0;
			processpathpoint();
		}
	}
	void processpathpoint()
	{
		// With three points and loop 0, the call after the third point sees curidx 3 and stops.
		// With any other loop value, curidx resets to 0.
		if (loop == 0) 
		{
			if (curidx >= patrolPointList.Count) 
			{
				flag = false;
				return; 
			}
		}
		else
		{
			if (curidx >= patrolPointList.Count) 
			{
				curidx = 0; 
			}
		}
		mCurrPoint = patrolPointList [ curidx];
		CurTime = timeDuringlist[ curidx];
		
		ssss_ss ++ ;
		TimeManager.End(On_Invoke);
		TimeManager.Begin(CurTime, On_Invoke);
		
		// The index moves forward after the point is read, so it always names the next point.
		curidx++;
	}
	float On_Invoke()
	{
		flag = true;
		ismove = true;
		return -1;
	}
	
	float On_DelayStop()
	{
		processpathpoint();
		return -1;
	}
	
	
	void    Update    ()
	{
		// flag stays false while waiting for the timer and after the walk has ended.
		if (flag == false) {
			return ;
		}
		movenpc();
	}
	
	void movenpc()
	{
		// The first frame after the timer fires only issues the move. Later frames check whether
		// the agent has arrived.
		if (ismove == true) {
			_moveto (mCurrPoint);
			ismove = false;
		}
		else
		{
			
			// Arrival means the remaining distance is within the agent's stopping distance. At
			// that point the next point is scheduled.
			if (_entityController.navMeshAgent.remainingDistance <= _entityController.navMeshAgent.stoppingDistance) {
				_stopmove();
				flag = false;
				ismove = false;
				processpathpoint ();
			}
		}
	}
}
