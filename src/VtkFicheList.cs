/// <summary>
/// Liste de fiches du template Valvovo (template "VtkFicheList") : la liste paginée PagedListMenu.
/// </summary>
public class VtkFicheList : PagedListMenu
{
    /// <summary>Oublie les pages mémorisées des listes hors du chemin de pUrl</summary>
    public static void ResetSavePage(string pUrl)
    {
        ClearSavePosition(pUrl);
    }
}
