/*
 * Every _timeDelta seconds, spawns an afterimage of _father's skinned mesh at its transform
 * through PhantomObject.Fire, using fixed life, fade and alpha values.
 */
using UnityEngine;

/// <summary>
/// 定时生成残影
/// </summary>
public class PhantomEffect : MonoBehaviour
{
    public EntityController _father;

    float _timeTemp = 0f;

    public float _timeDelta = 0.5f;

    void Start()
    {
    }

    void Update()
    {

        _timeTemp += Time.deltaTime;

        if (_timeTemp >= _timeDelta)
        {
            _timeTemp = 0f;

            PhantomObject.Fire(this._father.skinMeshRenderer, this._father.entityTransCache, 0.5f, 0.2f, 0.5f, 0.5f);
        }
    }
}
