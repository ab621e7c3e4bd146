/*
 * Keeps named styles in a static registry that LoadStyleFromModule fills from JSON arrays. Each
 * style is a string-to-string map, read through typed getters keyed by InfosEnum.Value. Values are
 * parsed at each read: colours by ParseColor, floats with the invariant culture, vectors by
 * Utils.Str2Vec4 and sprites through MediaManager. Absent keys give defaults: white for colours,
 * null for strings and sprites, and 0 for floats.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Feuille de style nommée : accès typé aux valeurs décrites par les InfosEnum.
/// Fichiers de styles : [{"ref": "<nom du style>", "<clé>": "<valeur>", ...}, ...]
/// </summary>
public class Style
{
    #region Consts
    private const string cRefKey = "ref";
    /// <summary>Clé de la couleur d'un style de texte</summary>
    private const string cTextColorKey = "Text_color";
    #endregion

    #region Members
    /// <summary>
    /// Shared by all callers and filled only by LoadStyleFromModule; no code here removes an entry.
    /// </summary>
    private static readonly Dictionary<string, Style> mStyles = new Dictionary<string, Style>();
    private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();
    #endregion

    #region Static access
    /// <summary>Style de nom pStyleName, null s'il n'existe pas</summary>
    public static Style GetStyle(string pStyleName)
    {
        // A null or empty name returns null without any lookup.
        if (string.IsNullOrEmpty(pStyleName) || !mStyles.TryGetValue(pStyleName, out Style lStyle))
        {
            return null;
        }
        return lStyle;
    }

    /// <summary>Applique le style de texte nommé pTextStyleName sur pText</summary>
    public static void ApplyOnText(string pTextStyleName, Text pText)
    {
        // For an unknown style name the null-conditional call does nothing, so the text keeps its
        // colour.
        GetStyle(pTextStyleName)?.ApplyOnText(pText);
    }

    /// <summary>Charge les styles d'un fichier JSON créé par un module ; les clés d'un style déjà connu sont fusionnées</summary>
    public static void LoadStyleFromModule(string pPath)
    {
        if (!File.Exists(pPath))
        {
            return;
        }
        JSONNode lRoot = JSON.Parse(File.ReadAllText(pPath));
        // Each element of the root array is one style object.
        for (int i = 0; i < lRoot.Count; i++)
        {
            JSONNode lNode = lRoot[i];
            string lName = lNode[cRefKey].Value;
            if (string.IsNullOrEmpty(lName))
            {
                // An object without a "ref" name cannot be registered and is skipped.
                continue;
            }
            if (!mStyles.TryGetValue(lName, out Style lStyle))
            {
                lStyle = new Style();
                mStyles.Add(lName, lStyle);
            }
            // Merging: a later file overwrites the keys it repeats and leaves the others. For
            // example, {"ref":"A","x":"1"} then {"ref":"A","y":"2"} gives A with both x and y.
            for (int j = 0; j < lNode.Count; j++)
            {
                string lKey = lNode[j].Key;
                if (lKey != cRefKey)
                {
                    // The name itself is not stored as a value.
                    lStyle.mValues[lKey] = lNode[j].Value;
                }
            }
        }
    }
    #endregion

    #region Getters
    public void ApplyOnText(Text pText)
    {
        if (pText != null && InfoExistAndNotNullOrEmpty(cTextColorKey))
        {
            pText.color = ParseColor(mValues[cTextColorKey]);
        }
    }

    /// <summary>Couleur "(r,g,b[,a])" en 0-255 ou "#RRGGBB" ; blanc si absente</summary>
    public Color GetColor(InfosEnum pInfo)
    {
        // For example, "(255,0,0)" gives opaque red; an empty or absent value gives white.
        return InfoExistAndNotNullOrEmpty(pInfo.Value) ? ParseColor(mValues[pInfo.Value]) : Color.white;
    }

    public Sprite GetSprite(InfosEnum pInfo)
    {
        return GetSprite(pInfo, FilterMode.Trilinear, TextureWrapMode.Clamp);
    }

    public string GetString(InfosEnum pInfo)
    {
        // An empty stored value is returned as is; null only means the key is absent.
        return InfoExist(pInfo) ? mValues[pInfo.Value] : null;
    }

    public float GetFloat(InfosEnum pInfo)
    {
        // When TryParse fails, lValue is left at 0, so an absent or unreadable value reads as 0.
        float.TryParse(GetString(pInfo), NumberStyles.Float, CultureInfo.InvariantCulture, out float lValue);
        return lValue;
    }

    public Vector2 GetVec2(InfosEnum pInfo)
    {
        // The implicit Vector4 conversion keeps x and y and drops z and w.
        return GetVec4(pInfo);
    }

    public Vector3 GetVec3(InfosEnum pInfo)
    {
        return GetVec4(pInfo);
    }

    public Vector4 GetVec4(InfosEnum pInfo)
    {
        return Utils.Str2Vec4(GetString(pInfo));
    }

    public Texture2D GetTexture2D(InfosEnum pInfo, FilterMode pFilterMode, TextureWrapMode pWrapMode)
    {
        return GetSprite(pInfo, pFilterMode, pWrapMode)?.texture;
    }

    public bool InfoExist(string pKey)
    {
        return pKey != null && mValues.ContainsKey(pKey);
    }

    public bool InfoExist(InfosEnum pInfo)
    {
        return InfoExist(pInfo.Value);
    }

    public bool InfoExistAndNotNullOrEmpty(InfosEnum pInfo)
    {
        return InfoExistAndNotNullOrEmpty(pInfo.Value);
    }
    #endregion

    #region Private methods
    private bool InfoExistAndNotNullOrEmpty(string pKey)
    {
        return InfoExist(pKey) && !string.IsNullOrEmpty(mValues[pKey]);
    }

    private Sprite GetSprite(InfosEnum pInfo, FilterMode pFilterMode, TextureWrapMode pWrapMode)
    {
        if (!InfoExistAndNotNullOrEmpty(pInfo))
        {
            return null;
        }
        return MediaManager.GetInstance().GetSprite(mValues[pInfo.Value], pFilterMode, pWrapMode);
    }

    private static Color ParseColor(string pValue)
    {
        // HTML forms such as "#RRGGBB" or named colours are tried first; anything else is read as
        // 0-255 components.
        if (ColorUtility.TryParseHtmlString(pValue.Trim(), out Color lHtml))
        {
            return lHtml;
        }
        Vector4 lRgba = Utils.Str2Vec4(pValue);
        // The alpha is taken from the string only when it has a fourth comma-separated part:
        // "(0,128,255)" is opaque, while "(0,128,255,128)" gives an alpha of about 0.5.
        float lAlpha = pValue.Split(',').Length > 3 ? lRgba.w : 255f;
        return new Color(lRgba.x / 255f, lRgba.y / 255f, lRgba.z / 255f, lAlpha / 255f);
    }
    #endregion
}
