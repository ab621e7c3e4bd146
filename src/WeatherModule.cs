using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Module de mise à jour de la météo : demande au service météo (config "other" / "weather_url") les prévisions
/// du lieu de la borne (Config.Other.TabCoord, Lambert-93) au démarrage puis périodiquement.
/// </summary>
public class WeatherModule : BaseModule
{
    #region Consts
    /// <summary>Période de mise à jour des prévisions (s)</summary>
    private const float cRefreshPeriod = 1800f;
    private const int cTimeout = 10;
    /// <summary>24 h toutes les 3 h (le graphe de la popup) et 5 jours</summary>
    private const string cQuery = "?x={0}&y={1}&hours=24&step=3&days=5";
    #endregion

    #region Members
    private Coroutine mRefresh;
    #endregion

    /// <summary>Levé quand les prévisions sont mises à jour</summary>
    public event EventHandler WeatherUpdated;

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        yield return UpdateWeather();
        Activate();
    }

    /// <summary>Lance la mise à jour périodique</summary>
    public override void Activate()
    {
        if (mRefresh == null)
        {
            mRefresh = StartCoroutine(Refresh());
        }
    }
    #endregion

    #region Private methods
    private IEnumerator Refresh()
    {
        while (true)
        {
            yield return new WaitForSeconds(cRefreshPeriod);
            yield return UpdateWeather();
        }
    }

    private IEnumerator UpdateWeather()
    {
        GPSCoords lCoords = Config.Other.TabCoord;
        string lUrl = Config.Root["other"]["weather_url"] + string.Format(CultureInfo.InvariantCulture, cQuery, lCoords.longitude, lCoords.latitude);
        using (UnityWebRequest lRequest = UnityWebRequest.Get(lUrl))
        {
            lRequest.timeout = cTimeout;
            yield return lRequest.SendWebRequest();
            if (lRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.LogWarning("Météo indisponible (" + lUrl + ") : " + lRequest.error);
                yield break;
            }
            WeatherInfos.Load(JSON.Parse(lRequest.downloadHandler.text));
        }
        WeatherUpdated?.Invoke(this, EventArgs.Empty);
    }
    #endregion
}
