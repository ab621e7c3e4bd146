using System;
using UnityEngine;

/// <summary>
/// Accès aux médias téléchargés (images, vidéos).
/// </summary>
public class MediaManager
{
    public static MediaManager GetInstance()
    {
        throw new NotImplementedException();
    }

    /// <summary>Dossier local des médias</summary>
    public string MediaFolder
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Chemin local du média pName</summary>
    public string GetFile(string pName)
    {
        throw new NotImplementedException();
    }

    public bool IsVideo(string pName)
    {
        throw new NotImplementedException();
    }

    public Sprite GetSprite(string pName, FilterMode pFilterMode, TextureWrapMode pWrapMode)
    {
        throw new NotImplementedException();
    }
}
