/*
 * Collects the resource names a story-line object needs. SetPrefabName scans its Event_SpawnObject
 * and Event_AudioSource children and adds entity, weapon, effect and audio names to static lists.
 * It then stores a ModelPrefab snapshot of those lists under that object in storyPrefab. The lists
 * are shared until Clear, so each snapshot also holds the names of every object scanned earlier in
 * the same cycle. SceneLoading.Init copies storyPrefab and then calls Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 剧情
/// </summary>
public class StorySpwanPrefab
{
    static List<String> prefabName = new List<string>();

    static List<String> weaponName = new List<string>();

    /// <summary>
    /// Records weapon keys that are already expanded, so the parts and effects of one weapon are
    /// added only once.
    /// </summary>
    static List<String> weaponKeyName = new List<string>();

    static List<String> effectName = new List<string>();

    static List<String> audioName = new List<string>();

    static List<String> callName = new List<string>();

    public static SceneBattleLoading storyPrefab = new SceneBattleLoading();

    public static void Clear()
    {
        prefabName.Clear();
        effectName.Clear();
        weaponName.Clear();
        weaponKeyName.Clear();
        audioName.Clear();
        storyPrefab = new SceneBattleLoading();
    }

    public static void SetPrefabName(GameObject storyTransform)
    {
        Event_SpawnObject[] spa = storyTransform.GetComponentsInChildren<Event_SpawnObject>();
        for (int i = 0, max = spa.Length; i < max; i++)
        {
            Event_SpawnObject temp = spa[i];
            // Only non-player entity spawns add models and weapons; effect spawns are handled
            // further down.
            if (temp.spwanType == eSpwanPoolName.entityPool)
            {
                if (!temp.isPlayer)
                {
                    // A role is first mapped by id through the c_storyLineSpwanPrefab table. When
                    // no row exists, the spawn's own object and weapon names are used, the same as
                    // for non-role spawns.
                    if (temp.isRole)
                    {
                        //---------------------做一层配表转换-----------------------
                        c_storyLineSpwanPrefab p = c_storyLineSpwanPrefab.GetThis(temp.id, true);
                        //没有找到转化条目直接加载资源
                        if (p != null)
                        {
                            if (!prefabName.Contains(p.prefabName))
                                prefabName.Add(p.prefabName);
                            if (!weaponKeyName.Contains(p.weaponName))
                            {
                                weaponKeyName.Add(p.weaponName);
                                // Each new weapon key adds three part names and three effect names
                                // without a Contains check, so a part shared by two weapons
                                // appears twice.
                                WeaponNameParam weapon = StoryLinePrefab.GetPrefabWeapon(p.weaponName);
                                weaponName.Add(weapon._partBack);
                                weaponName.Add(weapon._partLeft);
                                weaponName.Add(weapon._partRight);
                                effectName.Add(weapon._effectBack);
                                effectName.Add(weapon._effectLeft);
                                effectName.Add(weapon._effectRight);
                            }
                        }
                        else
                        {
                            if (!prefabName.Contains(temp.objectName))
                                prefabName.Add(temp.objectName);
                            if (!weaponKeyName.Contains(temp.weaponName))
                            {
                                weaponKeyName.Add(temp.weaponName);
                                WeaponNameParam weapon = StoryLinePrefab.GetPrefabWeapon(temp.weaponName);
                                weaponName.Add(weapon._partBack);
                                weaponName.Add(weapon._partLeft);
                                weaponName.Add(weapon._partRight);
                                effectName.Add(weapon._effectBack);
                                effectName.Add(weapon._effectLeft);
                                effectName.Add(weapon._effectRight);
                            }
                        }

                    }
                    else
                    {
                        if (!prefabName.Contains(temp.objectName))
                            prefabName.Add(temp.objectName);
                        if (!weaponKeyName.Contains(temp.weaponName))
                        {
                            weaponKeyName.Add(temp.weaponName);
                            WeaponNameParam weapon = StoryLinePrefab.GetPrefabWeapon(temp.weaponName);
                            weaponName.Add(weapon._partBack);
                            weaponName.Add(weapon._partLeft);
                            weaponName.Add(weapon._partRight);
                            effectName.Add(weapon._effectBack);
                            effectName.Add(weapon._effectLeft);
                            effectName.Add(weapon._effectRight);
                        }
                    }
                }
            }
            // Effect spawns add their object name once, whatever isPlayer is set to.
            if (temp.spwanType == eSpwanPoolName.effectPool)
            {
                if (!effectName.Contains(temp.objectName))
                    effectName.Add(temp.objectName);
            }
        }
        Event_AudioSource[] aus = storyTransform.GetComponentsInChildren<Event_AudioSource>();
        for (int i = 0, max = aus.Length; i < max; i++)
        {
            Event_AudioSource temp = aus[i];
            // Audio is deduplicated by audioidentifystr across all children of the object.
            if (!audioName.Contains(temp.audioidentifystr))
                audioName.Add(temp.audioidentifystr);
        }
        //-----------------------加入数据------------------
        ModelPrefab newPrefab = new ModelPrefab();
        // AddRange copies the current cumulative contents, so later scans do not change this
        // entry.
        newPrefab.mEffectPool.AddRange(effectName);
        newPrefab.mEntityPool.AddRange(prefabName);
        newPrefab.mWeaponPool.AddRange(weaponName);
        newPrefab.mAudioPool.AddRange(audioName);
        newPrefab.mCallPool.AddRange(callName);

        // Assigning through the indexer means rescanning the same object replaces its entry
        // instead of throwing.
        storyPrefab.mStoryPrefab[storyTransform] = newPrefab;
    }
}
