/*
 * Geometry and key helpers for the navigation mesh; most of the vector maths works in the x/z
 * plane and ignores y.
 */
using System;

using UnityEngine;

namespace ServerNav
{
    public class Utils
    {
        public static bool ComparePoint(Vector3 p1, Vector3 p2)
        {
            // Uses exact float equality on all three components, so nearly equal points count as
            // different.
            return p1.x == p2.x && p1.z == p2.z && p1.y == p2.y;
        }
        public static Vector3 Minus(Vector3 p1, Vector3 p2)
        {
            Vector3 p = new Vector3(p1.x - p2.x, p1.y - p2.y, p1.z - p2.z);
            return p;
        }

        public static void Normalize(ref Vector3 p)
        {
            // Normalises in x/z only; y is left as it was.
            float len = (float)Math.Sqrt(p.x * p.x + p.z * p.z);
            p.x = p.x / len;
            p.z = p.z / len;
        }

        //叉乘,二维的叉积
        public static float Cross(Vector3 p1, Vector3 p2)
        {
            return p1.x * p2.z - p1.z * p2.x;
        }
        //两点间的距离的平方
        public static float DisSQ(Vector3 src, Vector3 dst)
        {
            float x = src.x - dst.x;
            float z = src.z - dst.z;
            return x * x + z * z;
        }

        //曼哈顿距离
        public static float ValueDis(Vector3 src, Vector3 dst)
        {
            return (float)(Math.Abs(src.x - dst.x) + Math.Abs(src.z - dst.z));
        }

        //点积
        public static float Dot(Vector3 p1, Vector3 p2)
        {
            return p1.x * p2.x + p1.z * p2.z;
        }
        public static bool AtTheSameSideOfLine(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            Vector3 p1 = Minus(b, a);
            Vector3 p2 = Minus(c, a);
            Vector3 p3 = Minus(d, a);
            // The cross products of a→b with a→c and with a→d share a sign when c and d lie on the
            // same side of line ab; zero, a point on the line, counts as the same side.
            return Cross(p1, p2) * Cross(p1, p3) >= 0;
        }
        public static Vector3 Multi(Vector3 p, float step)
        {
            // The result's y is always 0.
            return new Vector3(p.x * step, 0, p.z * step);
        }

        public static int BuildPathId(int triNum1, int triNum2)
        {
            int pathId = 0;
            if(triNum1 < triNum2)
            {
                // Puts the larger number first, so (3,12) gives 120003; SMeshData looks roads up
                // with GetRoadIndex, which orders the pair the other way.
                pathId = triNum2 * 10000 + triNum1;
            }
            else
            {
                pathId = triNum1 * 10000 + triNum2;
            }
            return pathId;
        }

        public static string Vector3ToStr(Vector3 pos)
        {
            // Components are joined by '_' because ',' separates vertices in the saved file.
            string v = pos.x + "_" + pos.y + "_" + pos.z;
            return v;
        }

        public static Vector3 Str2Vector3(string v)
        {
            string[] arr = v.Split('_');
            return new Vector3(float.Parse(arr[0]), float.Parse(arr[1]), float.Parse(arr[2]));
        }

        public static float Distance(Vector3 pos1, Vector3 pos2)
        {
            float tmpx = pos2.x - pos1.x;
            float tmpy = pos2.y - pos1.y;
            float tmpz = pos2.z - pos1.z;
            // Full 3D distance, unlike DisSQ and ValueDis, which use x and z only.
            return (float)Math.Sqrt((double)(tmpx * tmpx + tmpy*tmpy +  tmpz * tmpz));
        }

        public static int GetRoadIndex(int src, int dst)
        {
            // Puts the smaller number first, so (12,3) gives 30012; distinct pairs give distinct
            // ids as long as both numbers are below 10000.
            if (src <= dst)
                return src * 10000 + dst;

            return dst * 10000 + src;
        }
    }
}
