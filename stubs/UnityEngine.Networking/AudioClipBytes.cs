// Stand-in for Unity's AudioClip (engine not rebuilt): the networking part, a blank clip that keeps the bytes it was
// loaded from.
namespace UnityEngine
{
    public partial class AudioClip
    {
        internal byte[] m_Bytes;

        internal static AudioClip FromBytes(byte[] bytes)
        {
            return new AudioClip { m_Bytes = bytes };
        }
    }
}
