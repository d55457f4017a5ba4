// Stand-in for the Mega-Fiers types that syvotro_mono_helper.cs's MegaModContext names: plain.
using UnityEngine;

public class MegaBox3
{
}

public class MegaModifiers : MonoBehaviour
{
}
