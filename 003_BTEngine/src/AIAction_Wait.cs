/// <summary>
/// Waits the attack wait time, or the crazy wait time when crazyState is set at activation, then
/// quits. The timer restarts on each activation.
/// </summary>
public class AIAction_Wait : AIAction
{
	private float _timeDelta;

	private float _time;

	public override void OnActive()
	{
		_timeDelta = 0f;
		if (_aiObj.crazyState)
		{
			_time = _param._crazyAttackWaitTime;
		}
		else
		{
			_time = _param._attackWaitTime;
		}
	}

	public override void OnDeactive()
	{
	}

	public override void OnInterrupt()
	{
	}

	public override void Update(float timeDelta)
	{
		_timeDelta += timeDelta;
		if (_timeDelta >= _time)
		{
			_timeDelta = 0f;
			Quit(emChildIndex.ci_0);
		}
	}
}
