using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prévisions météo du lieu de la borne, lues dans la réponse du service météo
/// ({"city", "current": {time, temp, icon}, "hourly": [...], "daily": [{date, min, max, icon}]}).
/// </summary>
public class WeatherInfos
{
    #region Nested types
    /// <summary>Prévision à un instant donné</summary>
    public class Weather
    {
        public DateTime date;
        public float temp;
        /// <summary>Minimum et maximum de la journée</summary>
        public float temp_min;
        public float temp_max;
        /// <summary>Code du ciel (clear, cloudy, rain...), nom de l'icône "weather_&lt;code&gt;"</summary>
        public string icon;
    }
    #endregion

    #region Consts
    private const string cIconPrefix = "weather_";
    private const float cMarkupSize = 25f;
    private const float cLineWidth = 4f;
    private const float cLabelOffset = 30f;
    private static readonly Vector2 cLabelSize = new Vector2(80f, 30f);
    #endregion

    #region Static
    /// <summary>Prévisions courantes, null si aucune</summary>
    public static WeatherInfos CurrentWeather { get; private set; }

    /// <summary>Prévisions qui dessinent les graphes (les courantes)</summary>
    public static WeatherInfos Instance { get; private set; }

    /// <summary>Fait de la réponse pNode du service météo les prévisions courantes</summary>
    public static void Load(JSONNode pNode)
    {
        CurrentWeather = Instance = new WeatherInfos(pNode);
    }

    /// <summary>Icone de la météo courante</summary>
    public static Sprite GetIcon()
    {
        return GetIcon(CurrentWeather.mCurrent);
    }

    public static Sprite GetIcon(Weather pWeather)
    {
        if (pWeather == null || string.IsNullOrEmpty(pWeather.icon))
        {
            return null;
        }
        return MediaManager.GetInstance().GetSprite(cIconPrefix + pWeather.icon + ".png", FilterMode.Trilinear, TextureWrapMode.Clamp);
    }

    /// <summary>Température courante</summary>
    public static float GetTempFloat()
    {
        return CurrentWeather.mCurrent.temp;
    }
    #endregion

    #region Members
    public string cityName;
    /// <summary>Prévisions heure par heure, puis une par jour suivant (à midi)</summary>
    public List<Weather> weathers = new List<Weather>();
    private readonly Weather mCurrent;
    #endregion

    private WeatherInfos(JSONNode pNode)
    {
        cityName = pNode["city"];

        Dictionary<DateTime, Weather> lDays = new Dictionary<DateTime, Weather>();
        JSONNode lDaily = pNode["daily"];
        for (int i = 0; i < lDaily.Count; i++)
        {
            DateTime lDate = ParseDate(lDaily[i]["date"]);
            lDays[lDate] = new Weather
            {
                date = lDate.AddHours(12),
                temp_min = lDaily[i]["min"].AsFloat,
                temp_max = lDaily[i]["max"].AsFloat,
                temp = (lDaily[i]["min"].AsFloat + lDaily[i]["max"].AsFloat) / 2f,
                icon = lDaily[i]["icon"]
            };
        }

        mCurrent = CreateWeather(pNode["current"], lDays);
        JSONNode lHourly = pNode["hourly"];
        for (int i = 0; i < lHourly.Count; i++)
        {
            weathers.Add(CreateWeather(lHourly[i], lDays));
        }
        // les jours suivants au-delà des prévisions horaires
        DateTime lLast = weathers.Count > 0 ? weathers[weathers.Count - 1].date : DateTime.MinValue;
        foreach (Weather lDay in lDays.Values)
        {
            if (lDay.date > lLast)
            {
                weathers.Add(lDay);
            }
        }
    }

    /// <summary>Prévision la plus proche de pDate, de préférence du même jour</summary>
    public Weather GetClosestWeather(DateTime pDate)
    {
        Weather lClosest = null;
        for (int i = 0; i < weathers.Count; i++)
        {
            bool lSameDay = weathers[i].date.Date == pDate.Date;
            if (lClosest == null || (lSameDay && lClosest.date.Date != pDate.Date)
                || (lSameDay == (lClosest.date.Date == pDate.Date) && Math.Abs((weathers[i].date - pDate).Ticks) < Math.Abs((lClosest.date - pDate).Ticks)))
            {
                lClosest = weathers[i];
            }
        }
        return lClosest;
    }

    /// <summary>
    /// Dessine dans pGraph la courbe des températures de pWeathers : un segment (image tournée) entre deux points,
    /// une puce par point avec sa température au-dessus et son heure sous le graphe.
    /// </summary>
    public void CreateWeatherGraph(GameObject pGraph, Color pLineColor, Sprite pMarkup, Color pMarkupColor, List<Weather> pWeathers)
    {
        RectTransform lGraph = pGraph.GetComponent<RectTransform>();
        for (int i = lGraph.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(lGraph.GetChild(i).gameObject);
        }
        if (pWeathers.Count == 0)
        {
            return;
        }

        float lMin = float.MaxValue;
        float lMax = float.MinValue;
        foreach (Weather lWeather in pWeathers)
        {
            lMin = Mathf.Min(lMin, lWeather.temp);
            lMax = Mathf.Max(lMax, lWeather.temp);
        }
        lMax = Mathf.Max(lMax, lMin + 1f);

        Vector2 lSize = lGraph.rect.size;
        Vector2 lPrevious = Vector2.zero;
        for (int i = 0; i < pWeathers.Count; i++)
        {
            Vector2 lPoint = new Vector2(pWeathers.Count > 1 ? lSize.x * i / (pWeathers.Count - 1) : lSize.x / 2f,
                lSize.y * (pWeathers[i].temp - lMin) / (lMax - lMin));
            if (i > 0)
            {
                RectTransform lLine = CreateUI("Line" + i, lGraph, (lPrevious + lPoint) * 0.5f, new Vector2(Vector2.Distance(lPrevious, lPoint), cLineWidth));
                lLine.localRotation = Quaternion.Euler(0, 0, (float)Math.Atan2(lPoint.y - lPrevious.y, lPoint.x - lPrevious.x) * Mathf.Rad2Deg);
                lLine.gameObject.AddComponent<Image>().color = pLineColor;
            }

            RectTransform lMarkup = CreateUI("Point" + i, lGraph, lPoint, new Vector2(cMarkupSize, cMarkupSize));
            Image lImage = lMarkup.gameObject.AddComponent<Image>();
            lImage.sprite = pMarkup;
            lImage.color = pMarkupColor;
            CreateUI("Temp", lMarkup, new Vector2(cMarkupSize / 2f, cMarkupSize / 2f + cLabelOffset), cLabelSize)
                .gameObject.AddComponent<Text>().text = Mathf.RoundToInt(pWeathers[i].temp) + "°";
            CreateUI("Hour", lMarkup, new Vector2(cMarkupSize / 2f, -lPoint.y - cLabelOffset), cLabelSize)
                .gameObject.AddComponent<Text>().text = pWeathers[i].date.ToString("HH:mm", CultureInfo.InvariantCulture);
            lPrevious = lPoint;
        }
    }

    #region Private methods
    private static Weather CreateWeather(JSONNode pNode, Dictionary<DateTime, Weather> pDays)
    {
        Weather lWeather = new Weather { date = ParseDate(pNode["time"]), temp = pNode["temp"].AsFloat, icon = pNode["icon"] };
        lWeather.temp_min = lWeather.temp_max = lWeather.temp;
        if (pDays.TryGetValue(lWeather.date.Date, out Weather lDay))
        {
            lWeather.temp_min = lDay.temp_min;
            lWeather.temp_max = lDay.temp_max;
        }
        return lWeather;
    }

    private static DateTime ParseDate(string pDate)
    {
        DateTime.TryParse(pDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lDate);
        return lDate;
    }

    /// <summary>Objet d'interface sous pParent, ancré en bas à gauche, centré en pPosition</summary>
    private static RectTransform CreateUI(string pName, Transform pParent, Vector2 pPosition, Vector2 pSize)
    {
        RectTransform lRect = new GameObject(pName).AddComponent<RectTransform>();
        lRect.SetParent(pParent, false);
        lRect.anchorMin = lRect.anchorMax = Vector2.zero;
        lRect.pivot = new Vector2(0.5f, 0.5f);
        lRect.sizeDelta = pSize;
        lRect.anchoredPosition = pPosition;
        return lRect;
    }
    #endregion
}
