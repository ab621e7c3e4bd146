// Replacement for the outside web services: the weather forecast, computed from feed/weather.json, run on 127.0.0.1.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// GET /weather?x=&amp;y=[&amp;hours=24][&amp;step=1][&amp;days=5] (Lambert-93 coordinates): the forecast of the nearest place of
/// weather.json from the current hour (rounded to the nearest hour):
/// {"city", "current": {time, temp, icon}, "hourly": [{time, temp, icon}, ... every step hours over hours hours],
/// "daily": [{date, min, max, icon}, ... days days from today]}.
/// Each place has a week of days (Monday first): min, max and the sky of the four quarters of the day. The temperature of an
/// hour follows a curve from the day's minimum at 6 h to its maximum at 15 h, then down to the next day's minimum.
/// </summary>
internal static class WeatherService
{
    #region Consts
    private const string cDataFile = "weather.json";
    private const double cMinHour = 6;
    private const double cMaxHour = 15;
    #endregion

    /// <summary>Writes the forecast for the query of pContext; 400 when x or y is missing</summary>
    public static int Serve(HttpListenerContext pContext, string pFeedDir)
    {
        NameValueCollection lQuery = pContext.Request.QueryString;
        if (!double.TryParse(lQuery["x"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lX)
            || !double.TryParse(lQuery["y"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lY))
        {
            return 400;
        }
        int lHours = Math.Clamp(IntParam(lQuery["hours"], 24), 0, 168);
        int lStep = Math.Clamp(IntParam(lQuery["step"], 1), 1, 24);
        int lDays = Math.Clamp(IntParam(lQuery["days"], 5), 1, 14);

        using JsonDocument lData = JsonDocument.Parse(File.ReadAllText(Path.Combine(pFeedDir, cDataFile)));
        JsonElement lPlace = NearestPlace(lData.RootElement.GetProperty("places"), lX, lY);
        JsonElement lWeek = lPlace.GetProperty("week");

        DateTime lNow = DateTime.Now;
        DateTime lHour = lNow.Date.AddHours(lNow.Hour + (lNow.Minute >= 30 ? 1 : 0));

        MemoryStream lBody = new MemoryStream();
        using (Utf8JsonWriter lWriter = new Utf8JsonWriter(lBody, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
        {
            lWriter.WriteStartObject();
            lWriter.WriteString("city", lPlace.GetProperty("name").GetString());
            lWriter.WritePropertyName("current");
            WriteHour(lWriter, lWeek, lHour);
            lWriter.WriteStartArray("hourly");
            for (int h = 0; h <= lHours; h += lStep)
            {
                WriteHour(lWriter, lWeek, lHour.AddHours(h));
            }
            lWriter.WriteEndArray();
            lWriter.WriteStartArray("daily");
            for (int d = 0; d < lDays; d++)
            {
                DateTime lDate = lHour.Date.AddDays(d);
                JsonElement lDay = Day(lWeek, lDate);
                lWriter.WriteStartObject();
                lWriter.WriteString("date", lDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                lWriter.WriteNumber("min", lDay.GetProperty("min").GetDouble());
                lWriter.WriteNumber("max", lDay.GetProperty("max").GetDouble());
                lWriter.WriteString("icon", lDay.GetProperty("sky")[2].GetString());
                lWriter.WriteEndObject();
            }
            lWriter.WriteEndArray();
            lWriter.WriteEndObject();
        }
        byte[] lBytes = lBody.ToArray();
        pContext.Response.ContentType = "application/json; charset=utf-8";
        pContext.Response.ContentLength64 = lBytes.Length;
        pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
        return 200;
    }

    #region Computation
    private static JsonElement NearestPlace(JsonElement pPlaces, double pX, double pY)
    {
        JsonElement lBest = default;
        double lBestDistance = double.MaxValue;
        foreach (JsonElement lPlace in pPlaces.EnumerateArray())
        {
            double lDx = lPlace.GetProperty("x").GetDouble() - pX;
            double lDy = lPlace.GetProperty("y").GetDouble() - pY;
            if (lDx * lDx + lDy * lDy < lBestDistance)
            {
                lBestDistance = lDx * lDx + lDy * lDy;
                lBest = lPlace;
            }
        }
        return lBest;
    }

    /// <summary>The day of the week of pDate in the place's week (Monday first)</summary>
    private static JsonElement Day(JsonElement pWeek, DateTime pDate)
    {
        return pWeek[((int)pDate.DayOfWeek + 6) % 7];
    }

    /// <summary>Temperature at pTime: from the minimum at 6 h to the maximum at 15 h, then to the next day's minimum</summary>
    private static double Temperature(JsonElement pWeek, DateTime pTime)
    {
        double lHour = pTime.TimeOfDay.TotalHours;
        JsonElement lDay = Day(pWeek, pTime.Date);
        double lMin = lDay.GetProperty("min").GetDouble();
        double lMax = lDay.GetProperty("max").GetDouble();
        if (lHour < cMinHour)
        {
            double lPreviousMax = Day(pWeek, pTime.Date.AddDays(-1)).GetProperty("max").GetDouble();
            return Curve(lPreviousMax, lMin, (lHour + 24 - cMaxHour) / (24 - cMaxHour + cMinHour));
        }
        if (lHour <= cMaxHour)
        {
            return Curve(lMin, lMax, (lHour - cMinHour) / (cMaxHour - cMinHour));
        }
        double lNextMin = Day(pWeek, pTime.Date.AddDays(1)).GetProperty("min").GetDouble();
        return Curve(lMax, lNextMin, (lHour - cMaxHour) / (24 - cMaxHour + cMinHour));
    }

    private static double Curve(double pFrom, double pTo, double pRatio)
    {
        return pFrom + (pTo - pFrom) * (1 - Math.Cos(Math.PI * pRatio)) / 2;
    }

    private static void WriteHour(Utf8JsonWriter pWriter, JsonElement pWeek, DateTime pTime)
    {
        pWriter.WriteStartObject();
        pWriter.WriteString("time", pTime.ToString("yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture));
        pWriter.WriteNumber("temp", Math.Round(Temperature(pWeek, pTime), 1));
        pWriter.WriteString("icon", Day(pWeek, pTime.Date).GetProperty("sky")[pTime.Hour / 6].GetString());
        pWriter.WriteEndObject();
    }

    private static int IntParam(string pValue, int pDefault)
    {
        return int.TryParse(pValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int lValue) ? lValue : pDefault;
    }
    #endregion
}
