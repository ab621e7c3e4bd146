/*
 * Checks the geometric helpers without starting an app. Points lie in the XZ plane with y as
 * altitude, and shapes are lists of closed contours whose last point repeats the first.
 * DistanceMatrix is driven through construction, additions, deletions and a threaded
 * recomputation. GridUtils is checked on where items go and how big the grid gets when filled
 * along columns or along rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Geometry, DistanceMatrix, GridUtils and the Vector3 comparers: the maths the camera limits and menus rest on.
/// </summary>
public class GeometryTests : EngineTest
{
    /// <summary>
    /// A 10 by 10 square in XZ, closed by repeating (0,0,0), wrapped as the only contour of a
    /// shape.
    /// </summary>
    static List<List<Vector3>> Square()
    {
        return new List<List<Vector3>> { new List<Vector3> { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10), new Vector3(0, 0, 0) } };
    }

    [Fact]
    public void InsideShape_TellsInsideFromOutside()
    {
        Assert.True(Geometry.InsideShape(new Vector3(5, 0, 5), Square()));
        Assert.False(Geometry.InsideShape(new Vector3(15, 0, 5), Square()));
        Assert.False(Geometry.InsideShape(new Vector3(-5, 0, 5), Square()));
        // forme concave en U : le creux est dehors
        List<List<Vector3>> lU = new List<List<Vector3>> { new List<Vector3> {
            // The U spans x 0 to 30; its notch runs from x 10 to 20 and from z 10 up to the open
            // top at z 30.
            new Vector3(0, 0, 0), new Vector3(30, 0, 0), new Vector3(30, 0, 30), new Vector3(20, 0, 30),
            new Vector3(20, 0, 10), new Vector3(10, 0, 10), new Vector3(10, 0, 30), new Vector3(0, 0, 30), new Vector3(0, 0, 0) } };
        // (15, 20) lies in the notch and is outside; (25, 20) lies in the right arm and is inside.
        Assert.False(Geometry.InsideShape(new Vector3(15, 0, 20), lU));
        Assert.True(Geometry.InsideShape(new Vector3(25, 0, 20), lU));
    }

    [Fact]
    public void RayPlaneIntersection_HitsOrIsNullWhenParallel()
    {
        // The first two arguments give a plane through (0,100,0) with an upward normal, the last
        // two a ray from (1,0,2) going up. The ray meets the plane at (1,100,2); the direction
        // need not be unit length.
        Vector3? lHit = Geometry.GetRayPlaneIntersectionPoint(Vector3.up * 100, Vector3.up, new Vector3(1, 0, 2), new Vector3(0, 2, 0));
        Assert.Equal(new Vector3(1, 100, 2), lHit.Value);
        // A ray along x is parallel to a horizontal plane and gives null.
        Assert.Null(Geometry.GetRayPlaneIntersectionPoint(Vector3.up * 100, Vector3.up, Vector3.zero, Vector3.right));
    }

    [Fact]
    public void AABBAndSegmentTests()
    {
        Assert.True(Geometry.InsideAABB(new Vector3(5, 0, 5), 0, 10, 10, 0));
        // A point with x exactly on the bound 10 counts as outside.
        Assert.False(Geometry.InsideAABB(new Vector3(10, 0, 5), 0, 10, 10, 0));
        Vector3 lP = new Vector3(0, 0, 5);
        // The horizontal ray runs from (0,0,5) towards +x. It crosses the segment at x 3, but not
        // the one at x -3 behind it, nor the one from z 6 to 10 that stays above z 5.
        Assert.True(Geometry.HorizRightIntersects(lP, new Vector3(3, 0, 0), new Vector3(3, 0, 10)));
        Assert.False(Geometry.HorizRightIntersects(lP, new Vector3(-3, 0, 0), new Vector3(-3, 0, 10)));
        Assert.False(Geometry.HorizRightIntersects(lP, new Vector3(3, 0, 6), new Vector3(3, 0, 10)));
        Assert.True(Geometry.Intersects(new Vector3(0, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10), new Vector3(10, 0, 0)));
        // The short segment ends at (1,0,1), well before the other diagonal x + z = 10.
        Assert.False(Geometry.Intersects(new Vector3(0, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 10), new Vector3(10, 0, 0)));
        Vector3 lI = Geometry.GetIntersectionVector3(new Vector3(0, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10), new Vector3(10, 0, 0));
        Assert.Equal(5f, lI.x, 3);
        Assert.Equal(5f, lI.z, 3);
    }

    [Fact]
    public void Distances_IgnoreAltitude()
    {
        // The point is 5 from the x axis in z, and its altitude of 50 plays no part. With both
        // line ends at the origin, the distance is to that point: sqrt(3² + 4²) = 5, again
        // ignoring y.
        Assert.Equal(5f, Geometry.PointLineDistance(new Vector3(3, 50, 5), new Vector3(0, 0, 0), new Vector3(10, 0, 0)), 4);
        Assert.Equal(5f, Geometry.PointLineDistance(new Vector3(3, 50, 4), Vector3.zero, Vector3.zero), 4);
        // The centroid keeps y: (1,2,2), halfway between the points. The radius in lRes[1].x is 3,
        // which is sqrt(1 + 4 + 4), the full 3D distance to either point.
        Vector3[] lRes = Geometry.GetCentroidAndMaxRadius(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(2, 4, 4) });
        Assert.Equal(new Vector3(1, 2, 2), lRes[0]);
        Assert.Equal(3f, lRes[1].x, 4);
    }

    [Fact]
    public void DouglasPeucker_KeepsOnlyFarPoints()
    {
        List<Vector3> lLine = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0.01f), new Vector3(2, 0, 3), new Vector3(3, 0, 0.02f), new Vector3(4, 0, 0) };
        // With tolerance 1, the points 0.01 and 0.02 off the base line are dropped, while (2,0,3),
        // 3 away, stays.
        List<Vector3> lSimple = Geometry.DouglasPeucker(lLine, 0, lLine.Count - 1, 1f);
        Assert.Equal(new List<Vector3> { lLine[0], lLine[2], lLine[4] }, lSimple);
        // Capped at 3 points the result is the same; with a cap of 10, above the 5 points given,
        // the very list passed in is returned.
        List<Vector3> lMax = Geometry.DouglasPeuckerMaxCnt_old(lLine, 3);
        Assert.Equal(new List<Vector3> { lLine[0], lLine[2], lLine[4] }, lMax);
        Assert.Same(lLine, Geometry.DouglasPeuckerMaxCnt_old(lLine, 10));
    }

    [Fact]
    public void DouglasPeuckerMaxCnt_OnAClosedContourKeepsTheFarthestPoint()
    {
        List<Vector3> lClosed = Square()[0];
        // On the closed square the first and last points coincide, and the kept middle point is
        // (10,0,10), the corner farthest from them.
        Assert.Equal(new List<Vector3> { lClosed[0], lClosed[2], lClosed[4] }, Geometry.DouglasPeuckerMaxCnt_old(lClosed, 3));
    }

    [Fact]
    public void DistanceMatrix_ThreadedRecomputationFindsTheNewMinimum()
    {
        float[] lZeros = { 0, 0, 0 };
        DistanceMatrix lMatrix = new DistanceMatrix(new float[] { 0, 10, 10.5f }, lZeros, lZeros);
        // Each recomputation is started on a thread and awaited through setupDone for up to 5000
        // ms. The second set moves the third point to x 30, so the minimum moves from 0.5 between
        // items 1 and 2 to 10 between items 0 and 1.
        foreach (float[] lXs in new[] { new float[] { 0, 10, 10.5f }, new float[] { 0, 10, 30 } })
        {
            lMatrix.ComputeAllThreaded(lXs, lZeros, lZeros);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => lMatrix.setupDone, 5000));
        }
        Assert.Equal(10f, lMatrix.minDist, 4);
        Assert.Equal(new[] { 0, 1 }, lMatrix.minDistIndices);
    }

    [Fact]
    public void DistanceMatrix_ComputesAddsAndDeletes()
    {
        DistanceMatrix lMatrix = new DistanceMatrix(new float[] { 0, 10, 10.5f }, new float[] { 0, 0, 0 }, new float[] { 0, 0, 0 });
        Assert.Equal(3, lMatrix.count);
        // Between x 0 and 10 the distance is 10; the minimum, 0.5, lies between 10 and 10.5.
        Assert.Equal(10f, lMatrix.GetDist0(0, 1), 4);
        Assert.Equal(0.5f, lMatrix.minDist, 4);
        Assert.Equal(new[] { 1, 2 }, lMatrix.minDistIndices);

        // The item with identifier 7 at x 0.1 goes to index 3. Its distance to item 0 is 0.1 both
        // ways, and the closest pair is reported as [3, 0].
        lMatrix.AddItem(7, 0.1f, 0, 0);
        Assert.Equal(4, lMatrix.count);
        Assert.Equal(7, lMatrix.identifiers[3]);
        Assert.Equal(0.1f, lMatrix.GetDist0(3, 0), 4);
        Assert.Equal(0.1f, lMatrix.GetDist0(0, 3), 4);
        Assert.Equal(new[] { 3, 0 }, lMatrix.ComputeMinDistIndices());

        // Removing index 0 shifts the others down: identifier 7 is now at index 2, and the new
        // minimum 0.5 is between indices 0 and 1.
        lMatrix.DeleteItem(0);
        Assert.Equal(3, lMatrix.count);
        Assert.Equal(new[] { 1, 0 }, lMatrix.ComputeMinDistIndices());
        Assert.Equal(0.5f, lMatrix.GetDist0(0, 1), 4);
        Assert.Equal(7, lMatrix.identifiers[2]);

        // une ligne libérée n'est plus partagée : l'ajout suivant ne touche pas les autres lignes
        DistanceMatrix lSquare = new DistanceMatrix(new float[] { 0, 3, 0 }, new float[] { 0, 0, 3 }, new float[] { 0, 0, 0 });
        lSquare.DeleteItem(0);
        lSquare.AddItem(9, 0, 0, 0);
        Assert.Equal(new[] { 4.2426f, 0, 3, 3 }, new[] { lSquare.GetDist0(1, 0), lSquare.GetDist0(1, 1), lSquare.GetDist0(2, 0), lSquare.GetDist0(2, 1) }.Select(d => System.MathF.Round(d, 4)));
        // Two pairs tie at 3; [2, 0] is the one returned.
        Assert.Equal(new[] { 2, 0 }, lSquare.ComputeMinDistIndices0());
    }

    [Fact]
    public void DistanceMatrix_RefusesBadSizesAndOverflow()
    {
        List<string> lErrors = CaptureLog(LogType.Error);
        // Arrays of unequal length give an empty matrix and log an error.
        DistanceMatrix lBad = new DistanceMatrix(new float[] { 0, 1 }, new float[] { 0 }, new float[] { 0, 1 });
        Assert.Equal(0, lBad.count);
        DistanceMatrix lFull = new DistanceMatrix(new float[] { 0, 1 }, new float[] { 0, 0 }, new float[] { 0, 0 });
        // Built for two points, the matrix takes only one more item: after two additions the count
        // is 3, and with the size error above, two errors were logged.
        lFull.AddItem(2, 5, 0, 0);
        lFull.AddItem(3, 6, 0, 0);
        Assert.Equal(3, lFull.count);
        Assert.Equal(2, lErrors.Count);
    }

    [Fact]
    public void GridUtils_PlacesByColumnsOrRows()
    {
        // Cells are 100 by 50 with spacing 10 by 5, two per row, and the Vector4 adds 20 and 40 to
        // the width and 30 and 60 to the height. The third item starts a new row at y 30 - 50 - 5
        // = -25.
        GridUtils.GridParameters lByColumns = new GridUtils.GridParameters(new Vector2(100, 50), new Vector2(10, 5), 2, new Vector4(20, 30, 40, 60));
        List<Vector2> lPos = GridUtils.GetPositionForItems(3, lByColumns);
        Assert.Equal(new[] { new Vector2(20, 30), new Vector2(130, 30), new Vector2(20, -25) }, lPos);
        // Width is 20 + 100 + 10 + 100 + 40 = 270; height is 30 + 50 + 5 + 50 + 60 = 195.
        Assert.Equal(new Vector2(270, 195), GridUtils.GetGridSizeForParams(3, lByColumns));

        // -1 in place of the column count and 2 as the last argument fix two rows, so items fill
        // each column downwards and the second item goes under the first.
        GridUtils.GridParameters lByRows = new GridUtils.GridParameters(new Vector2(100, 50), new Vector2(10, 5), -1, new Vector4(20, 30, 40, 60), 2);
        lPos = GridUtils.GetPositionForItems(3, lByRows);
        Assert.Equal(new[] { new Vector2(20, 30), new Vector2(20, -25), new Vector2(130, 30) }, lPos);
        Assert.Equal(new Vector2(270, 195), GridUtils.GetGridSizeForParams(3, lByRows));

        // un multiple exact : pas de ligne ou colonne de plus
        Assert.Equal(new Vector2(270, 140), GridUtils.GetGridSizeForParams(2, lByColumns));
        Assert.Equal(new Vector2(160, 195), GridUtils.GetGridSizeForParams(2, lByRows));
    }

    [Fact]
    public void Comparers_SortByXOrZ()
    {
        List<Vector3> lPoints = new List<Vector3> { new Vector3(3, 0, 1), new Vector3(1, 0, 3), new Vector3(2, 0, 2) };
        // Both comparers sort ascending on their own coordinate.
        lPoints.Sort(new Vector3MinXComparer());
        Assert.Equal(new[] { 1f, 2f, 3f }, lPoints.ConvertAll(p => p.x));
        lPoints.Sort(new Vector3MinZComparer());
        Assert.Equal(new[] { 1f, 2f, 3f }, lPoints.ConvertAll(p => p.z));
    }
}
