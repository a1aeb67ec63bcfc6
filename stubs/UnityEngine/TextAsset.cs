// Stand-in for Unity's TextAsset (engine not rebuilt): a resource file's bytes; Resources.Load gives a blank one.
namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];
        TextAsset() { }
        public byte[] bytes { get { return m_Bytes; } }
    }
}
