/*
 * Loads one JSON configuration file and serves its settings as static properties grouped by
 * section. Root loads StreamingAssets/config.json on first access, while ChangeConfiguration
 * replaces the tree from any path and then loads the first configured language. None of the
 * properties caches a value: each one walks the current tree on every read, so after a reload it
 * returns the new file's settings.
 */
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Configuration de l'application (StreamingAssets/config.json, ou le fichier donné à ChangeConfiguration).
/// </summary>
public static class Config
{
    #region Members
    private static JSONNode mRoot;
    #endregion

    #region Properties
    /// <summary>Chemin du fichier de configuration chargé</summary>
    public static string CurrentPath { get; private set; }

    /// <summary>Contenu du fichier de configuration, chargé au premier accès</summary>
    public static JSONNode Root
    {
        get
        {
            // Only the first access loads here; later loads go through ChangeConfiguration.
            if (mRoot == null)
            {
                ChangeConfiguration(Path.Combine(Application.streamingAssetsPath, "config.json"));
            }
            return mRoot;
        }
    }
    #endregion

    #region Sections
    /// <summary>Paramètres de la caméra</summary>
    public static class Camera
    {
        public static Vector3 InitialRotation { get { return Utils.Str2Vec4(Root["camera"]["initial_rotation"]); } }
        /// <summary>
        /// Missing camera keys come back from AsFloat as 0, so these reads never fail on an absent
        /// key.
        /// </summary>
        public static float FarPlane { get { return Root["camera"]["far_plane"].AsFloat; } }
        public static float NearPlane { get { return Root["camera"]["near_plane"].AsFloat; } }
        public static float POVDist { get { return Root["camera"]["pov_dist"].AsFloat; } }
        public static float MinAltAboveTerrain { get { return Root["camera"]["min_alt_above_terrain"].AsFloat; } }
        public static float MaxAltAboveTerrain { get { return Root["camera"]["max_alt_above_terrain"].AsFloat; } }

        /// <summary>Zones autorisées : listes de points "(x,y,z)" du monde</summary>
        public static List<List<Vector3>> Limits
        {
            get
            {
                List<List<Vector3>> lLimits = new List<List<Vector3>>();
                JSONNode lNode = Root["camera"]["limits"];
                // Each element of "limits" is one zone, and each of its strings is one point; for
                // example [["(0,0,0)","(10,0,0)"]] gives one zone of two points.
                for (int i = 0; i < lNode.Count; i++)
                {
                    List<Vector3> lZone = new List<Vector3>();
                    for (int j = 0; j < lNode[i].Count; j++)
                    {
                        lZone.Add(Utils.Str2Vec4(lNode[i][j]));
                    }
                    lLimits.Add(lZone);
                }
                return lLimits;
            }
        }
    }

    /// <summary>Autres paramètres</summary>
    public static class Other
    {
        public static string Template { get { return Root["other"]["template"]; } }
        public static bool UseCumulativeHeight { get { return Root["other"]["use_cumulative_height"].AsBool; } }
        /// <summary>Position de la borne (Lambert-93)</summary>
        public static GPSCoords TabCoord { get { return new GPSCoords(Root["other"]["tab_coord"][0].AsFloat, Root["other"]["tab_coord"][1].AsFloat); } }
        public static float ISStopArea_Distance { get { return Root["other"]["is_stop_area_distance"].AsFloat; } }
    }

    /// <summary>Flux de données</summary>
    public static class Flux
    {
        /// <summary>Langues configurées (nouvelle liste à chaque appel)</summary>
        public static List<string> GetLanguages()
        {
            return ToList(Root["flux"]["languages"]);
        }

        /// <summary>Urls des fichiers de données de la langue pLanguage</summary>
        public static List<string> GetDataUrl(string pLanguage)
        {
            return ToList(Root["flux"]["data"][pLanguage]);
        }
    }
    #endregion

    public static bool GetModuleActivation(string pModuleName, bool pDefaultValue = false)
    {
        // Only an absent key falls back to pDefaultValue; a present false still wins, so {"X":
        // false} with a default of true returns false.
        JSONNode lNode = Root["modules"][pModuleName];
        return lNode == null ? pDefaultValue : lNode.AsBool;
    }

    public static bool IsDemoMachine()
    {
        return Root["demo_machine"].AsBool;
    }

    /// <summary>Urls des fichiers de styles</summary>
    public static List<string> Styles()
    {
        return ToList(Root["flux"]["styles"]);
    }

    /// <summary>Charge le fichier de configuration pConfigPath (relatif au dossier de l'application)</summary>
    public static void ChangeConfiguration(string pConfigPath)
    {
        // Path.Combine keeps pConfigPath as it is when the path is rooted, so the absolute
        // StreamingAssets path that Root passes is used unchanged.
        CurrentPath = Path.Combine(Application.dataPath, pConfigPath);
        // mRoot must be replaced before the language load below, which reads flux.languages from
        // the new file.
        mRoot = JSON.Parse(File.ReadAllText(CurrentPath));
        // Needs at least one entry in flux.languages, because index 0 of an empty list throws.
        LanguageManager.Load(Flux.GetLanguages()[0]);
    }

    private static List<string> ToList(JSONNode pArray)
    {
        // A missing node has Count 0, so this returns an empty list; each element is turned into
        // its string value.
        List<string> lList = new List<string>();
        for (int i = 0; i < pArray.Count; i++)
        {
            lList.Add(pArray[i]);
        }
        return lList;
    }
}
