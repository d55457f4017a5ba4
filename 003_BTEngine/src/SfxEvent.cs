/*
 * Static delegate hub that links sound entities to whatever handlers are assigned. SfxEnt raises
 * OnPlaySfxEvent and OnRecycleEntEvent.
 */
using UnityEngine;
using Aperture;
public class SfxEvent {

	public static VoidobjectDelegate OnRecycleEntEvent;
	public static VoidobjectDelegate OnPlaySfxEvent;
	public static VoidobjectDelegate OnclickSfxEvent;

	public static FloatDelegate GetVolumeEvent;

	public static VoidIntIntIntDelegate OnLocalGameObjectEvent;
}
