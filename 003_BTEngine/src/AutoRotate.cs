/*
 * Spins the object about the chosen local axes at _speed full turns per second, stepping in
 * FixedUpdate.
 */
using Aperture;
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
	public float _speed = 1f;
	public bool _x;
	public bool _y;
	public bool _z;

	private Transform _transformCache;
	/// <summary>
	/// Angles build up here rather than being read back from the transform. For example, speed 0.5
	/// with 0.02 s steps adds 3.6 degrees per step.
	/// </summary>
	private Vector3 _euler = Vector3.zero;

	void Awake()
	{
		_transformCache = transform;
		_euler = _transformCache.localEulerAngles;
	}

	void FixedUpdate()
	{
		if (_x)
		{
			_euler.x += Time.fixedDeltaTime * _speed * 360;
		}
		if (_y)
		{
			_euler.y += Time.fixedDeltaTime * _speed * 360;
		}

		if(_z)
		{
			_euler.z += Time.fixedDeltaTime * _speed * 360;
		}

		_transformCache.localEulerAngles = _euler;
	}
}
