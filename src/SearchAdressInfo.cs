using UnityEngine;

/// <summary>
/// Adresse trouvée par la recherche.
/// </summary>
public class SearchAdressInfo
{
    /// <summary>Coordonnées GPS (x = latitude, y = longitude)</summary>
    public Vector2 GpsCoord;
}
