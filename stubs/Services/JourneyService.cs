// Replacement for the outside web services: journey planning, straight legs and the buses of feed/instant-system.json, run on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

/// <summary>
/// GET /journeys?from=lat,lon&amp;to=lat,lon&amp;date=yyyy-MM-dd&amp;time=HH:mm[&amp;arrival=true] (WGS84): the journeys leaving at or
/// after that time (arriving at or before it with arrival=true): {"journeys": [{departure, arrival, distance (m),
/// "legs": [{mode, departure, arrival, distance, points: [[lat, lon], ...], and for a bus line, from, to (stop names)}]}]}.
/// WALK, BIKE and PRIVATETAXI: one straight leg at the mode's speed. BUS: a walk to a stop of a direction of a line, the bus
/// to a later stop (the daily departures from its first stop plus the minutes to each stop), a walk to the end; each walk at
/// most cMaxWalk metres and both shorter than the straight walk; the cMaxBus first buses (the last ones for an arrival time).
/// No ride sharing. 400 without from, to, date or time.
/// </summary>
internal static class JourneyService
{
    #region Consts
    private const string cDataFile = "instant-system.json";
    private const string cFormat = "yyyy-MM-ddTHH:mm:ss";
    private const double cWalkSpeed = 5 / 3.6;
    private const double cMaxWalk = 600;
    private const int cMaxBus = 2;
    /// <summary>The straight modes and their speeds (m/s)</summary>
    private static readonly (string, double)[] cStraight = { ("WALK", cWalkSpeed), ("BIKE", 15 / 3.6), ("PRIVATETAXI", 40 / 3.6) };
    #endregion

    public static int Serve(HttpListenerContext pContext, string pFeedDir)
    {
        var lQuery = pContext.Request.QueryString;
        if (!TryPoint(lQuery["from"], out double[] lFrom) || !TryPoint(lQuery["to"], out double[] lTo)
            || !DateTime.TryParseExact(lQuery["date"] + " " + lQuery["time"], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lAt))
        {
            return 400;
        }
        bool lArrival = lQuery["arrival"] == "true";
        List<JsonObject> lBuses = new List<JsonObject>();
        JsonNode lData = JsonNode.Parse(File.ReadAllText(Path.Combine(pFeedDir, cDataFile)));
        foreach (JsonNode lLine in lData["lines"].AsArray())
        {
            foreach (JsonNode lDirection in lLine["directions"]?.AsArray() ?? new JsonArray())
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
                        lBus["line"] = (string)lLine["sName"];
                        lBus["from"] = (string)lStops[lOn]["name"];
                        lBus["to"] = (string)lStops[lOff]["name"];
                        lBuses.Add(Journey(Leg("WALK", lStart, lBoard, lFrom, lPoints[lOn]), lBus, Leg("WALK", lLeave, lEnd, lPoints[lOff], lTo)));
                    }
                }
            }
        }
        JsonArray lJourneys = new JsonArray((lArrival ? lBuses.OrderByDescending(j => (string)j["departure"]) : lBuses.OrderBy(j => (string)j["arrival"])).Take(cMaxBus).ToArray());
        foreach ((string lMode, double lSpeed) in cStraight)
        {
            TimeSpan lTime = TimeSpan.FromSeconds(Math.Round(Length(lFrom, lTo) / lSpeed));
            DateTime lStart = lArrival ? lAt - lTime : lAt;
            lJourneys.Add(Journey(Leg(lMode, lStart, lStart + lTime, lFrom, lTo)));
        }
        return AddressService.Send(pContext, new JsonObject { ["journeys"] = lJourneys });
    }

    #region Computation
    private static bool TryPoint(string pText, out double[] pPoint)
    {
        pPoint = (pText ?? "").Split(',').Select(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.NaN).ToArray();
        return pPoint.Length == 2 && !pPoint.Any(double.IsNaN);
    }

    private static double Length(double[] pA, double[] pB)
    {
        return AddressService.Distance(pA[0], pA[1], pB[0], pB[1]);
    }

    private static TimeSpan Walk(double[] pA, double[] pB)
    {
        return TimeSpan.FromSeconds(Math.Round(Length(pA, pB) / cWalkSpeed));
    }

    private static JsonObject Leg(string pMode, DateTime pStart, DateTime pEnd, params double[][] pPoints)
    {
        return new JsonObject
        {
            ["mode"] = pMode,
            ["departure"] = pStart.ToString(cFormat, CultureInfo.InvariantCulture),
            ["arrival"] = pEnd.ToString(cFormat, CultureInfo.InvariantCulture),
            ["distance"] = Math.Round(pPoints.Skip(1).Select((p, i) => Length(pPoints[i], p)).Sum()),
            ["points"] = new JsonArray(pPoints.Select(p => (JsonNode)new JsonArray(p[0], p[1])).ToArray()),
        };
    }

    private static JsonObject Journey(params JsonObject[] pLegs)
    {
        return new JsonObject
        {
            ["departure"] = (string)pLegs[0]["departure"],
            ["arrival"] = (string)pLegs[^1]["arrival"],
            ["distance"] = pLegs.Sum(l => (double)l["distance"]),
            ["legs"] = new JsonArray(pLegs),
        };
    }
    #endregion
}
