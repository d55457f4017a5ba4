// Stand-in for Vectrosity's VectorLine: keeps the line's values and draws nothing.
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete
    }

    public class VectorLine
    {
        public string name;
        public Vector3[] points3;
        public Color color;
        public Material material;
        public float lineWidth;
        public LineType lineType;
        public Transform drawTransform;
        public bool active;
        public GameObject vectorObject;

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
        {
            this.name = name;
            points3 = points;
            this.color = color;
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            vectorObject = new GameObject(name);
        }

        public void Resize(int newCount)
        {
            System.Array.Resize(ref points3, newCount);
        }

        /// <summary>
        /// MakeCircle, MakeRect, MakeCurve, SetDistances and Draw3DAuto leave points3 as it is,
        /// whereas in Vectrosity the Make methods write the shape's points into the line and
        /// Draw3DAuto draws it every frame.
        /// </summary>
        public void MakeCircle(Vector3 origin, Vector3 up, float radius)
        {
        }

        public void MakeRect(Vector3 topLeft, Vector3 bottomRight)
        {
        }

        public void MakeCurve(Vector3[] curvePoints, int segments, int index)
        {
        }

        public void SetDistances()
        {
        }

        public void Draw3DAuto()
        {
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null)
            {
                Object.Destroy(line.vectorObject);
                line = null;
            }
        }
    }
}
