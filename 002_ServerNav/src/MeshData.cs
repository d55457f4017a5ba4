/*
 * Holds a navigation mesh as shared vertex and index lists, plus a triangle array, a grid that
 * maps cells to triangles, and precomputed roads between triangle pairs. Whenever indices,
 * vertices or grid size change, GenTriArea, GenGridArea and MapTriGrid must run in that order; the
 * last one gives the triangle area the grid it uses for point lookups. Path queries find both
 * endpoints' triangles through the grid and splice in the stored road. Ray casts step across grid
 * cells until one maps to no triangle. The UpdateTrigs methods build this state from a supplied
 * triangle soup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ServerNav
{
    /// <summary>
    /// Triangle soup input: every three entries of indices name one triangle's corners in vertices.
    /// </summary>
    public class SNavTrigs
    {
        public int[] indices;
        public Vector3[] vertices;
    }
    public class SMeshData
    {
        public List<int> indices = new List<int>();
        public List<Vector3> vertices = new List<Vector3>();
        public float mGridSize = 0.5f;
        public int id;
        public TriArea mTriArea;
        public GridArea mGridArea;
        /// <summary>
        /// Each road is a list of vertex indices, ordered from the lower-numbered triangle toward
        /// the higher one.
        /// </summary>
        public List<List<int>> mTriRoads;
        /// <summary>
        /// Maps a path id from Utils.GetRoadIndex to a position in mTriRoads.
        /// </summary>
        public Dictionary<int, int> mTriRoadIndexes;

        public TriArea GenTriArea()
        {
            // Triangle n is built from indices 3n..3n+2, gets triNum n through UpdateTri, and has
            // its centroid precomputed.
            int triNum = indices.Count / 3;
            TriArea area = new TriArea(id, triNum);
            int triCount = 0;
            for (int i = 0; i < indices.Count; i += 3)
            {
                Vector3 p1 = vertices[indices[i]];
                Vector3 p2 = vertices[indices[i + 1]];
                Vector3 p3 = vertices[indices[i + 2]];
                triCount = i / 3;
                Tri tri = new Tri(p1, p2, p3);
                tri.CaculateG();
                area.UpdateTri(triCount, tri);
            }
            return area;
        }

        //遍历所有点，x,z最大 x,z最小， 以area.x为col
        public GridArea GenGridArea()
        {
            // topLeft takes the smallest x and largest z; lowRight takes the largest x and
            // smallest z; y is ignored. With no vertices both corners stay at the origin and the
            // grid has a single cell.
            Vector3 topLeft = new Vector3();
            Vector3 lowRight = new Vector3();
            bool start = true;
            for (int i = 0; i < vertices.Count; ++i)
            {
                if (start)
                {
                    topLeft.x = vertices[i].x;
                    topLeft.z = vertices[i].z;
                    lowRight.x = vertices[i].x;
                    lowRight.z = vertices[i].z;
                    start = false;
                    continue;
                }
                if (vertices[i].x < topLeft.x)
                    topLeft.x = vertices[i].x;
                if (vertices[i].x > lowRight.x)
                    lowRight.x = vertices[i].x;
                if (vertices[i].z < lowRight.z)
                    lowRight.z = vertices[i].z;
                if (vertices[i].z > topLeft.z)
                    topLeft.z = vertices[i].z;
            }
            GridArea area = new GridArea(id, topLeft, lowRight, mGridSize);
            return area;
        }

        public void MapTriGrid()
        {
            TriArea triArea = mTriArea;
            GridArea gridArea = mGridArea;
            GridInfo[] infos = gridArea.Grids;
            Tri[] tris = triArea.Tris;
            int count = 0;
            // Tests every cell centre against every triangle. Edges count as inside, and when a
            // centre lies in several triangles the last one checked wins. The cost grows with
            // cells times triangles.
            for (int i = 0; i < infos.Length; ++i)
            {
                for (int j = 0; j < tris.Length; ++j)
                {
                    if (tris[j].IsPointIn(infos[i].center))
                    {
                        infos[i].triNum = tris[j].triNum;
                        count++;
                    }
                }
            }
            // TriArea.GetTri and GetTriNum read this grid, so they throw on a null grid until this
            // has run.
            triArea.mGridArea = gridArea;
        }

        public int GetRoadIndex(int srcNum, int dstNum)
        {
            // Pairs are unordered: (3,12) and (12,3) both give 30012. Returns the road's list
            // index, or -1 when no road is stored.
            int pathId = Utils.GetRoadIndex(srcNum, dstNum);
            if (this.mTriRoadIndexes.ContainsKey(pathId))
            {
                return this.mTriRoadIndexes[pathId];
            }
            return -1;
        }
        public int GetRoadNodeCount(int srcNum, int dstNum)
        {
            int idx = GetRoadIndex(srcNum, dstNum);
            // -1 means no road; 0 means a stored road without nodes.
            if (idx != -1)
            {
                return this.mTriRoads[idx].Count;
            }
            return -1;
        }

        public void CalculatePath(Vector3 src, Vector3 dst, List<Vector3> path)
        {
            // Both endpoints are located through the grid cell they fall in, not by exact triangle
            // tests; if either lookup misses, path is left unchanged.
            Tri t1 = mTriArea.GetTri(src);
            Tri t2 = this.mTriArea.GetTri(dst);
            if (t1 == null || t2 == null)
                return;
            path.Add(src);
            // Same triangle: a straight segment from src to a copy of dst.
            if (t1.triNum == t2.triNum)
            {
                path.Add(new Vector3(dst.x, dst.y, dst.z));
            }
            else
            {
                int pathId = Utils.GetRoadIndex(t1.triNum, t2.triNum);
                int index = -1;
                if (this.mTriRoadIndexes.ContainsKey(pathId))
                {
                    index = this.mTriRoadIndexes[pathId];
                }
                // No stored road: path ends up holding only src.
                if (index == -1)
                    return;
                List<int> nodes = this.mTriRoads[index];
                // Roads run from the lower triangle number, so they are walked backwards when
                // starting from the higher one.
                if (t1.triNum < t2.triNum)
                {
                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        path.Add(this.vertices[nodes[i]]);
                    }
                }
                else
                {
                    for (int i = nodes.Count - 1; i >= 0; --i)
                    {
                        path.Add(this.vertices[nodes[i]]);
                    }
                }
                path.Add(dst);
            }
        }

        public bool RayCast(Vector3 src, Vector3 dst, ref Vector3 hit)
        {
            // Returns true when the segment leaves the mapped mesh and false when dst is judged
            // reachable; only hit.x and hit.z are written.
            GridInfo gSrc = this.mGridArea.GetGrid(src);
            GridInfo gDst = this.mGridArea.GetGrid(dst);
            // Source off the mesh: a mapped dst reports no collision with hit at dst, and an
            // unmapped dst reports a collision with hit at src.
            if (gSrc == null || gSrc.triNum == -1)
            {
                if (gDst != null && gDst.triNum != -1)
                {
                    hit.x = dst.x;
                    hit.z = dst.z;
                }
                else
                {
                    hit.x = src.x;
                    hit.z = src.z;
                    return true;
                }
                return false;
            }
            if (gDst != null)
            {
                if (gSrc.triNum == gDst.triNum)
                {
                    hit.x = dst.x;
                    hit.z = dst.z;
                    return false;
                }
                if (gDst.triNum != -1)
                {
                    // A stored road with zero nodes marks the two triangles as directly reachable,
                    // so no stepping is done.
                    if (this.GetRoadNodeCount(gSrc.triNum, gDst.triNum) == 0)
                    {
                        hit.x = dst.x;
                        hit.z = dst.z;
                        return false;
                    }
                }
            }
            // The direction is normalised in x/z only, and Multi later drops y.
            Vector3 dir = Utils.Minus(dst, src);
            Utils.Normalize(ref dir);
            float dis1 = (float)System.Math.Abs(dst.x - src.x);
            float dis2 = (float)System.Math.Abs(dst.z - src.z);
            float maxDis = dis1 >= dis2 ? dis1 : dis2;
            float minDis = 0.5f;
            // Samples every 0.5 units; the number of samples comes from the larger of the x and z
            // spans and is capped at 20 (10 units). For example, with dx 3 and dz 4, span 4 gives
            // 8 samples, reaching 4 units along the 5-unit segment.
            int times = (int)(maxDis / minDis);
            if (times >= 20)
                times = 20;
            bool collision = false;
            // skip starts at dst and takes each sample that lands in a mapped cell; the first
            // unmapped cell stops the loop and sets collision.
            Vector3 skip = dst;
            for (int i = 1; i <= times; ++i)
            {
                Vector3 tmp = Utils.Multi(dir, i * minDis);
                Vector3 p = Vector3.zero;
                p.x = src.x + tmp.x;
                p.z = src.z + tmp.z;
                GridInfo info = this.mGridArea.GetGrid(p);
                if (info == null || info.triNum == -1)
                {
                    collision = true;
                    break;
                }
                skip = p;
            }
            hit.x = skip.x;
            hit.z = skip.z;
            return collision;
        }

        public static int GetNearestPoint(Vector3 pos, Vector3[] vertices)
        {
            // Vertices 100 or more units away are never chosen; returns -1 when none is closer or
            // the array is empty. Distance is measured in full 3D.
            float minDis = 100;
            int minIdx = -1;
            for (int i = 0; i < vertices.Length; ++i)
            {
                var newDis = Utils.Distance(pos, vertices[i]);
                if (newDis < minDis)
                {
                    minDis = newDis;
                    minIdx = i;
                }
            }
            return minIdx;
        }

        public void UpdateTrigs(int areaId, Vector3 moverPos, SNavTrigs trigs, float gridSize)
        {
            Dictionary<int, List<int>> pIndexs = new Dictionary<int, List<int>>();
            // Maps each vertex to the first vertex with exactly the same position, so duplicated
            // corners share one index; for example, if vertices 0 and 5 coincide, entry 5 becomes
            // 0.
            int[] vertices = new int[trigs.vertices.Length];
            for (int i = 0; i < trigs.vertices.Length; ++i)
            {
                for (int j = 0; j < trigs.vertices.Length; ++j)
                {
                    if (Utils.ComparePoint(trigs.vertices[i], trigs.vertices[j]))
                    {
                        vertices[i] = j;
                        break;
                    }
                }
            }
            // Rewrites the triangle indices onto these shared indices, so triangles that touch
            // only through copied vertices become neighbours.
            int[] newIndices = new int[trigs.indices.Length];
            for (int i = 0; i < trigs.indices.Length; ++i)
            {
                newIndices[i] = vertices[trigs.indices[i]];
            }

            int triNum = -1;
            // pIndexs lists, for each shared vertex, the numbers of the triangles that use it.
            for (int i = 0; i < newIndices.Length; ++i)
            {
                triNum = i / 3;
                int num = newIndices[i];
                {
                    if (!pIndexs.ContainsKey(num))
                        pIndexs[num] = new List<int>();
                    pIndexs[num].Add(triNum);
                }
            }
            List<int> filterTri = new List<int>();
            int nearestPoint = GetNearestPoint(moverPos, trigs.vertices);

            // Without a vertex within 100 units, no triangle is kept and nothing is appended.
            if (nearestPoint != -1)
            {
                Dictionary<int, int> touchedPoint = new Dictionary<int, int>();
                Dictionary<int, int> roundPoint = new Dictionary<int, int>();
                int start = vertices[nearestPoint];
                roundPoint[start] = 1;
                // Breadth-first flood: each round visits the newly queued vertices, keeps each of
                // their triangles once and queues that triangle's unvisited corners. It stops when
                // a round queues nothing, leaving filterTri as the triangles connected to the
                // nearest vertex through shared corners.
                while (true)
                {
                    int curNum = -1;
                    Dictionary<int, int> tmp = new Dictionary<int, int>();
                    //一圈一圈搜索
                    foreach (int value in roundPoint.Keys)
                    {
                        curNum = value;
                        if (touchedPoint.ContainsKey(curNum))
                            continue; //已访问
                        touchedPoint[curNum] = 1;
                        List<int> triNums = pIndexs[curNum];
                        //三角形聚类
                        for (int j = 0; j < triNums.Count; ++j)
                        {
                            int num = triNums[j];
                            if (!filterTri.Contains(num))
                            {
                                filterTri.Add(num);
                            }
                            else
                            {
                                continue;
                            }
                            for (int k = 0; k < 3; ++k)
                            {
                                int nextNum = newIndices[triNums[j] * 3 + k];
                                if (!touchedPoint.ContainsKey(nextNum))
                                {
                                    tmp[nextNum] = 1;
                                }
                            }
                        }
                    }
                    roundPoint = tmp;
                    if (roundPoint.Count == 0)
                        break;
                }
            }
            Dictionary<int, int> touchPoint = new Dictionary<int, int>();
            List<int> myIndices = new List<int>();
            // Appends the kept triangles to the existing lists, adding each shared vertex once and
            // recording its new position in touchPoint.
            for (int i = 0; i < filterTri.Count; ++i)
            {
                int num = filterTri[i];
                for (int j = 0; j < 3; ++j)
                {
                    int idx = trigs.indices[num * 3 + j];
                    idx = vertices[idx];
                    if (touchPoint.ContainsKey(idx) == false)
                    {
                        // The new index is offset by the vertices already held, so earlier data is
                        // kept.
                        touchPoint[idx] = this.vertices.Count;
                        Vector3 p = trigs.vertices[idx];
                        Vector3 myP = new Vector3(p.x, p.y, p.z);
                        this.vertices.Add(myP);
                    }
                    this.indices.Add(touchPoint[idx]);
                }
            }
            // Rebuilds the triangles, grid and mapping over the combined lists.
            mGridSize = gridSize;
            mTriArea = GenTriArea();
            mGridArea = GenGridArea();
            MapTriGrid();
        }

        public void UpdateTrigs1(int areaId, List<Tri> filterTris,  SNavTrigs trigs, float gridSize)
        {
            // The triNum values in filterTris must index triangles of trigs; each Tri's triNum is
            // then overwritten with its new position, which changes the caller's objects.
            int[] filterIndices = new int[filterTris.Count * 3];
            for(int i = 0; i < filterTris.Count; ++i)
            {
                filterIndices[3*i] = trigs.indices[3 * filterTris[i].triNum];
                filterIndices[3 * i+1] = trigs.indices[3 * filterTris[i].triNum+1];
                filterIndices[3 * i+2] = trigs.indices[3 * filterTris[i].triNum+2];
                filterTris[i].triNum = i;
            }
            this.indices = new List<int>(filterIndices);
            // Replaces the current lists; all of trigs' vertices are copied, including those no
            // kept triangle uses.
            this.vertices = new List<Vector3>(trigs.vertices);
            mGridSize = gridSize;
            mTriArea = GenTriArea();
            mGridArea = GenGridArea();
            MapTriGrid();
        }
    }
}
