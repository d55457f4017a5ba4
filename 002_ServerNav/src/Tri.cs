/*
 * One navigation triangle with corners x, y, z, its number and centroid G, plus a
 * point-in-triangle test in the x/z plane.
 */
using UnityEngine;

namespace ServerNav
{
    public class Tri
    {
        public int triNum;
        public Vector3 x, y, z;
        public Vector3 G;

        public Tri()
        {
            this.x = Vector3.zero;
            this.y = Vector3.zero;
            this.z = Vector3.zero;
        }

        public Tri(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            this.x = p1;
            this.y = p2;
            this.z = p3;
        }

        public void CaculateG()
        {
            G.x = (x.x + y.x + z.x) / 3;
            G.z = (x.z + y.z + z.z) / 3;
            G.y = (x.y + y.y + z.y) / 3;
        }

        public bool IsPointIn(Vector3 point)
        {
            // A point is inside when it is on the same side of each edge as the opposite corner;
            // points on an edge count, and y is ignored.
            return Utils.AtTheSameSideOfLine(x, y, z, point) && Utils.AtTheSameSideOfLine(y, z, x, point) && Utils.AtTheSameSideOfLine(x, z, y, point);
        }
    }
}
