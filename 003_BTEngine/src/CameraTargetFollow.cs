/*
 * Makes this object trail a target at a fixed offset, easing toward it each frame with SmoothDamp.
 * SetTarget changes the target and can snap straight to it.
 */
using UnityEngine;

public class CameraTargetFollow : MonoBehaviour
{
    public Transform _target = null;
    public Transform target
    {
        get
        {
            return _target;
        }
    }
    Transform _transformCache = null;
    float _smoothTime = 0.1f;
    public Vector3 offsetPos = Vector3.one;

    Vector3 _currentPos = Vector3.zero;
    /// <summary>
    /// Velocity that SmoothDamp carries between frames; it must persist across frames or the easing
    /// restarts every frame.
    /// </summary>
    Vector3 _currentSpeed = Vector3.zero;
    Vector3 _temp = Vector3.zero;
    // Use this for initialization
	void Awake () {
        _transformCache = transform;
	}
	// Update is called once per frame
	void Update () {
        if(_target == null)
        {
            return;
        }
        _currentPos = _transformCache.position;
        _temp = Vector3.SmoothDamp(_currentPos, _target.position + offsetPos, ref _currentSpeed, _smoothTime);
        _transformCache.position = _temp;
    }

    public void SetTarget(Transform target, bool setTo = false)
    {
        _target = target;

        if(target != null && setTo == true)
        {
            _transformCache.position = _target.position + offsetPos;
        }
    }
}
