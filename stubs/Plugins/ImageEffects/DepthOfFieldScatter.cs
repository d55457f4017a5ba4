// Stand-in for the DepthOfFieldScatter image effect: keeps its values, renders nothing.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    public Transform focalTransform;
}
