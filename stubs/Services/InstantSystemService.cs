// Replacement for the outside web services: the Instant System transport API, computed from feed/instant-system.json, run on 127.0.0.1.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// GET /instant-system/... with the header "key" of the data (else 401 and the API's error {"error"}), unknown ids 404:
/// lines: {"lines": [{id, sName, lName, color, textColor}]};
/// lines/&lt;id&gt;/directions: {"directions": [{direction, display, shapes: [the polyline encoded from its stops], stopPoints: [{id, name, lat, lon}]}]};
/// lines/&lt;id&gt;/directions/&lt;direction&gt;/timetables: {"stopPoints", "journeys": [{"times": [{hours, minutes}, ... one per stop]}]};
/// lines/&lt;id&gt;/todInformation: {"geometries": "&lt;the GeoJSON FeatureCollection of the line's zone, as a string&gt;"};
/// stopAreas: {"stopAreas": [{id, name, lat, lon}]};
/// stopAreas/&lt;id&gt;/departures: {"stopAreas": [{"stopArea", "lines": [{"line", "directions": [{"direction": {direction, display},
/// "times": [{departureDateTime}, ... the next cDepartures from now]}]}]}]}.
/// Data: stops (WGS84) and lines, each with its directions (stops, minutes from the first stop, daily departures from the
/// first stop) or its zone ([lon, lat] ring).
/// </summary>
internal static class InstantSystemService
{
    #region Consts
    private const string cDataFile = "instant-system.json";
    private const int cDepartures = 3;
    #endregion

    public static int Serve(HttpListenerContext pContext, string pPath, string pFeedDir)
    {
        JsonNode lData = JsonNode.Parse(File.ReadAllText(Path.Combine(pFeedDir, cDataFile)));
        if (pContext.Request.Headers["key"] != (string)lData["key"])
        {
            return Send(pContext, 401, new JsonObject { ["error"] = "Invalid API key" });
        }
        string[] lPath = pPath.Split('/');
        JsonNode lItem = lPath.Length > 1 ? lData[lPath[0] == "lines" ? "lines" : "stops"].AsArray().FirstOrDefault(n => (string)n["id"] == lPath[1]) : null;
        JsonNode lDirection = lPath.Length == 5 ? Directions(lItem).FirstOrDefault(d => (string)d["direction"] == lPath[3]) : null;
        string lRequest = string.Join("/", lPath.Select((s, i) => i % 2 == 1 ? "*" : s));
        JsonNode lAnswer = null;
        switch (lRequest)
        {
            case "lines":
                lAnswer = new JsonObject { ["lines"] = new JsonArray(lData["lines"].AsArray().Select(Line).ToArray()) };
                break;
            case "stopAreas":
                lAnswer = new JsonObject { ["stopAreas"] = lData["stops"].DeepClone() };
                break;
            case "lines/*/directions" when lItem != null:
                lAnswer = new JsonObject { ["directions"] = new JsonArray(Directions(lItem).Select(d => (JsonNode)new JsonObject
                {
                    ["direction"] = (string)d["direction"],
                    ["display"] = (string)d["display"],
                    ["shapes"] = new JsonArray(Encode(Stops(lData, d))),
                    ["stopPoints"] = new JsonArray(Stops(lData, d).Select(s => s.DeepClone()).ToArray()),
                }).ToArray()) };
                break;
            case "lines/*/directions/*/timetables" when lDirection != null:
                lAnswer = new JsonObject
                {
                    ["stopPoints"] = new JsonArray(Stops(lData, lDirection).Select(s => s.DeepClone()).ToArray()),
                    ["journeys"] = new JsonArray(lDirection["departures"].AsArray().Select(t => (JsonNode)new JsonObject
                    {
                        ["times"] = new JsonArray(lDirection["minutes"].AsArray().Select(m => Time(t, m))
                            .Select(h => (JsonNode)new JsonObject { ["hours"] = h.Hours, ["minutes"] = h.Minutes }).ToArray()),
                    }).ToArray()),
                };
                break;
            case "lines/*/todInformation" when lItem != null && lItem["zone"] != null:
                JsonObject lZone = new JsonObject
                {
                    ["type"] = "FeatureCollection",
                    ["features"] = new JsonArray(new JsonObject
                    {
                        ["type"] = "Feature",
                        ["geometry"] = new JsonObject { ["type"] = "Polygon", ["coordinates"] = new JsonArray(lItem["zone"].DeepClone()) },
                    }),
                };
                lAnswer = new JsonObject { ["geometries"] = lZone.ToJsonString() };
                break;
            case "stopAreas/*/departures" when lItem != null:
                lAnswer = new JsonObject { ["stopAreas"] = new JsonArray(Departures(lData, lItem)) };
                break;
        }
        return lAnswer == null ? 404 : Send(pContext, 200, lAnswer);
    }

    #region Computation
    /// <summary>The stop area with, for each line and direction that leaves it, its next cDepartures (the timetables repeat every day)</summary>
    private static JsonObject Departures(JsonNode pData, JsonNode pStop)
    {
        JsonArray lLines = new JsonArray();
        foreach (JsonNode lLine in pData["lines"].AsArray())
        {
            JsonArray lDirections = new JsonArray();
            foreach (JsonNode lDirection in Directions(lLine))
            {
                JsonArray lStops = lDirection["stops"].AsArray();
                int lIndex = lStops.Select(s => (string)s).ToList().IndexOf((string)pStop["id"]);
                if (lIndex < 0 || lIndex == lStops.Count - 1)
                {
                    continue;
                }
                DateTime lNow = DateTime.Now;
                JsonNode[] lTimes = Enumerable.Range(0, 2)
                    .SelectMany(d => lDirection["departures"].AsArray().Select(t => lNow.Date.AddDays(d) + TimeSpan.Parse((string)t, CultureInfo.InvariantCulture).Add(TimeSpan.FromMinutes((int)lDirection["minutes"][lIndex]))))
                    .Where(t => t >= lNow).OrderBy(t => t).Take(cDepartures)
                    .Select(t => (JsonNode)new JsonObject { ["departureDateTime"] = t.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) }).ToArray();
                lDirections.Add(new JsonObject
                {
                    ["direction"] = new JsonObject { ["direction"] = (string)lDirection["direction"], ["display"] = (string)lDirection["display"] },
                    ["times"] = new JsonArray(lTimes),
                });
            }
            if (lDirections.Count > 0)
            {
                lLines.Add(new JsonObject { ["line"] = Line(lLine), ["directions"] = lDirections });
            }
        }
        return new JsonObject { ["stopArea"] = pStop.DeepClone(), ["lines"] = lLines };
    }

    private static JsonNode Line(JsonNode pLine)
    {
        JsonObject lLine = new JsonObject();
        foreach (string lKey in new[] { "id", "sName", "lName", "color", "textColor" })
        {
            lLine[lKey] = (string)pLine[lKey];
        }
        return lLine;
    }

    private static JsonNode[] Directions(JsonNode pLine)
    {
        return pLine?["directions"]?.AsArray().ToArray() ?? new JsonNode[0];
    }

    private static JsonNode[] Stops(JsonNode pData, JsonNode pDirection)
    {
        return pDirection["stops"].AsArray().Select(s => pData["stops"].AsArray().First(n => (string)n["id"] == (string)s)).ToArray();
    }

    /// <summary>Time of day of the departure pDeparture ("HH:mm") plus pMinutes</summary>
    private static TimeSpan Time(JsonNode pDeparture, JsonNode pMinutes)
    {
        return TimeSpan.FromMinutes((TimeSpan.Parse((string)pDeparture, CultureInfo.InvariantCulture).TotalMinutes + (int)pMinutes) % 1440);
    }

    /// <summary>The encoded polyline (precision 1e-5, latitude then longitude, each a difference from the previous point)</summary>
    private static string Encode(JsonNode[] pStops)
    {
        StringBuilder lText = new StringBuilder();
        long lLat = 0;
        long lLon = 0;
        foreach (JsonNode lStop in pStops)
        {
            long lY = (long)Math.Round((double)lStop["lat"] * 1e5);
            long lX = (long)Math.Round((double)lStop["lon"] * 1e5);
            EncodeValue(lText, lY - lLat);
            EncodeValue(lText, lX - lLon);
            lLat = lY;
            lLon = lX;
        }
        return lText.ToString();
    }

    private static void EncodeValue(StringBuilder pText, long pValue)
    {
        long lValue = pValue < 0 ? ~(pValue << 1) : pValue << 1;
        for (; lValue >= 0x20; lValue >>= 5)
        {
            pText.Append((char)((0x20 | (lValue & 0x1F)) + 63));
        }
        pText.Append((char)(lValue + 63));
    }
    #endregion

    private static int Send(HttpListenerContext pContext, int pStatus, JsonNode pAnswer)
    {
        byte[] lBytes = Encoding.UTF8.GetBytes(pAnswer.ToJsonString());
        pContext.Response.StatusCode = pStatus;
        pContext.Response.ContentType = "application/json; charset=utf-8";
        pContext.Response.ContentLength64 = lBytes.Length;
        pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
        return pStatus;
    }
}
