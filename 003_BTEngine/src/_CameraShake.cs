/*
 * Adds the library camera shake, unchanged, under the Utilities component menu.
 */
using UnityEngine;
using ThinksquirrelSoftware.Utilities;

[AddComponentMenu("Utilities/Camera Shake")]
public class _CameraShake : CameraShake
{
}
