using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unless stated otherwise, the tests work in the x/z plane and ignore y.
/// </summary>
public static class Geometry
{

    /// <summary>
    /// This function returns whether or not a point is contained within the edited shape 
    /// </summary>
    /// <param name="p">the position to test againt the shape</param>
    /// <param name="zone">the shape</param>
    /// <param name="debug">if used for debugging purpose</param>
    /// <returns>whether or not the point is contained within the shape</returns>
    public static bool InsideShape(Vector3 p, List<List<Vector3>> zone, bool debug = false)
    {
        // Even-odd rule: counts the crossings of a ray from p toward +x. Each inner list is an
        // open polyline, so a closed ring must repeat its first point at the end.
        List<List<Vector3>> lines = zone;
        Vector3 pEdX = new Vector3(100000000f, 0f, p.z);

        int intersections = 0;
        for (int l = 0; l < lines.Count; l++)
        {
            for (int i = 0; i < lines[l].Count - 1; i++)
            {
                bool intersects = Intersects(p, pEdX, lines[l][i], lines[l][i + 1]);
                if (HorizRightIntersects(p, lines[l][i], lines[l][i + 1]))
                {
                    if (debug && p == new Vector3(175f, 0, 58f))
                    {
                        Vector3 intersection = GetIntersectionVector3(p, pEdX, lines[l][i], lines[l][i + 1]);
                        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                        go.transform.position = (intersection + Vector3.up * 60);
                    }
                    intersections++;
                }
                else
                {
                    if (debug && intersects)
                    {
                        HorizRightIntersects(p, lines[l][i], lines[l][i + 1], debug);
                    }
                }
            }
        }
        // An odd count means inside. Example: 1 crossing is inside, 2 are outside.
        return intersections % 2 != 0;
    }

    /// <summary>
    /// This function returns the intersection point between a ray and a plane
    /// </summary>
    /// <param name="planePoint">a point of the plane</param>
    /// <param name="planeNormal">the normal of the plane</param>
    /// <param name="rayOrigin">the origin of the ray</param>
    /// <param name="rayDirection">the direction of the ray</param>
    /// <returns>the intersection point, or null if the ray is parallel to the plane</returns>
    public static Vector3? GetRayPlaneIntersectionPoint(Vector3 planePoint, Vector3 planeNormal, Vector3 rayOrigin, Vector3 rayDirection)
    {
        // Normalised so that t is the distance along the ray. A negative t still returns the point
        // behind the origin.
        rayDirection = rayDirection.normalized;
        float denominator = Vector3.Dot(planeNormal, rayDirection);
        // Only an exact zero counts as parallel; nearly parallel rays give very distant points.
        if (denominator == 0f)
        {
            return null;
        }

        float t = (Vector3.Dot(planeNormal, planePoint) - Vector3.Dot(planeNormal, rayOrigin)) / denominator;
        return rayOrigin + rayDirection * t;
    }

    /// <summary>
    /// This function returns whether or not a point is strictly inside an axis aligned box on the x/z plane
    /// </summary>
    /// <param name="p">the position to test</param>
    /// <param name="l">left bound (x)</param>
    /// <param name="r">right bound (x)</param>
    /// <param name="t">top bound (z)</param>
    /// <param name="b">bottom bound (z)</param>
    /// <returns>whether or not the point is inside the box</returns>
    public static bool InsideAABB(Vector3 p, float l, float r, float t, float b)
    {
        // Strict comparisons put boundary points outside; t must be the larger z.
        return p.x > l && p.x < r && p.z > b && p.z < t;
    }

    /// <summary>
    /// This function returns whether or not the input line super position line contains the input line segment [ab]
    /// </summary>
    /// <param name="p">The base of the line</param>
    /// <param name="a">The second parameter of the line</param>
    /// <param name="b"></param>
    /// <param name="debug">if used for debugging purpose</param>
    /// <returns>whether or not the input line super position line contains the input line segment [ab]</returns>
    public static bool HorizRightIntersects(Vector3 p, Vector3 a, Vector3 b, bool debug = false)
    {
        // Half-open in z, (min, max], so a vertex shared by two edges is counted once.
        float minabz = Mathf.Min(a.z, b.z);
        float maxabz = Mathf.Max(a.z, b.z);
        if (minabz < p.z && maxabz >= p.z)
        {
            float minabx = Mathf.Min(a.x, b.x);
            float maxabx = Mathf.Max(a.x, b.x);

            // A segment wholly right of p is crossed, and one wholly left of or at p is not;
            // otherwise the side test below decides.
            if (minabx > p.x)
            {
                if (debug)
                {
                    Debug.LogError("minabx > p.x : " + minabx + " > " + p.x);
                }
                return true;
            }
            else if (maxabx <= p.x)
            {
                if (debug)
                {
                    Debug.LogError("maxabx <= p.x : " + maxabx + " <= " + p.x);
                }
                return false;
            }
            else
            {
                if (debug)
                {
                    Debug.LogError("!(maxabx <= p.x) : !(" + maxabx + " <= " + p.x + ")");
                }
            }

            // Orders a below b in z so that the sign of the cross product has one meaning.
            if (a.z > b.z)
            {
                if (debug)
                {
                    Debug.LogError("a / b inversion");
                }
                Vector3 tmp = a;
                a = b;
                b = tmp;
            }

            Vector3 vn = Vector3.Cross(p - a, b - a);

            // A positive y means p is on the -x side of the segment. Example: a=(0,0,0),
            // b=(0,0,1), p=(-1,0,0.5) gives +1, so it crosses.
            return Vector3.Dot(vn, new Vector3(0f, 1f, 0f)) > 0;
        }
        else
        {
            if (debug)
            {
                Debug.LogError("(minabz < p.z) && (maxabz >= p.z) is false, minabz = " + minabz + ",  maxabz = " + maxabz + ", p.z = " + p.z);
            }
        }

        return false;
    }

    /// <summary>
    /// This function indicates whether or not the input line segment intersect the input position's super line segment
    /// </summary>
    /// <param name="I">the input position</param>
    /// <param name="J">the super position for line segment</param>
    /// <param name="A">first point of the line segment</param>
    /// <param name="B">second point of the line segment</param>
    /// <returns>whether or not the input line segment intersect the input position's super line segment</returns>
    public static bool Intersects(Vector3 I, Vector3 J, Vector3 A, Vector3 B)
    {
        ///front lines correction
        Vector3 x = J - I; //vector from I to J
        Vector3 y = B - A; //vector from A to B
        Vector3 z = I - A;
        Vector3 zp = J - A;
        Vector3 zpp = I - B;
        Vector3 u = new Vector3(0, 1, 0); //unit up vector
        bool cond3;
        // When A lies exactly on line IJ, or coincides with I, A is nudged 0.001 in z to avoid a
        // zero side test.
        Vector3 cross = Vector3.Cross(x.normalized, (-z).normalized);
        if (cross.magnitude == 0)
        {
            y = B - (A + new Vector3(0f, 0f, 0.001f));
            z = I - (A + new Vector3(0f, 0f, 0.001f));
            zp = J - (A + new Vector3(0f, 0f, 0.001f));
        }

        // The same nudge is applied for B.
        cross = Vector3.Cross(x.normalized, (-zpp).normalized);
        if (cross.magnitude == 0)
        {
            y = B + new Vector3(0f, 0f, 0.001f) - A;
            zpp = I - (B + new Vector3(0f, 0f, 0.001f));
        }

        bool cond1 = (Vector3.Dot((Vector3.Cross(x, -z)), u) * Vector3.Dot(Vector3.Cross(x, -zpp), u)) <= 0;
        cond3 = Vector3.Dot((Vector3.Cross(y, z)), u) * Vector3.Dot(Vector3.Cross(y, (zp)), u) <= 0;
        return cond1 && cond3;
    }

    /// <summary>
    /// Get the Vector3 x,y,z intersection between two line segments [AB] and [CD]
    /// </summary>
    public static Vector3 GetIntersectionVector3(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
    {
        // Directions drop y, so the result keeps C's y. The parameter is not clamped, and parallel
        // lines return C.
        Vector3 AB = new Vector3(B.x - A.x, 0f, B.z - A.z);

        Vector3 CD = new Vector3(D.x - C.x, 0f, D.z - C.z);

        float distance = 0;

        float determinant = AB.x * CD.z - AB.z * CD.x;

        if (determinant != 0)
        {
            float deltaCx = ((AB.x * A.z - AB.x * C.z) - (AB.z * A.x - AB.z * C.x));
            distance = deltaCx / determinant;
        }
        return C + distance * (CD);
    }

    /// <summary>
    /// Solution to remove useless point int once simplified
    /// get line from 0 and n
    /// obtain orthogonal line from start and end
    /// If point intersects orthogonal represent nothing
    /// If not ?
    /// </summary>
    /// <param name="points"></param>
    /// <param name="epsilon"></param>
    /// <returns></returns>
    public static List<Vector3> DouglasPeucker(List<Vector3> points, int startIndex, int lastIndex, float epsilon)
    {
        // Both end indices are inclusive. The result always keeps points[startIndex] and
        // points[lastIndex].
        float maxDistance = 0f;
        int pivot = startIndex;

        for (int i = pivot + 1; i < lastIndex; ++i)
        {
            float distance = PointLineDistance(points[i], points[startIndex], points[lastIndex]);
            if (distance > maxDistance)
            {
                pivot = i;
                maxDistance = distance;
            }
        }

        // Example: with epsilon 1, a middle point 2 from the chord splits the span there, while
        // one 0.5 away is dropped.
        if (maxDistance > epsilon)
        {
            List<Vector3> l1 = DouglasPeucker(points, startIndex, pivot, epsilon);
            List<Vector3> l2 = DouglasPeucker(points, pivot, lastIndex, epsilon);

            List<Vector3> hulls = new List<Vector3>();
            // Stops before l1's last point because it is the pivot, which l2 starts with.
            for (int i = 0; i < l1.Count - 1; i++)
            {
                hulls.Add(l1[i]);
            }

            for (int i = 0; i < l2.Count; i++)
            {
                hulls.Add(l2[i]);
            }
            return hulls;
        }
        else
        {
            return new List<Vector3>() { points[startIndex], points[lastIndex] };
        }
    }

    /// <summary>
    /// This function is an optimization from the Douglas-Peucker algorithm
    /// - first and last poiints are set
    /// - we keep adding points untill size (maxPointNb) has been reached
    /// </summary>
    /// <param name="points">The original uncompressed array of Vector3 (each V3 represents an uncompressed vertex coordinate)</param>
    /// <param name="maxPtsNb">The size to obtain aftre DouglasPeucker compression</param>
    /// <returns>A new array containing a 2D vertex coordinates array of size maxPointNb</returns>
    public static List<Vector3> DouglasPeuckerMaxCnt_old(List<Vector3> points, int maxPtsNb)
    {
        // A list already small enough is returned as the same instance, not a copy.
        if (points.Count > maxPtsNb)
        {
            List<int> newPtsIndex = new List<int>();

            newPtsIndex.Add(0); //first vertex of the uncmprsd array is always kept
            newPtsIndex.Add(points.Count - 1); //last vertex of the uncmprsd array is always kept
            List<int> tempIndex = new List<int>();
            uint currPtsNb = 2;


            int depth = -1;
            while (currPtsNb < maxPtsNb)
            {
                depth++;
                // Each pass adds the farthest point of every current span; sorting the indices
                // keeps the original order. Example: 10 points, max 4: pass 1 gives 3, pass 2
                // gives 4.
                for (int i = 0; i < newPtsIndex.Count - 1; i++)
                {
                    int idx = GetMaxSqrDistancePointIdxOpt(points, newPtsIndex[i], newPtsIndex[i + 1]);
                    if (idx != -1)
                    {
                        tempIndex.Add(idx);
                        currPtsNb++;
                    }
                    // Stops mid-pass so that the result has exactly maxPtsNb points.
                    if (currPtsNb >= maxPtsNb)
                    {
                        break;
                    }
                }
                newPtsIndex.AddRange(tempIndex);
                newPtsIndex.Sort();
                tempIndex.Clear();
            }

            List<Vector3> outList = new List<Vector3>(newPtsIndex.Count);

            for (int i = 0; i < newPtsIndex.Count; i++)
            {
                outList.Add(points[newPtsIndex[i]]);
            }
            return outList;
        }
        else
        {
            return points;
        }
    }

    /// <summary>
    /// Calculates the shortest distance from the point to the line
    /// </summary>
    public static float PointLineDistance(Vector3 point, Vector3 start, Vector3 end)
    {
        // Ignore Y axis

        if (start == end)
        {
            // A degenerate chord falls back to the distance from start.
            return Mathf.Sqrt(Mathf.Pow(point.x - start.x, 2) + Mathf.Pow(point.z - start.z, 2));
        }

        // The parallelogram area divided by the chord length gives the distance to the infinite
        // line. Example: start (0,0,0), end (4,0,0), point (2,0,3) gives 12 / 4 = 3.
        float normalLength = Mathf.Abs((end.x - start.x) * (start.z - point.z) - (start.x - point.x) * (end.z - start.z));
        var line = (end - start);
        float distance = Mathf.Sqrt(line.x * line.x + line.z * line.z);
        return normalLength / distance;
    }

    public static int GetMaxSqrDistancePointIdxOpt(List<Vector3> points, int startIndex, int endIndex)
    {
        // Returns -1 when the span has no interior points.
        if (endIndex - startIndex <= 1)
        {
            return -1;
        }
        Vector3 lineStart = points[startIndex];
        Vector3 lineEnd = points[endIndex];
        float lineDx = lineEnd.x - lineStart.x;
        float lineDz = lineEnd.z - lineStart.z;
        float maxSqrDistance = 0;
        int maxSqrDistancePointIndex = -1;

        for (int i = startIndex + 1; i < endIndex; i++)
        {
            float sqrDistance;
            // The branch depends only on the chord, so all points in one span are compared in the
            // same measure.
            if (lineStart.x == lineEnd.x && lineStart.z == lineEnd.z)
            {
                Vector2 v = new Vector2(points[i].x - lineStart.x, points[i].z - lineStart.z);
                sqrDistance = Vector2.Dot(v, v);
            }
            else
            {
                // This is an area, not a squared distance; the ranking is the same because the
                // chord length is fixed for the span.
                sqrDistance = Mathf.Abs(lineDx * (lineStart.z - points[i].z) - (lineStart.x - points[i].x) * lineDz); ///normal length
            }

            // The comparison >= picks the later index on ties and always picks some interior
            // point, even at distance 0, so the loop in DouglasPeuckerMaxCnt_old makes progress.
            if (sqrDistance >= maxSqrDistance)
            {
                maxSqrDistancePointIndex = i;
                maxSqrDistance = sqrDistance;
            }
        }
        return maxSqrDistancePointIndex;
    }

    public static Vector3[] GetCentroidAndMaxRadius(List<Vector3> pts)
    {
        return GetCentroidAndMaxRadius(pts.ToArray());
    }

    public static Vector3[] GetCentroidAndMaxRadius(Vector3[] pts)
    {
        Vector3 centroid = Vector3.zero;
        float lowX = float.MaxValue;
        float highX = float.MinValue;
        float lowY = float.MaxValue;
        float highY = float.MinValue;
        float lowZ = float.MaxValue;
        float highZ = float.MinValue;
        for (int i = 0; i < pts.Length; i++)
        {
            lowX = Mathf.Min(lowX, pts[i].x);
            highX = Mathf.Max(highX, pts[i].x);
            lowY = Mathf.Min(lowY, pts[i].y);
            highY = Mathf.Max(highY, pts[i].y);
            lowZ = Mathf.Min(lowZ, pts[i].z);
            highZ = Mathf.Max(highZ, pts[i].z);
        }
        // This is the centre of the bounding box, not the mean of the points.
        centroid = new Vector3((lowX + highX) * 0.5f, (lowY + highY) * 0.5f, (lowZ + highZ) * 0.5f);

        Vector3[] ret = new Vector3[] { centroid, Vector3.zero };
        float r = (new Vector3(highX, highY, highZ) - centroid).magnitude;
        // The radius, half the box diagonal, is stored in every component. Example: (0,0,0) and
        // (2,2,2) give centre (1,1,1) and radius about 1.73.
        ret[1] = (Vector3.one) * r;
        return ret;
    }
}
