// Stand-in for UnityEngine.SystemInfo: device facts, settable by the host.
namespace UnityEngine
{
    public sealed partial class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "00000000000000000000000000000000";
    }
}
