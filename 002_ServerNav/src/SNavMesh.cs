/*
 * Forwards path and raycast queries to an SMeshData, which must first be assigned through
 * MeshData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ServerNav
{
    public class SNavMesh
    {
        SMeshData mMeshData;
        public SMeshData MeshData
        {
            set
            {
                this.mMeshData = value;
            }
        }
        public void CalculatePath(Vector3 src, Vector3 dst, out List<Vector3> path)
        {
            path = new List<Vector3>();
            this.mMeshData.CalculatePath(src, dst, path);
        }
        public bool Raycast(Vector3 src, Vector3 dst, out Vector3 hit)
        {
            // hit starts at zero, so the returned hit.y is always 0.
            hit = new Vector3();
            return this.mMeshData.RayCast(src, dst, ref hit);
        }
    }
}
