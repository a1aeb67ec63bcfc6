// Stand-in for Unity's SystemInfo (engine not rebuilt): the device facts every server request sends in its headers.
namespace UnityEngine
{
    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "5f2b7c1e9a4d4c0b8e6f3a2d1c0b9a88"; } }
        public static string deviceName { get { return "Android Phone"; } }
        public static string operatingSystem { get { return "Android OS 8.1.0 / API-27"; } }
    }
}
