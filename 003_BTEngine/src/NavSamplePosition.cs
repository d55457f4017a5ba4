/*
 * Finds the nearest navigation mesh point to a position, with no distance limit and area mask 1.
 * When no point is found, the result keeps _flag false and a zero position.
 */
using UnityEngine;

// 定义一个类存储 NavSamplePosition的结果
public class NavSamplePositionResult
{
    public bool _flag = false;
    public Vector3 _pos = Vector3.zero;
}

public static class NavSamplePosition
{
    public static NavSamplePositionResult Do(Vector3 posSource)
    {
        // 创建一个NavSamplePositionResult
        NavSamplePositionResult result = new NavSamplePositionResult();

        // 使用nav的sampleposition从给定点找到最近的一个可寻路点
        NavMeshHit hit;

        if (NavMesh.SamplePosition(posSource, out hit, float.MaxValue, 1))
        {
            result._flag = true;
            result._pos = hit.position;
        }

        return result;
    }
}
