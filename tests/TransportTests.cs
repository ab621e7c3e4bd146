/*
 * Tests the bus module against the local services' feed. At start-up the module requests line and
 * timetable data, builds line, stop, return and zone nodes with their map objects, writes a style
 * file and stop pictograms, and answers departure queries for stops near the kiosk. Stop and
 * AssertNear recompute each stop's Lambert-93 position from the feed file and compare it with node
 * geometry to the metre. RunSetup drives Setup on its own node, to test an unknown line and a
 * rejected key. Expected departures are rebuilt from the daily timetables relative to the current
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DepartureInfos = InstantSystemModule.DepartureInfos;

/// <summary>InstantSystemModule on the Instant System replacement, feed node bus_lines (Valvovo)</summary>
public class TransportTests : AppTest
{
    private const string cLines = "/home/practical/bus_lines";

    private static void Go(string pUrl)
    {
        BaseApplication.GetInstance().MenuMgr.NavigateTo(pUrl);
        Engine.Run(45);
    }

    private static DataNode Node(string pId) => DataManager.GetInstance().GetNode(pId);

    /// <summary>Lambert-93 of the replacement's stop, in metres</summary>
    private int[] Stop(string pId)
    {
        // Reads the stop's lon and lat from the feed's stops array. First throws if the id is
        // absent.
        JsonNode lStop = JsonNode.Parse(File.ReadAllText(Path.Combine(mServices.FeedDir, "instant-system.json")))["stops"].AsArray().First(s => (string)s["id"] == pId);
        GPSCoords lL93 = Conversion.WGS84ToLambert93(new GPSCoords((double)lStop["lon"], (double)lStop["lat"]));
        // Truncated to whole metres, easting first, the order that geometry coordinates use.
        return new[] { (int)lL93.longitude, (int)lL93.latitude };
    }

    private static void AssertNear(int[] pL93, JSONNode pPoint)
    {
        // Both axes must lie within 1 m, which absorbs the truncation.
        Assert.True(Math.Abs(pPoint[0].AsInt - pL93[0]) <= 1 && Math.Abs(pPoint[1].AsInt - pL93[1]) <= 1);
    }

    [Fact]
    public void Valvovo_CallsTheApiListsTheLinesAndOpensAStopPopupWithItsDepartures()
    {
        StartValvovo();
        // Start-up logs each request url. This one asks for line VLV:1's timetables in its RETURN
        // direction.
        Assert.Contains(mLogs, l => l.EndsWith(mServices.BaseUrl + "instant-system/lines/VLV:1/directions/RETURN/timetables."));
        Assert.Contains("Load style : " + MediaManager.GetInstance().MediaFolder + "createdStyles_IS_fr.json", mLogs);

        // un arrêt touché sur la carte (son picto) : sa popup sur la couleur de la ligne, au nom de l'arrêt, avec ses prochains
        // départs par ligne et direction (l'office est près de la borne) ; elle reste ouverte, la fiche de la ligne fermée
        const string cPopup = "ValvovoMenu(Clone)/WelvavioStopPointPopup(Clone)";
        // The stop's pictogram on the map uses the sprite generated for its line.
        Assert.Equal("created_VLV:1", Engine.Find("POIModule/VLV:1-SP:office").GetComponent<Image>().sprite.name);
        Go(cLines + "/VLV:1");
        Go(cLines + "/VLV:1/VLV:1-SP:office");
        DateTime lNow = DateTime.Now;
        // Each time is set on today and tomorrow, and the first three not yet past are kept, so
        // late in the evening the list wraps to tomorrow's first departures. The times are given
        // in order, so no sort is needed.
        string Next(params string[] pTimes) => string.Join(" ", new[] { 0, 1 }.SelectMany(d => pTimes.Select(t => lNow.Date.AddDays(d) + TimeSpan.Parse(t))).Where(t => t >= lNow).Take(3).Select(t => t.ToString("HH:mm")));
        Assert.Equal("Office de tourisme", Engine.Find(cPopup + "/Text").GetComponent<Text>().text);
        Assert.Equal(new[] { "1 > Col des Crêtes : " + Next("07:35", "12:20", "18:05"), "1 > Gare routière : " + Next("08:22", "13:12", "18:52"), "2 > Le lac : " + Next("09:00", "14:30") },
            Engine.Find(cPopup + "/Departures").GetComponent<Text>().text.Split('\n'));
        // E6501E in decimal is 230, 80, 30, so the popup takes the line colour.
        Assert.Equal(new Color(230 / 255f, 80 / 255f, 30 / 255f), Engine.Find(cPopup).GetComponent<Image>().color);
        // After 120 more frames the popup has reached its final 500 × 160 size.
        Engine.Run(120);
        Assert.Equal(new Vector2(500, 160), ((RectTransform)Engine.Find(cPopup).transform).rect.size);

        Go(cLines);
        // The lines menu lists both lines and the on-demand zone by name, in feed order.
        Assert.Equal(new[] { "Gare - Col des Crêtes", "Office - Le lac", "Transport à la demande" },
            Engine.Find("ValvovoMenu(Clone)/MenuZone/VtkMenuList(Clone)").GetComponentsInChildren<SimpleBreadcrumb>().Select(b => b.transform.Find("Title").GetComponent<Text>().text));
    }

    [Fact]
    public void Setup_LinesWithRouteStopsTimetablesReturnZoneStylesAndPins()
    {
        StartValvovo();
        DataNode lLine = Node("VLV:1");
        Assert.Equal((cLines + "/VLV:1", "Gare - Col des Crêtes"), (lLine.Url, lLine.Name));
        // The content keeps the short name, the colours as hex without a #, and the outward
        // direction label.
        Assert.Equal(new[] { "1", "E6501E", "FFFFFF", "Col des Crêtes" }, new[] { "sName", "color", "textColor", "direction" }.Select(k => lLine.ContentNode[k].Value));
        JSONNode lRoute = lLine.Behaviour.WorldNode["geometry"];
        // The route is a LineString through the three stops, starting at SP:gare and ending at
        // SP:col.
        Assert.Equal(("LineString", 3), (lRoute["type"].Value, lRoute["coordinates"].Count));
        AssertNear(Stop("SP:gare"), lRoute["coordinates"][0]);
        AssertNear(Stop("SP:col"), lRoute["coordinates"][2]);
        Assert.IsType<Track>(lLine.MapObject);

        // arrêts : popup sans item de liste, horaires par heure (départs 07:30, 12:15, 18:00 + 5 min)
        Assert.Equal(new[] { "VLV:1-SP:gare", "VLV:1-SP:office", "VLV:1-SP:col", "VLV:1_return" }, lLine.Children.Select(n => n.Id));
        DataNode lOffice = lLine.Children[1];
        Assert.Equal(("Office de tourisme", "WelvavioStopPointPopup", "NoMenuItem"), (lOffice.Name, lOffice.Behaviour.MainTemplate, lOffice.Behaviour.MenuItemTemplate));
        AssertNear(Stop("SP:office"), lOffice.Behaviour.WorldNode["geometry"]["coordinates"]);
        // Times are grouped by hour, each hour carrying its list of minutes.
        Assert.Equal("[{\"hour\":7,\"minutes\":[35]},{\"hour\":12,\"minutes\":[20]},{\"hour\":18,\"minutes\":[5]}]", lOffice.ContentNode["times"].ToString().Replace(" ", ""));

        // le retour sous la ligne ; la ligne 2 n'a qu'un sens
        DataNode lReturn = Node("VLV:1_return");
        // The return node sits under the line with the opposite direction, and its stops run in
        // reverse order.
        Assert.Equal((lLine.Url + "/VLV:1_return", "Gare routière"), (lReturn.Url, lReturn.ContentNode["direction"].Value));
        AssertNear(Stop("SP:col"), lReturn.Behaviour.WorldNode["geometry"]["coordinates"][0]);
        Assert.Equal(new[] { "VLV:1_return-SP:col", "VLV:1_return-SP:office", "VLV:1_return-SP:gare" }, lReturn.Children.Select(n => n.Id));
        // On the return, the office stop's first passage is 08:22.
        Assert.Equal("{\"hour\":8,\"minutes\":[22]}", lReturn.Children[1].ContentNode["times"][0].ToString().Replace(" ", ""));
        Assert.Null(Node("VLV:2_return"));

        // la zone : le polygone de todInformation en Lambert-93
        DataNode lZone = Node("VLV:TAD");
        Assert.IsType<Zone>(lZone.MapObject);
        // The first point of the zone polygon's first ring.
        AssertNear(new[] { 912700, 6452700 }, lZone.Behaviour.WorldNode["geometry"]["coordinates"][0][0]);

        // styles : la couleur de la ligne, son picto d'arrêt ; la trace prend la couleur
        JsonNode lStyle = JsonNode.Parse(File.ReadAllText(MediaManager.GetInstance().MediaFolder + "createdStyles_IS_fr.json")).AsArray().Single(s => (string)s["ref"] == "VLV:1");
        // Seven keys contain "olor", which matches both Color and color, and all carry the line
        // colour.
        Assert.Equal(Enumerable.Repeat("(230,80,30)", 7), lStyle.AsObject().Where(p => p.Key.Contains("olor")).Select(p => (string)p.Value));
        // The same pictogram serves the normal and selected states, at 120 × 120.
        Assert.Equal(("created_VLV:1.png", "created_VLV:1.png", "(120,120)"), ((string)lStyle["Point_poi"], (string)lStyle["Point_poi_selected"], (string)lStyle["Point_size"]));
        Assert.Equal(new Color(230 / 255f, 80 / 255f, 30 / 255f), Engine.Find("TrackModule/VLV:1").GetComponent<MeshRenderer>().material.color);

        // le picto : tête et pointe de la couleur de la ligne, point blanc, transparent autour
        byte[] lPng = File.ReadAllBytes(MediaManager.GetInstance().MediaFolder + "created_VLV:1.png");
        MemoryStream lRaw = new MemoryStream();
        // Inflates the PNG's compressed pixel data, read from offset 41 on.
        new ZLibStream(new MemoryStream(lPng[41..]), CompressionMode.Decompress).CopyTo(lRaw);
        // Each decompressed row is one filter byte plus 64 RGBA pixels, 257 bytes in all, so a
        // pixel starts at row × 257 + 1 + x × 4. The row is 63 - y, so y counts up from the
        // bottom.
        byte[] Pixel(int x, int y) => lRaw.ToArray().Skip((63 - y) * 257 + 1 + x * 4).Take(4).ToArray();
        // Head and tip are in the line colour, the centre is white, and a corner is transparent
        // (alpha 0).
        Assert.Equal(new byte[] { 230, 80, 30, 255 }, Pixel(32, 52));
        Assert.Equal(Pixel(32, 52), Pixel(32, 3));
        Assert.Equal(new byte[] { 255, 255, 255, 255 }, Pixel(32, 40));
        Assert.Equal(0, Pixel(2, 60)[3]);
    }

    [Fact]
    public void Setup_MissingLineLoggedAndSkipped_WrongKeyGivesTheApiErrorAndNoLine()
    {
        List<string> lErrors = CaptureLog(LogType.Error);
        StartApplication();
        // Shared by both setups: one line id the services do not know and one they do. Only the
        // key differs between the two runs.
        string lConfig = "{\"base_url\": \"http://127.0.0.1:" + mServices.Port + "/instant-system/lines\", \"lines\": [\"VLV|9\", \"VLV|2\"], \"lineBhv\": {\"main\": \"VtkFicheRando\"}, \"key\": ";
        // Setup still runs to its end: the unknown line is logged and skipped, and the other is
        // added as VLV:2.
        Assert.True(RunSetup("t1", lConfig + "\"valvovo-kiosk\"}"));
        Assert.Contains("Ligne de bus VLV|9 introuvable.", lErrors);
        Assert.Equal(new[] { "VLV:2" }, Node("t1").Children.Select(n => n.Id));

        // With a wrong key, the API's error body is logged with the access-denied message, and no
        // node t2 is created.
        Assert.True(RunSetup("t2", lConfig + "\"wrong\"}"));
        Assert.Contains(lErrors, e => e.Contains("{\"error\":\"Invalid API key\"}") && e.EndsWith("L’accès au serveur vous a été refusé."));
        Assert.Null(Node("t2"));
    }

    /// <summary>A module's Setup on a node /home/pId with pConfig; true when it ran to its end</summary>
    private static bool RunSetup(string pId, string pConfig)
    {
        // Wraps the config under modules and instant-system, as it would appear in a feed node.
        JSONNode lNode = JSON.Parse("{\"modules\": {\"instant-system\": " + pConfig + "}}");
        InstantSystemModule lModule = new GameObject("IS").AddComponent<InstantSystemModule>();
        bool lDone = false;
        IEnumerator Run()
        {
            // Setup gets a single new node at /home/pId. The wrapper flags completion so RunUntil
            // can wait for it, returning false after 300 frames.
            yield return lModule.Setup(null, new List<DataNode> { new DataNode(pId, "/home/" + pId, lNode, pId, "-1") });
            lDone = true;
        }
        CoroutineObject.GetInstance().StartCoroutine(Run());
        return Engine.RunUntil(() => lDone, 300);
    }

    [Fact]
    public void Departures_NextOnesPerLineAndDirectionNearTheKiosk_NoneWithoutStopAreas()
    {
        StartValvovo();
        BaseApplication.GetModule(out InstantSystemModule lModule);
        List<DepartureInfos> Departures(string pId)
        {
            List<DepartureInfos> lResult = null;
            // GetDeparturesInfos reports through its callback; a null result means it has not
            // called back yet.
            CoroutineObject.GetInstance().StartCoroutine(lModule.GetDeparturesInfos(Node(pId), l => lResult = l));
            Assert.True(Engine.RunUntil(() => lResult != null, 300));
            return lResult;
        }
        DateTime lNow = DateTime.Now;

        // seul l'arrêt de l'office est à moins de 300 m de la borne (la gare est à 1 km)
        DepartureInfos lOffice = Assert.Single(Departures("bus_lines"));
        Assert.Equal("Office de tourisme", lOffice.StopName);
        Dictionary<string, string[]> lTimetables = new Dictionary<string, string[]>
        {
            { "1 OUTWARD Col des Crêtes", new[] { "07:35", "12:20", "18:05" } },
            { "1 RETURN Gare routière", new[] { "08:22", "13:12", "18:52" } },
            { "2 OUTWARD Le lac", new[] { "09:00", "14:30" } },
        };
        // Keys each line and direction as number, direction code and label, for example "1 RETURN
        // Gare routière".
        string Key(DepartureInfos.LineDir k) => $"{k.LineNumber} {k.direction} {k.directionDisplay}";
        Assert.Equal(lTimetables.Keys, lOffice.departureByLine.Keys.Select(Key));
        var lLast = lOffice.departureByLine.Keys.Last();
        Assert.Equal(("Office - Le lac", new Color(30 / 255f, 100 / 255f, 200 / 255f)), (lLast.LineName, lLast.lineColor));
        foreach (var lLine in lOffice.departureByLine)
        {
            // les 3 prochains passages de l'horaire quotidien
            Assert.Equal(new[] { 0, 1 }.SelectMany(d => lTimetables[Key(lLine.Key)].Select(t => lNow.Date.AddDays(d) + TimeSpan.Parse(t))).Where(t => t >= lNow).OrderBy(t => t).Take(3), lLine.Value);
        }

        // The home node has no stop areas, so the callback still fires, with an empty list.
        Assert.Empty(Departures("home"));
    }

    [Fact]
    public void DecodePolyline_TheFormatsReferenceExample()
    {
        // The encoded polyline format's reference example decodes to three points, compared as
        // (longitude, latitude) rounded to 5 decimals.
        Assert.Equal(new[] { (-120.2, 38.5), (-120.95, 40.7), (-126.453, 43.252) }, Conversion.DecodePolyline("_p~iF~ps|U_ulLnnqC_mqNvxq`@").Select(p => (Math.Round(p.longitude, 5), Math.Round(p.latitude, 5))));
    }
}
