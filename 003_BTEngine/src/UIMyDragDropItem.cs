/*
 * Ends a drag of a part. A drop on any object dispatches event -989 and destroys the part, and
 * msurface is set to that object first only when it carries UIMyDragDropSurface. A drop on nothing
 * uses the base release.
 */
using UnityEngine;

public class UIMyDragDropItem : UIBaseDragDropItem
{
	public GameObject prefab;
	public int ParterID = 0;
	public GameObject msurface = null;
	public override void OnDragDropRelease (GameObject surface)
	{
		if (surface != null)
		{
			UIMyDragDropSurface mDDS = surface.GetComponent<UIMyDragDropSurface>();
			if (mDDS != null)
			{
				msurface = surface;
				EventDispatcher.Dispatch(-989, (Object)this);
				NGUITools.Destroy(this.gameObject);
				return;
			}
			else //不可以将物体放在目标物体上，拿起物体时隐藏了，所以这里移除它
			{
				EventDispatcher.Dispatch(-989, (Object)this);
				NGUITools.Destroy(this.gameObject);
				return;
			}
        }
		
		base.OnDragDropRelease(surface);
	}

}
