using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Feuille de style nommée : accès typé aux valeurs décrites par les InfosEnum.
/// </summary>
public class Style
{
    #region Static access
    /// <summary>Style de nom pStyleName, null s'il n'existe pas</summary>
    public static Style GetStyle(string pStyleName)
    {
        throw new NotImplementedException();
    }

    /// <summary>Applique le style de texte nommé pTextStyleName sur pText</summary>
    public static void ApplyOnText(string pTextStyleName, Text pText)
    {
        throw new NotImplementedException();
    }

    /// <summary>Charge les styles d'un fichier JSON créé par un module</summary>
    public static void LoadStyleFromModule(string pPath)
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Getters
    public void ApplyOnText(Text pText)
    {
        throw new NotImplementedException();
    }

    public Color GetColor(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public Sprite GetSprite(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public string GetString(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public float GetFloat(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public Vector2 GetVec2(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public Vector3 GetVec3(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public Vector4 GetVec4(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public Texture2D GetTexture2D(InfosEnum pInfo, FilterMode pFilterMode, TextureWrapMode pWrapMode)
    {
        throw new NotImplementedException();
    }

    public bool InfoExist(string pKey)
    {
        throw new NotImplementedException();
    }

    public bool InfoExist(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }

    public bool InfoExistAndNotNullOrEmpty(InfosEnum pInfo)
    {
        throw new NotImplementedException();
    }
    #endregion
}
