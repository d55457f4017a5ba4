/// <summary>
/// Player-side variant with no patrol: each Update picks a target at practically unlimited range
/// and quits once one exists. Being hit dispatches the attacker to the enemy group, or quits when
/// there is no group. OnActive and OnDeactive hook and unhook the damage delegate.
/// </summary>
public class AIAction_GuanQia_Player : AIAction
{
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
		targetId = -1;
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
		if (_aiObj._d_get_target_nearby != null)
		{
			targetId = _aiObj._d_get_target_nearby(9999.9f);
		}
		if (targetId > 0)
		{
			Quit(emChildIndex.ci_0);
		}
	}

	public void OnReduceLife(int atkId)
	{
		if (_param._enemyGroup != 0)
		{
			AIObj.Dispatch(_param._enemyGroup, atkId);
		}
		else
		{
			Quit(emChildIndex.ci_0);
		}
	}
}
