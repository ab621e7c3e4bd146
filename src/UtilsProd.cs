/// <summary>
/// Informations sur l'environnement d'exécution.
/// </summary>
public static class UtilsProd
{
    /// <summary>Borne en production (valeur "production" de la configuration)</summary>
    public static bool IsProduction()
    {
        return Config.Root["production"].AsBool;
    }
}
