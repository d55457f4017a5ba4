/*
 * Covers the mesh's x/z bounding box with square cells and records, for each cell, the triangle
 * containing the cell centre (-1 for none). A point's triangle can then be found with two
 * divisions instead of testing triangles. Rows count downward in z from the top-left corner,
 * columns count rightward in x, and cells are stored row by row.
 */
using UnityEngine;

namespace ServerNav
{
    public class GridInfo
    {
        public int gridNum;
        public int triNum;
        public int polyNum;
        public int polyEdge;
        public Vector3 center;
        public bool isBorder; //是否连接的是另外的区域
    }

    public class GridArea
    {
        public int mId;
        public int mCol;
        public int mRow;
        public float mGridSize;
        private GridInfo[] mGrids;
        public GridInfo[] Grids
        {
            get { return mGrids; }
        }
        public Vector3 mTopLeft;
        public Vector3 mLowRight;

        public GridArea(int id, Vector3 topLeft, Vector3 lowRight, float gridSize)
        {
            mId = id;
            float xDis = lowRight.x - topLeft.x;
            float zDis = topLeft.z - lowRight.z;
            // Cell counts round down after adding one. For example, width 2.3 with size 0.5 gives
            // (int)5.6 = 5 columns covering 2.5 units, so the far edge lies inside the grid.
            mCol = (int)(xDis / gridSize + 1);
            mRow = (int)(zDis / gridSize + 1);
            mGridSize = gridSize;
            mTopLeft = new Vector3(topLeft.x, 0, topLeft.z);
            mLowRight = new Vector3(lowRight.x, 0, lowRight.z);
            mGrids = new GridInfo[mCol * mRow];
            for (int i = 0; i < mRow; ++i)
            {
                for (int j = 0; j < mCol; ++j)
                {
                    int idx = i * mCol + j;
                    GridInfo info = new GridInfo();
                    // -1 marks a cell whose centre is in no triangle until MapTriGrid fills it;
                    // center.y stays 0.
                    info.triNum = -1;
                    info.gridNum = idx;
                    info.center.x = topLeft.x + gridSize * (j + 0.5f);
                    info.center.z = topLeft.z - gridSize * (i + 0.5f);
                    mGrids[idx] = info;
                }
            }
        }

        public int GetTriNum(Vector3 point)
        {
            int gridNum = GetGridNum(point);
            if (gridNum < 0)
                return gridNum;
            return mGrids[gridNum].triNum;
        }

        public int GetGridNum(Vector3 point)
        {
            float xDis = point.x - mTopLeft.x;
            float zDis = mTopLeft.z - point.z;
            if (xDis < 0 || zDis < 0)
            {
                return -1;
            }
            int xPos = (int)(xDis / mGridSize);
            int zPos = (int)(zDis / mGridSize);
            if (xPos >= mCol || zPos >= mRow)
            {
                return -1;
            }
            // Points left of or above the top-left corner, or past the last column or row, give
            // -1. For example, with size 0.5, an offset of 1.2 in x and 0.7 down in z gives column
            // 2, row 1, index mCol+2.
            return zPos * mCol + xPos;
        }

        public GridInfo GetGrid(Vector3 point)
        {
            int gridNum = GetGridNum(point);
            if (gridNum == -1)
                return null;
            return mGrids[gridNum];
        }
    }
}
