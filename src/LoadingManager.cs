using UnityEngine;

/// <summary>
/// Informations de progression du chargement, écrites dans le journal.
/// </summary>
public static class LoadingManager
{
    public static bool isDownloading { get; set; }

    public static void SetInfo(string pInfo)
    {
        Debug.Log("[Chargement] " + pInfo);
    }

    public static void SetSecondCompletion(float pCompletion)
    {
        Debug.Log("[Chargement] " + pCompletion.ToString("0%"));
    }
}
