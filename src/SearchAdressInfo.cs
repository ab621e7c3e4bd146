using UnityEngine;

/// <summary>
/// Adresse trouvée par la recherche.
/// </summary>
public class SearchAdressInfo
{
    /// <summary>Libellé de l'adresse</summary>
    public string Name;

    /// <summary>Coordonnées GPS (x = latitude, y = longitude)</summary>
    public Vector2 GpsCoord;
}
