// Stand-in for Unity: UnityEngine.Color and ColorUtility.TryParseHtmlString
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine;

public struct Color : IEquatable<Color>
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }

    /// <summary>
    /// Only white, black and green are defined in this stub; Unity's Color also has red, blue,
    /// clear, gray and other named colours.
    /// </summary>
    public static Color white => new Color(1f, 1f, 1f, 1f);
    public static Color black => new Color(0f, 0f, 0f, 1f);
    public static Color green => new Color(0f, 1f, 0f, 1f);

    public static Color Lerp(Color x, Color y, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
    }

    /// <summary>
    /// Only + is defined in this stub; Unity's Color also has -, * and / operators and an implicit
    /// conversion from Vector4.
    /// </summary>
    public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static bool operator ==(Color x, Color y) => (Vector4)x == (Vector4)y;
    public static bool operator !=(Color x, Color y) => !(x == y);

    public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);

    public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
    public override bool Equals(object other) => other is Color c && Equals(c);
    public override int GetHashCode() => ((Vector4)this).GetHashCode();

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

public static class ColorUtility
{
    private static readonly Dictionary<string, string> cNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { "red", "#FF0000" }, { "cyan", "#00FFFF" }, { "blue", "#0000FF" }, { "darkblue", "#0000A0" },
        { "lightblue", "#ADD8E6" }, { "purple", "#800080" }, { "yellow", "#FFFF00" }, { "lime", "#00FF00" },
        { "fuchsia", "#FF00FF" }, { "white", "#FFFFFF" }, { "silver", "#C0C0C0" }, { "grey", "#808080" },
        { "black", "#000000" }, { "orange", "#FFA500" }, { "brown", "#A52A2A" }, { "maroon", "#800000" },
        { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" }, { "teal", "#008080" },
        { "aqua", "#00FFFF" }, { "magenta", "#FF00FF" },
    };

    // "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or one of Unity's colour names; otherwise false (and white)
    public static bool TryParseHtmlString(string htmlString, out Color color)
    {
        color = new Color(1f, 1f, 1f, 1f);
        if (string.IsNullOrEmpty(htmlString))
        {
            return false;
        }
        string s = htmlString;
        if (s[0] != '#')
        {
            if (!cNames.TryGetValue(s, out s))
            {
                return false;
            }
        }
        s = s.Substring(1);
        if (s.Length == 3 || s.Length == 4)
        {
            string lLong = "";
            foreach (char c in s)
            {
                lLong += new string(c, 2);
            }
            s = lLong;
        }
        if (s.Length != 6 && s.Length != 8)
        {
            return false;
        }
        if (!uint.TryParse(s, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v))
        {
            return false;
        }
        if (s.Length == 6)
        {
            v = (v << 8) | 0xFF;
        }
        color = new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
        return true;
    }
}
