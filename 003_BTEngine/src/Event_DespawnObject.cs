/*
 * Returns cutscene objects to a spawn pool: either every child of parentObject, despawning entity
 * parts first when isRole is set, or the stored player prefab.
 */
using UnityEngine;
using System;

[AddComponentMenu("Cutscene/Events/Despawn Object")]
[CutsceneEventOverrideName("Despawn Object")]
public class Event_DespawnObject : CutsceneEvent
{

    public Transform parentObject;
    public bool isPlayer = false;
    public eSpwanPoolName spwanType;
    public bool isRole = true;


    public void DespawnObject()
    {

        // Pool types other than these two leave the name empty.
        string spwanName = string.Empty;
        switch (spwanType)
        {
            case eSpwanPoolName.effectPool:
                spwanName = "EffectPool";
                break;
            case eSpwanPoolName.entityPool:
                spwanName = "EntityPool";
                break;

        }

        if (!isPlayer)
        {
            // The count is read once and the first child taken on each pass, so the loop runs once
            // per child present at the start.
            for (int i = 0, max = parentObject.childCount; i < max; i++)
            {
                Transform tmpChild = parentObject.GetChild(0);
                if (isRole)
                {
                    EntityController _controller = tmpChild.GetComponent<EntityController>();
                    if (_controller != null)
                    {
                        _controller.DespawnParts();
                    }


                }
                bool result = StoryLinePrefab.instance.DespawnPrefab(spwanName, tmpChild);

                if (!result)
                {
                    Debug.LogError(parentObject.name + " 没有找到孩子物体 ");
                }
            }

        }
        else
        {
            if (StoryLinePrefab.instance.mPlayerPrefab != null)
            {
                StoryLinePrefab.instance.mPlayerPrefab.DespawnSelf();
                // Clearing the reference makes a later call skip the player despawn.
                StoryLinePrefab.instance.mPlayerPrefab = null;
            }
        }


    }
}
