using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fonctions utilitaires de l'application.
/// </summary>
public static class Utils
{
    #region Objects
    /// <summary>Instancie la vue pPrefab et retourne son composant T</summary>
    public static T CreateObjectWithComponent<T>(string pPrefab) where T : Component
    {
        throw new NotImplementedException();
    }

    /// <summary>Instancie la vue pPrefab et retourne son composant qui implémente pInterface</summary>
    public static object CreateObjectWithInterface(string pPrefab, Type pInterface, out GameObject pObject)
    {
        throw new NotImplementedException();
    }

    /// <summary>Ajuste la taille de l'image pour qu'elle remplisse pRectTr en gardant ses proportions</summary>
    public static void FitRectTr(RawImage pImage, RectTransform pRectTr)
    {
        throw new NotImplementedException();
    }

    public static Sprite StringToQRCode(string pText, Color pForeground, Color pBackground, int pSize)
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Conversions
    /// <summary>Durée au format d'affichage (ex : 2h30) en minutes</summary>
    public static int StrDurationToMinutes(string pDuration)
    {
        throw new NotImplementedException();
    }

    /// <summary>Vecteur au format "(x,y,z,w)"</summary>
    public static Vector4 Str2Vec4(string pValue)
    {
        throw new NotImplementedException();
    }

    public static string SecondsToDisplayMinutes(int pSeconds)
    {
        throw new NotImplementedException();
    }

    public static string UpperFirstLetter(string pText)
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Geometry
    /// <summary>Angle signé entre pV1 et pV2 autour de l'axe pAxis</summary>
    public static float AngleOffAroundAxis(Vector3 pV1, Vector3 pV2, Vector3 pAxis)
    {
        throw new NotImplementedException();
    }
    #endregion
}
