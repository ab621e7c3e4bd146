using System;
using System.Collections.Generic;

/// <summary>
/// Conversions de coordonnées (WGS84, Lambert-93) et décodage de polylignes encodées.
/// </summary>
public static class Conversion
{
    /// <summary>Décode une polyligne encodée (format Google) en coordonnées WGS84</summary>
    public static List<GPSCoords> DecodePolyline(string pEncoded)
    {
        throw new NotImplementedException();
    }

    public static GPSCoords WGS84ToLambert93(GPSCoords pCoords)
    {
        throw new NotImplementedException();
    }

    public static GPSCoords Lambert93ToWGS84(GPSCoords pCoords)
    {
        throw new NotImplementedException();
    }
}
