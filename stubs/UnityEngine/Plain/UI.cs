// Stand-in for the uGUI types the project uses (UnityEngine.UI Image, Text, BaseVertexEffect; UnityEngine.UIVertex): plain, values kept, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : MonoBehaviour
    {
    }

    public partial class MaskableGraphic : Graphic
    {
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite overrideSprite { get; set; }
    }

    public partial class Text : MaskableGraphic
    {
        public Font font { get; set; }
        public string text { get; set; }
    }

    // No mesh is built here, so nothing calls ModifyVertices but a test.
    public abstract partial class BaseVertexEffect : MonoBehaviour
    {
        public abstract void ModifyVertices(List<UIVertex> verts);

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
