using System;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Fonctions utilitaires des modules qui génèrent des données.
/// </summary>
public static class UtilsModule
{
    #region Consts
    private const int cPinSize = 64;
    #endregion

    /// <summary>
    /// Recrée la structure des noeuds parents de pNode, de la racine des données ({"menu": [...]}) jusqu'à pNode,
    /// d'après son url ; pLastMenu est le noeud de pNode, dont le "menu" (vide) est à remplir
    /// </summary>
    public static JSONNode CreateParentStructure(DataNode pNode, out JSONNode pLastMenu)
    {
        JSONNode lRoot = new JSONObject();
        pLastMenu = lRoot;
        // Empty entries are dropped, so leading, trailing or doubled slashes add no node with an
        // empty id; an empty url gives the root itself as pLastMenu.
        foreach (string lId in pNode.Url.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            JSONNode lChild = new JSONObject();
            lChild["id"] = lId;
            pLastMenu["menu"] = new JSONArray();
            pLastMenu["menu"].Add(lChild);
            pLastMenu = lChild;
        }
        // Url "a/b" gives {"menu":[{"id":"a","menu":[{"id":"b","menu":[]}]}]}, with pLastMenu set
        // to the "b" node.
        pLastMenu["menu"] = new JSONArray();
        return lRoot;
    }

    /// <summary>
    /// Crée l'image du picto d'un arrêt (PNG pPath dans le dossier des médias) : une épingle de la couleur de la ligne,
    /// tête ronde percée d'un point blanc, pointe en bas ; un fichier existant n'est remplacé que si pOverwrite
    /// </summary>
    public static void CreatePinTextureForStopPoint(Color pColor, string pPath, bool pOverwrite)
    {
        string lPath = Path.Combine(MediaManager.GetInstance().MediaFolder, pPath);
        // An existing file is left as it is, and no texture is built.
        if (!pOverwrite && File.Exists(lPath))
        {
            return;
        }
        Texture2D lTexture = new Texture2D(cPinSize, cPinSize);
        // SetPixel counts y from the bottom, so the head sits above the middle and the tip points
        // down. With 64 pixels the centre is (32, 40), the radius 19.2 and the white dot 7.68.
        Vector2 lCenter = new Vector2(cPinSize / 2f, cPinSize * 0.625f);
        float lRadius = cPinSize * 0.3f;
        for (int y = 0; y < cPinSize; y++)
        {
            for (int x = 0; x < cPinSize; x++)
            {
                Vector2 lPixel = new Vector2(x + 0.5f, y + 0.5f);
                float lDistance = Vector2.Distance(lPixel, lCenter);
                // pointe : triangle sous la tête, de sa largeur jusqu'au bas de l'image
                bool lTip = lPixel.y < lCenter.y && Mathf.Abs(lPixel.x - lCenter.x) < lRadius * lPixel.y / lCenter.y;
                // Outside the pin a pixel keeps the line's color with alpha 0.
                Color lColor = lDistance < lRadius * 0.4f ? Color.white : new Color(pColor.r, pColor.g, pColor.b, lDistance < lRadius || lTip ? 1f : 0f);
                lTexture.SetPixel(x, y, lColor);
            }
        }
        File.WriteAllBytes(lPath, lTexture.EncodeToPNG());
        // Only the PNG bytes are kept, so the texture is destroyed once they are written.
        UnityEngine.Object.Destroy(lTexture);
    }
}
