/*
 * Enemy-wave and story-line spawning both go through a per-call helper object. The helper gathers
 * the models the wave group needs, asks the scene model loader to preload them, and in the
 * load-complete callback arms each ObjectParam in the group with EnemytBirthTrigger, passing the
 * wave key and the spawn callback. Enemy waves preload their distinct communicateName IDs. Story
 * lines look up their story prefab and preload its entity, weapon and call resources.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShuaGuaiEventTrigger {

	public static void BrithCommunicateEvent(int communicateWaveGroup, CreateCommunicateGroup group, BrithPlayerPointDelegate callback) {
		BirthEnemyEvent curBirthEnemyEvent = new BirthEnemyEvent();
		curBirthEnemyEvent.BrithCommunicateEvent(communicateWaveGroup, group, callback);
	}

    public static void BrithStoryLineEvent(int communicateWaveGroup, CreateCommunicateGroup group, BrithPlayerPointDelegate callback)
    {
        StoryLineEvent curStoryLineEvent = new StoryLineEvent();
        curStoryLineEvent.BrithStoryLineEvent(communicateWaveGroup, group, callback);
    }

	public class BirthEnemyEvent {

		private CreateCommunicateGroup mGroup = null;
		private int mWaveGroup;
		private BrithPlayerPointDelegate mCallback = null;
		private List<string> typePrefabNameList = new List<string>();
		public void BrithCommunicateEvent(int communicateWaveGroup, CreateCommunicateGroup group, BrithPlayerPointDelegate callback) {
			this.mGroup = group;
			this.mWaveGroup = communicateWaveGroup;
			this.mCallback = callback;

			//生成要预加载的模型列表
			Dictionary<int, bool> tempNeedModelList = new Dictionary<int, bool>();
			for (int i = 0, imax = group.mCommunicateList.Count; i < imax; i++) {
				tempNeedModelList[group.mCommunicateList[i].communicateName] = true;
			}
			List<int> tempPrefabList = new List<int>(tempNeedModelList.Keys);
			// OnLoadPrefabFinish is passed as the completion callback, so enemies are armed only
			// after loading finishes.
			LoadModelToPool.sceneModelLoader.LoadToPool(tempPrefabList, null, true, true, true, this.OnLoadPrefabFinish, null, null, false);
		}

		//预加载完
		public void OnLoadPrefabFinish(object param) {
			this.BirthEnemy();
		}

		private void BirthEnemy() {
			for (int i = 0, imax = this.mGroup.mCommunicateList.Count; i < imax; i++) {
				ObjectParam tempEnemyParam = this.mGroup.mCommunicateList[i];
				tempEnemyParam.EnemytBirthTrigger(this.mWaveGroup, this.mCallback);
			}
			// Each ObjectParam now holds its own copy of the callback, so the helper drops its
			// reference.
			this.mCallback = null;
		}

	}

    public class StoryLineEvent
    {
        private CreateCommunicateGroup mGroup = null;
        private int mWaveGroup;
        private BrithPlayerPointDelegate mCallback = null;
        private List<string> typePrefabNameList = new List<string>();
        public void BrithStoryLineEvent(int communicateWaveGroup, CreateCommunicateGroup group, BrithPlayerPointDelegate callback)
        {
            this.mGroup = group;
            this.mWaveGroup = communicateWaveGroup;
            this.mCallback = callback;

			// The story line object is looked up by the wave key. SetPrefabName must run before
			// mStoryPrefab is indexed with that object.
			GameObject tempStoroyLine = CreateScene.storyLineList[communicateWaveGroup];
			StorySpwanPrefab.SetPrefabName(tempStoroyLine);
            ModelPrefab prefab = StorySpwanPrefab.storyPrefab.mStoryPrefab[tempStoroyLine];
			Dictionary<string, LoadModelToPool.ToLoadInfo> tempPrefabList = new Dictionary<string, LoadModelToPool.ToLoadInfo>();
			// All three resource pools are merged into a single dictionary, which is handed to the
			// loader in one call.
			LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.entity, prefab.mEntityPool, tempPrefabList);
			LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.weapon, prefab.mWeaponPool, tempPrefabList);
			LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.call, prefab.mCallPool, tempPrefabList);
			LoadModelToPool.sceneModelLoader.LoadToPool(tempPrefabList, this.OnLoadPrefabFinish, null, null);
        }

		//预加载完
		public void OnLoadPrefabFinish(object param) {
			this.BirthEnemy();
		}

        private void BirthEnemy()
        {
            for (int i = 0, imax = this.mGroup.mCommunicateList.Count; i < imax; i++)
            {
                ObjectParam tempEnemyParam = this.mGroup.mCommunicateList[i];
                tempEnemyParam.EnemytBirthTrigger(this.mWaveGroup, this.mCallback);
            }
            // After arming, the callback is cleared, matching the enemy-wave path.
            this.mCallback = null;
        }

    }

}
