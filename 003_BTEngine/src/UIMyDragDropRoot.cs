/*
 * Shares the last enabled instance's transform as the drag parent, and clears it only when that
 * same instance disables.
 */
using UnityEngine;

public class UIMyDragDropRoot : MonoBehaviour
{
	static public Transform root;

	void OnEnable () { root = transform; }
	void OnDisable () { if (root == transform) root = null; }
}
