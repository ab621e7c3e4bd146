using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Module de statistiques de consultation : une ligne "date;url" par navigation dans StreamingAssets/statistics.csv.
/// </summary>
public class StatisticModule : BaseModule
{
    #region Consts
    private const string cFileName = "statistics.csv";
    #endregion

    /// <summary>Fichier des consultations</summary>
    public static string FilePath
    {
        get { return Path.Combine(Application.streamingAssetsPath, cFileName); }
    }

    /// <summary>Ajoute la consultation de pUrl, datée de maintenant</summary>
    public void RegisterConsultation(string pUrl)
    {
        try
        {
            File.AppendAllText(FilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + ";" + pUrl + "\n");
        }
        catch (Exception e)
        {
            Debug.LogWarning("Statistiques non enregistrées : " + e.Message);
        }
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        Directory.CreateDirectory(Application.streamingAssetsPath);
        yield break;
    }
    #endregion
}
