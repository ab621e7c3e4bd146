// Replacement for the outside web services: the address search over feed/addresses.json, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// GET /addresses?q=words: the first 5 addresses holding every word (case and accents ignored); GET /addresses?lat=&amp;lon=
/// (WGS84): the nearest one. {"addresses": [{name, lat, lon}]}; 400 without q nor lat and lon.
/// </summary>
internal static class AddressService
{
    public static int Serve(HttpListenerContext pContext, string pFeedDir)
    {
        var lQuery = pContext.Request.QueryString;
        JsonArray lAll = JsonNode.Parse(File.ReadAllText(Path.Combine(pFeedDir, "addresses.json")))["addresses"].AsArray();
        IEnumerable<JsonNode> lFound;
        if (lQuery["q"] != null)
        {
            string[] lWords = Fold(lQuery["q"]).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            lFound = lAll.Where(a => lWords.All(Fold((string)a["name"]).Contains)).Take(5);
        }
        else if (double.TryParse(lQuery["lat"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lLat)
            && double.TryParse(lQuery["lon"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lLon))
        {
            lFound = lAll.OrderBy(a => Distance(lLat, lLon, (double)a["lat"], (double)a["lon"])).Take(1);
        }
        else
        {
            return 400;
        }
        return Send(pContext, new JsonObject { ["addresses"] = new JsonArray(lFound.Select(a => a.DeepClone()).ToArray()) });
    }

    /// <summary>Metres between two WGS84 points (equirectangular: a small territory)</summary>
    internal static double Distance(double pLat1, double pLon1, double pLat2, double pLon2)
    {
        double lRad = Math.PI / 180;
        double lX = (pLon2 - pLon1) * lRad * Math.Cos((pLat1 + pLat2) / 2 * lRad);
        return 6371000 * Math.Sqrt(lX * lX + Math.Pow((pLat2 - pLat1) * lRad, 2));
    }

    internal static int Send(HttpListenerContext pContext, JsonNode pAnswer)
    {
        byte[] lBytes = Encoding.UTF8.GetBytes(pAnswer.ToJsonString());
        pContext.Response.ContentType = "application/json; charset=utf-8";
        pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
        return 200;
    }

    /// <summary>Lower case, no accents</summary>
    private static string Fold(string pText)
    {
        return new string(pText.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();
    }
}
