using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item de la liste des itinéraires trouvés : heures de départ et d'arrivée, durée, lignes de bus ; sélectionné, il prend
/// la couleur de la mobilité (style "AlbatreMenu").
/// </summary>
public class ItineraryMenuItem : MonoBehaviour
{
    public void Init(MobilityModule.Itinerary pItinerary)
    {
        transform.Find("Times").GetComponent<Text>().text = pItinerary.DepartureTime.ToString("HH:mm") + " → " + pItinerary.ArrivalTime.ToString("HH:mm");
        transform.Find("Duration").GetComponent<Text>().text = Utils.SecondsToDisplayMinutes((int)pItinerary.TotalTime.TotalSeconds);
        string lLines = "";
        for (int i = 0; i < pItinerary.Legs.Count; i++)
        {
            if (pItinerary.Legs[i]["line"] != null)
            {
                lLines += "Bus " + pItinerary.Legs[i]["line"].Value + " : " + pItinerary.Legs[i]["from"].Value + " → " + pItinerary.Legs[i]["to"].Value + "\n";
            }
        }
        transform.Find("Lines").GetComponent<Text>().text = lLines.Trim();
    }

    public void Select()
    {
        GetComponent<Image>().color = Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor);
    }

    public void Unselect()
    {
        GetComponent<Image>().color = Color.white;
    }
}
