/*
 * Pairs a cutscene-spawned model with the pool type it came from.
 */
using UnityEngine;

/// <summary>
/// 过场剧情产生模型的参数
/// </summary>
public class SpwanPrefabParam 
{
	public eSpwanPoolName spawnPoolType;
	public Transform modelTransform;
}
