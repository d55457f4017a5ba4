/*
 * Marks an object as a surface that dropped parts are accepted on.
 */
using UnityEngine;

public class UIMyDragDropSurface : MonoBehaviour
{
	public bool rotatePlacedObject = false;
}
