/*
 * Editor-only story preview: sits on the scene object "stroy_preview" and gives the model that
 * story lines spawn when no pool is running (Event_SpawnObject, StoryLinePrefab.SpawnPrefab).
 */
using UnityEngine;

public class StroyPreview : MonoBehaviour
{
    public Transform sModel;
}
