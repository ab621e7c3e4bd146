using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de recherche d'itinéraires.
/// </summary>
public class MobilityModule : MonoBehaviour, IModule
{
    #region Nested types
    /// <summary>Un itinéraire trouvé</summary>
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

        public List<Mode> Modes { get; private set; }
        public TimeSpan TotalTime { get; private set; }
        public DateTime ArrivalTime { get; private set; }

        public void Show()
        {
            throw new NotImplementedException();
        }

        public void Hide()
        {
            throw new NotImplementedException();
        }

        public void CreateTracks()
        {
            throw new NotImplementedException();
        }

        public void Destroy()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Départ et arrivée d'une recherche</summary>
    public class ResearchInfo
    {
        public SearchAdressInfo From { get; private set; }
        public SearchAdressInfo To { get; private set; }
    }
    #endregion

    /// <summary>Itinéraires de la dernière recherche</summary>
    public List<Itinerary> LastResearch { get; private set; }

    /// <summary>Dernière recherche, null si aucune</summary>
    public ResearchInfo LastResearchInfo { get; private set; }

    public void CalculateItinerary(SearchAdressInfo pFrom, SearchAdressInfo pTo, DateTime pDate, int pHour, int pMinutes, bool pIsArrivalTime)
    {
        throw new NotImplementedException();
    }

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        throw new NotImplementedException();
    }

    public void Activate()
    {
        throw new NotImplementedException();
    }

    public void Deactivate()
    {
        throw new NotImplementedException();
    }

    public bool SetMode(int pMode)
    {
        throw new NotImplementedException();
    }

    public void UpdateLanguage()
    {
        throw new NotImplementedException();
    }

    public void UpdateModule()
    {
        throw new NotImplementedException();
    }
    #endregion
}
