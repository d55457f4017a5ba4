// Stand-in for the FS_ShadowSimple blob-shadow component: keeps its values, draws nothing.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour
{
    public float maxProjectionDistance;
    public float shadowHoverHeight;
    public float girth;
}
