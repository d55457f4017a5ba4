// Stand-in for the Thinksquirrel camera-shake asset's CameraShake component: plain (nothing in the project calls it).
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
    public class CameraShake : MonoBehaviour
    {
    }
}
