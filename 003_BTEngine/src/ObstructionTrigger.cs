/*
 * Static helpers drive scene obstructions through the shared state in CreateScene. Each
 * obstruction key encodes wave * 100 + group. AddCurrentObstructionRun marks the wave and key as
 * running, arms the out trigger and applies the birth control action, then replays map sources and
 * particle systems. AddCurrentObstructionRunEnd removes those running marks and applies the out
 * control action. The two condition queries decide when each of these should happen, based on a
 * prerequisite wave group finishing, the player's distance, or time passed since that group's
 * recorded times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstructionTrigger {

	/// <summary>
	/// 刷怪控制的遮挡物触发
	/// </summary>
	/// <param name="obstructionWaveGroup"></param>
	public static void AddCurrentObstructionRun(int obstructionWaveGroup) {
		// Integer division recovers the wave, so key 305 gives wave 3. The encoding only holds
		// while group numbers stay below 100.
		int createWave = obstructionWaveGroup / 100;
		// The wave ID is added only when absent, but the full key is added on every call.
		if (!CreateScene.mCurrentRunningWaveID.Contains(createWave)) {
			CreateScene.mCurrentRunningWaveID.Add(createWave);
		}
		CreateScene.mCurrentRunningID.Add(obstructionWaveGroup);
		// Unlike the condition queries, this indexes without checking, so the key must already be
		// registered.
		SceneObstructionManager tempInfo = CreateScene.mAllObstructionList[obstructionWaveGroup];
		// Both this method and the end method stamp mCurrentEnemyEndTime with the current time.
		tempInfo.mCurrentEnemyEndTime = Time.time;
		// The out trigger object is enabled and handed this obstruction only when mOutTriggerFlag
		// is set. That object must carry CorrelationOutObstructionTrigger.
		if (tempInfo.mOutTriggerFlag) {
			CorrelationOutObstructionTrigger outTrigger = tempInfo.mOutTriggerGameObject.GetComponent<CorrelationOutObstructionTrigger>();
			outTrigger.enabled = true;
			outTrigger.SetEnemyBirthTrigger(tempInfo);
		}
		switch (tempInfo.mObstructionBirthControlType) {
		    case eObstructionControlType.show :
				tempInfo.CurrentGameObject.SetActive(true);
			    break;
		    case eObstructionControlType.hide :
				tempInfo.CurrentGameObject.SetActive(false);
			    break;
		    case eObstructionControlType.playAnimation :
				// The Animation on the object itself is preferred; otherwise the first one found
				// in its children is used.
				Animation tempAnimation = tempInfo.CurrentGameObject.GetComponent<Animation>();
				if (tempAnimation == null) {
					tempAnimation = tempInfo.CurrentGameObject.GetComponentInChildren<Animation>();
				}
				if (tempAnimation != null) {
					tempAnimation.Play(tempInfo.playBirthAnimation);
				}
				else {
					Debug.Log("" + tempInfo.CurrentGameObject + "not find Animation");
				}
			    break;
		    case eObstructionControlType.playTweenScript :
                // Every tweener on the object and its descendants is reset to its start, enabled
                // and played forward, so repeated runs replay from the beginning.
                List<UITweener> tempTweenList = new List<UITweener> ();
				UITweener tempTweener = tempInfo.CurrentGameObject.GetComponent<UITweener>();
				if (tempTweener != null) {
					tempTweenList.Add(tempTweener);
				}
				UITweener[] tempTweeners = tempInfo.CurrentGameObject.GetComponentsInChildren<UITweener>();
				if (tempTweeners.Length > 0) {
					for (int i = 0, imax = tempTweeners.Length; i < imax; i++) {
						tempTweenList.Add(tempTweeners[i]);
					}
				}
				if (tempTweenList.Count > 0) {
					for (int j = 0, jmax = tempTweenList.Count; j < jmax; j++) {
						tempTweenList[j].ResetToBeginning();
						tempTweenList[j].enabled = true;
						tempTweenList[j].Play(true);
					}
				}
				else {
					Debug.Log("" + tempInfo.CurrentGameObject + "not find tweener");
				}
			    break;
		    // A missing InteractionEffect is ignored without a log, unlike the animation and tween
		    // cases.
		    case eObstructionControlType.playInteractionScript :
				InteractionEffect tempInteractionEffect = tempInfo.CurrentGameObject.GetComponent<InteractionEffect>();
				if (tempInteractionEffect != null) {
					tempInteractionEffect.StartPlay();
				}
			    break;
		}
        #region 初始化
        // This runs after every control type, including hide, and plays each MapOriginalSource
        // found on the object and its descendants.
        List<MapOriginalSource> tempmaps = new List<MapOriginalSource>();
        MapOriginalSource tempmap = tempInfo.CurrentGameObject.GetComponent<MapOriginalSource>();
        if (tempmap != null)
        {
            tempmaps.Add(tempmap);
        }
        MapOriginalSource[] tempmapsChild = tempInfo.CurrentGameObject.GetComponentsInChildren<MapOriginalSource>();
        if (tempmapsChild.Length > 0)
        {
            for (int i = 0, imax = tempmapsChild.Length; i < imax; i++)
            {
                tempmaps.Add(tempmapsChild[i]);
            }
        }
        if (tempmaps.Count > 0)
        {
            for (int j = 0, jmax = tempmaps.Count; j < jmax; j++)
            {
                tempmaps[j].Play();
            }
        }
        #endregion 初始化

        #region 添加显示粒子系统
        // Play(true) also starts each system's child systems.
        List<ParticleSystem> tempemitters = new List<ParticleSystem>();
        ParticleSystem tempemitter = tempInfo.CurrentGameObject.GetComponent<ParticleSystem>();
        if (tempemitter != null)
        {
            tempemitters.Add(tempemitter);
        }
        ParticleSystem[] tempemittersChild = tempInfo.CurrentGameObject.GetComponentsInChildren<ParticleSystem>();
        if (tempemittersChild.Length > 0)
        {
            for (int i = 0, imax = tempemittersChild.Length; i < imax; i++)
            {
                tempemitters.Add(tempemittersChild[i]);
            }
        }
        if (tempemitters.Count > 0)
        {
            for (int j = 0, jmax = tempemitters.Count; j < jmax; j++)
            {
                tempemitters[j].Play(true);
            }
        }
        #endregion 添加显示粒子系统
    }

	/// <summary>
	/// 刷怪控制的遮挡物触发
	/// </summary>
	/// <param name="obstructionWaveGroup"></param>
	public static void AddCurrentObstructionRunEnd(int obstructionWaveGroup) {
		// The whole wave ID is removed as soon as any one of its groups ends.
		int createWave = obstructionWaveGroup / 100;
		if (CreateScene.mCurrentRunningWaveID.Contains(createWave)) {
			CreateScene.mCurrentRunningWaveID.Remove(createWave);
		}
		if (CreateScene.mCurrentRunningID.Contains(obstructionWaveGroup)) {
			CreateScene.mCurrentRunningID.Remove(obstructionWaveGroup);
		}
		SceneObstructionManager tempInfo = CreateScene.mAllObstructionList[obstructionWaveGroup];
		tempInfo.mCurrentEnemyEndTime = Time.time;
		// This uses the out control type, which defaults to hide in SceneObstructionManager.
		switch (tempInfo.mObstructionOutControlType) {
		    case eObstructionControlType.show :
				tempInfo.CurrentGameObject.SetActive(true);
			    break;
		    case eObstructionControlType.hide :
				tempInfo.CurrentGameObject.SetActive(false);
			    break;
		    case eObstructionControlType.playAnimation :
				Animation tempAnimation = tempInfo.CurrentGameObject.GetComponent<Animation>();
				if (tempAnimation == null) {
					tempAnimation = tempInfo.CurrentGameObject.GetComponentInChildren<Animation>();
				}
				if (tempAnimation != null) {
					tempAnimation.Play(tempInfo.playOutAnimation);
				}
				else {
					Debug.Log("" + tempInfo.CurrentGameObject + "not find Animation");
				}
			    break;
		    case eObstructionControlType.playTweenScript :
				// Only one tweener is played here: the object's own, or else the first found in
				// its children. The birth path plays all of them.
				UITweener tempTweener = tempInfo.CurrentGameObject.GetComponent<UITweener>();
				if (tempTweener == null) {
					tempTweener = tempInfo.CurrentGameObject.GetComponentInChildren<UITweener>();
				}
				if (tempTweener != null) {
					tempTweener.ResetToBeginning();
					tempTweener.enabled = true;
					tempTweener.Play(true);
				}
				else {
					Debug.Log("" + tempInfo.CurrentGameObject + "not find tweener");
				}
			    break;
		    case eObstructionControlType.playInteractionScript :
				InteractionEffect tempInteractionEffect = tempInfo.CurrentGameObject.GetComponent<InteractionEffect>();
				if (tempInteractionEffect != null) {
					tempInteractionEffect.OutPlay();
				}
			    break;
		}
	}
	
	/// <summary>
	/// 查询触发条件
	/// </summary>
	/// <param name="obstructionWaveGroup"></param>
	/// <returns></returns>
	public static bool GetCurrentObstructionBirthCondition(int obstructionWaveGroup) {
		// Returns false for an unregistered key. The prerequisite key is built the same way as
		// obstruction keys, so last wave 2 with group 3 gives 203. If no communicate group is
		// registered under that key, every trigger type returns true at once.
		bool enemyCondition = false;
		if (CreateScene.mAllObstructionList.ContainsKey(obstructionWaveGroup)) {
			SceneObstructionManager tempInfo = CreateScene.mAllObstructionList[obstructionWaveGroup];
			int lastWaveGroup = tempInfo.mLastObstructionWave * 100 + tempInfo.mLastObstructionGroup;
			switch (tempInfo.mObstructionBirthTriggerType) {
			    case eObstructionTriggerType.trigger :
				    // Only the prerequisite's wave is checked through GetFinishWave, not its
				    // single group.
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						bool isFinishWave = CreateScene.GetFinishWave(tempInfo.mLastObstructionWave);
						if (isFinishWave) {
							enemyCondition = true;
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			    case eObstructionTriggerType.radius :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						bool isFinishWave = CreateScene.GetFinishWave(tempInfo.mLastObstructionWave);
						if (isFinishWave) {
							// Without a player object the result stays false. The player must be
							// strictly closer than mBirthRadius to mTriggerCentre, so a radius of
							// 0 never triggers.
							if (CreateScene.mPlayerObject != null) {
								if (Vector3.Distance(tempInfo.mTriggerCentre.transform.position, CreateScene.mPlayerObject.transform.position) < tempInfo.mBirthRadius) {
									enemyCondition = true;
								}
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			    case eObstructionTriggerType.LastStartTime :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						// The prerequisite key must still be in mCurrentRunningID. With a group
						// birth time of 12 and mBirthStartTime 3, this becomes true once Time.time
						// passes 15.
						if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup)) {
							if (CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup].mCurrentCommunicateBirthTime 
								+ tempInfo.mBirthStartTime < Time.time) {
								enemyCondition = true;
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			    case eObstructionTriggerType.LastOutTime :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup)) {
							// Same rule as the previous case, measured from the group's recorded
							// end time plus mBirthOutTime.
							if (CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup].mCurrentCommunicateEndTime 
								+ tempInfo.mBirthOutTime < Time.time) {
								enemyCondition = true;
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
				case eObstructionTriggerType.LastEventStartTime :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup)) {
							// This compares against the event start time that
							// ObjectParam.StartTriggerEvent pulls back to its earliest value.
							if (CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup].mCurrentCommunicateEventBirthTime 
								+ tempInfo.mBirthLastEventStartTime < Time.time) {
								enemyCondition = true;
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			}
		}
		return enemyCondition;
	}
	
	/// <summary>
	/// 查询销毁触发条件
	/// </summary>
	/// <param name="obstructionWaveGroup"></param>
	/// <returns></returns>
	public static bool GetCurrentObstructionOutCondition(int obstructionWaveGroup) {
		// Mirrors the birth query but reads the out fields and the out prerequisite key,
		// mLastOutObstructionWave * 100 + mLastOutObstructionGroup.
		bool enemyCondition = false;
		if (CreateScene.mAllObstructionList.ContainsKey(obstructionWaveGroup)) {
			SceneObstructionManager tempInfo = CreateScene.mAllObstructionList[obstructionWaveGroup];
			int lastWaveGroup = tempInfo.mLastOutObstructionWave * 100 + tempInfo.mLastOutObstructionGroup;
			switch (tempInfo.mObstructionOutTriggerType) {
			    case eObstructionOutTriggerType.trigger :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						bool isFinishWave = CreateScene.GetFinishWave(tempInfo.mLastOutObstructionWave);
						if (isFinishWave) {
							enemyCondition = true;
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			    case eObstructionOutTriggerType.radius :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						bool isFinishWave = CreateScene.GetFinishWave(tempInfo.mLastOutObstructionWave);
						if (isFinishWave) {
							if (CreateScene.mPlayerObject != null) {
								// The radius test is inverted here: the condition holds once the
								// player is strictly farther than mOutRadius from mTriggerCentre.
								if (Vector3.Distance(tempInfo.mTriggerCentre.transform.position, CreateScene.mPlayerObject.transform.position) > tempInfo.mOutRadius) {
									enemyCondition = true;
								}
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			    case eObstructionOutTriggerType.LastStartTime :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup)) {
							// The out time cases need the prerequisite key to still be in
							// mCurrentRunningID, and they compare its recorded times plus the out
							// delays with Time.time.
							if (CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup].mCurrentCommunicateBirthTime 
								+ tempInfo.mOutStartTime < Time.time) {
								enemyCondition = true;
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			    case eObstructionOutTriggerType.LastOutTime :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup)) {
							if (CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup].mCurrentCommunicateEndTime 
								+ tempInfo.mOutOutTime < Time.time) {
								enemyCondition = true;
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
				case eObstructionOutTriggerType.LastEventStartTime :
				    if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(lastWaveGroup)) {
						if (CreateScene.mCurrentRunningID.Contains(lastWaveGroup)) {
							if (CreateScene.mAllBirthCommunicateGroupList[lastWaveGroup].mCurrentCommunicateEventBirthTime 
								+ tempInfo.mOutLastEventStartTime < Time.time) {
								enemyCondition = true;
							}
						}
				    }
					else {
						enemyCondition = true;
					}
			        break;
			}
		}
		return enemyCondition;
	}
}
