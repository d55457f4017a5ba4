/*
 * Loads an effect prefab into the object pools by name through LoadModelToPool, passing the
 * caller's callback and parameter along.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpwanInPoolRoot
{
	public const string mEntityPool = "EntityPool";
	public const string mEffectPool = "EffectPool";
	public const string mAudioPool = "AudioPool";
	private static MonoBehaviour mMone;


	public static void SpwanEffectPrefab(string effectName, object param = null, TemplateVoidDelegate<object> callback = null, MonoBehaviour mone = null, eOrder order = eOrder.o_default)
	{
		// Empty names and "0" are ignored. mMone falls back to Main.instance when no MonoBehaviour
		// is given.
		if (!effectName.Equals(string.Empty) && !effectName.Equals("0"))
		{
			if (mone == null)
			{
				SpwanInPoolRoot.mMone = Main.instance;
			}
			else
			{
				SpwanInPoolRoot.mMone = mone;
			}
			Dictionary<string, LoadModelToPool.ToLoadInfo> dictionary = new Dictionary<string, LoadModelToPool.ToLoadInfo>();
			LoadModelToPool.ParseResNameToPath(LoadModelToPool.LoadPrefabType.effect, effectName, dictionary);
			LoadModelToPool.sceneModelLoader.LoadToPool(dictionary, callback, param, null);
		}
	}
}
