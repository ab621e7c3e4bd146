using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prévisions météo.
/// </summary>
public class WeatherInfos
{
    #region Nested types
    /// <summary>Prévision à un instant donné</summary>
    public class Weather
    {
        public float temp_min;
        public float temp_max;
    }
    #endregion

    #region Static
    /// <summary>Prévisions courantes, null si aucune</summary>
    public static WeatherInfos CurrentWeather { get; private set; }

    public static WeatherInfos Instance { get; private set; }

    /// <summary>Icone de la météo courante</summary>
    public static Sprite GetIcon()
    {
        throw new NotImplementedException();
    }

    public static Sprite GetIcon(Weather pWeather)
    {
        throw new NotImplementedException();
    }

    /// <summary>Température courante</summary>
    public static float GetTempFloat()
    {
        throw new NotImplementedException();
    }
    #endregion

    public string cityName;
    public List<Weather> weathers;

    public Weather GetClosestWeather(DateTime pDate)
    {
        throw new NotImplementedException();
    }

    public void CreateWeatherGraph(GameObject pGraph, Color pLineColor, Sprite pMarkup, Color pMarkupColor, List<Weather> pWeathers)
    {
        throw new NotImplementedException();
    }
}
