/*
 * Rebuilds a list of activity entries under activiteEntries from an array of activity ids. Old
 * children are destroyed first, then one ActivityEntry prefab is instantiated per id, given a
 * pictogram loaded from the media folder and a label looked up in activityName.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ActiviteBloc : MonoBehaviour
{
    // Methods
    public GameObject activiteEntries;


    /// <summary>
    /// Maps an activity id to its display label. The lookup is case-sensitive, and an id missing
    /// here gets an empty label.
    /// </summary>
    public static Dictionary<string, string> activityName = new Dictionary<string, string>
    {
        { "chientraineau", "Chien de traîneau"},
        { "randovelo", "Randonnée en VTT" },

    };
    private string resourcesFolder = "pictogrammes/";
    public void setActivite(string[] activites)
    {
        foreach (Transform entry in activiteEntries.transform)
        {
            Destroy(entry.gameObject);
        }
        foreach (string activity in activites)
        {
            var activityEntry = Instantiate<GameObject>(Resources.Load<GameObject>("ActivityEntry"));
            // Example path for the id "randovelo": MediaFolder +
            // "pictogrammes/activite_randovelo".
            activityEntry.GetComponentInChildren<UnityEngine.UI.Image>().sprite = TexturesUtils.SpriteFromFile(MediaManager.GetInstance().MediaFolder + resourcesFolder + "activite_" + activity);
            if (activityName.ContainsKey(activity))
            {
                activityEntry.GetComponentInChildren<UnityEngine.UI.Text>().text = activityName[activity];
            }
            else activityEntry.GetComponentInChildren<UnityEngine.UI.Text>().text = "";
            activityEntry.transform.SetParent(activiteEntries.transform);
        }
    }

}
