using System;
using System.Globalization;
using System.Text.RegularExpressions;
using QRCoder;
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
        return CreateObjectWithInterface(pPrefab, typeof(T), out GameObject _) as T;
    }

    /// <summary>Instancie la vue pPrefab et retourne son composant qui implémente pInterface</summary>
    public static object CreateObjectWithInterface(string pPrefab, Type pInterface, out GameObject pObject)
    {
        pObject = null;
        GameObject lPrefab = string.IsNullOrEmpty(pPrefab) ? null : Resources.Load<GameObject>(pPrefab);
        if (lPrefab == null)
        {
            Debug.LogError("View " + pPrefab + " not found");
            return null;
        }
        GameObject lObject = UnityEngine.Object.Instantiate(lPrefab);
        Component lComponent = lObject.GetComponent(pInterface);
        if (lComponent == null)
        {
            Debug.LogError("View " + pPrefab + " has no " + pInterface.Name + " on its root");
            UnityEngine.Object.Destroy(lObject);
            return null;
        }
        pObject = lObject;
        return lComponent;
    }

    /// <summary>Ajuste la taille de l'image pour qu'elle remplisse pRectTr en gardant ses proportions</summary>
    public static void FitRectTr(RawImage pImage, RectTransform pRectTr)
    {
        if (pImage == null || pImage.texture == null || pRectTr == null)
        {
            return;
        }
        Rect lMask = pRectTr.rect;
        float lScale = Mathf.Max(lMask.width / pImage.texture.width, lMask.height / pImage.texture.height);
        RectTransform lRectTr = pImage.rectTransform;
        lRectTr.anchorMin = lRectTr.anchorMax = lRectTr.pivot = new Vector2(0.5f, 0.5f);
        lRectTr.anchoredPosition = Vector2.zero;
        lRectTr.sizeDelta = new Vector2(pImage.texture.width * lScale, pImage.texture.height * lScale);
    }

    /// <summary>QR code de pText (modules pDarkColor sur fond pLightColor), image de pSize pixels de côté</summary>
    public static Sprite StringToQRCode(string pText, Color pLightColor, Color pDarkColor, int pSize)
    {
        QRCodeData lData = new QRCodeGenerator().CreateQrCode(pText ?? "", QRCodeGenerator.ECCLevel.Q);
        int lCount = lData.ModuleMatrix.Count;
        Color[] lPixels = new Color[pSize * pSize];
        for (int y = 0; y < pSize; y++)
        {
            for (int x = 0; x < pSize; x++)
            {
                // l'origine des textures est en bas à gauche
                lPixels[y * pSize + x] = lData.ModuleMatrix[lCount - 1 - y * lCount / pSize][x * lCount / pSize] ? pDarkColor : pLightColor;
            }
        }
        Texture2D lTexture = new Texture2D(pSize, pSize) { name = "QR " + pText };
        lTexture.SetPixels(lPixels);
        lTexture.Apply();
        return Sprite.Create(lTexture, new Rect(0, 0, pSize, pSize), new Vector2(0.5f, 0.5f));
    }
    #endregion

    #region Conversions
    /// <summary>Durée au format d'affichage (ex : 2h30) en minutes</summary>
    /// <remarks>"2h30", "1h05", "2h", "45min", "1jour", "3 jours", "90" (minutes) ; 0 si vide ;
    /// FormatException si ce n'est pas une durée (ex : "4.5", "Boucle") : les listes trient alors en nombres</remarks>
    public static int StrDurationToMinutes(string pDuration)
    {
        string lDuration = (pDuration ?? "").ToLowerInvariant();
        if (!Regex.IsMatch(lDuration, @"^(?:\s*(?>\d+)\s*[a-zé]*)*\s*$"))
        {
            throw new FormatException("Not a duration : " + pDuration);
        }
        int lMinutes = 0;
        foreach (Match lMatch in Regex.Matches(lDuration, @"(\d+)\s*([a-zé]*)"))
        {
            string lUnit = lMatch.Groups[2].Value;
            int lFactor = lUnit.StartsWith("j") || lUnit.StartsWith("d") ? 1440 : (lUnit.StartsWith("h") ? 60 : 1);
            lMinutes += int.Parse(lMatch.Groups[1].Value) * lFactor;
        }
        return lMinutes;
    }

    /// <summary>Vecteur au format "(x,y,z,w)"</summary>
    public static Vector4 Str2Vec4(string pValue)
    {
        float[] lValues = new float[4];
        if (!string.IsNullOrEmpty(pValue))
        {
            string[] lParts = pValue.Trim().Trim('(', ')').Split(',');
            for (int i = 0; i < lParts.Length && i < 4; i++)
            {
                float.TryParse(lParts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out lValues[i]);
            }
        }
        return new Vector4(lValues[0], lValues[1], lValues[2], lValues[3]);
    }

    /// <summary>Durée en secondes affichée en minutes arrondies (ex : "5 min")</summary>
    public static string SecondsToDisplayMinutes(int pSeconds)
    {
        return Mathf.RoundToInt(pSeconds / 60f) + " min";
    }

    public static string UpperFirstLetter(string pText)
    {
        if (string.IsNullOrEmpty(pText))
        {
            return pText;
        }
        return char.ToUpper(pText[0]) + pText.Substring(1);
    }
    #endregion

    #region Geometry
    /// <summary>Angle signé entre pV1 et pV2 autour de l'axe pAxis</summary>
    public static float AngleOffAroundAxis(Vector3 pV1, Vector3 pV2, Vector3 pAxis)
    {
        Vector3 lRight = Vector3.Cross(pAxis, pV2).normalized;
        Vector3 lForward = Vector3.Cross(lRight, pAxis).normalized;
        return (float)Math.Atan2(Vector3.Dot(pV1, lRight), Vector3.Dot(pV1, lForward)) * Mathf.Rad2Deg;
    }
    #endregion
}
