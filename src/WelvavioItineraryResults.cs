/*
 * Builds a filterable list of itineraries from the mobility module's last search, with one tab
 * button per travel mode. Init caches the RectTransform, wires the tabs from the children of
 * "ModesLine", and then starts a coroutine on the shared CoroutineObject. That coroutine creates
 * one menu item per itinerary, one per frame, labels each tab with the fastest time for that mode,
 * hides empty tabs, and selects a starting mode. SelectMode and ItineraryClicked decide which
 * itinerary is shown and selected. ClearResultsAndReset undoes all of this and empties every map,
 * so Init can run again; it needs Init to have run first, because it stops the stored coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WelvavioItineraryResults : MonoBehaviour
{
    MobilityModule.Itinerary.Mode _selectedMode = MobilityModule.Itinerary.Mode.BUS;

    Dictionary<MobilityModule.Itinerary.Mode, Button> _buttonsByModes = new Dictionary<MobilityModule.Itinerary.Mode, Button>();
    Dictionary<MobilityModule.Itinerary.Mode, Text> _textByModes = new Dictionary<MobilityModule.Itinerary.Mode, Text>();
    Dictionary<MobilityModule.Itinerary, RectTransform> _itemsByItineraries = new Dictionary<MobilityModule.Itinerary, RectTransform>();

    List<MobilityModule.Itinerary> _itineraries = new List<MobilityModule.Itinerary>();
    RectTransform _menu;
    Coroutine _creation;

    public void Init()
    {
        _menu = GetComponent<RectTransform>();
        InitModesButtons();

        _creation = CoroutineObject.GetInstance().StartCoroutine(CreateItineraryButtonAndTrack());
    }

    private void InitModesButtons()
    {
        Dictionary<string, MobilityModule.Itinerary.Mode> modesByTags = new Dictionary<string, MobilityModule.Itinerary.Mode>()
        {
            { "BUS", MobilityModule.Itinerary.Mode.BUS},
            { "WALK", MobilityModule.Itinerary.Mode.WALK },
            { "BIKE", MobilityModule.Itinerary.Mode.BIKE },
            { "PRIVATETAXI", MobilityModule.Itinerary.Mode.PRIVATETAXI },
            { "RIDESHARING", MobilityModule.Itinerary.Mode.RIDESHARING }
        };

        // A child matches a mode when its name contains the tag. Dictionary.Add throws if two
        // children match the same tag.
        foreach (Transform t in _menu.Find("ModesLine"))
        {
            string nameContains = t.name;
            foreach (KeyValuePair<string, MobilityModule.Itinerary.Mode> kp in modesByTags)
            {
                if (nameContains.Contains(kp.Key))
                {
                    _textByModes.Add(kp.Value, t.Find("Text").GetComponentInChildren<Text>());
                    _buttonsByModes.Add(kp.Value, t.GetComponent<Button>());
                }
            }
        }

        foreach (MobilityModule.Itinerary.Mode modKey in _buttonsByModes.Keys)
        {
            // The foreach variable is scoped to each iteration, so each listener captures its own
            // mode rather than the last one.
            _buttonsByModes[modKey].onClick.AddListener(() => { SelectMode(modKey); });
        }

    }

    /// <summary>
    /// When init is true, the early return is skipped, so the view refreshes even if the mode is
    /// already current.
    /// </summary>
    private void SelectMode(MobilityModule.Itinerary.Mode mode, bool init = false)
    {
        if (mode == _selectedMode && !init)
            return;

        _selectedMode = mode;

        foreach (MobilityModule.Itinerary.Mode modKey in _textByModes.Keys)
        {
            // The selected tab gets white text and icon, and every other tab gets black at 30%
            // alpha.
            Color newCol = (mode == modKey ? Color.white : new Color(0, 0, 0, .3f));
            _textByModes[modKey].color = newCol;
            _textByModes[modKey].transform.parent.Find("Image").GetComponent<Image>().color = newCol;
        }

        // Only the first visible itinerary in dictionary order is shown and selected. All the
        // others, visible or not, are hidden and unselected.
        bool firstFound = false;
        foreach (MobilityModule.Itinerary iti in _itemsByItineraries.Keys)
        {
            bool show = iti.Modes.Contains(_selectedMode);
            _itemsByItineraries[iti].gameObject.SetActive(show);
            ItineraryMenuItem itiMenuItem = (_itemsByItineraries[iti].GetComponent<ItineraryMenuItem>());
            if (show && !firstFound)
            {
                iti.Show();
                itiMenuItem.Select();
                firstFound = true;
            }
            else
            {
                itiMenuItem.Unselect();
                iti.Hide();
            }
        }

    }

    IEnumerator CreateItineraryButtonAndTrack()
    {
        // Without the module, the coroutine ends at once: tabs stay wired, but no items or time
        // labels are created.
        if (!BaseApplication.GetModule(out MobilityModule mod))
            yield break;
        _itineraries = mod.LastResearch;
        Transform parent = _menu.Find("Scroll/Viewport/Content");
        Dictionary<MobilityModule.Itinerary.Mode, float> timeByMode = new Dictionary<MobilityModule.Itinerary.Mode, float>();

        foreach (MobilityModule.Itinerary itinerary in _itineraries)
        {
            GameObject itiB = Instantiate(Resources.Load<GameObject>("ItineraryMenuItem"), parent, true);
            itiB.GetComponent<ItineraryMenuItem>().Init(itinerary);
            itinerary.CreateTracks();
            itiB.GetComponent<Button>().onClick.AddListener(() => { ItineraryClicked(itinerary); });
            _itemsByItineraries.Add(itinerary, itiB.GetComponent<RectTransform>());

            // Initial visibility uses _selectedMode, which is still BUS at this point unless a tab
            // was clicked meanwhile.
            itiB.SetActive(itinerary.Modes.Contains(_selectedMode));

            // Times are grouped by the first mode only. For example, BUS trips of 900 s and 600 s
            // leave timeByMode[BUS] = 600. A [WALK, BUS] trip counts under WALK, yet its item
            // still shows in the BUS tab.
            if (itinerary.Modes.Count > 0)
            {
                if (!timeByMode.ContainsKey(itinerary.Modes[0]))
                    timeByMode.Add(itinerary.Modes[0], float.MaxValue);
                if (itinerary.TotalTime.TotalSeconds < timeByMode[itinerary.Modes[0]])
                {
                    timeByMode[itinerary.Modes[0]] = (float)itinerary.TotalTime.TotalSeconds;
                }
            }
            else
            {
                // An itinerary with no modes adds no time; only its arrival time is logged.
                Debug.LogError(itinerary.ArrivalTime);
            }

            // Yields once per itinerary, so a long result list is spread over several frames.
            yield return null;
        }

        foreach (MobilityModule.Itinerary.Mode key in timeByMode.Keys)
        {
            if (_textByModes.TryGetValue(key, out Text textComp))
                textComp.text = Utils.SecondsToDisplayMinutes((int)timeByMode[key]);
        }

        foreach (MobilityModule.Itinerary.Mode key in _buttonsByModes.Keys)
        {
            // A tab stays visible only if at least one itinerary starts with its mode.
            _buttonsByModes[key].gameObject.SetActive(timeByMode.ContainsKey(key));
        }

        // Fallback order is BUS, then BIKE, then WALK, then the first key found. If no itinerary
        // had a mode, initMode ends as WALK.
        MobilityModule.Itinerary.Mode initMode = MobilityModule.Itinerary.Mode.BUS;

        if (!timeByMode.ContainsKey(initMode))
        {
            initMode = MobilityModule.Itinerary.Mode.BIKE;
            if (!timeByMode.ContainsKey(initMode))
                initMode = MobilityModule.Itinerary.Mode.WALK;
            if (!timeByMode.ContainsKey(initMode) && timeByMode.Count > 0)
                initMode = timeByMode.Keys.First();
        }


        // init is passed as true because initMode can equal the current _selectedMode (BUS), and
        // SelectMode would otherwise return without refreshing.
        SelectMode(initMode, true);
    }

    /// <summary>
    /// The clicked itinerary is shown and selected, and every other one is hidden, including items
    /// already inactive in other tabs.
    /// </summary>
    void ItineraryClicked(MobilityModule.Itinerary pIt)
    {
        foreach (MobilityModule.Itinerary it in _itemsByItineraries.Keys)
        {
            ItineraryMenuItem itiMenuItem = (_itemsByItineraries[it].GetComponent<ItineraryMenuItem>());
            if (it == pIt)
            {
                it.Show();
                itiMenuItem.Select();
            }
            else
            {
                it.Hide();
                itiMenuItem.Unselect();
            }
        }
    }

    public void ClearResultsAndReset()
    {
        _selectedMode = MobilityModule.Itinerary.Mode.BUS;//hack pour forcer la reselection qui re-affiche les itineraires
        // The coroutine must be stopped on the same CoroutineObject that started it.
        CoroutineObject.GetInstance().StopCoroutine(_creation);

        // Listeners are removed before the maps are cleared, because they capture modes and would
        // keep calling SelectMode.
        foreach (Button b in _buttonsByModes.Values)
            b.onClick.RemoveAllListeners();
        _buttonsByModes.Clear();
        _textByModes.Clear();
        foreach (KeyValuePair<MobilityModule.Itinerary, RectTransform> kp in _itemsByItineraries)
        {
            Destroy(kp.Value.gameObject);
        }
        _itemsByItineraries.Clear();

        // Destroy is called on every itinerary in the list, including any the coroutine had not
        // reached yet when it was stopped.
        foreach (MobilityModule.Itinerary it in _itineraries)
            it.Destroy();
        _itineraries.Clear();
    }

    /// <summary>
    /// The clearing is synchronous, so the returned enumerator finishes on its first step.
    /// </summary>
    public IEnumerator OnClose()
    {
        ClearResultsAndReset();

        yield break;
    }
}
