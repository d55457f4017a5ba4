using System;
using System.Collections.Generic;
using System.IO;
using ServerNav;
using UnityEngine;

// navmesh.txt: a Z-shaped floor ([0,4]x[0,2], [2,4]x[2,4], [2,6]x[4,6] in x/z) of 6 triangles, with the corner
// vertices (6 = (2,2), 2 = (4,4)) a path turns at for every pair of triangles, listed from the lower triangle.
public static class Program
{
    static void Main()
    {
        SNavMesh nav = new SNavMesh();
        nav.MeshData = DataParser.UnSerializeData(Path.Combine(AppContext.BaseDirectory, "navmesh.txt"));
        Vector3 a = new Vector3(0.5f, 0, 1.5f), b = new Vector3(5.5f, 0, 4.5f), c = new Vector3(1, 0, 1);
        Vector3 hole = new Vector3(1, 0, 4), below = new Vector3(1, 0, -3), right = new Vector3(3, 0, 1);
        Vector3[][] pairs = { new[] { a, b }, new[] { b, a }, new[] { c, hole } };
        foreach (Vector3[] p in pairs)
        {
            List<Vector3> path;
            nav.CalculatePath(p[0], p[1], out path);
            Console.WriteLine("CalculatePath " + p[0] + " -> " + p[1] + ": [" + string.Join(", ", path) + "]");
        }
        foreach (Vector3 dst in new[] { right, hole, below })
        {
            Vector3 hit;
            bool blocked = nav.Raycast(c, dst, out hit);
            Console.WriteLine("Raycast " + c + " -> " + dst + ": blocked " + blocked + ", hit " + hit);
        }
    }
}
