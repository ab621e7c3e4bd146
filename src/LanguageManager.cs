using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Textes traduits de l'application (StreamingAssets/strings-&lt;langue&gt;.json).
/// </summary>
public static class LanguageManager
{
    #region Members
    private static JSONNode mStrings;
    #endregion

    /// <summary>Langue courante (ex : "fr")</summary>
    public static string CurrentLanguage { get; private set; }

    /// <summary>Charge les textes de la langue pLanguage</summary>
    public static void Load(string pLanguage)
    {
        CurrentLanguage = pLanguage;
        string lPath = Path.Combine(Application.streamingAssetsPath, "strings-" + pLanguage + ".json");
        mStrings = File.Exists(lPath) ? JSON.Parse(File.ReadAllText(lPath)) : new JSONObject();
    }

    /// <summary>Texte de la clé pKey dans la langue courante, la clé elle-même si elle manque</summary>
    public static string GetValue(string pKey)
    {
        return mStrings[pKey] != null ? mStrings[pKey].Value : pKey;
    }
}
