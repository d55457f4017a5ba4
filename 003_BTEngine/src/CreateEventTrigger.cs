/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 事件触发器
/// </summary>
public class CreateEventTrigger : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
