using System;

/// <summary>
/// Textes traduits de l'application.
/// </summary>
public static class LanguageManager
{
    /// <summary>Langue courante (ex : "fr")</summary>
    public static string CurrentLanguage { get; private set; }

    /// <summary>Texte de la clé pKey dans la langue courante</summary>
    public static string GetValue(string pKey)
    {
        throw new NotImplementedException();
    }
}
