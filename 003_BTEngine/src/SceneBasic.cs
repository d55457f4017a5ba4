/*
 * Holds scene transforms such as cameras and the color and shadow lights, and publishes the latest
 * awakened instance through the static instance field.
 */
using UnityEngine;

public class SceneBasic : MonoBehaviour
{
	public Transform _orign;
	
	public Transform _camera;
	public Transform _cameraTarget;
	public Transform _battleCameraTarget;
	public Transform[] _forBattleTest;

	public Transform _light_Color;
	public Transform _light_Shadow;

	public static SceneBasic instance = null;
	
	void Awake()
	{
		instance = this;
		MyDebug.Log("初始化 SceneBasic_____");
	}
}
