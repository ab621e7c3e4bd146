using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Module de recherche d'itinéraires : ouvre le panneau de recherche (WelvavioItinerarySearch) sur le canvas principal pour
/// la donnée "/mobility", demande les itinéraires au service de calcul (config "other" / "journey_url") et ouvre les résultats.
/// </summary>
public class MobilityModule : MonoBehaviour, IModule
{
    #region Nested types
    /// <summary>Un itinéraire trouvé : ses tronçons (noeuds "legs" du service) et leurs traces sur la carte</summary>
    public class Itinerary
    {
        /// <summary>Modes de transport</summary>
        public enum Mode
        {
            BUS,
            WALK,
            BIKE,
            PRIVATETAXI,
            RIDESHARING
        }

        private readonly List<Track> mTracks = new List<Track>();

        /// <summary>Modes des tronçons autres que la marche, WALK s'il n'y en a pas</summary>
        public List<Mode> Modes { get; private set; }
        public TimeSpan TotalTime { get; private set; }
        public DateTime DepartureTime { get; private set; }
        public DateTime ArrivalTime { get; private set; }
        /// <summary>Distance parcourue (m)</summary>
        public float Distance { get; private set; }
        /// <summary>Tronçons : mode, line, from, to, departure, arrival, points [[lat, lon], ...]</summary>
        public JSONNode Legs { get; private set; }

        public Itinerary(JSONNode pNode)
        {
            DepartureTime = DateTime.Parse(pNode["departure"], CultureInfo.InvariantCulture);
            ArrivalTime = DateTime.Parse(pNode["arrival"], CultureInfo.InvariantCulture);
            TotalTime = ArrivalTime - DepartureTime;
            Distance = pNode["distance"].AsFloat;
            Legs = pNode["legs"];
            Modes = new List<Mode>();
            for (int i = 0; i < Legs.Count; i++)
            {
                Mode lMode = (Mode)Enum.Parse(typeof(Mode), Legs[i]["mode"]);
                if (lMode != Mode.WALK && !Modes.Contains(lMode))
                {
                    Modes.Add(lMode);
                }
            }
            if (Modes.Count == 0)
            {
                Modes.Add(Mode.WALK);
            }
        }

        public void Show()
        {
            SetVisible(true);
        }

        public void Hide()
        {
            SetVisible(false);
        }

        /// <summary>Une trace cachée par tronçon (coordonnées WGS84 du service en Lambert-93)</summary>
        public void CreateTracks()
        {
            for (int i = 0; i < Legs.Count; i++)
            {
                JSONNode lPoints = Legs[i]["points"];
                JSONNode lCoords = new JSONArray();
                for (int p = 0; p < lPoints.Count; p++)
                {
                    GPSCoords lL93 = Conversion.WGS84ToLambert93(new GPSCoords(lPoints[p][1].AsFloat, lPoints[p][0].AsFloat));
                    JSONNode lPoint = new JSONArray();
                    lPoint.Add(lL93.longitude);
                    lPoint.Add(lL93.latitude);
                    lCoords.Add(lPoint);
                }
                JSONNode lNode = JSON.Parse("{\"behaviour\": {\"style\": \"AlbatreMenu\", \"world\": {\"geometry\": {\"type\": \"LineString\"}}}, \"modules\": {\"selectable\": false}}");
                lNode["behaviour"]["world"]["geometry"]["coordinates"] = lCoords;
                string lName = ("Leg " + Legs[i]["mode"].Value + " " + Legs[i]["line"].Value).Trim();
                DataNode lData = new DataNode(lName, "", lNode, lName, "");
                Track lTrack = (Track)MapObject.CreateMapObject(lData.Behaviour.WorldNode, lData, lData.Behaviour.WorldStyle);
                lTrack.CreateGameObject(null).SetActive(false);
                mTracks.Add(lTrack);
            }
        }

        public void Destroy()
        {
            foreach (Track lTrack in mTracks)
            {
                UnityEngine.Object.Destroy(lTrack.gameObject);
            }
            mTracks.Clear();
        }

        private void SetVisible(bool pVisible)
        {
            foreach (Track lTrack in mTracks)
            {
                lTrack.gameObject.SetActive(pVisible);
            }
        }
    }

    /// <summary>Départ et arrivée d'une recherche</summary>
    public class ResearchInfo
    {
        public SearchAdressInfo From { get; private set; }
        public SearchAdressInfo To { get; private set; }

        public ResearchInfo(SearchAdressInfo pFrom, SearchAdressInfo pTo)
        {
            From = pFrom;
            To = pTo;
        }
    }
    #endregion

    #region Consts
    private const string cMobilityUrl = "/mobility";
    private const string cQuery = "?from={0},{1}&to={2},{3}&date={4:yyyy-MM-dd}&time={5:00}:{6:00}&arrival={7}";
    #endregion

    #region Members
    private WelvavioItineraryResults mResults;
    #endregion

    #region Properties
    /// <summary>Panneau de recherche, null tant que le canvas principal n'existe pas</summary>
    public WelvavioItinerarySearch Search { get; private set; }

    /// <summary>Itinéraires de la dernière recherche</summary>
    public List<Itinerary> LastResearch { get; private set; } = new List<Itinerary>();

    /// <summary>Dernière recherche, null si aucune</summary>
    public ResearchInfo LastResearchInfo { get; private set; }
    #endregion

    /// <summary>Demande les itinéraires de pFrom à pTo partant (arrivant si pIsArrivalTime) à la date et l'heure données</summary>
    public void CalculateItinerary(SearchAdressInfo pFrom, SearchAdressInfo pTo, DateTime pDate, int pHour, int pMinutes, bool pIsArrivalTime)
    {
        CloseResults();
        StartCoroutine(Calculate(pFrom, pTo, Config.Root["other"]["journey_url"] + string.Format(CultureInfo.InvariantCulture, cQuery,
            pFrom.GpsCoord.x, pFrom.GpsCoord.y, pTo.GpsCoord.x, pTo.GpsCoord.y, pDate, pHour, pMinutes, pIsArrivalTime ? "true" : "false")));
    }

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        StartCoroutine(OpenSearch(pStyle, pNodes.Find(n => n.Url.StartsWith(cMobilityUrl))));
        yield break;
    }

    /// <summary>Ferme les résultats et rouvre la recherche, modifiable</summary>
    public void Activate()
    {
        CloseResults();
        Search.gameObject.SetActive(true);
        Search.SetEditable(true);
        Search.Reset();
    }

    public void Deactivate()
    {
    }

    public bool SetMode(int pMode)
    {
        return false;
    }

    public void UpdateLanguage()
    {
    }

    public void UpdateModule()
    {
    }
    #endregion

    #region Private methods
    /// <summary>Le panneau de recherche, sur la moitié basse du canvas principal dès qu'il existe</summary>
    private IEnumerator OpenSearch(Style pStyle, DataNode pNode)
    {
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
        LastResearchInfo = new ResearchInfo(pFrom, pTo);
        Search.OnResult();
        Search.gameObject.SetActive(false);
        mResults = CreatePanel("WelvavioItineraryResults").GetComponent<WelvavioItineraryResults>();
        mResults.transform.Find("NewSearch").GetComponent<Button>().onClick.AddListener(Activate);
        mResults.Init();
    }

    private void CloseResults()
    {
        if (mResults != null)
        {
            StartCoroutine(mResults.OnClose());
            Destroy(mResults.gameObject);
        }
    }
    #endregion
}
