/*
 * Performs a dodge. On activation it takes a fresh serial and picks a direction. On each throttled
 * update it asks the AIObj to dodge with that serial, and once the dodge is accepted it turns to
 * the direction and leaves through child ci_1. Init must set the dodge type before activation.
 */
using UnityEngine;

public class AIAction_DoDodge_Player : AIAction
{
    private bool _init = false;
    private emDodgeType _dodgeType = emDodgeType.dt_default;
    private int _dir = (int)emDodgeDir.dd_forward;
    private int _serialNumber = -1;

    public AIAction_DoDodge_Player()
		: base()
	{
	}
	
	public override void OnActive()
	{
        if(!_init) Debug.LogError("未初始化，检查代码 AIAction_DoDodge_Player:OnActive");

        _serialNumber = Common_SerialState.NewSerial();
        _dir = (int)emDodgeDir.dd_forward;

        // Thresholds are cumulative out of 10000: with {2500, 5000, 7500, 10000}, a draw of 6000
        // gives left. Draws above every threshold keep forward, and so does the default type.
        float rand = Random.Range(0f, 10000f);
        if (_dodgeType == emDodgeType.dt_atk)
        {
            if(rand <= _param._atkDodgeDir[0]) _dir = (int)emDodgeDir.dd_forward;
            else if(rand <= _param._atkDodgeDir[1]) _dir = (int)emDodgeDir.dd_back;
            else if(rand <= _param._atkDodgeDir[2]) _dir = (int)emDodgeDir.dd_left;
            else if(rand <= _param._atkDodgeDir[3]) _dir = (int)emDodgeDir.dd_right;
        }
        else if (_dodgeType == emDodgeType.dt_def)
        {
            if (rand <= _param._defDodgeDir[0]) _dir = (int)emDodgeDir.dd_forward;
            else if (rand <= _param._defDodgeDir[1]) _dir = (int)emDodgeDir.dd_back;
            else if (rand <= _param._defDodgeDir[2]) _dir = (int)emDodgeDir.dd_left;
            else if (rand <= _param._defDodgeDir[3]) _dir = (int)emDodgeDir.dd_right;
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
        if (_aiObj._d_do_dodge(_serialNumber))
        {
            _aiObj._d_rotate_to_dir(_dir);

            // Without a ci_1 child the action stays unfinished and retries the dodge on the next
            // update.
            if (Quit(emChildIndex.ci_1))
            {
            }
        }
	}

    public void Init(emDodgeType dodgeType)
    {
        _dodgeType = dodgeType;
        _init = true;
    }
}
