using System;
using UnityEngine;

/// <summary>
/// Système de coordonnées de la carte : Lambert-93 (mètres) vers le monde 3D.
/// L'échelle vient de la configuration ("map" : "scale").
/// </summary>
public class CoordinatesSystem : ICoordinatesSystem
{
    #region Properties
    /// <summary>Nombre d'unités monde par mètre</summary>
    public float Scale { get; private set; }

    /// <summary>Décalage de l'origine</summary>
    public Vector2 Offset { private get; set; }
    #endregion

    public CoordinatesSystem()
    {
        Scale = Config.Root["map"]["scale"] != null ? Config.Root["map"]["scale"].AsFloat : 1f;
    }

    public Vector3 GPSToWorld(GPSCoords pCoords)
    {
        throw new NotImplementedException();
    }

    public Vector3[] GPSToWorld(GPSCoords[] pCoords)
    {
        throw new NotImplementedException();
    }

    public GPSCoords WorldToGPS(Vector3 pPosition)
    {
        throw new NotImplementedException();
    }
}
