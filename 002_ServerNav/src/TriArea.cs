/*
 * Stores triangles by number and answers point lookups either through the attached grid or by
 * testing every triangle.
 */
namespace ServerNav
{
    public class TriArea
    {
        public int mId;
        private Tri[] mTris;
        public Tri[] Tris
        {
            get { return mTris; }
        }

        public GridArea mGridArea = null;
        public TriArea(int id, int triNum)
        {
            mId = id;
            mTris = new Tri[triNum];
        }

        public void UpdateTri(int triNum, Tri tri)
        {
            // Numbers outside the array are ignored; the triangle's triNum is set to its slot.
            if (triNum < mTris.Length)
            {
                tri.triNum = triNum;
                mTris[triNum] = tri;
            }
        }

        public int GetTriNum(UnityEngine.Vector3 point)
        {
            // Requires mGridArea, which SMeshData.MapTriGrid assigns.
            return this.mGridArea.GetTriNum(point);
        }

        public Tri GetTri(UnityEngine.Vector3 point)
        {
            int triNum = this.GetTriNum(point);
            if (triNum == -1)
                return null;
            
            if(triNum < mTris.Length)
            {
                return mTris[triNum];
            }
            return null;
        }

        public int QueryPointTriNum(UnityEngine.Vector3 point)
        {
            for (int i = 0; i < mTris.Length; ++i)
            {
                // Returns the lowest-numbered containing triangle, whereas the grid map keeps the
                // last match for cell centres.
                if (mTris[i].IsPointIn(point))
                    return mTris[i].triNum;
            }
            return -1;
        }
    }
}
