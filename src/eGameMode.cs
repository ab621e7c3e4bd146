/// <summary>
/// Mode d'affichage d'un objet de la carte (valeurs passées à SetMode).
/// </summary>
public enum eGameMode
{
    /// <summary>Aperçu</summary>
    Preview = 1,
    /// <summary>Objet sélectionné</summary>
    Active = 2
}
