/*
 * Loads each named effect prefab once and builds one effect for every request waiting on it.
 * SpawnAsync queues a request under the effect name in mLoadingData and starts a load through
 * SpwanInPoolRoot only when that request is the first one pending. SpwanEffectFinish, the load
 * callback, creates, places and reports an effect for each queued request and then empties the
 * queue. The dictionary is shared through the static instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RaldaVel;


public class AsysnLoadingEffect 
{
    public static AsysnLoadingEffect instance=new AsysnLoadingEffect();
    Dictionary<string, List<EffectData>> mLoadingData = new Dictionary<string, List<EffectData>>();

    public void SpawnAsync(string effectName, UnityEngine.Transform effectParent, VoidDelegate<Transform,object> onLoadComplete, object loadTab, float playTime = 10000)
    {
        EffectData data = new EffectData();
        data.mloadTab = loadTab;
        data.mEffectParent = effectParent;
        data.mPlayTime = playTime;
        // Requests always start at the zero position and unit scale; SpawnAsync offers no way to
        // change them.
        data.mlocalPosition = Vector3.zero;
        data.mLocalScale = Vector3.one;
        data.onLoadComplete = onLoadComplete;
        List<EffectData> effectDataList = null;
        if (mLoadingData.ContainsKey(effectName))
        {
            effectDataList = mLoadingData[effectName];
        }
        else
        {
            effectDataList = new List<EffectData>();
            mLoadingData[effectName] = effectDataList;
        }
        effectDataList.Add(data);

        // A count of 1 means no load for this name is running, so three calls before a load
        // finishes start one load and later get three effects.
        if (effectDataList.Count == 1)
        {
            SpwanInPoolRoot.SpwanEffectPrefab(effectName, effectName, SpwanEffectFinish, Main.instance, eOrder.o_default);
        }
    }

    void SpwanEffectFinish(object prefabName)
    {
        // The argument is turned back into the dictionary key, so it must match the effectName
        // given to SpawnAsync.
        string tmpPrefabName = Convert.ToString(prefabName);

        if (mLoadingData.ContainsKey(tmpPrefabName))
        {
            List<EffectData> effectDataList = mLoadingData[tmpPrefabName];
            // Walks backwards, so the newest request gets its effect first.
            for (int i = effectDataList.Count - 1; i >= 0; i--)
            {
                EffectData data = effectDataList[i];
                Transform effect = null;
                effect = EffectManager.NewEffect(tmpPrefabName, data.mlocalPosition, data.mPlayTime);
                if (effect != null)
                {
                    if (data.mEffectParent != null)
                    {
                        effect.parent = data.mEffectParent;
                        NGUITools.SetLayer(effect.gameObject, data.mEffectParent.gameObject.layer);
                        effect.localPosition = data.mlocalPosition;
                    }
                    else
                    {
                        // Without a parent the stored position is used as a world position.
                        effect.position = data.mlocalPosition;
                    }
                    effect.localScale = data.mLocalScale;
                    if (data.onLoadComplete != null)
                    {
                        data.onLoadComplete(effect, data.mloadTab);
                    }
                }
                else
                {
                    // A failed request gets no onLoadComplete call and is still dropped by the
                    // Clear below.
                    MyDebug.LogError("UI特效资源获取失败: " + prefabName);
                }
            }
            // Clearing rather than removing keeps the key, and the empty list lets the next
            // SpawnAsync start a fresh load.
            effectDataList.Clear();
        }
        else
        {
            MyDebug.LogError("error, tmpPrefabName: " + tmpPrefabName + "not find");
        }
    }

    class EffectData
    {
        public object mloadTab;
        public float mPlayTime;
        public Vector3 mlocalPosition;
        public Vector3 mLocalScale;
        public Transform mEffectParent;
        public VoidDelegate<Transform, object> onLoadComplete;
    }
}
