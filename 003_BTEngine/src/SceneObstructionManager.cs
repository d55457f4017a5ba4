/*
 * Data-only component describing one obstruction: its key (wave and group), its target object, and
 * for both birth and out a trigger type, a prerequisite wave and group, radius and time
 * thresholds, and a control action. ObstructionTrigger reads these values and stamps the current
 * times back into them.
 */
using UnityEngine;

public class SceneObstructionManager : MonoBehaviour {

	public GameObject waveGameObject = null;
	public int mObstructionGroup = 1;
	public GameObject mTriggerCentre = null;
	public eMapObstructionType mObstructionType;
	public int mObstructionWave;
	public bool mBirthTriggerFlag;
	public eObstructionTriggerType mObstructionBirthTriggerType;
	public eObstructionControlType mObstructionBirthControlType;
	/// <summary>
	/// Together with mLastObstructionGroup, this forms the prerequisite key wave * 100 + group used
	/// by the birth condition.
	/// </summary>
	public int mLastObstructionWave;
	public int mLastObstructionGroup;
	public GameObject mBirthTriggerGameObject;
	public float mBirthRadius;
	public float mBirthStartTime;
	public float mBirthOutTime;
	public float mBirthLastEventStartTime;
	public float mBirthTriggerDelayTime;
	public string playBirthAnimation = string.Empty;
	public bool mOutTriggerFlag;
	/// <summary>
	/// The out prerequisite key is built the same way as the birth one, from these two fields.
	/// </summary>
	public int mLastOutObstructionWave;
	public int mLastOutObstructionGroup;
	public eObstructionOutTriggerType mObstructionOutTriggerType;
	public eObstructionControlType mObstructionOutControlType = eObstructionControlType.hide;
	public GameObject mOutTriggerGameObject;
	public float mOutRadius;
	public float mOutStartTime;
	public float mOutOutTime;
	public float mOutLastEventStartTime;
	public float mOutTriggerDelayTime;
	public string playOutAnimation = string.Empty;
	public GameObject CurrentGameObject;
	public float mCurrentEnemyBirthTime = 10000f;
	/// <summary>
	/// ObstructionTrigger overwrites this with Time.time on both run and end.
	/// </summary>
	public float mCurrentEnemyEndTime = 10000f;
	public bool gameObjectActive = false;
}
