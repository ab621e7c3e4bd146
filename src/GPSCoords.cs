using UnityEngine;

/// <summary>
/// Coordonnées géographiques : longitude/latitude en WGS84 (degrés) ou x/y en Lambert-93 (mètres).
/// </summary>
public struct GPSCoords
{
    #region Members
    public double longitude;
    public double latitude;
    #endregion

    public GPSCoords(double pLongitude, double pLatitude)
    {
        longitude = pLongitude;
        latitude = pLatitude;
    }

    /// <summary>
    /// Vecteur (x = longitude, y = latitude).
    /// </summary>
    public Vector2 ToVector2()
    {
        return new Vector2((float)longitude, (float)latitude);
    }
}
