/*
 * Runs a stage guard that waits, then scans a view sector for a target while walking to its start
 * point and then back and forth along a patrol path. It hands control on through Quit once it
 * sights a target, its enemy group reports one, or it is hit. OnActive hooks the damage delegate
 * and the group listener, and OnDeactive unhooks them, so the two calls must be paired. The chosen
 * target is kept in the shared AI object, not in this action. Every Update also switches on the
 * object's fight mode when any target is within 10 units.
 */
using System;
using UnityEngine;

public class AIAction_GuanQia : AIAction
{
	/// <summary>
	/// OnActive starts this in sleep through DoSleep, and sleep gives way to search. The
	/// select-skill, use-skill and dead states do nothing here.
	/// </summary>
	private emAIObjState _state = emAIObjState.aios_default;
	private float _timeSleepDelta;

	private float _timeSleep;

	private float _timeMoveDelta;

	private float _timeMove;

	private float _timeShowBubbleDelta;

	/// <summary>
	/// Set once the guard stands within 0.2 of _startPos on the ground plane. Until then, search
	/// moves it to the start instead of patrolling.
	/// </summary>
	private bool _moveToStartFlag;

	private int _curPatrolIndex;

	private int _lastPatrolIndex;

	/// <summary>
	/// Direction along the path: false walks up the indices and true walks back down, so a 3-point
	/// path is walked 0,1,2,1,0,1 and so on.
	/// </summary>
	private bool _patrolFlag;

	private bool _fightFlag;

	public int targetId
	{
		get
		{
			return _aiObj.targetId;
		}
		set
		{
			_aiObj.targetId = value;
		}
	}

	public override void OnActive()
	{
		DoSleep(0f);
		_fightFlag = false;
		targetId = -1;
		_moveToStartFlag = false;
		_aiObj._d_reduce_life += OnReduceLife;
		AIObj.AddListener(_param._enemyGroup, OnGroupFindTarget);
		_aiObj._d_show_patrol_view(true);
		// Fills an existing but empty path with 5 random points, each offset from the start by 0
		// to _patrolRandomRadius along +x and +z at start height. For example, radius 4 keeps all
		// points in a 4 by 4 square on one side of the start.
		if (_param._patrolPath != null && _param._patrolPath.Count == 0 && _param._patrolRandomRadius > 0f)
		{
			_param._patrolPath.Clear();
			for (int i = 0; i < 5; i++)
			{
				Vector3 item = new Vector3(_param._startPos.x + UnityEngine.Random.Range(0f, _param._patrolRandomRadius), _param._startPos.y, _param._startPos.z + UnityEngine.Random.Range(0f, _param._patrolRandomRadius));
				_param._patrolPath.Add(item);
			}
		}
	}

	public override void OnDeactive()
	{
		_aiObj._d_show_patrol_view(false);
		_aiObj._d_reduce_life -= OnReduceLife;
		AIObj.RemoveListener(_param._enemyGroup, OnGroupFindTarget);
	}

	public override void OnInterrupt()
	{
	}

	public override void Update(float timeDelta)
	{
		switch (_state)
		{
		case emAIObjState.aios_sleep:
			_timeSleepDelta += timeDelta;
			if (_timeSleepDelta >= _timeSleep)
			{
				_state = emAIObjState.aios_search_target;
			}
			break;
		case emAIObjState.aios_search_target:
			// Search only runs while no target is held (targetId below 0). While a target is held,
			// this state does nothing but the fight-mode check at the end.
			if (targetId < 0)
			{
				if (_aiObj._d_get_target_sector != null)
				{
					targetId = _aiObj._d_get_target_sector(_param._viewRadius, _param._viewAngle);
				}
				// The patrol bubble repeats every _patrolTextTimeSpan seconds of searching; a span
				// of 5 shows it at about 5, 10 and 15 s.
				_timeShowBubbleDelta += timeDelta;
				if (_timeShowBubbleDelta >= _param._patrolTextTimeSpan)
				{
					if (_aiObj._d_show_bubble != null)
					{
						_aiObj._d_show_bubble(_param._patrolTextID);
					}
					_timeShowBubbleDelta = 0f;
				}
				if (targetId > 0)
				{
					_fightFlag = true;
					_state = emAIObjState.aios_select_skill;
					// With a group, the target is broadcast through AIObj.Dispatch to listeners
					// added with AddListener, as OnActive does with OnGroupFindTarget. Without a
					// group, this guard shows its bubble and quits by itself.
					if (_param._enemyGroup != 0)
					{
						AIObj.Dispatch(_param._enemyGroup, targetId);
					}
					else
					{
						if (_aiObj._d_show_bubble != null)
						{
							_aiObj._d_show_bubble(_param._findTargetTextID);
						}
						Quit(emChildIndex.ci_0);
					}
					return;
				}
				if (_aiObj._d_get_position != null && _aiObj._d_move_to != null && !_fightFlag)
				{
					Vector3 vector = _aiObj._d_get_position();
					if (!_moveToStartFlag)
					{
						Vector3 startPos = _param._startPos;
						// Heights are zeroed so only horizontal distance counts against the 0.2
						// arrival threshold.
						vector.y = 0f;
						startPos.y = 0f;
						if (Vector3.Distance(vector, startPos) < 0.2f)
						{
							_moveToStartFlag = true;
							if (_param._patrolPath != null && _param._patrolPath.Count > 1)
							{
								_aiObj._d_move_to(_param._patrolPath[_curPatrolIndex], _param._startMoveType);
							}
						}
						else
						{
							_aiObj._d_move_to(_param._startPos, _param._startMoveType);
						}
					}
					else
					{
						if (_param._patrolPath == null || _param._patrolPath.Count <= 1)
						{
							// With fewer than two path points there is nothing to patrol, so the
							// guard stays where it is.
							break;
						}
						Vector3 vector2 = _param._patrolPath[_curPatrolIndex];
						vector.y = 0f;
						vector2.y = 0f;
						if (Vector3.Distance(vector, vector2) < 0.2f)
						{
							// On arrival the index steps one point and DoPatrolStand starts the
							// pause. At an end point only the direction flips, and the index moves
							// back on the following frame.
							if (!_patrolFlag)
							{
								if (_curPatrolIndex + 1 >= _param._patrolPath.Count)
								{
									_patrolFlag = true;
								}
								else
								{
									_curPatrolIndex++;
								}
							}
							else
							{
								if (_curPatrolIndex - 1 < 0)
								{
									_patrolFlag = false;
								}
								else
								{
									_curPatrolIndex--;
								}
							}
							if (_aiObj._d_stop_move != null)
							{
								_aiObj._d_stop_move();
							}
							DoPatrolStand(_param._patrolStandTime);
						}
						else
						{
							// Once the stand pause has elapsed, a move order to the current point
							// is issued. After _timeMove is zeroed, the order is reissued every
							// frame.
							_timeMoveDelta += timeDelta;
							if (_timeMoveDelta >= _timeMove)
							{
								_timeMove = 0f;
								_aiObj._d_move_to(_param._patrolPath[_curPatrolIndex], _param._patrolMoveType);
							}
						}
					}
				}
				else if (_fightFlag)
				{
					// After a fight has begun, the guard keeps picking any target at practically
					// unlimited range. Only when none is left does patrolling resume.
					if (_aiObj._d_get_target_nearby != null)
					{
						targetId = _aiObj._d_get_target_nearby(9999.9f);
					}
					if (targetId < 0)
					{
						_fightFlag = false;
					}
				}
			}
			break;
		case emAIObjState.aios_select_skill:
		case emAIObjState.aios_use_skill:
		case emAIObjState.aios_dead:
			break;
		}
		// Runs in every state, including sleep.
		if (!_aiObj._d_is_fight_active())
		{
			int num = _aiObj._d_get_target_nearby(10f);
			if (num > 0)
			{
				_aiObj._d_on_fight_active();
			}
		}
	}

	/// <summary>
	/// Called through the group listener; it adopts the reported target and quits whatever the
	/// current state.
	/// </summary>
	public void OnGroupFindTarget(int targetid)
	{
		targetId = targetid;
		if (_aiObj._d_show_bubble != null)
		{
			_aiObj._d_show_bubble(_param._findTargetTextID);
		}
		Quit(emChildIndex.ci_0);
	}

	/// <summary>
	/// Being hit starts a fight. With a group, the attacker is only dispatched and this method does
	/// not quit; without a group, it quits without setting a target.
	/// </summary>
	public void OnReduceLife(int atkId)
	{
		_fightFlag = true;
		_state = emAIObjState.aios_select_skill;
		if (_param._enemyGroup != 0)
		{
			AIObj.Dispatch(_param._enemyGroup, atkId);
		}
		else
		{
			Quit(emChildIndex.ci_0);
		}
	}

	public void DoSleep(float t)
	{
		// A time of 0 lets the next Update move straight to search.
		_timeSleep = t;
		_timeSleepDelta = 0f;
		_state = emAIObjState.aios_sleep;
	}

	public void DoPatrolStand(float t)
	{
		// Starts a pause of t seconds before the next patrol move order.
		_timeMoveDelta = 0f;
		_timeMove = t;
	}
}
