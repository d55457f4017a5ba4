/*
 * Holds serialized arrays hidden from the inspector: a type tag per entry and references to
 * GameObjects, labels and sprites. EObjType lists the tags an entry can carry.
 */
using UnityEngine;

public class UIObjList : MonoBehaviour
{
	public enum EObjType
	{
		_GameObject,
		_UIGrid,
		_ItemIcon,
		_UITime,
		_UIScrollView,
		_UIInput,
		_HeadIcon,
		_UIProgressBar,
		_UIToggle,
		_Transform,
		_Camera,
	}
	[HideInInspector]
	public EObjType[] objTypes;
	[HideInInspector]
	public GameObject[] mGameObject;
	[HideInInspector]
	public UILabel[] mLabel;
	[HideInInspector]
	public UISprite[] mSprite;
}
