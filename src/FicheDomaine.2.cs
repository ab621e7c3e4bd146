using System;
using UnityEngine;

/// <summary>
/// Fiche d'un domaine skiable.
/// Le fichier FicheDomaine.cs du premier commit ne contient que FicheDomaineStyle et FicheDomaineData.
/// </summary>
public class FicheDomaine : MonoBehaviour
{
    /// <summary>Réinitialise les filtres de la fiche</summary>
    public void ResetFilters()
    {
        throw new NotImplementedException();
    }
}
