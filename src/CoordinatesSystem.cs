using System;
using UnityEngine;

/// <summary>
/// Système de coordonnées de la carte : Lambert-93 (mètres) vers le monde 3D.
/// L'échelle et l'origine viennent de la configuration ("map" : "scale", "origin").
/// </summary>
public class CoordinatesSystem : ICoordinatesSystem
{
    #region Members
    /// <summary>Point Lambert-93 (mètres) à l'origine du monde</summary>
    private readonly double mOriginX, mOriginY;
    #endregion

    #region Properties
    /// <summary>Nombre d'unités monde par mètre</summary>
    public float Scale { get; private set; }

    /// <summary>Décalage de l'origine, en mètres</summary>
    public Vector2 Offset { private get; set; }
    #endregion

    public CoordinatesSystem()
    {
        Scale = Config.Root["map"]["scale"] != null ? Config.Root["map"]["scale"].AsFloat : 1f;
        mOriginX = Config.Root["map"]["origin"][0].AsFloat;
        mOriginY = Config.Root["map"]["origin"][1].AsFloat;
    }

    /// <summary>Lambert-93 vers le monde ; y est l'altitude du terrain sous le point</summary>
    public Vector3 GPSToWorld(GPSCoords pCoords)
    {
        Vector3 lPos = new Vector3((float)((pCoords.longitude - mOriginX - Offset.x) * Scale), 0f, (float)((pCoords.latitude - mOriginY - Offset.y) * Scale));
        BaseApplication lApp = BaseApplication.GetInstance();
        if (lApp != null && lApp.WorldMng != null)
        {
            lPos.y = lApp.WorldMng.GetTerrainAltitudeUnder(lPos);
        }
        return lPos;
    }

    public Vector3[] GPSToWorld(GPSCoords[] pCoords)
    {
        return Array.ConvertAll(pCoords, GPSToWorld);
    }

    /// <summary>Monde vers Lambert-93 (l'altitude est ignorée)</summary>
    public GPSCoords WorldToGPS(Vector3 pPosition)
    {
        return new GPSCoords(pPosition.x / (double)Scale + mOriginX + Offset.x, pPosition.z / (double)Scale + mOriginY + Offset.y);
    }
}
