/*
 * Builds navigable transit content from an Instant-System style web API for the data nodes that
 * carry an "instant-system" module block, and fetches live departures for stop areas near a
 * configured point. Setup drives everything in order: it collects per-node settings, downloads
 * each distinct line catalogue once, builds one JSON content file per node from the configured
 * lines and zones, writes the line colour styles gathered along the way into a style file, and
 * finally hands the content files to the DataManager. Line building downloads directions and
 * timetables, turns encoded shapes and stop positions into Lambert-93 geometry, and fills the
 * shared timeTableByStop dictionary before the stop points read it. Departure URLs found during
 * Setup are kept per node and only requested later, when GetDeparturesInfos is called.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Vector2 = UnityEngine.Vector2;

/// <summary>
/// Acts as an IModule whose real work happens in coroutines; the lifecycle methods at the end do
/// nothing.
/// </summary>
public class InstantSystemModule : MonoBehaviour, IModule
{
    /// <summary>
    /// A single cached half-second wait, reused by every polling loop in SendRequest.
    /// </summary>
    private readonly WaitForSeconds _waitHalf = new WaitForSeconds(0.5f);

    /// <summary>
    /// Style objects collected by CreateLineNode and CreateZoneNode while files are built, and
    /// written out together at the end of Setup; it may hold nulls when a colour fails to parse.
    /// </summary>
    private readonly List<JSONNode> stylesNodes = new List<JSONNode>();

    /// <summary>
    /// Parsed line catalogue per base URL, filled by DownloadLines. A URL whose download failed has
    /// no entry, and nodes using it are left out of file creation.
    /// </summary>
    private readonly Dictionary<string, JSONNode> linesNodeByUrl = new Dictionary<string, JSONNode>();
    /// <summary>
    /// Stop id to hour to list of minutes, for the direction currently being processed. It is
    /// cleared before each timetable download and read by CreateStopPoints right after, so it only
    /// ever holds one direction's data.
    /// </summary>
    public Dictionary<string, Dictionary<int, List<int>>> timeTableByStop = new Dictionary<string, Dictionary<int, List<int>>>();
    /// <summary>
    /// Departure request entries per data node, each stored as "url|key" and split back apart in
    /// GetDeparturesInfos.
    /// </summary>
    private readonly Dictionary<DataNode, List<string>> stopDepartureUrlsByNode = new Dictionary<DataNode, List<string>>();

    /// <summary>
    /// With a null node list, Setup clears the collected styles and ends without writing or loading
    /// anything. pLanguage is only used in the generated file names and when loading the content
    /// files.
    /// </summary>
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        stylesNodes.Clear();
        if (pNode == null) yield break;

        List<string> fileToLoad = new List<string>();

        // On récupère les url uniques pour les Instant-System + création d'un dictionnaire ISUrl <-> ISInfos ainsi que ISUrl <-> jsonFilepath
        Dictionary<string, string> urlAndKey = new Dictionary<string, string>();
        // Only nodes with a base_url get here, so nodes without one never get a content file,
        // although their stopsDeparture block is still processed below.
        Dictionary<DataNode,ISInfos> isNodesAndInfos = new Dictionary<DataNode, ISInfos>();
        for (int i = 0; i < pNode.Count; i++)
        {
            JSONNode isNode = pNode[i].ModulesNode["instant-system"];
            if (isNode == null) continue;

            ISInfos infos = new ISInfos(isNode);
            if (infos.baseURL is not null)
            {
                // When several nodes share a base URL, the key of the first node is the one used
                // for the line catalogue download.
                if (!urlAndKey.ContainsKey(infos.baseURL)) urlAndKey.Add(infos.baseURL, infos.apiKey);
                isNodesAndInfos.Add(pNode[i], infos);
            }

            // Departure stop areas are resolved immediately for each node, before any line data is
            // downloaded.
            if (isNode["stopsDeparture"] != null) yield return GetStopAreasDepartures(pNode[i], isNode["stopsDeparture"]);
        }

        // pour chaque url unique on télécharge les lignes possibles puis on parcours chaque node concernés pour construire le json du fichier
        linesNodeByUrl.Clear();
        foreach (KeyValuePair<string, string> pair in urlAndKey)
        {
            yield return DownloadLines(pair.Key, pair.Value);
        }

        // création ou chargement d'un fichier json contenant le contenu a télécharger et télécharge les ressources contenus dans ce fichier
        MediaManager mediaManager = MediaManager.GetInstance();
        string jsonFilepath = "";
        foreach (var data in isNodesAndInfos)
        {
            // Skips nodes whose catalogue download failed, since CreateLineNode and CreateZoneNode
            // index linesNodeByUrl directly.
            if (!linesNodeByUrl.ContainsKey(data.Value.baseURL)) continue;
            // Characters that are invalid in file names are stripped from the node name, so a name
            // such as "A/B" gives "created_AB_fr.json" where '/' is invalid.
            jsonFilepath = Path.Combine(mediaManager.MediaFolder, $"created_{String.Concat(data.Key.Name.Split(Path.GetInvalidFileNameChars()))}_{pLanguage}.json");
            yield return CreateJSONFile(data.Key, data.Value, jsonFilepath);
            fileToLoad.Add(jsonFilepath);
        }

        //////// CREATE AND USE STYLE /////////
        stylesNodes.RemoveAll(s => s == null);
        jsonFilepath = Path.Combine(mediaManager.MediaFolder, "createdStyles_IS_" + pLanguage + ".json");
        // Nulls have just been removed, so only styles whose colour parsed are written. When none
        // are left, no file is written, but the same path is still passed to the style loader
        // below.
        if (stylesNodes.Count > 0)
        {
            JSONNode jsonStyles = new JSONArray();
            for (int i = 0; i < stylesNodes.Count; i++)
            {
                jsonStyles.Add(stylesNodes[i]);
            }
            File.WriteAllText(jsonFilepath, jsonStyles.ToString(), Encoding.UTF8);
        }
        Debug.Log("Load style : "+jsonFilepath);
        // Styles are loaded before any of the content files that refer to them by name.
        Style.LoadStyleFromModule(jsonFilepath);

        //////// LOAD FILE AND CONTENT /////////
        for (int i = 0; i < fileToLoad.Count; i++)
        {
            // Files load one after another, in the order the nodes were processed.
            yield return DataManager.GetInstance().LoadFileFromModule(fileToLoad[i], pLanguage);
        }
    }

    /// <summary>
    /// Builds the parent module structure for the node, then adds one entry per configured line
    /// followed by one per configured zone, and writes the tree to jsonFilepath as UTF-8.
    /// </summary>
    private IEnumerator CreateJSONFile(DataNode node, ISInfos infos, string jsonFilepath)
    {
        /////// don't recreate existing file wich are updated in the day and style /////
        if (File.Exists(jsonFilepath))
        {
            FileInfo fInfo = new System.IO.FileInfo(jsonFilepath);
            if (DateTime.Now.Day == fInfo.LastWriteTime.Day
                && DateTime.Now.Month == fInfo.LastWriteTime.Month
                && DateTime.Now.Year == fInfo.LastWriteTime.Year
                && DateTime.Now.Ticks == fInfo.LastWriteTime.Ticks) yield break;
        }
        ///////////////////////////////////////////////////////////

        /////// create parent (Module wich contain IS) structure ///
        JSONNode root = UtilsModule.CreateParentStructure(node, out var lastMenu);
        ///////////////////////////////////////////////////////////

        //////// Create line in the father ///////////
        for (int i = 0; i < infos.lines.Count; i++)
        {
            // Line and zone entries are added to the "menu" array of the deepest menu returned by
            // CreateParentStructure.
            yield return CreateLineNode(infos.lines[i], infos, lastMenu["menu"]);
        }
        ///////////////////////////////////////////////

        //////// Create zone in the father ///////////
        for (int i = 0; i < infos.zones.Count; i++)
        {
            yield return CreateZoneNode(infos.zones[i], infos, lastMenu["menu"]);
        }
        ///////////////////////////////////////////////

        //////// Write newly created json ////////////
        File.WriteAllText(jsonFilepath, root.ToString(), Encoding.UTF8);
    }

    #region lignes

    /// <summary>
    /// Looks up the configured line in the cached catalogue for the node's base URL. When found, it
    /// builds a menu entry holding names, colours and the configured behaviour, downloads its
    /// directions to attach geometry and stop points, and records a style for it.
    /// </summary>
    private IEnumerator CreateLineNode(string lineName, ISInfos infos, JSONNode father)
    {
        // Configured names use '|' where catalogue ids use ':', so "BUS|12" is matched against the
        // id "BUS:12".
        string id = lineName.Replace("|", ":");
        var globalNode = linesNodeByUrl[infos.baseURL];
        JSONNode lineNode = null;
        // The whole list is scanned without stopping early, so if ids repeat, the last match wins.
        for (int i = 0; i < globalNode["lines"].Count; i++)
        {
            var tmpNode = globalNode["lines"][i];
            if (tmpNode["id"] == id) lineNode = tmpNode;
        }

        if (lineNode != null)
        {
            JSONNode lineData = new JSONObject();
            lineData["id"] = id;
            lineData["name"] = lineNode["lName"];
            JSONNode lineContentData = lineNode["content"];
            if (lineContentData == null)
            {
                lineContentData = new JSONObject();
            }
            // Short name and colours are copied into the content, whether it came from the
            // catalogue or was newly created.
            lineContentData["sName"] = lineNode["sName"];
            lineContentData["color"] = lineNode["color"];
            lineContentData["textColor"] = lineNode["textColor"];
            lineData["content"] = lineContentData;

            JSONObject bhv = new JSONObject();
            bhv["main"] = infos.lineBhv["main"];
            bhv["menu_item"] = infos.lineBhv["menu_item"];
            bhv["breadcrumb"] = infos.lineBhv["breadcrumb"];
            // Styles are referenced by line id, the same id later given as ref in CreateISStyle.
            bhv["style"] = id;
            lineData["behaviour"] = bhv;

            // Example: base "B" and id "BUS:12" give "B/BUS:12/directions".
            string directionURL = infos.baseURL + "/" + id + "/directions";
            yield return DownloadLineDirectionAndSetLineGeometry(directionURL, infos.apiKey, lineData);
            father.Add(lineData);

            // CreateISStyle returns null when the colour cannot be parsed; Setup removes such
            // entries before writing.
            stylesNodes.Add(CreateISStyle(id, lineNode));
        }
        else
        {
            // A configured line missing from the catalogue is only logged and adds no entry.
            Debug.LogError("Ligne de bus " + lineName + " introuvable.");
        }
    }

    /// <summary>
    /// Sends the prepared request with the key in both the "apiKey" and "key" headers, then polls
    /// every half second until it completes. On failure it only logs, so callers must check
    /// request.result themselves.
    /// </summary>
    private IEnumerator SendRequest(UnityWebRequest request, string url, string key)
    {
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("apiKey", key);
        request.SetRequestHeader("key", key);
        var op = request.SendWebRequest();
        while (!op.isDone)
        {
            Debug.Log($"En attente de la reqête GET à l’url: {url}.");
            yield return _waitHalf;
        }

        if (request.result != UnityWebRequest.Result.Success)
        {
            string errorMessage = "Échec de la requête.\n";
            errorMessage += $"L’url: {url}\n";
            errorMessage += $"Type de l’erreur: {request.result}\n";
            errorMessage += $"Le message de l’erreur: {request.error}\n";
            errorMessage += $"Détails: {request.downloadHandler.text }\n";
            // The hints are added by plain substring checks on the error text, so more than one
            // can be appended.
            if (request.error.Contains("401")) errorMessage += "L’accès au serveur vous a été refusé.";
            if (request.error.Contains("503")) errorMessage += "L’id est invalide.";
            if (request.error.Contains("404")) errorMessage += "L’id est invalide.";
            Debug.LogError(errorMessage);
        }
    }

    /// <summary>
    /// Downloads a line's directions and fills result with the geometry, stops and timetables of
    /// the outward direction. It falls back to the return direction when there is no outward one,
    /// and otherwise appends the return direction as a separate child entry.
    /// </summary>
    private IEnumerator DownloadLineDirectionAndSetLineGeometry(string rawUrl, string key, JSONNode result)
    {
        // When the URL holds a '?', the query part up to its first '/' is dropped. Example:
        // "base?k=v/L1/directions" becomes "base/L1/directions".
        string[] urlParts = rawUrl.Split('?', StringSplitOptions.None);
        string requestUrl = urlParts[0];
        if (urlParts.Length > 1)
        {
            string queryParams = urlParts[1].Substring(urlParts[1].IndexOf('/'));
            requestUrl = urlParts[0] + queryParams;
        }

        using (UnityWebRequest request = new UnityWebRequest(requestUrl, "GET"))
        {
            yield return SendRequest(request, requestUrl, key);
            if (request.result == UnityWebRequest.Result.Success)
            {
                JSONNode response = JSON.Parse(request.downloadHandler.text);
                JSONNode outwardDirection = null;
                JSONNode returnDirection = null;

                JSONNode directions = response["directions"];
                // When several directions share a label, the last one listed is kept.
                for (int i = 0; i < directions.Count; i++)
                {
                    JSONNode direction = directions[i];
                    switch (direction["direction"].Value)
                    {
                        case "OUTWARD":
                            outwardDirection = direction;
                            break;
                        case "RETURN":
                            returnDirection = direction;
                            break;
                    }
                }

                if (outwardDirection != null)
                {
                    timeTableByStop.Clear();
                    // Timetables must be in timeTableByStop before CreateStopPoints runs further
                    // down, since that is where stop times are read. The URL becomes requestUrl +
                    // "/OUTWARD/timetables".
                    yield return DownloadTimeTables(requestUrl, "OUTWARD", key);

                    string bestShape = "";
                    JSONNode jsonShapes = outwardDirection["shapes"];
                    // The loop stops at the first shape with a non-empty string, so later shapes
                    // are never looked at even if they are longer.
                    for (int i = 0; i < jsonShapes.Count && bestShape == ""; ++i)
                    {
                        JSONNode jsonShape = jsonShapes[i];
                        if (jsonShape.Value.Length > bestShape.Length)
                        {
                            bestShape = jsonShape;
                            break;
                        }
                    }

                    // Points are decoded from the polyline as WGS84 and converted to Lambert-93 in
                    // place.
                    List<GPSCoords> shapes = Conversion.DecodePolyline(bestShape);
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i] = Conversion.WGS84ToLambert93(shapes[i]);
                    }

                    if (shapes.Count > 0)
                    {
                        JSONNode geometryNode = new JSONObject();
                        geometryNode["type"] = "LineString";
                        JSONNode currentLevel = geometryNode["coordinates"] = new JSONArray();

                        for (int i = 0; i < shapes.Count; i++)
                        {
                            GPSCoords point = shapes[i];
                            JSONArray pointCoordinatesNode = new JSONArray();
                            // Coordinates are truncated to whole Lambert-93 metres, longitude
                            // (easting) first, then latitude (northing).
                            pointCoordinatesNode.Add((int) point.longitude);
                            pointCoordinatesNode.Add((int) point.latitude);
                            currentLevel.Add(pointCoordinatesNode);
                        }

                        // Any existing world behaviour is replaced by an object holding only this
                        // geometry.
                        result["behaviour"]["world"] = new JSONObject();
                        result["behaviour"]["world"]["geometry"] = geometryNode;

                        JSONNode contentNode = result["content"];
                        if (contentNode == null) result["content"] = contentNode = new JSONObject();
                        contentNode["direction"] = outwardDirection["display"];

                        // CreateStopPoints replaces result["menu"], so the line's menu holds only
                        // the stops of this direction.
                        CreateStopPoints(outwardDirection, result);
                    }
                }
                else if (returnDirection != null)
                {
                    // The return direction takes the outward role here and is cleared, so the
                    // block after this one does not add it a second time.
                    outwardDirection = returnDirection;
                    returnDirection = null;

                    timeTableByStop.Clear();
                    yield return DownloadTimeTables(requestUrl, "RETURN", key);

                    string bestShape = "";
                    JSONNode jsonShapes = outwardDirection["shapes"];
                    for (int i = 0; i < jsonShapes.Count && bestShape == ""; ++i)
                    {
                        JSONNode jsonShape = jsonShapes[i];
                        if (jsonShape.Value.Length > bestShape.Length)
                        {
                            bestShape = jsonShape;
                            break;
                        }
                    }

                    List<GPSCoords> shapes = Conversion.DecodePolyline(bestShape);
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i] = Conversion.WGS84ToLambert93(shapes[i]);
                    }

                    if (shapes.Count > 0)
                    {
                        JSONNode geometryNode = new JSONObject();
                        geometryNode["type"] = "LineString";
                        JSONNode currentLevel = geometryNode["coordinates"] = new JSONArray();

                        for (int i = 0; i < shapes.Count; i++)
                        {
                            GPSCoords point = shapes[i];
                            JSONArray pointCoordinatesNode = new JSONArray();
                            pointCoordinatesNode.Add((int) point.longitude);
                            pointCoordinatesNode.Add((int) point.latitude);
                            currentLevel.Add(pointCoordinatesNode);
                        }

                        result["behaviour"]["world"] = new JSONObject();
                        result["behaviour"]["world"]["geometry"] = geometryNode;

                        JSONNode contentNode = result["content"];
                        if (contentNode == null) result["content"] = contentNode = new JSONObject();
                        contentNode["direction"] = outwardDirection["display"];

                        CreateStopPoints(outwardDirection, result);
                    }
                }
                else
                {
                    Debug.LogError($"Impossible d’obtenir la direction « OUTWARD » ({requestUrl}), nombre de directions : {directions.Count}");
                }

                // Only reached when both directions exist, because the fallback above clears
                // returnDirection.
                if (returnDirection != null)
                {
                    timeTableByStop.Clear();
                    yield return DownloadTimeTables(requestUrl, "RETURN", key);

                    string bestShape = "";
                    JSONNode jsonShapes = returnDirection["shapes"];
                    for (int i = 0; i < jsonShapes.Count && bestShape == ""; ++i)
                    {
                        JSONNode jsonShape = jsonShapes[i];
                        if (jsonShape.Value.Length > bestShape.Length)
                        {
                            bestShape = jsonShape;
                            break;
                        }
                    }

                    List<GPSCoords> shapes = Conversion.DecodePolyline(bestShape);
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i] = Conversion.WGS84ToLambert93(shapes[i]);
                    }

                    if (shapes.Count > 0)
                    {
                        // The return entry starts as a copy of the finished outward entry, so it
                        // inherits name, colours and behaviour, and only geometry, id, direction
                        // label and menu are overwritten.
                        JSONNode currentResult = result.Clone();
                        JSONNode geometryNode = new JSONObject();
                        geometryNode["type"] = "LineString";
                        JSONNode currentLevel = geometryNode["coordinates"] = new JSONArray();

                        for (int i = 0; i < shapes.Count; i++)
                        {
                            JSONArray pointCoordinatesNode = new JSONArray();
                            pointCoordinatesNode.Add((int) shapes[i].longitude);
                            pointCoordinatesNode.Add((int) shapes[i].latitude);
                            currentLevel.Add(pointCoordinatesNode);
                        }

                        currentResult["behaviour"]["world"] = new JSONObject();
                        currentResult["behaviour"]["world"]["geometry"] = geometryNode;
                        // Example: id "BUS:12" becomes "BUS:12_return". CreateStopPoints removes
                        // this suffix again when it picks the stop style.
                        currentResult["id"] = currentResult["id"].Value + "_return";

                        currentResult["content"]["direction"] = returnDirection["display"];

                        CreateStopPoints(returnDirection, currentResult);
                        // The return variant is nested among the outward entry's stops, not placed
                        // next to it in the parent menu.
                        result["menu"].Add(currentResult);
                    }
                }
            }
            else
            {
                Debug.LogError($"Échec du téléchargement de la direction ({requestUrl}) : {request.result} => {request.error}");
            }
        }
    }

    /// <summary>
    /// Fills timeTableByStop for one direction. Each stop id from the response becomes a key, then
    /// every journey's times are spread over the stops by position, so the i-th time of a journey
    /// goes to the i-th stop in the key list.
    /// </summary>
    private IEnumerator DownloadTimeTables(string url, string directionId, string key)
    {
        // Example: ".../BUS:12/directions" with "OUTWARD" gives
        // ".../BUS:12/directions/OUTWARD/timetables".
        url += $"/{directionId}/timetables";
        
        using (UnityWebRequest request = new UnityWebRequest(url, "GET"))
        {
            yield return SendRequest(request, url, key);

            if (request.result == UnityWebRequest.Result.Success)
            {
                JSONNode response = JSON.Parse(request.downloadHandler.text);
                JSONNode stopsNode = response["stopPoints"];

                for (int i = 0; i < stopsNode.Count; i++)
                {
                    JSONNode idNode = stopsNode[i]["id"];
                    // A repeated stop id is only warned about and keeps one entry, which shortens
                    // the key list that times are matched against by position.
                    if (!timeTableByStop.ContainsKey(idNode)) 
                        timeTableByStop.Add(idNode, new Dictionary<int, List<int>>());
                    else Debug.LogWarning($"Clef en double: {idNode}.");
                }
                
                // The list of stop ids is taken once, after all stops have been added.
                List<string> stopsId = timeTableByStop.Keys.ToList();
                
                JSONNode journeys = response["journeys"];
                for (int j = 0; j < journeys.Count; j++)
                {
                    JSONNode times = journeys[j]["times"];
                    for (int i = 0; i < times.Count; i++)
                    {
                        JSONNode tmpTimeNode = times[i];
                        int hour = tmpTimeNode["hours"].AsInt;
                        int minutes = tmpTimeNode["minutes"].AsInt;
                        // A journey with more times than there are stop keys logs an error for
                        // each extra time and drops it.
                        if (stopsId.Count > i)
                        {
                            string stopId = stopsId[i];
                            if (timeTableByStop.ContainsKey(stopId))
                            {
                                Dictionary<int, List<int>> tmpDict = timeTableByStop[stopId];
                                if (!tmpDict.ContainsKey(hour)) tmpDict.Add(hour, new List<int>());
                                tmpDict[hour].Add(minutes);
                            }
                            else
                            {
                                Debug.LogError("timeTableByStop ne contient pas cette identifiant: " + stopId + ".");   
                            }
                        }
                        else
                        {
                            Debug.LogError($"stopsId n’a pas auntant l’arrêt: {stopsId.Count}. L’indexe demandé étant: {i} .");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds result["menu"] with one point entry per stop of the direction, converting its
    /// coordinates to Lambert-93 and attaching the hours from timeTableByStop when that stop has
    /// any.
    /// </summary>
    private void CreateStopPoints(JSONNode direction, JSONNode result)
    {
        JSONNode stops = direction["stopPoints"];
        result["menu"] = new JSONArray();
        for (int i = 0; i < stops.Count; i++)
        {
            JSONNode stop = stops[i];
            float lat = stop["lat"];
            float lon = stop["lon"];
            GPSCoords stopWGSCoords = new GPSCoords(lon, lat);
            GPSCoords stopL93Coords = Conversion.WGS84ToLambert93(stopWGSCoords);

            JSONNode tmpNodeStopPoint = new JSONObject();
            string nodeId = stop["id"];
            // Stop ids are prefixed with the parent id, so a stop "S1" under "BUS:12" becomes
            // "BUS:12-S1", and the same stop gets a different id in the return entry.
            tmpNodeStopPoint["id"] = result["id"].Value + "-" + nodeId;
            tmpNodeStopPoint["name"] = stop["name"];
            JSONNode content = tmpNodeStopPoint["content"] = new JSONObject();
            // The plain API stop id is kept here as well, separately from the prefixed menu id.
            content["id_instantSystem"] = nodeId;
            {
                //time tables
                if (timeTableByStop.ContainsKey(nodeId))
                {
                    // Hours are written in dictionary order and minutes in the order they arrived,
                    // with no sorting.
                    Dictionary<int, List<int>> timeTables = timeTableByStop[nodeId];
                    content["times"] = new JSONArray();
                    JSONNode timesJSonNode = content["times"];
                    
                    foreach (int key in timeTables.Keys)
                    {
                        JSONObject hourNode = new JSONObject();
                        hourNode["hour"] = key;
                        hourNode["minutes"] = new JSONArray();
                        for (int j = 0; j < timeTables[key].Count; j++)
                        {
                            hourNode["minutes"].Add(timeTables[key][j]);
                        }
                        timesJSonNode.Add(hourNode);
                    }
                }
            }

            JSONNode behaviour = tmpNodeStopPoint["behaviour"] = new JSONObject();
            behaviour["main"] = "WelvavioStopPointPopup";
            behaviour["menu_item"] = "NoMenuItem";
            // Return entries reuse the outward line's style: "BUS:12_return" becomes "BUS:12".
            behaviour["style"] = result["id"].Value.Replace("_return", string.Empty);

            behaviour["world"] = new JSONObject();
            {
                JSONNode geometry = behaviour["world"]["geometry"] = new JSONObject();
                geometry["type"] = "Point";
                JSONNode coord = geometry["coordinates"] = new JSONArray();
                // Like the line shapes, stop coordinates are truncated to whole numbers.
                coord.Add((int) stopL93Coords.longitude);
                coord.Add((int) stopL93Coords.latitude);
            }

            result["menu"].Add(tmpNodeStopPoint);
        }
    }

    #endregion

    #region zones

    /// <summary>
    /// Zones reuse the line catalogue lookup. Unlike lines, the id and style come from the
    /// catalogue node, and the geometry comes from the zone's "todInformation" endpoint.
    /// </summary>
    private IEnumerator CreateZoneNode(string lineName, ISInfos infos, JSONNode father)
    {
        // The same '|' to ':' conversion as for lines is used before matching ids.
        string name = lineName.Replace("|", ":");
        var lineList = linesNodeByUrl[infos.baseURL];
        JSONNode lineNode = null;
        for (var i = 0; i < lineList["lines"].Count; i++)
        {
            var tmpNode = lineList["lines"][i];
            // The last matching id wins, as in CreateLineNode.
            if (tmpNode["id"] == name) lineNode = tmpNode;
        }

        if (lineNode != null)
        {
            JSONNode lineData = new JSONObject();
            lineData["id"] = lineNode["id"];
            lineData["name"] = lineNode["lName"];


            lineData["behaviour"] = new JSONObject();
            {
                lineData["behaviour"]["main"] = infos.lineBhv["main"];
                lineData["behaviour"]["menu_item"] = infos.lineBhv["menu_item"];
                lineData["behaviour"]["breadcrumb"] = infos.lineBhv["breadcrumb"];
                lineData["behaviour"]["style"] = lineNode["id"];

                // Example: base "B" and id "Z:1" give "B/Z:1/todInformation".
                string todURL = infos.baseURL + "/" + lineNode["id"].Value + "/todInformation";

                yield return DownloadZoneInfoAndSetGeometry(todURL, infos.apiKey, lineData);
            }

            // The style is added before the entry is attached, and it is null when the colour
            // fails to parse.
            stylesNodes.Add(CreateISStyle(lineNode["id"], lineNode));

            father.Add(lineData);
        }
        else
        {
            Debug.LogError(lineName + " not found.");
        }
    }

    /// <summary>
    /// Reads the "geometries" field, a string holding escaped GeoJSON, takes the geometry of its
    /// first feature, and converts its coordinates from WGS84 to Lambert-93 in place.
    /// </summary>
    private IEnumerator DownloadZoneInfoAndSetGeometry(string url, string key, JSONNode result)
    {
        using (UnityWebRequest request = new UnityWebRequest(url, "GET"))
        {
            yield return SendRequest(request, url, key);

            if (request.result == UnityWebRequest.Result.Success)
            {
                // Backslashes are stripped from the inner string so it can be parsed a second time
                // as a FeatureCollection.
                JSONNode featureCollection = JSON.Parse(JSON.Parse(request.downloadHandler.text)["geometries"].Value.Replace("\\", ""));

                result["behaviour"]["world"] = new JSONObject();
                // Only the first feature is used; any others in the collection are ignored.
                JSONNode geometry = result["behaviour"]["world"]["geometry"] = featureCollection["features"][0]["geometry"];

                JSONNode coords = geometry["coordinates"];
                // Coordinates are walked two levels deep, as for a polygon's rings of points, and
                // each point is rewritten as unrounded Lambert-93 values.
                for (int i = 0; i < coords.Count; i++)
                {
                    JSONNode cur = coords[i];
                    for (int j = 0; j < cur.Count; j++)
                    {
                        JSONNode point = cur[j];

                        GPSCoords pointCoords = new GPSCoords((float) point[0], (float) point[1]);
                        pointCoords = Conversion.WGS84ToLambert93(pointCoords);
                        point[0] = pointCoords.longitude;
                        point[1] = pointCoords.latitude;
                    }
                }
            }
            else
            {
                Debug.LogError($"Fail to download direction ({url}) : {request.result} => {request.error}");
            }
        }
    }

    #endregion

    #region Departures

    /// <summary>
    /// Downloads the stop-area list for a node's departure settings and keeps one departure URL for
    /// each stop area lying within the configured radius of the configured centre. Nothing is
    /// stored when the request fails.
    /// </summary>
    private IEnumerator GetStopAreasDepartures(DataNode refData, JSONNode isConfig)
    {
        string baseURL = isConfig["base_url"];
        string key = isConfig["key"];
        using (UnityWebRequest request = new UnityWebRequest(baseURL, "GET"))
        {
            yield return SendRequest(request, baseURL, key);
            if (request.result != UnityWebRequest.Result.Success) yield break;
            JSONNode list = JSON.Parse(request.downloadHandler.text);

            // The centre is compared directly with Lambert-93 stop positions, so the radius is
            // measured in those units.
            GPSCoords centerCoord = Config.Other.TabCoord;
            float radius = Config.Other.ISStopArea_Distance;
            string url_departures = isConfig["completeURL"];

            JSONNode stopAreas = list["stopAreas"];
            for (int i = 0; i < stopAreas.Count; i++)
            {
                var tmpStopNode = stopAreas[i];
                GPSCoords lambert93StopCoord = Conversion.WGS84ToLambert93(new GPSCoords(tmpStopNode["lon"].AsFloat, tmpStopNode["lat"].AsFloat));
                if (Vector2.Distance(centerCoord.ToVector2(), lambert93StopCoord.ToVector2()) < radius)
                {
                    if (!stopDepartureUrlsByNode.ContainsKey(refData)) stopDepartureUrlsByNode.Add(refData, new List<string>());
                    // completeURL is a format string whose {0} receives the stop-area id with any
                    // double quotes removed.
                    string fetching_url = string.Format(url_departures, tmpStopNode["id"].Value.Replace("\"", string.Empty));
                    // The URL and key are joined with '|' so that one string per stop can be
                    // stored.
                    stopDepartureUrlsByNode[refData].Add(fetching_url + "|" + key);
                }
            }
        }
    }

    /// <summary>
    /// Always ends by invoking callBack, with an empty list for nodes that have no departure URLs.
    /// Requests run one after another, a failed request is skipped, and every stop area in each
    /// response adds one DepartureInfos.
    /// </summary>
    public IEnumerator GetDeparturesInfos(DataNode pNode, UnityAction<List<DepartureInfos>> callBack)
    {
        List<DepartureInfos> infos = new List<DepartureInfos>();
        if (!stopDepartureUrlsByNode.ContainsKey(pNode))
        {
            callBack?.Invoke(infos);
            yield break;
        }

        for (int j = 0; j < stopDepartureUrlsByNode[pNode].Count; j++)
        {
            // Splits the entry stored by GetStopAreasDepartures back into URL and key.
            string[] urlAndKey = stopDepartureUrlsByNode[pNode][j].Split('|', StringSplitOptions.None);
            string url = urlAndKey[0];
            string key = urlAndKey[1];

            using (UnityWebRequest request = new UnityWebRequest(url, "GET"))
            {
                yield return SendRequest(request, url, key);
                if (request.result != UnityWebRequest.Result.Success) continue;
                var text = request.downloadHandler.text;
                Debug.Log(text);
                JSONNode list = JSON.Parse(text);
                JSONNode stopAreas = list["stopAreas"];
                
                for (int i = 0; i < stopAreas.Count; i++)
                {
                    DepartureInfos departureInfo = GetDepartureInfo(stopAreas[i]);
                    infos.Add(departureInfo);
                }
            }
        }
        Debug.Log("Fin get departures");
        callBack?.Invoke(infos);
    }

    /// <summary>
    /// Turns one stop-area departure node into a DepartureInfos, with one key per line and
    /// direction pair and its parsed departure times.
    /// </summary>
    private DepartureInfos GetDepartureInfo(JSONNode departureNode)
    {
        var stopaAreaNode = departureNode["stopArea"];
        DepartureInfos result = new DepartureInfos
        {
            StopName = stopaAreaNode["name"],
            StopCoordsWGS = new GPSCoords(stopaAreaNode["lon"].AsFloat, stopaAreaNode["lat"].AsFloat)
        };
        var lines = departureNode["lines"];
        for (int i = 0; i < lines.Count; i++)
        {
            JSONNode tmpLineNode = lines[i];
            var lineNode = tmpLineNode["line"];
            string lineName = lineNode["lName"];
            string lineNumber = lineNode["sName"];
            // The parse results are not checked, so an unparsable colour leaves whatever value the
            // out parameter holds.
            ColorUtility.TryParseHtmlString("#" + lineNode["color"].Value, out var lineColor);
            ColorUtility.TryParseHtmlString("#" + lineNode["textColor"].Value, out var textColor);
            var directions = tmpLineNode["directions"];
            for (int j = 0; j < directions.Count; j++)
            {
                JSONNode direction = directions[j];
                var tmpNode = direction["direction"];
                string dirDisplay = tmpNode["display"];
                string dir = tmpNode["direction"];
                DepartureInfos.LineDir key = new DepartureInfos.LineDir
                {
                    LineName = lineName, LineNumber = lineNumber, directionDisplay = dirDisplay, direction = dir, lineColor = lineColor, textColor = textColor
                };
                // Each key is a new LineDir object, and LineDir compares by reference, so Add
                // never finds an existing key even when line and direction repeat.
                result.departureByLine.Add(key, new List<DateTime>());
                
                JSONNode timesNode = direction["times"];
                for (int k = 0; k < timesNode.Count; k++)
                {
                    string tmpDate = timesNode[k]["departureDateTime"];
                    // Times are parsed with DateTime.Parse in the current culture, and a value
                    // that cannot be parsed throws out of the whole method.
                    result.departureByLine[key].Add(DateTime.Parse(tmpDate));
                }
            }
        }

        return result;
    }

    #endregion

    /// <summary>
    /// Builds one style object that gives the line colour to every widget property it sets, and
    /// creates a pin texture for the stop points. It returns null when the colour cannot be parsed.
    /// </summary>
    private JSONNode CreateISStyle(string styleName, JSONNode lineData)
    {
        JSONNode style = new JSONObject();

        style["ref"] = styleName;
        string color = lineData["color"];
        // Catalogue colours may come without '#', so "FF0000" is turned into "#FF0000" before
        // parsing.
        if (!color.StartsWith("#")) color = "#" + color;
        if (!ColorUtility.TryParseHtmlString(color, out Color c))
        {
            Debug.LogError("can't convert " + color);
            return null;
        }

        // Channels are scaled to 0–255 and truncated: "#FF0000" gives "(255,0,0)".
        string colorValue = "(" + ((int) (c.r * 255)).ToString();
        colorValue += "," + ((int) (c.g * 255)).ToString();
        colorValue += "," + ((int) (c.b * 255)).ToString() + ")";

        style["WelvavioBreadcrumbStyle_color"] = colorValue;
        style["WelvavioMenuItem_color"] = colorValue;
        style["WelvavioFicheItem_mainColor"] = colorValue;
        style["WelvavioFicheTransport_color"] = colorValue;
        style["WelvavioStopPointPopup_Color"] = colorValue;
        style["Track_mainColor"] = colorValue;
        style["Zone_mainColor"] = colorValue;
        // The pin file name is the style name with invalid file-name characters removed, plus the
        // "created_" prefix and ".png".
        string markPath = String.Concat("created_" + String.Concat(styleName.Split(Path.GetInvalidFileNameChars())) + ".png");

        UtilsModule.CreatePinTextureForStopPoint(c, markPath, true);

        // Both the normal and the selected point use the same generated texture.
        style["Point_size"] = "(120,120)";
        style["Point_poi"] = markPath;
        style["Point_poi_selected"] = markPath;

        return style;
    }

    /// <summary>
    /// Downloads the line catalogue for one base URL and caches the parsed result. On failure the
    /// URL gets no entry, so nodes using it are skipped in Setup.
    /// </summary>
    private IEnumerator DownloadLines(string url, string key)
    {
        using (UnityWebRequest request = new UnityWebRequest(url, "GET"))
        {
            yield return SendRequest(request, url, key);
            // The raw response is written to a fixed relative path on every call, even when the
            // request failed, and each call overwrites the previous one.
            File.WriteAllText("instantSys.json", request.downloadHandler.text);

            if (request.result == UnityWebRequest.Result.Success)
            {
                // Add throws if the URL is already present; Setup clears the cache beforehand and
                // only passes distinct URLs.
                linesNodeByUrl.Add(url, JSON.Parse(request.downloadHandler.text));
            }
            else
            {
                Debug.LogError("Échec du téléchargement des lignes.");
            }
        }
    }


    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    /// <summary>
    /// Every mode is accepted.
    /// </summary>
    public bool SetMode(int pMode)
    {
        return true;
    }

    public void UpdateLanguage()
    {
    }

    public void UpdateModule()
    {
    }

    /// <summary>
    /// Settings read from one node's "instant-system" block: API base URL, key, the configured line
    /// and zone names, and the behaviour template applied to line and zone entries.
    /// </summary>
    private struct ISInfos
    {
        public string baseURL;
        public string apiKey;
        public List<string> lines;
        public List<string> zones;
        public JSONNode lineBhv;

        public ISInfos(JSONNode pNode)
        {
            // When base_url is absent, this stays null and Setup then leaves the node out of file
            // creation.
            baseURL = pNode["base_url"];
            apiKey = pNode["key"];
            lines = new List<string>();
            for (int i = 0; i < pNode["lines"].Count; i++)
            {
                lines.Add(pNode["lines"][i]);
            }

            zones = new List<string>();
            for (int i = 0; i < pNode["zones"].Count; i++)
            {
                zones.Add(pNode["zones"][i]);
            }

            // The node is kept as is; its "main", "menu_item" and "breadcrumb" entries are copied
            // into every line and zone behaviour.
            lineBhv = pNode["lineBhv"];
        }
    }

    /// <summary>
    /// Result of GetDeparturesInfos for one stop area: its name, its position kept in WGS84 (not
    /// converted like other coordinates here), and departure times per line direction.
    /// </summary>
    public class DepartureInfos
    {
        public string StopName;
        public GPSCoords StopCoordsWGS;
        /// <summary>
        /// Keyed by LineDir instances, which compare by reference, so looking up a time list takes
        /// the same object that was added.
        /// </summary>
        public Dictionary<LineDir, List<DateTime>> departureByLine = new Dictionary<LineDir, List<DateTime>>();

        /// <summary>
        /// Line and direction details with their parsed colours, used as the key for a list of
        /// departure times.
        /// </summary>
        public class LineDir
        {
            public string LineNumber;
            public string LineName;
            public string directionDisplay;
            public string direction;
            public Color lineColor;
            public Color textColor;
        }
    }
}
