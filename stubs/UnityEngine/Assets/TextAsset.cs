// Stand-in for UnityEngine.TextAsset: a text or binary file loaded from Resources or a bundle.
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() { m_Bytes = new byte[0]; }

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            m_Bytes = data;
        }

        public byte[] bytes { get { return m_Bytes; } }

        public string text { get { return AssetFiles.DecodeText(m_Bytes); } }

        public override string ToString() { return text; }
    }
}
