/*
 * Runs the itinerary search through the kiosk UI and MobilityModule. Type enters addresses with
 * the on-screen keyboard and can pick a proposal. Calculate either clicks the search button or
 * calls CalculateItinerary from a fixed origin, then waits for the results panel. Results are read
 * from the panel texts, from MobilityModule.LastResearch and from the "Leg " lines of Engine.Dump,
 * which Legs joins. The last test checks the download buttons of a trail fiche and how "go there"
 * fills the search.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Itinerary search and DownloadModule, Valvovo</summary>
public class ItineraryTests : AppTest
{
    private const string cSearch = "ValvovoMenu(Clone)/WelvavioItinerarySearch(Clone)/";
    private const string cResults = "ValvovoMenu(Clone)/WelvavioItineraryResults(Clone)/";
    private const string cItem = cResults + "Scroll/Viewport/Content/ItineraryMenuItem(Clone)";
    private const string cButtons = "ValvovoMenu(Clone)/DownloadButtons(Clone)/";
    /// <summary>
    /// Coordinates are stored latitude first, the same order the pin check builds them in.
    /// </summary>
    private static readonly Vector2 cCretes = new Vector2(45.13514f, 5.67895f);
    private static readonly SearchAdressInfo cCol = new SearchAdressInfo { GpsCoord = new Vector2(45.13764f, 5.70580f) };
    private MobilityModule mMobility;

    /// <summary>
    /// Starts the app through the base method, then keeps MobilityModule for the helpers that call
    /// it directly.
    /// </summary>
    private void StartValvovo()
    {
        base.StartValvovo();
        BaseApplication.GetModule(out mMobility);
    }

    /// <summary>
    /// Unlike the Click helpers of the other test classes, no frame runs after the click.
    /// </summary>
    private static void Click(string pPath) => Assert.True(Engine.Click(pPath), pPath);

    private static string Field(string pName) => Engine.Find(cSearch + pName + "/Field").GetComponent<InputField>().text;

    private static string Text(string pPath) => Engine.Find(pPath).GetComponent<Text>().text;

    /// <summary>
    /// Focuses the field, then clicks the key object named after each character. When pItem is 0 or
    /// more, it waits up to 100 steps for that proposal and picks it.
    /// </summary>
    private static void Type(string pField, string pKeys, int pItem = -1)
    {
        Click(cSearch + pField);
        foreach (char lKey in pKeys)
        {
            Click(cSearch + "Keyboard/" + lKey);
        }
        // One step so the typed text is taken in before proposals are awaited.
        Engine.Step();
        if (pItem >= 0)
        {
            string lItem = cSearch + pField + "/ListResult/Item(Clone)[" + pItem + "]";
            Assert.True(Engine.RunUntil(() => Engine.Find(lItem) != null, 100));
            Click(lItem);
        }
    }

    private void Calculate(SearchAdressInfo pTo = null, int pHour = 0, bool pArrival = false)
    {
        if (pTo == null)
        {
            Click(cSearch + "Calculate");
        }
        else
        {
            // The origin is fixed here; pArrival tells whether pHour is a departure or an arrival
            // time.
            mMobility.CalculateItinerary(new SearchAdressInfo { GpsCoord = new Vector2(45.12611f, 5.69086f) }, pTo, new DateTime(2030, 1, 7), pHour, 0, pArrival);
        }
        // Results are shown once the NewSearch button exists; 10 more frames let them fill in.
        Assert.True(Engine.RunUntil(() => Engine.Find(cResults + "NewSearch") != null, 100));
        Engine.Run(10);
    }

    private static BaseApplication App => BaseApplication.GetInstance();

    private static void Go(string pUrl)
    {
        App.MenuMgr.NavigateTo(pUrl);
        Engine.Run(45);
    }

    /// <summary>
    /// Gives an empty string when the dump has no leg lines, as after a new search.
    /// </summary>
    private static string Legs() => string.Join(",", Engine.Dump().Split('\n').Where(l => l.StartsWith("Leg ")));

    private static void DragPin()
    {
        Vector2 lFrom = App.CameraMgr.GetCamera().WorldToScreenPoint(Engine.Find("DestinationPin").transform.position);
        // Drags 150 pixels to the left over 10 steps, then runs 10 frames.
        Engine.Drag(new[] { lFrom }, new[] { lFrom + new Vector2(-150f, 0f) }, 10);
        Engine.Run(10);
    }

    [Fact]
    public void Valvovo_TypesBothAddressesCalculatesAndShowsTheResults()
    {
        StartValvovo();
        Type("Departure", "PLACE", 0);
        Type("Destination", "COL", 0);
        mMobility.Search.Hour.GoToScreen(11);
        mMobility.Search.Minutes.GoToScreen(59);
        Calculate();

        // Both names come from the proposals picked by Type.
        Assert.Equal(("Place de l'Office, Valvovo", "Chemin du Col, Valvovo"), (mMobility.LastResearchInfo.From.Name, mMobility.LastResearchInfo.To.Name));
        // arriver à 12:00 (pages 11, 59) : le bus de 07:30 (Office 07:35, Col 07:47)
        Assert.Equal(("14 min", "07:33 → 07:47"), (Text(cResults + "ModesLine/BUS/Text"), Text(cItem + "/Times")));
        // One walk, a leg on bus 1, then another walk.
        Assert.Equal("Leg WALK,Leg BUS 1,Leg WALK", Legs());
    }

    [Fact]
    public void Keyboard_CaretSelectionShiftAndHeldBackspace()
    {
        StartValvovo();
        Type("Departure", "ABC");
        InputField lField = Engine.Find(cSearch + "Departure/Field").GetComponent<InputField>();
        // The caret is moved by code, so a Step lets the field take it before the key is clicked.
        lField.caretPosition = 1;
        Engine.Step();
        Click(cSearch + "Keyboard/X");
        Assert.Equal("AXBC", lField.text);
        lField.selectionAnchorPosition = 1;
        lField.selectionFocusPosition = 3;
        Engine.Step();
        // Selecting positions 1 to 3 covers "XB"; with shift, key A replaces the selection with
        // "a".
        Click(cSearch + "Keyboard/TouchShift");
        Click(cSearch + "Keyboard/A");
        Assert.Equal("AaC", lField.text);

        // tenu 20 images : un caractère, le suivant après 0,5 s
        Vector2 lKey = Engine.Find(cSearch + "Keyboard/TouchBackspace").transform.position;
        // The same start and end points hold the key in place for 20 frames, about 0.67 s at the
        // 30 frames a second RunSeconds counts. That is past 0.5 s, so a second character goes:
        // "Aa" before the caret is removed, leaving "C" and the caret at 0.
        Engine.Drag(new[] { lKey }, new[] { lKey }, 20);
        Assert.Equal(("C", 0), (lField.text, lField.caretPosition));
        // au début du champ, sans sélection : rien n'est effacé
        Engine.Drag(new[] { lKey }, new[] { lKey }, 1);
        Assert.Equal("C", lField.text);

        // l'espace s'écrit au curseur, la suite après lui : des adresses sont proposées
        Type("Destination", "SOMMET");
        // Space is clicked without focusing the field again.
        Click(cSearch + "Keyboard/Space");
        Type("Destination", "CHA");
        // The field holds the text in lower case, with the space between the two typed parts.
        Assert.Equal("sommet cha", Field("Destination"));
        // An empty key string only waits for the first proposal of the current text and picks it.
        Type("Destination", "", 0);
        Assert.Equal("Sommet des Chaumes, Valvovo", Field("Destination"));
    }

    [Fact]
    public void Addresses_ProposedSelectedPinDraggedAndRequired()
    {
        StartValvovo();
        Type("Departure", "CRE", 0);
        Assert.Equal(("Chemin des Crêtes, Valvovo", cCretes), (Field("Departure"), mMobility.Search.Departure.CurrentInfo.GpsCoord));
        // The departure is set but the destination is empty, so this click is refused; then typing
        // "S" drops the chosen departure address.
        Click(cSearch + "Calculate");
        Type("Departure", "S");
        Assert.Null(mMobility.Search.Departure.CurrentInfo);

        // l'épingle hors de la vue de la carte (sous elle, sur le menu) : immobile ; dans la vue : posée et nommée, la carte immobile
        App.CameraMgr.SetPos(Engine.Find("DestinationPin").transform.position + new Vector3(0f, 100f, 0f));
        Engine.Run(10);
        DragPin();
        // The drag happened outside the map view, so no address was set.
        Assert.Equal("", Field("Destination"));
        App.CameraMgr.SetPos(Engine.Find("DestinationPin").transform.position + new Vector3(0f, 100f, -100f));
        Engine.Run(10);
        // Recorded to show that dragging the pin does not pan the map.
        Vector3 lCamera = App.CameraMgr.transform.position;
        DragPin();
        Assert.True(Engine.RunUntil(() => Field("Destination") != "", 100));
        // The expected coordinates come from the pin's final world position, converted to GPS and
        // then from Lambert 93 to WGS84.
        GPSCoords lPin = Conversion.Lambert93ToWGS84(App.CoordSystem.WorldToGPS(Engine.Find("DestinationPin").transform.position));
        Assert.Equal(("Parking du Lac, Valvovo", new Vector2((float)lPin.latitude, (float)lPin.longitude), lCamera), (Field("Destination"), mMobility.Search.Destination.CurrentInfo.GpsCoord, App.CameraMgr.transform.position));

        // calcul refusé sans arrivée, puis sans départ
        Click(cSearch + "Calculate");
        // mLogs keeps everything logged since the start, so the destination message comes from the
        // earlier Calculate click and the departure message from this one.
        Assert.Equal((true, true), (mLogs.Contains("la destination oh !"), mLogs.Contains("le départ oh !")));
        Assert.Null(mMobility.LastResearchInfo);

        // l'épingle du départ posée sur celle de l'arrivée : un doigt n'en déplace ensuite qu'une
        Vector2 ScreenOf(string pPin) => App.CameraMgr.GetCamera().WorldToScreenPoint(Engine.Find(pPin).transform.position);
        // Drags the departure pin onto the destination pin, to within one screen pixel.
        Engine.Drag(new[] { ScreenOf("DeparturePin") }, new[] { ScreenOf("DestinationPin") }, 10);
        Engine.Run(10);
        Assert.True(Vector2.Distance(ScreenOf("DeparturePin"), ScreenOf("DestinationPin")) < 1f);
        string[] lPins = { "DeparturePin", "DestinationPin" };
        Vector3[] lBefore = lPins.Select(p => Engine.Find(p).transform.position).ToArray();
        DragPin();
        // Exactly one of the two stacked pins moved.
        Assert.Single(lPins.Where((p, i) => Engine.Find(p).transform.position != lBefore[i]));
    }

    [Fact]
    public void Journeys_ModesTimesAndResultsForADepartureAndAnArrivalTime()
    {
        StartValvovo();
        // A departure at 7 from the fixed origin to the col.
        Calculate(cCol, 7, false);
        MobilityModule.Itinerary[] lIts = mMobility.LastResearch.ToArray();
        // One mode per itinerary, in this order.
        Assert.Equal("BUS,BUS,WALK,BIKE,PRIVATETAXI", string.Join(",", lIts.Select(i => i.Modes.Single())));
        // bus de 07:30 et 12:15 à l'Office (+5 min) ; marche à 5 km/h partie à 7:00, vélo à 15
        Assert.Equal("07:35:00,12:20:00", string.Join(",", lIts.Take(2).Select(i => i.Legs[1]["departure"].Value.Substring(11))));
        // A threefold speed ratio, so the walking time is three times the bike time, within 2
        // seconds.
        Assert.InRange(lIts[2].TotalTime.TotalSeconds - 3 * lIts[3].TotalTime.TotalSeconds, -2, 2);
        Click(cItem + "[1]");
        // Choosing the second result shows its times, and the first item's Image is white.
        Assert.Equal(("12:18 → 12:32", Color.white), (Text(cItem + "[1]/Times"), Engine.Find(cItem).GetComponent<Image>().color));
        Assert.Equal("Leg WALK,Leg BUS 1,Leg WALK", Legs());
        // The WALK mode button replaces the shown result with the walk alone, leaving at 07:00.
        Click(cResults + "ModesLine/WALK");
        Assert.Equal(("Leg WALK", "07:00 → 07:20"), (Legs(), Text(cItem + "/Times")));

        // loin des arrêts : ni bus ni covoiturage, le vélo choisi
        Calculate(new SearchAdressInfo { GpsCoord = cCretes }, 7, false);
        // Only three mode buttons are built for this result set, and the bike itinerary is the one
        // drawn.
        Assert.Equal("WALK,BIKE,PRIVATETAXI", string.Join(",", Engine.Find(cResults + "ModesLine").GetComponentsInChildren<Button>().Select(b => b.name)));
        Assert.Equal("Leg BIKE", Legs());
        Click(cResults + "NewSearch");
        Engine.Step();
        // A new search clears the drawn legs and brings back the search panel.
        Assert.Equal(("", true), (Legs(), Engine.Find(cSearch + "Calculate") != null));

        // arriver pour 13:00 : bus au Col à 12:32 puis 07:47, les autres à 13:00
        Calculate(cCol, 13, true);
        lIts = mMobility.LastResearch.ToArray();
        // These are the arrival times of the two bus legs; the other itineraries end exactly at
        // the requested 13:00.
        Assert.Equal("12:32:00,07:47:00", string.Join(",", lIts.Take(2).Select(i => i.Legs[1]["arrival"].Value.Substring(11))));
        Assert.All(lIts.Skip(2), i => Assert.Equal(new DateTime(2030, 1, 7, 13, 0, 0), i.ArrivalTime));
    }

    [Fact]
    public void Download_QRCodeOfTheGpxAndGoThereFromTheKiosk()
    {
        StartValvovo();
        Go("/home/map/ridge_trail");
        Click(cButtons + "Download");
        // The QR sprite's texture is named after the gpx URL of the trail on the test service.
        Assert.Equal("QR " + mServices.BaseUrl + "feed/ridge_trail.gpx", Engine.Find(cButtons + "Download/QR").GetComponent<Image>().sprite.texture.name);
        Click(cButtons + "GoThere");
        Engine.Run(10);
        // Go there fills the departure with the kiosk's place and the destination with the trail's
        // address.
        Assert.Equal(("Place de l'Office, Valvovo", "Chemin des Crêtes, Valvovo"), (Field("Departure"), Field("Destination")));

        // sans gpx : "y aller" seulement ; la fiche fermée, plus de boutons
        Go("/home/activities/hiking/lake_tour");
        // lake_tour has no gpx, so only GoThere is built.
        Assert.Equal((false, true), (Engine.Find(cButtons + "Download") != null, Engine.Find(cButtons + "GoThere") != null));
        Go("/");
        // Back on "/", the buttons are gone.
        Assert.Null(Engine.Find(cButtons + "GoThere"));
    }
}
