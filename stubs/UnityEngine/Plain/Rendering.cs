// Stand-in for UnityEngine rendering types (Renderer, Material, Texture, Mesh, Light, QualitySettings...): plain, they keep the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public partial class Font : Object
    {
    }

    public partial class Sprite : Object
    {
    }

    public partial class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        Color[] m_Pixels = new Color[0];

        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            m_Pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return m_Pixels[y * width + x];
        }

        public void Apply()
        {
        }
    }

    public partial class Shader : Object
    {
    }

    public partial class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public Texture mainTexture { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
        }
    }

    public partial class Mesh : Object
    {
    }

    public partial class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public partial class Renderer : Component
    {
        [System.NonSerialized] Material m_Instance;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Material sharedMaterial { get; set; }

        // Like Unity, reading material gives this renderer its own copy of the shared (or a default) material.
        public Material material
        {
            get
            {
                if (m_Instance == null || m_Instance != sharedMaterial)
                    m_Instance = sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return m_Instance;
            }
            set { m_Instance = sharedMaterial = value; }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Bounds localBounds { get; set; }

        /// <summary>
        /// An empty body: the mesh passed in is left untouched, while Unity fills it with a
        /// snapshot of the current skinned pose.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
        }
    }

    public partial class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public static partial class QualitySettings
    {
        static int s_Level;

        public static void SetQualityLevel(int index)
        {
            s_Level = index;
        }

        public static int GetQualityLevel()
        {
            return s_Level;
        }
    }

    public static partial class StaticBatchingUtility
    {
        /// <summary>
        /// Does nothing here; Unity combines the static child meshes under the root for static
        /// batching.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
