using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Configuration de l'application (config.json).
/// </summary>
public static class Config
{
    #region Sections
    /// <summary>Paramètres de la caméra</summary>
    public static class Camera
    {
        public static Vector3 InitialRotation { get; set; }
        public static float FarPlane { get; set; }
        public static float NearPlane { get; set; }
        public static float POVDist { get; set; }
        public static float MinAltAboveTerrain { get; set; }
        public static float MaxAltAboveTerrain { get; set; }
        public static List<List<Vector3>> Limits { get; set; }
    }

    /// <summary>Autres paramètres</summary>
    public static class Other
    {
        public static string Template { get; set; }
        public static bool UseCumulativeHeight { get; set; }
        public static GPSCoords TabCoord { get; set; }
        public static float ISStopArea_Distance { get; set; }
    }

    /// <summary>Flux de données</summary>
    public static class Flux
    {
        public static List<string> GetLanguages()
        {
            throw new NotImplementedException();
        }

        public static List<string> GetDataUrl(string pLanguage)
        {
            throw new NotImplementedException();
        }
    }
    #endregion

    public static bool GetModuleActivation(string pModuleName)
    {
        throw new NotImplementedException();
    }

    public static bool GetModuleActivation(string pModuleName, bool pDefaultValue)
    {
        throw new NotImplementedException();
    }

    public static bool IsDemoMachine()
    {
        throw new NotImplementedException();
    }

    public static List<string> Styles()
    {
        throw new NotImplementedException();
    }

    public static void ChangeConfiguration(string pConfigPath)
    {
        throw new NotImplementedException();
    }
}
