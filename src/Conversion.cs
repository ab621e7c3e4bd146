using System;
using System.Collections.Generic;

/// <summary>
/// Conversions de coordonnées et décodage de polylignes encodées.
/// Lambert-93 (formules IGN) : conique conforme, GRS80, parallèles 44° et 49°, origine 46,5°N 3°E, X0 700 000, Y0 6 600 000.
/// </summary>
public static class Conversion
{
    #region Constants
    private const double cDeg = Math.PI / 180.0;
    /// <summary>
    /// GRS80 flattening.
    /// </summary>
    private const double cF = 1.0 / 298.257222101;
    /// <summary>
    /// First eccentricity, e = sqrt(2f - f²), about 0.0818.
    /// </summary>
    private static readonly double cE = Math.Sqrt(2 * cF - cF * cF);
    /// <summary>
    /// The cone constant comes from the two standard parallels and is about 0.7256.
    /// </summary>
    private static readonly double cN = Math.Log(ParallelRadius(49 * cDeg) / ParallelRadius(44 * cDeg)) / (IsometricLatitude(44 * cDeg) - IsometricLatitude(49 * cDeg));
    /// <summary>
    /// Scaled by the GRS80 semi-major axis, so cC is in metres.
    /// </summary>
    private static readonly double cC = 6378137.0 * ParallelRadius(44 * cDeg) / cN * Math.Exp(cN * IsometricLatitude(44 * cDeg));
    /// <summary>
    /// This is the y of the cone's apex: Y0 plus the cone radius at the origin latitude.
    /// </summary>
    private static readonly double cYs = 6600000.0 + cC * Math.Exp(-cN * IsometricLatitude(46.5 * cDeg));
    #endregion

    #region Lambert-93
    /// <summary>WGS84 (longitude, latitude en degrés) vers Lambert-93 (x, y en mètres)</summary>
    public static GPSCoords WGS84ToLambert93(GPSCoords pCoords)
    {
        double lR = cC * Math.Exp(-cN * IsometricLatitude(pCoords.latitude * cDeg));
        // Longitude is taken from the central meridian, 3°E.
        double lGamma = cN * (pCoords.longitude - 3.0) * cDeg;
        // GPSCoords carries x in its longitude field and y in its latitude field.
        return new GPSCoords(700000.0 + lR * Math.Sin(lGamma), cYs - lR * Math.Cos(lGamma));
    }

    /// <summary>Lambert-93 (x, y en mètres) vers WGS84 (longitude, latitude en degrés)</summary>
    public static GPSCoords Lambert93ToWGS84(GPSCoords pCoords)
    {
        double lDx = pCoords.longitude - 700000.0;
        double lDy = cYs - pCoords.latitude;
        // The isometric latitude comes from the distance to the apex.
        double lL = -Math.Log(Math.Sqrt(lDx * lDx + lDy * lDy) / cC) / cN;
        // latitude depuis la latitude isométrique, par itération
        double lPhi = 2 * Math.Atan(Math.Exp(lL)) - Math.PI / 2;
        double lPrev;
        do
        {
            lPrev = lPhi;
            double lESin = cE * Math.Sin(lPhi);
            lPhi = 2 * Math.Atan(Math.Pow((1 + lESin) / (1 - lESin), cE / 2) * Math.Exp(lL)) - Math.PI / 2;
        }
        while (Math.Abs(lPhi - lPrev) > 1e-12);
        // Apex-relative x = R sin γ and y = -R cos γ, so Atan2(dx, dy) gives γ back.
        return new GPSCoords(3.0 + Math.Atan2(lDx, lDy) / cN / cDeg, lPhi / cDeg);
    }

    private static double IsometricLatitude(double pPhi)
    {
        double lESin = cE * Math.Sin(pPhi);
        return Math.Log(Math.Tan(Math.PI / 4 + pPhi / 2) * Math.Pow((1 - lESin) / (1 + lESin), cE / 2));
    }

    /// <summary>Rayon du parallèle divisé par le demi-grand axe</summary>
    private static double ParallelRadius(double pPhi)
    {
        double lESin = cE * Math.Sin(pPhi);
        return Math.Cos(pPhi) / Math.Sqrt(1 - lESin * lESin);
    }
    #endregion

    #region Polyline
    /// <summary>Décode une polyligne encodée (format Google, précision 1e-5) en coordonnées WGS84 (longitude, latitude)</summary>
    public static List<GPSCoords> DecodePolyline(string pEncoded)
    {
        List<GPSCoords> lPoints = new List<GPSCoords>();
        int lIndex = 0;
        // Running sums, because each pair encodes the change from the previous point.
        long lLat = 0;
        long lLon = 0;
        // A null or empty string gives an empty list.
        while (pEncoded != null && lIndex < pEncoded.Length)
        {
            lLat += DecodeValue(pEncoded, ref lIndex);
            lLon += DecodeValue(pEncoded, ref lIndex);
            // One unit is 1e-5 degree, stored longitude first.
            lPoints.Add(new GPSCoords(lLon * 1e-5, lLat * 1e-5));
        }
        return lPoints;
    }

    private static long DecodeValue(string pEncoded, ref int pIndex)
    {
        long lResult = 0;
        int lChunk = 0;
        for (int lShift = 0; pIndex < pEncoded.Length; lShift += 5)
        {
            // Each character minus 63 carries 5 bits, least significant first. A value of 0x20 or
            // more means more chunks follow.
            lChunk = pEncoded[pIndex++] - 63;
            lResult |= (long)(lChunk & 0x1F) << lShift;
            if (lChunk < 0x20)
            {
                break;
            }
        }
        // The low bit carries the sign. For example 4 gives 2 and 3 gives -2.
        return (lResult & 1) != 0 ? ~(lResult >> 1) : lResult >> 1;
    }
    #endregion
}
