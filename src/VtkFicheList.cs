using System;

/// <summary>
/// Liste de fiches du template Valvovo.
/// </summary>
public class VtkFicheList : BaseListBehavior
{
    /// <summary>Oublie les pages mémorisées des listes plus profondes que url</summary>
    public static void ResetSavePage(string pUrl)
    {
        throw new NotImplementedException();
    }
}
