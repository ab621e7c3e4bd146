// Replacement for the outside web services: journey planning (straight legs, the buses of feed/instant-system.json), on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

/// <summary>
/// GET /journeys?from=lat,lon&amp;to=lat,lon&amp;date=yyyy-MM-dd&amp;time=HH:mm[&amp;arrival=true]: {"journeys": [{"legs":
/// [{mode, departure, arrival, points [[lat, lon]...], and for a bus: line, from, to}]}]} leaving from the time on (arriving
/// by it). WALK, BIKE, PRIVATETAXI: straight, at cSpeeds. BUS: walks (each at most cMaxWalk m, together shorter than the straight
/// walk) to and from the stops of a line's direction (daily departures + minutes); the cMaxBus first (last) ones.
/// </summary>
internal static class JourneyService
{
    #region Consts
    private const double cMaxWalk = 600;
    private const int cMaxBus = 2;
    /// <summary>m/s</summary>
    private static readonly (string, double)[] cSpeeds = { ("WALK", 5 / 3.6), ("BIKE", 15 / 3.6), ("PRIVATETAXI", 40 / 3.6) };
    #endregion

    public static int Serve(HttpListenerContext pContext, string pFeedDir)
    {
        var lQuery = pContext.Request.QueryString;
        double[] lFrom, lTo;
        DateTime lAt;
        Func<string, double[]> lPoint = p => Array.ConvertAll(p.Split(','), v => double.Parse(v, CultureInfo.InvariantCulture))[..2];
        try
        {
            (lFrom, lTo) = (lPoint(lQuery["from"]), lPoint(lQuery["to"]));
            lAt = DateTime.ParseExact(lQuery["date"] + lQuery["time"], "yyyy-MM-ddHH:mm", CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return 400;
        }
        bool lArrival = lQuery["arrival"] == "true";
        JsonNode lData = JsonNode.Parse(File.ReadAllText(Path.Combine(pFeedDir, "instant-system.json")));
        List<JsonObject> lBuses = new List<JsonObject>();
        foreach (JsonNode lDirection in lData["lines"].AsArray().SelectMany(l => l["directions"]?.AsArray() ?? new JsonArray()))
        {
            JsonNode[] lStops = lDirection["stops"].AsArray().Select(s => lData["stops"].AsArray().First(n => (string)n["id"] == (string)s)).ToArray();
            double[][] lPoints = lStops.Select(s => new[] { (double)s["lat"], (double)s["lon"] }).ToArray();
            int lOn = -1, lOff = -1;
            double lBest = Length(lFrom, lTo);
            for (int i = 0; i < lPoints.Length; i++)
            {
                for (int j = i + 1; j < lPoints.Length; j++)
                {
                    double lWalk1 = Length(lFrom, lPoints[i]), lWalk2 = Length(lPoints[j], lTo);
                    if (lWalk1 <= cMaxWalk && lWalk2 <= cMaxWalk && lWalk1 + lWalk2 < lBest)
                    {
                        (lBest, lOn, lOff) = (lWalk1 + lWalk2, i, j);
                    }
                }
            }
            foreach (JsonNode lDeparture in lOn < 0 ? new JsonArray() : lDirection["departures"].AsArray())
            {
                DateTime lFirst = lAt.Date + TimeSpan.Parse((string)lDeparture, CultureInfo.InvariantCulture);
                DateTime lBoard = lFirst.AddMinutes((int)lDirection["minutes"][lOn]), lLeave = lFirst.AddMinutes((int)lDirection["minutes"][lOff]);
                DateTime lStart = lBoard - Walk(lFrom, lPoints[lOn]), lEnd = lLeave + Walk(lPoints[lOff], lTo);
                if (lArrival ? lEnd <= lAt : lStart >= lAt)
                {
                    JsonObject lBus = Leg("BUS", lBoard, lLeave, lPoints[lOn..(lOff + 1)]);
                    lBus["line"] = (string)lDirection.Parent.Parent["sName"];
                    lBus["from"] = (string)lStops[lOn]["name"];
                    lBus["to"] = (string)lStops[lOff]["name"];
                    lBuses.Add(Journey(Leg("WALK", lStart, lBoard, lFrom, lPoints[lOn]), lBus, Leg("WALK", lLeave, lEnd, lPoints[lOff], lTo)));
                }
            }
        }
        JsonArray lJourneys = new JsonArray((lArrival ? lBuses.OrderByDescending(j => (string)j["legs"][0]["departure"]) : lBuses.OrderBy(j => (string)j["legs"][2]["arrival"])).Take(cMaxBus).ToArray());
        foreach ((string lMode, double lSpeed) in cSpeeds)
        {
            TimeSpan lTime = TimeSpan.FromSeconds(Math.Round(Length(lFrom, lTo) / lSpeed));
            DateTime lStart = lArrival ? lAt - lTime : lAt;
            lJourneys.Add(Journey(Leg(lMode, lStart, lStart + lTime, lFrom, lTo)));
        }
        return AddressService.Send(pContext, new JsonObject { ["journeys"] = lJourneys });
    }

    #region Computation
    private static double Length(double[] pA, double[] pB)
    {
        return AddressService.Distance(pA[0], pA[1], pB[0], pB[1]);
    }

    private static TimeSpan Walk(double[] pA, double[] pB)
    {
        return TimeSpan.FromSeconds(Math.Round(Length(pA, pB) / cSpeeds[0].Item2));
    }

    private static JsonObject Leg(string pMode, DateTime pStart, DateTime pEnd, params double[][] pPoints)
    {
        return new JsonObject
        {
            ["mode"] = pMode,
            ["departure"] = pStart.ToString("s", CultureInfo.InvariantCulture),
            ["arrival"] = pEnd.ToString("s", CultureInfo.InvariantCulture),
            ["points"] = new JsonArray(pPoints.Select(p => (JsonNode)new JsonArray(p[0], p[1])).ToArray()),
        };
    }

    private static JsonObject Journey(params JsonObject[] pLegs)
    {
        return new JsonObject { ["legs"] = new JsonArray(pLegs) };
    }
    #endregion
}
