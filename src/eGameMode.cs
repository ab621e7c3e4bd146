/// <summary>
/// Mode d'affichage d'un objet de la carte (valeurs passées à SetMode).
/// </summary>
public enum eGameMode
{
    /// <summary>Aperçu (une trace estompée)</summary>
    Preview = 2,
    /// <summary>Objet sélectionné (le Selector parcourt une trace)</summary>
    Active = 1
}
