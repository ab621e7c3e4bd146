/*
 * Builds a sprite with a centred pivot from an image file. When the path has no extension, it
 * tries .png and then .jpg. A missing file yields a blank 2x2 texture.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Chargement de textures.
/// </summary>
public static class TexturesUtils
{
    #region Consts
    private static readonly string[] cImageExtensions = { ".png", ".jpg" };
    #endregion

    /// <summary>Sprite de l'image pPath (image vide si le fichier n'existe pas), nommé d'après le fichier</summary>
    public static Sprite SpriteFromFile(string pPath)
    {
        string lPath = pPath ?? "";
        // The extension search runs only when the exact path is missing and has no extension; the
        // first existing match is kept.
        if (!File.Exists(lPath) && !Path.HasExtension(lPath))
        {
            foreach (string lExtension in cImageExtensions)
            {
                if (File.Exists(lPath + lExtension))
                {
                    lPath += lExtension;
                    break;
                }
            }
        }
        // LoadImage replaces this 2x2 placeholder with the image's real size when the file exists.
        Texture2D lTexture = new Texture2D(2, 2);
        if (File.Exists(lPath))
        {
            lTexture.LoadImage(File.ReadAllBytes(lPath));
        }
        lTexture.name = Path.GetFileNameWithoutExtension(lPath);
        return Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
    }
}
