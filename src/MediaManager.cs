using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Accès aux médias téléchargés (images, vidéos), rangés dans StreamingAssets/media.
/// </summary>
public class MediaManager
{
    #region Consts
    private static readonly string[] cVideoExtensions = { ".mp4", ".webm", ".mov", ".avi", ".ogv" };
    #endregion

    #region Members
    private static MediaManager mInstance;
    private readonly Dictionary<string, Sprite> mSprites = new Dictionary<string, Sprite>();
    #endregion

    public static MediaManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new MediaManager();
        }
        return mInstance;
    }

    /// <summary>Dossier local des médias (créé au besoin), terminé par "/"</summary>
    public string MediaFolder
    {
        get
        {
            string lFolder = Path.Combine(Application.streamingAssetsPath, "media");
            Directory.CreateDirectory(lFolder);
            return lFolder + "/";
        }
    }

    /// <summary>Chemin local du média pName (nom de fichier, chemin ou url) ; un nom sans extension désigne le premier fichier de ce nom</summary>
    public string GetFile(string pName)
    {
        string lName = Path.GetFileName(pName ?? "");
        string lPath = MediaFolder + lName;
        if (lName.Length > 0 && !File.Exists(lPath) && !Path.HasExtension(lName))
        {
            string[] lFiles = Directory.GetFiles(MediaFolder, lName + ".*");
            if (lFiles.Length > 0)
            {
                return lFiles[0];
            }
        }
        return lPath;
    }

    public bool IsVideo(string pName)
    {
        return Array.IndexOf(cVideoExtensions, Path.GetExtension(pName ?? "").ToLowerInvariant()) >= 0;
    }

    /// <summary>Image du média pName (en cache), null si pName est vide</summary>
    public Sprite GetSprite(string pName, FilterMode pFilterMode, TextureWrapMode pWrapMode)
    {
        if (string.IsNullOrEmpty(pName))
        {
            return null;
        }
        if (!mSprites.TryGetValue(pName, out Sprite lSprite) || lSprite == null)
        {
            lSprite = TexturesUtils.SpriteFromFile(GetFile(pName));
            mSprites[pName] = lSprite;
        }
        lSprite.texture.filterMode = pFilterMode;
        lSprite.texture.wrapMode = pWrapMode;
        return lSprite;
    }
}
