/*
 * Keeps a fighter in a distance band around its target until the attack interval runs out or the
 * target is lost, then quits. Crazy state uses its own interval. It backs off when too close and
 * closes in when too far. When well inside the band, it periodically strafes left or right for
 * _timeStupidMove seconds while facing the target.
 */
using UnityEngine;

public class AIAction_Space : AIAction
{
	private float _timeDelta;
	private float _time;
	private float _timeStupidMove = 0.2f;

	private float _timeStupidMoveDelta;

	private float _timeStupidMoveEnableDelta;

	private float _timeStupidMoveEnable;

	private bool _stupidMove;

	private int _moveDir;

	public override void OnActive()
	{
		fg = 0f;
		if (_aiObj.crazyState)
		{
			_time = _param._crazyNormalAttackInterval;
		}
		else
		{
			_time = _param._normalAttackInterval;
		}
		_stupidMove = false;
		_timeDelta = 0f;
		_timeStupidMoveDelta = 0f;
		_timeStupidMoveEnableDelta = 0f;
		_timeStupidMove = _param._stupidMoveTime;
		_timeStupidMoveEnable = _param._strategyMoveInterval;
	}

	public override void OnDeactive()
	{
		_aiObj._d_look_at_target(-1);
	}

	public override void OnInterrupt()
	{
	}

	public override void Update(float timeDelta)
	{
		_timeDelta += timeDelta;
		// Quit's result is checked, so if it returns false the action keeps moving this frame.
		if (_timeDelta >= _time && Quit(emChildIndex.ci_0))
		{
			return;
		}
		if (_aiObj.targetId < 0 && Quit(emChildIndex.ci_0))
		{
			return;
		}
		if (_stupidMove)
		{
			_timeStupidMoveDelta += timeDelta;
			if (_timeStupidMoveDelta >= _timeStupidMove)
			{
				_timeStupidMoveDelta = 0f;
				_stupidMove = false;
				_aiObj._d_stop_move();
				_aiObj._d_look_at_target(-1);
			}
			else if (_moveDir == 0)
			{
				_aiObj._d_move_left(_aiObj.targetId);
			}
			else
			{
				_aiObj._d_move_right(_aiObj.targetId);
			}
		}
		else
		{
			Vector3 vector = _aiObj._d_get_position();
			Vector3 vector2 = _aiObj._d_get_target_position(_aiObj.targetId);
			// Points from the target toward this object; retreat and approach positions lie along
			// this line.
			Vector3 vector3 = vector - vector2;
			vector3.Normalize();
			float num = Vector3.Distance(vector, vector2);
			// Example: escape 3 and delta 1 retreat to 4 from the target; trace 10 and delta 2
			// approach to 8. Strafing only builds up between 3.5 and 9.
			if (num < _param._escapeDistance)
			{
				_aiObj._d_move_to(vector2 + vector3 * (_param._escapeDistance + _param._escapeDeltaDistance), _param._escapeMoveType);
			}
			else if (num > _param._traceKeepDistance)
			{
				_aiObj._d_move_to(vector2 + vector3 * (_param._traceKeepDistance - _param._traceDeltaDistance), _param._traceMoveType);
			}
			else if (num >= _param._escapeDistance + _param._escapeDeltaDistance * 0.5f && num <= _param._traceKeepDistance - _param._traceDeltaDistance * 0.5f)
			{
				// The strafe timer only grows while the fighter is inside this inner band.
				_timeStupidMoveEnableDelta += timeDelta;
				if (_timeStupidMoveEnableDelta >= _timeStupidMoveEnable)
				{
					_aiObj._d_stop_move();
					_stupidMove = true;
					_moveDir = UnityEngine.Random.Range(0, 2);
					_timeStupidMoveEnableDelta = 0f;
					// Faces the target while strafing. Facing is released with -1 when the strafe
					// ends and in OnDeactive.
					_aiObj._d_look_at_target(_aiObj.targetId);
				}
			}
		}
	}
}
