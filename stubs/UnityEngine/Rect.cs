// Stand-in for Unity: UnityEngine.Rect (x, y = the minimum corner; xMin/xMax/yMin/yMax setters keep the opposite edge, as Unity)
using System;
using System.Globalization;

namespace UnityEngine;

/// <summary>
/// Unity's position, min, max, Overlaps and MinMaxRect are not here.
/// </summary>
public struct Rect : IEquatable<Rect>
{
    public float x;
    public float y;
    public float width;
    public float height;

    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

    public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
    public Vector2 center
    {
        get => new Vector2(x + width / 2f, y + height / 2f);
        set { x = value.x - width / 2f; y = value.y - height / 2f; }
    }

    public float xMin { get => Math.Min(x, x + width); set { float lMax = xMax; x = value; width = lMax - x; } }
    public float yMin { get => Math.Min(y, y + height); set { float lMax = yMax; y = value; height = lMax - y; } }
    public float xMax { get => Math.Max(x, x + width); set { width = value - x; } }
    public float yMax { get => Math.Max(y, y + height); set { height = value - y; } }

    // As Unity: the minimum edges inside, the maximum ones outside
    public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
    public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));

    public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
    public static bool operator !=(Rect a, Rect b) => !(a == b);

    /// <summary>
    /// Equals uses ==, so a rect holding NaN is unequal even to itself. Unity's Equals compares
    /// fields with float.Equals, where NaN equals NaN.
    /// </summary>
    public bool Equals(Rect other) => this == other;
    public override bool Equals(object other) => other is Rect r && this == r;
    public override int GetHashCode() => x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
}
