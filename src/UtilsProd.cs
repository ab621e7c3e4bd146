using System;

/// <summary>
/// Informations sur l'environnement d'exécution.
/// </summary>
public static class UtilsProd
{
    public static bool IsProduction()
    {
        throw new NotImplementedException();
    }
}
