/*
 * Searches for itineraries through a web service and shows them in two panels on the main canvas.
 * Setup starts OpenSearch, which waits for the canvas and then builds the search panel for the
 * "/mobility" node. CalculateItinerary closes any open results, builds the query URL and runs
 * Calculate. Calculate turns the "journeys" reply into Itinerary objects, hides the search panel
 * and opens a results panel whose NewSearch button calls Activate. If the request fails, Activate
 * reopens the search panel instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Module de recherche d'itinéraires : panneaux de recherche (donnée "/mobility") et de résultats, en bas du canvas principal ;
/// calcul par le service (config "other" / "journey_url").
/// </summary>
public class MobilityModule : BaseModule
{
    #region Nested types
    /// <summary>Un itinéraire trouvé : ses tronçons (mode, departure, arrival, points [[lat, lon]...], line, from, to), leurs traces</summary>
    public class Itinerary
    {
        /// <summary>
        /// The names must match the legs' "mode" strings exactly, because Enum.Parse is
        /// case-sensitive and throws on an unknown name.
        /// </summary>
        public enum Mode
        {
            BUS,
            WALK,
            BIKE,
            PRIVATETAXI,
            RIDESHARING
        }

        /// <summary>
        /// Objects made by CreateTracks, one per leg; this itinerary keeps them until Destroy.
        /// </summary>
        private readonly List<GameObject> mTracks = new List<GameObject>();

        /// <summary>Modes des tronçons hors marche, WALK s'il n'y en a pas</summary>
        public List<Mode> Modes { get; } = new List<Mode>();
        /// <summary>
        /// Runs from the first leg's departure to the last leg's arrival; for example, 08:10 to
        /// 08:55 gives 45 minutes.
        /// </summary>
        public TimeSpan TotalTime { get { return ArrivalTime - DepartureTime; } }
        public DateTime DepartureTime { get; private set; }
        public DateTime ArrivalTime { get; private set; }
        public JSONNode Legs { get; private set; }

        public Itinerary(JSONNode pNode)
        {
            Legs = pNode["legs"];
            // Needs at least one leg; the invariant culture makes parsing independent of the
            // device locale.
            DepartureTime = DateTime.Parse(Legs[0]["departure"], CultureInfo.InvariantCulture);
            ArrivalTime = DateTime.Parse(Legs[Legs.Count - 1]["arrival"], CultureInfo.InvariantCulture);
            for (int i = 0; i < Legs.Count; i++)
            {
                Mode lMode = (Mode)Enum.Parse(typeof(Mode), Legs[i]["mode"]);
                // Drops walking and repeated modes but keeps the order of first use; legs WALK,
                // BUS, WALK, BUS, BIKE give BUS, BIKE.
                if (lMode != Mode.WALK && !Modes.Contains(lMode))
                {
                    Modes.Add(lMode);
                }
            }
            // An all-walking journey still gets one mode, so Modes is never empty.
            if (Modes.Count == 0)
            {
                Modes.Add(Mode.WALK);
            }
        }

        public void Show()
        {
            mTracks.ForEach(t => t.SetActive(true));
        }

        public void Hide()
        {
            mTracks.ForEach(t => t.SetActive(false));
        }

        /// <summary>Une trace cachée "Leg &lt;mode&gt; &lt;ligne&gt;" par tronçon</summary>
        public void CreateTracks()
        {
            for (int i = 0; i < Legs.Count; i++)
            {
                JSONNode lCoords = new JSONArray();
                for (int p = 0; p < Legs[i]["points"].Count; p++)
                {
                    // The point's two values are passed to GPSCoords in reverse order, and the
                    // converted longitude is written first, as [x, y].
                    GPSCoords lL93 = Conversion.WGS84ToLambert93(new GPSCoords(Legs[i]["points"][p][1].AsFloat, Legs[i]["points"][p][0].AsFloat));
                    // The invariant culture keeps a dot as the decimal separator, so the text
                    // still parses as JSON whatever the locale.
                    lCoords.Add(JSON.Parse("[" + lL93.longitude.ToString(CultureInfo.InvariantCulture) + "," + lL93.latitude.ToString(CultureInfo.InvariantCulture) + "]"));
                }
                // Describes a data node in the map data's JSON shape, so the MapObject factory
                // builds a LineString with that style.
                JSONNode lNode = JSON.Parse("{\"behaviour\": {\"style\": \"AlbatreMenu\", \"world\": {\"geometry\": {\"type\": \"LineString\", \"coordinates\": " + lCoords.ToString() + "}}}, \"modules\": {\"selectable\": false}}");
                // Trim removes the trailing space when a leg has no line, as in "Leg WALK ".
                string lName = ("Leg " + Legs[i]["mode"].Value + " " + Legs[i]["line"].Value).Trim();
                DataNode lData = new DataNode(lName, "", lNode, lName, "");
                // With no module, no MapObjectModule manages the track; only mTracks refers to it.
                GameObject lTrack = MapObject.CreateMapObject(lData.Behaviour.WorldNode, lData, lData.Behaviour.WorldStyle).CreateGameObject(null);
                lTrack.SetActive(false);
                mTracks.Add(lTrack);
            }
        }

        public void Destroy()
        {
            // Clearing the list stops a later Show, Hide or Destroy from touching destroyed
            // objects.
            mTracks.ForEach(UnityEngine.Object.Destroy);
            mTracks.Clear();
        }
    }

    /// <summary>Départ et arrivée d'une recherche</summary>
    public class ResearchInfo
    {
        public SearchAdressInfo From { get; set; }
        public SearchAdressInfo To { get; set; }
    }
    #endregion

    #region Members
    /// <summary>
    /// Stays null until the first successful search.
    /// </summary>
    private WelvavioItineraryResults mResults;
    #endregion

    /// <summary>Panneau de recherche, null tant que le canvas principal n'existe pas</summary>
    public WelvavioItinerarySearch Search { get; private set; }

    /// <summary>Itinéraires de la dernière recherche</summary>
    public List<Itinerary> LastResearch { get; private set; } = new List<Itinerary>();

    /// <summary>Dernière recherche, null si aucune</summary>
    public ResearchInfo LastResearchInfo { get; private set; }

    /// <summary>Demande les itinéraires partant (arrivant si pIsArrivalTime) à la date et l'heure données</summary>
    public void CalculateItinerary(SearchAdressInfo pFrom, SearchAdressInfo pTo, DateTime pDate, int pHour, int pMinutes, bool pIsArrivalTime)
    {
        CloseResults();
        // The {5:00} and {6:00} formats pad to two digits, so hour 8 and minute 5 give
        // "time=08:05".
        StartCoroutine(Calculate(pFrom, pTo, Config.Root["other"]["journey_url"] + string.Format(CultureInfo.InvariantCulture, "?from={0},{1}&to={2},{3}&date={4:yyyy-MM-dd}&time={5:00}:{6:00}&arrival={7}",
            pFrom.GpsCoord.x, pFrom.GpsCoord.y, pTo.GpsCoord.x, pTo.GpsCoord.y, pDate, pHour, pMinutes, pIsArrivalTime ? "true" : "false")));
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        // Setup does not wait for the panel, so Search is null until OpenSearch finishes; Activate
        // and Calculate both use it.
        StartCoroutine(OpenSearch(pStyle, pNodes.Find(n => n.Url.StartsWith("/mobility"))));
        yield break;
    }

    /// <summary>Ferme les résultats, rouvre la recherche modifiable</summary>
    public override void Activate()
    {
        CloseResults();
        Search.gameObject.SetActive(true);
        Search.SetEditable(true);
        Search.Reset();
    }
    #endregion

    #region Private methods
    private IEnumerator OpenSearch(Style pStyle, DataNode pNode)
    {
        // Checks once per frame until the main canvas exists.
        while (BaseApplication.GetInstance().MainCanvas == null)
        {
            yield return null;
        }
        Search = CreatePanel("WelvavioItinerarySearch").GetComponent<WelvavioItinerarySearch>();
        Search.Init(pNode, pStyle);
    }

    private GameObject CreatePanel(string pPrefab)
    {
        GameObject lGO = Instantiate(Resources.Load<GameObject>(pPrefab), BaseApplication.GetInstance().MainCanvas.transform);
        ((RectTransform)lGO.transform).anchorMax = new Vector2(1f, 0.5f);
        return lGO;
    }

    private IEnumerator Calculate(SearchAdressInfo pFrom, SearchAdressInfo pTo, string pUrl)
    {
        using (UnityWebRequest lRequest = UnityWebRequest.Get(pUrl))
        {
            // If the request fails, LastResearch and LastResearchInfo keep the previous search.
            yield return lRequest.SendWebRequest();
            if (lRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.LogWarning("Calcul d'itinéraire impossible (" + pUrl + ") : " + lRequest.error);
                Activate();
                yield break;
            }
            JSONNode lJourneys = JSON.Parse(lRequest.downloadHandler.text)["journeys"];
            LastResearch = new List<Itinerary>();
            for (int i = 0; i < lJourneys.Count; i++)
            {
                LastResearch.Add(new Itinerary(lJourneys[i]));
            }
        }
        LastResearchInfo = new ResearchInfo { From = pFrom, To = pTo };
        // Reached only after a successful reply.
        Search.OnResult();
        Search.gameObject.SetActive(false);
        mResults = CreatePanel("WelvavioItineraryResults").GetComponent<WelvavioItineraryResults>();
        // The results prefab must contain a "NewSearch" child with a Button.
        mResults.transform.Find("NewSearch").GetComponent<Button>().onClick.AddListener(Activate);
        mResults.Init();
    }

    private void CloseResults()
    {
        if (mResults != null)
        {
            // Runs OnClose on this module because the panel is destroyed right after. A destroyed
            // panel compares equal to null in Unity, so a later call skips it.
            StartCoroutine(mResults.OnClose());
            Destroy(mResults.gameObject);
        }
    }
    #endregion
}
