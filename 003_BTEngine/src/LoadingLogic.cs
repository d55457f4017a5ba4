/*
 * The loading-screen component that Main.mLoading points at (set in the scene); the hot-fix game
 * logic shows and hides its GameObject, and GuidePlayer holds guides while it is active.
 */
using UnityEngine;

public class LoadingLogic : MonoBehaviour
{
}
