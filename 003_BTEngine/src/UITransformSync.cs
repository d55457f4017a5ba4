/*
 * Each frame makes every listed self object mirror its target: it copies the target's active state
 * in the hierarchy and, while active, its world position. Entries missing self or target, and null
 * entries, are logged every frame and skipped.
 */
using UnityEngine;

public class UITransformSync : MonoBehaviour 
{
    [System.Serializable]
    public class SyncObject
    {
        public Transform self;
        public Transform target;

        public void Update()
        {
            if (self == null)
            {
                // Checked before target, so an entry missing both logs only this message.
                MyDebug.LogError("self == null");
                return;
            }
            else if (target == null)
            {
                MyDebug.LogError("target == null");
                return;
            }
            bool isActive = target.gameObject.activeInHierarchy;
            // activeInHierarchy also counts parents, so self hides whenever any ancestor of target
            // is inactive.
            self.gameObject.SetActive(isActive);
            if (isActive)
            {
                // Only the world position is copied; the rotation and scale of self stay
                // unchanged.
                self.position = target.position;
            }
        }
    }

    public SyncObject[] syncObjects;

    void Update()
    {
        if (syncObjects != null)
        {
            for (int i = 0, imax = syncObjects.Length; i < imax; i++)
            {
                var syncObject = syncObjects[i];
                if (syncObject != null)
                {
                    syncObject.Update();
                }
                else 
                {
                    Debug.LogError("syncObject == null, index: " + i);
                }
            }
        }
    }
}
