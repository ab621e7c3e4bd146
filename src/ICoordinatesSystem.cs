using UnityEngine;

/// <summary>
/// Système de coordonnées de la carte : passage des coordonnées géographiques (Lambert-93) au monde 3D.
/// </summary>
public interface ICoordinatesSystem
{
    /// <summary>Nombre d'unités monde par mètre</summary>
    float Scale { get; }

    /// <summary>Décalage de l'origine</summary>
    Vector2 Offset { set; }

    Vector3 GPSToWorld(GPSCoords pCoords);
    Vector3[] GPSToWorld(GPSCoords[] pCoords);
    GPSCoords WorldToGPS(Vector3 pPosition);
}
