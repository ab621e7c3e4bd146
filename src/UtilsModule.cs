using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Fonctions utilitaires des modules qui génèrent des données.
/// </summary>
public static class UtilsModule
{
    /// <summary>Recrée la structure des noeuds parents de pNode ; pLastMenu est le noeud de pNode</summary>
    public static JSONNode CreateParentStructure(DataNode pNode, out JSONNode pLastMenu)
    {
        throw new NotImplementedException();
    }

    /// <summary>Crée l'image du picto d'un arrêt</summary>
    public static void CreatePinTextureForStopPoint(Color pColor, string pPath, bool pOverwrite)
    {
        throw new NotImplementedException();
    }
}
