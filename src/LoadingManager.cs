using System;

/// <summary>
/// Informations de progression du chargement.
/// </summary>
public static class LoadingManager
{
    public static bool isDownloading { get; set; }

    public static void SetInfo(string pInfo)
    {
        throw new NotImplementedException();
    }

    public static void SetSecondCompletion(float pCompletion)
    {
        throw new NotImplementedException();
    }
}
