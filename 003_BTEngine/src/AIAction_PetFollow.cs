/*
 * Makes a pet follow its master on a check once per second. If _d_get_target_master returns a
 * target id, the pet adopts it and quits. Otherwise it walks to _d_get_pet_move_target: every
 * check when it is 3 or more units from the master's edge, or at random 2 to 5 second intervals
 * when closer. Being hit also adopts the attacker and quits.
 */
using System;
using UnityEngine;

public class AIAction_PetFollow : AIAction
{
	private float _timeUpdate = 1f;

	private float _timeNearby = 3f;

	private float _timeUpdateDelta;

	private float _timeNearbyDelta;

	private bool _nearbyFlag;

	public override void OnActive()
	{
		_aiObj._d_reduce_life += OnReduceLife;
	}

	public override void OnDeactive()
	{
		_aiObj._d_reduce_life -= OnReduceLife;
	}

	public override void OnInterrupt()
	{
	}

	public override void Update(float timeDelta)
	{
		_timeUpdateDelta += timeDelta;
		if (_timeUpdateDelta < _timeUpdate)
		{
			return;
		}
		int num = _aiObj._d_get_target_master();
		if (num > 0)
		{
			if (_aiObj._d_show_bubble != null)
			{
				_aiObj._d_show_bubble(_param._findTargetTextID);
			}
			_aiObj.targetId = num;
			Quit(emChildIndex.ci_0);
		}
		else
		{
			Vector3 vector = _aiObj._d_get_master_position();
			// A zero master position is treated as no master, so the pet stays put.
			if (vector.sqrMagnitude > 0f)
			{
				Vector3 vector2 = _aiObj._d_get_position();
				float num2 = Vector3.Distance(vector, vector2);
				float num3 = _aiObj._d_get_self_radius();
				float num4 = _aiObj._d_get_master_radius();
				// The gap is measured edge to edge: centers 5 apart with radii 0.5 and 1 give 3.5,
				// which counts as far.
				num2 -= num3 + num4;
				if (num2 >= 3f)
				{
					_nearbyFlag = false;
				}
				else
				{
					_nearbyFlag = true;
				}
				int num5 = 1;
				// Close pets move with type 2 and far ones with type 1.
				if (num2 < 3f)
				{
					num5 = 2;
				}
				else
				{
					num5 = 1;
				}
				if (_nearbyFlag)
				{
					// Adds the whole elapsed check interval, about 1 s, because this code runs
					// only once per _timeUpdate.
					_timeNearbyDelta += _timeUpdateDelta;
					if (_timeNearbyDelta >= _timeNearby)
					{
						_timeNearby = UnityEngine.Random.Range(2f, 5f);
						Vector3 vector3 = _aiObj._d_get_pet_move_target();
						_aiObj._d_move_to(vector3, num5);
						_timeNearbyDelta = 0f;
					}
				}
				else
				{
					Vector3 vector4 = _aiObj._d_get_pet_move_target();
					_aiObj._d_move_to(vector4, num5);
				}
			}
		}
		// Restarts the one-second wait, even after a Quit.
		_timeUpdateDelta = 0f;
	}

	public void OnReduceLife(int atkId)
	{
		_aiObj.targetId = atkId;
		Quit(emChildIndex.ci_0);
	}
}
