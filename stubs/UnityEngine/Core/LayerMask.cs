// Stand-in for UnityEngine.LayerMask: layer names from a fixed table (Unity's built-in layers, then the project's).
namespace UnityEngine
{
    public partial struct LayerMask
    {
        /// <summary>
        /// These names are fixed in this stub, while Unity reads them from the project's layer
        /// settings.
        /// </summary>
        static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "tips", "3DUI", "UIGuide", "UIStory", "GameUnit_Collision", "GameUnit_NoCollision", "SceneCollision", "BulletType_1",
            "BulletType_2", "BulletType_3", "SceneCollision_SingleFace", "SceneGround", "player", "ShadowQuad", "", "",
            "", "", "", "", "", "", "", ""
        };

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            return System.Array.IndexOf(s_Names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
