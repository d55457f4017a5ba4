/*
 * Spawns a wave through a callback at each wave transform's position and counts the live units.
 * When reported deaths bring that count to zero, it schedules the next wave two seconds later.
 */
using UnityEngine;

public class BattleUnitBuilder:MonoBehaviour
{
    public static BattleUnitBuilder _instance = null;    
    public VoidVector3Delegate _onUnitBuild = null;

    public Transform[] _wave = null;
    private int _liveCount = 0;

    private bool _building = false;

    void Awake()
    {
        _instance = this;
    }

    public void BuildWave()
    {
        if (_wave != null)
        {
            for (int i = 0, imax = _wave.Length; i < imax; i++)
            {
                if (_onUnitBuild != null)
                {
                    _onUnitBuild(_wave[i].position);
                    _liveCount++;
                }
            }

            _building = false;
        }
    }

    public void OnUnitDead()
    {
        // Deaths reported during the two-second wait before the next wave are ignored and not
        // subtracted.
        if (_building)
        {
            return;
        }

        _liveCount--;

        if (_liveCount <= 0)
        {
            Invoke("BuildWave", 2.0f);
            _building = true;
        }
    }
}
