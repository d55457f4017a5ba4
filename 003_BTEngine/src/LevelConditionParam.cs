/*
 * Holds one level's pass settings: which condition type applies, the win, fail and three-star
 * criteria picked from their enums, and the enemy, NPC, text IDs, counts, times and texts each
 * criterion reads. The ID and count fields start at zero and the texts empty, while the two time
 * limits default to 180. curLife and isFinish start at 0 and false.
 */
using UnityEngine;

public class LevelConditionParam
{
    public eLevelConditionType levelCondition = eLevelConditionType.passWin;
    public eGamePassWinParam gamePassWin = eGamePassWinParam.allEnemyDeath;
    public eGamePassFailParam gamePassFail = eGamePassFailParam.playerDeath;
    public eThreeParam threeParam = eThreeParam.gamePassTime;
    public int mPassWinEnemyID = 0;
    public int mPassWinEnemyMonsterTextId = 0;
    public int mKillAssignEnemy = 0;
    public Vector3 mPassWinPlayerMoveEnd = Vector3.zero;
    public int mPassWinTimePass = 180;
    public int mPassFailEnemyID = 0;
    public int mPassFailTimeEnd = 180;    
    public int mThreeParamLastHP = 0;
    public int mThreeParamGamePassTime = 0;
    public int mThreeParamKillAnyEnemyNum = 0;
    public int mThreeParamKillAssignEnemyNum = 0;
    public int mThreeParamKillAssignEnemyID = 0;
    public int mThreeParamKillAssignEnemyMonsterTextId = 0;
    public int mThreeParamKillAssignNPCID = 0;
    public int mThreeParamKillAssignNPCMonsterTextId = 0;
    public int mThreeHitNum = 0;
    public string mDescribeStartText = string.Empty;
    public string mDescribeText = string.Empty;
    public string mGameDesStartText = string.Empty;
    public string mGameDesText = string.Empty;
    public int curLife = 0;
    public bool isFinish = false;
}
