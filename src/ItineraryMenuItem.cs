using System;
using UnityEngine;

/// <summary>
/// Item de la liste des itinéraires trouvés.
/// </summary>
public class ItineraryMenuItem : MonoBehaviour
{
    public void Init(MobilityModule.Itinerary pItinerary)
    {
        throw new NotImplementedException();
    }

    public void Select()
    {
        throw new NotImplementedException();
    }

    public void Unselect()
    {
        throw new NotImplementedException();
    }
}
