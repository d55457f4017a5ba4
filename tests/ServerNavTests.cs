/*
 * Builds a navigation mesh from a serialized floor text and checks it with paths in both
 * directions, point-to-triangle lookup on cell edges, an off-mesh destination, raycasts and a
 * serialize round trip. Each case goes through Load, which parses the text with DataParser, and
 * most then go through Nav, which hands the parsed data to a new SNavMesh.
 */
using System.Collections.Generic;
using System.IO;
using ServerNav;
using UnityEngine;
using Xunit;

// A Z-shaped floor ([0,4]x[0,2], [2,4]x[2,4], [2,6]x[4,6]) of 6 triangles; paths turn at (2,2) and (4,4).
public class ServerNavTests
{
    /// <summary>
    /// Every case parses this text, and the last case expects SerializeData to write it back
    /// character for character, so any edit here must keep the exact order and format that
    /// SerializeData produces.
    /// </summary>
    const string Mesh = "i:0,1,6,0,6,7,1,2,6,2,5,6,2,3,4,2,4,5;v:0_0_0,4_0_0,4_0_4,6_0_4,6_0_6,2_0_6,2_0_2,0_0_2;s:0.5;"
        + "p_0_1:;p_1_2:;p_2_3:;p_3_4:2;p_4_5:;p_5_10002:;p_6_10003:6;p_7_10004:6,2;p_8_10005:6;p_9_20003:;p_10_20004:2;"
        + "p_11_20005:;p_12_30004:;p_13_30005:;p_14_40005:;";
    static readonly Vector3 Low = new Vector3(0.5f, 0, 1.5f), High = new Vector3(5.5f, 0, 4.5f);

    static SMeshData Load(string text)
    {
        // UnSerializeData reads from a path, so the text goes through a fresh temp file first.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, text);
        return DataParser.UnSerializeData(file);
    }

    static SNavMesh Nav(SMeshData data)
    {
        SNavMesh nav = new SNavMesh();
        nav.MeshData = data;
        return nav;
    }

    [Fact]
    public void PathFromAMeshFileEndsAtTheDestination()
    {
        List<Vector3> path;
        Nav(Load(Mesh)).CalculatePath(Low, High, out path);
        Assert.Equal(new[] { Low, new Vector3(2, 0, 2), new Vector3(4, 0, 4), High }, path);
    }

    [Fact]
    public void PathFromTheHigherTriangleWalksTheRoadBackwards()
    {
        List<Vector3> path;
        Nav(Load(Mesh)).CalculatePath(High, Low, out path);
        Assert.Equal(new[] { High, new Vector3(4, 0, 4), new Vector3(2, 0, 2), Low }, path);
    }

    [Fact]
    public void PointOnACellEdgeFallsInTheCellRightAndBelowIt()
    {
        SMeshData data = Load(Mesh);
        // (1,2) sits on the bottom strip's top edge and still counts as triangle 1; just above it
        // nothing of the floor lies left of x=2, so the lookup gives -1 for off the mesh.
        Assert.Equal(1, data.mTriArea.GetTriNum(new Vector3(1, 0, 2)));
        Assert.Equal(-1, data.mTriArea.GetTriNum(new Vector3(1, 0, 2.01f)));
        Assert.Equal(3, data.mTriArea.GetTriNum(new Vector3(2, 0, 3)));
        Assert.Equal(-1, data.mTriArea.GetTriNum(new Vector3(1.99f, 0, 3)));
    }

    [Fact]
    public void PointOffTheMeshGivesNoPath()
    {
        List<Vector3> path;
        Nav(Load(Mesh)).CalculatePath(Low, new Vector3(1, 0, 4), out path);
        Assert.Empty(path);
    }

    [Fact]
    public void RayStopsAtTheLastStepOnTheMesh()
    {
        SNavMesh nav = Nav(Load(Mesh));
        Vector3 hit;
        // Raycast returns false when the segment stays on the floor, with hit at its end, and true
        // when it leaves, with hit at the last point still on the floor: heading down from z=1
        // that is z=0.5, not the edge at z=0.
        Assert.False(nav.Raycast(new Vector3(1, 0, 1), new Vector3(3, 0, 1), out hit));
        Assert.Equal(new Vector3(3, 0, 1), hit);
        Assert.True(nav.Raycast(new Vector3(1, 0, 1), new Vector3(1, 0, 4), out hit));
        Assert.Equal(new Vector3(1, 0, 2), hit);
        Assert.True(nav.Raycast(new Vector3(1, 0, 1), new Vector3(1, 0, -3), out hit));
        Assert.Equal(new Vector3(1, 0, 0.5f), hit);
    }

    [Fact]
    public void SerializeDataWritesWhatUnSerializeDataReads()
    {
        string file = Path.GetTempFileName();
        DataParser.SerializeData(Load(Mesh), file);
        Assert.Equal(Mesh, File.ReadAllText(file));
    }
}
