using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode = MobilityModule.Itinerary.Mode;

/// <summary>Itinerary search (MobilityModule, its panels, keyboard, pins) and DownloadModule on the Valvovo app and its services</summary>
public class ItineraryTests : AppTest
{
    private const string cSearch = "ValvovoMenu(Clone)/WelvavioItinerarySearch(Clone)/";
    private const string cResults = "ValvovoMenu(Clone)/WelvavioItineraryResults(Clone)/";
    private static readonly SearchAdressInfo cOffice = new SearchAdressInfo { Name = "O", GpsCoord = new Vector2(45.12611f, 5.69086f) };
    private static readonly SearchAdressInfo cCol = new SearchAdressInfo { Name = "C", GpsCoord = new Vector2(45.13764f, 5.70580f) };
    private MobilityModule mMobility;

    private void StartValvovo()
    {
        string lConfig = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "config-valvovo.json"));
        Engine.SetScreen(1080, 1920);
        StartApplication(c => lConfig.Replace("127.0.0.1:8765", "127.0.0.1:" + mServices.Port));
        Engine.Run(45);
        BaseApplication.GetModule(out mMobility);
    }

    private static void Click(string pPath) => Assert.True(Engine.Click(pPath), pPath);

    private static InputField Field(string pName) => Engine.Find(cSearch + pName + "/Field").GetComponent<InputField>();

    /// <summary>Opens the keyboard on the field, clicks the keys, then the proposal pItem (if any)</summary>
    private static void Type(string pField, string pKeys, int pItem = -1)
    {
        Click(cSearch + pField);
        foreach (char lKey in pKeys)
        {
            Click(cSearch + "Keyboard/" + lKey);
        }
        Engine.Step();
        string lItem = cSearch + pField + "/ListResult/Item(Clone)[" + pItem + "]";
        if (pItem >= 0)
        {
            Assert.True(Engine.RunUntil(() => Engine.Find(lItem) != null, 100));
            Click(lItem);
        }
    }

    private void Calculate(SearchAdressInfo pTo, int pHour, bool pArrival)
    {
        mMobility.CalculateItinerary(cOffice, pTo, new DateTime(2030, 1, 7), pHour, 0, pArrival);
        Assert.True(Engine.RunUntil(() => Engine.Find(cResults + "NewSearch") != null, 100));
        Engine.Run(10);
    }

    private static string[] LegsOnMap() => Engine.Dump().Split('\n').Where(l => l.StartsWith("Leg ")).ToArray();

    private static string Times(int pItem) => Engine.Find(cResults + "Scroll/Viewport/Content/ItineraryMenuItem(Clone)[" + pItem + "]/Times").GetComponent<Text>().text;

    [Fact]
    public void Valvovo_TypesBothAddressesCalculatesAndShowsTheResults()
    {
        StartValvovo();
        Type("Departure", "PLACE", 0);
        Type("Destination", "COL", 0);
        mMobility.Search.Hour.GoToScreen(23 - 12);
        mMobility.Search.Minutes.GoToScreen(59 - 0);
        Click(cSearch + "Calculate");
        Assert.True(Engine.RunUntil(() => Engine.Find(cResults + "NewSearch") != null, 100));
        Engine.Run(10);

        Assert.Equal(("Place de l'Office, Valvovo", "Chemin du Col, Valvovo"), (mMobility.LastResearchInfo.From.Name, mMobility.LastResearchInfo.To.Name));
        Assert.Null(Engine.Find(cSearch + "Calculate"));
        // arrivée à 12:00 : le bus de 07:30 (Office 07:35, Col 07:47), à pied jusqu'à l'arrêt ; pas de covoiturage
        Assert.Equal("14 min", Engine.Find(cResults + "ModesLine/BUS/Text").GetComponent<Text>().text);
        Assert.Null(Engine.Find(cResults + "ModesLine/RIDESHARING"));
        Assert.Equal("07:33 → 07:47", Times(0));
        Assert.Equal(new[] { "Leg WALK", "Leg BUS 1", "Leg WALK" }, LegsOnMap());
    }

    [Fact]
    public void Keyboard_TypesAtTheCaretReplacesTheSelectionShiftsAndRepeatsBackspace()
    {
        StartValvovo();
        Type("Departure", "ABC");
        InputField lField = Field("Departure");
        lField.caretPosition = 1;
        Engine.Step();
        Click(cSearch + "Keyboard/X");
        Assert.Equal("AXBC", lField.text);
        lField.selectionAnchorPosition = 1;
        lField.selectionFocusPosition = 3;
        Engine.Step();
        Click(cSearch + "Keyboard/TouchShift");
        Click(cSearch + "Keyboard/A");
        Assert.Equal("AaC", lField.text);

        // retour arrière tenu 40 images : un caractère tout de suite, puis un toutes les 0,5 s passée la première
        Vector2 lKey = Engine.Find(cSearch + "Keyboard/TouchBackspace").transform.position;
        Engine.Drag(new[] { lKey }, new[] { lKey }, 40);
        Assert.Equal("", lField.text);
        Assert.Equal(0, lField.caretPosition);
    }

    [Fact]
    public void Addresses_ProposedSelectedAndSetByDraggingAPin()
    {
        StartValvovo();
        Type("Departure", "CR");
        Assert.Null(Engine.Find(cSearch + "Departure/ListResult/Item(Clone)"));
        Type("Departure", "E", 0);
        AutoCompleteAdress lDeparture = mMobility.Search.Departure;
        Assert.Equal(("Chemin des Crêtes, Valvovo", 45.13514f, 5.67895f), (Field("Departure").text, lDeparture.CurrentInfo.GpsCoord.x, lDeparture.CurrentInfo.GpsCoord.y));
        Vector3 lPin = Engine.Find("DeparturePin").transform.position;
        GPSCoords lWgs = Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(lPin));
        Assert.Equal((45.13514, 5.67895), (Math.Round(lWgs.latitude, 5), Math.Round(lWgs.longitude, 5)));
        Type("Departure", "S");
        Assert.Null(lDeparture.CurrentInfo);

        // l'épingle d'arrivée, sur la borne, glissée : sa position, nommée d'après l'adresse la plus proche ; la carte n'a pas bougé
        Camera lCamera = BaseApplication.GetInstance().CameraMgr.GetCamera();
        Vector2 lFrom = lCamera.WorldToScreenPoint(Engine.Find("DestinationPin").transform.position);
        Engine.Drag(new[] { lFrom }, new[] { lFrom + new Vector2(-150f, 20f) }, 10);
        Assert.Equal("", Field("Destination").text);
        BaseApplication.GetInstance().CameraMgr.SetPos(Engine.Find("DestinationPin").transform.position + new Vector3(0f, 100f, -100f));
        Engine.Run(10);
        Vector3 lCamPos = lCamera.transform.position;
        lFrom = lCamera.WorldToScreenPoint(Engine.Find("DestinationPin").transform.position);
        Engine.Drag(new[] { lFrom }, new[] { lFrom + new Vector2(-150f, 20f) }, 10);
        Assert.True(Engine.RunUntil(() => Field("Destination").text != "", 100));
        Assert.Equal(("Parking du Lac, Valvovo", lCamPos), (Field("Destination").text, lCamera.transform.position));
        lWgs = Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(Engine.Find("DestinationPin").transform.position));
        Assert.Equal(new Vector2((float)lWgs.latitude, (float)lWgs.longitude), mMobility.Search.Destination.CurrentInfo.GpsCoord);
    }

    [Fact]
    public void Calculate_RefusedWithoutDepartureOrDestination()
    {
        StartValvovo();
        Click(cSearch + "Calculate");
        Type("Departure", "PLACE", 0);
        Click(cSearch + "Calculate");
        Engine.Run(10);
        Assert.Contains("le départ oh !", mLogs);
        Assert.Contains("la destination oh !", mLogs);
        Assert.Null(mMobility.LastResearchInfo);
        Assert.NotNull(Engine.Find(cSearch + "Calculate"));
    }

    [Fact]
    public void Journeys_ModesAndTimesForADepartureAndAnArrivalTime()
    {
        StartValvovo();
        Calculate(cCol, 7, false);
        Assert.Equal(new[] { Mode.BUS, Mode.BUS, Mode.WALK, Mode.BIKE, Mode.PRIVATETAXI }, mMobility.LastResearch.Select(i => i.Modes.Single()));
        MobilityModule.Itinerary[] lIts = mMobility.LastResearch.ToArray();
        // les deux premiers bus à l'arrêt Office (07:30 + 5 min, 12:15 + 5 min), à pied avant ; à pied, à vélo, en taxi à 7:00, 5, 15, 40 km/h
        Assert.Equal(new[] { "2030-01-07T07:35:00", "2030-01-07T12:20:00" }, lIts.Take(2).Select(i => i.Legs[1]["departure"].Value));
        Assert.True(lIts[0].DepartureTime > new DateTime(2030, 1, 7, 7, 30, 0) && lIts[0].DepartureTime < new DateTime(2030, 1, 7, 7, 35, 0));
        Assert.All(lIts.Skip(2), i => Assert.Equal(new DateTime(2030, 1, 7, 7, 0, 0), i.DepartureTime));
        Assert.InRange(lIts[2].TotalTime.TotalSeconds - 3 * lIts[3].TotalTime.TotalSeconds, -2, 2);
        Assert.InRange(lIts[2].TotalTime.TotalSeconds - 8 * lIts[4].TotalTime.TotalSeconds, -5, 5);

        // arriver avant 13:00 : les bus arrivés au Col à 12:32 puis 07:47, le reste parti pour arriver à 13:00 pile
        Calculate(cCol, 13, true);
        lIts = mMobility.LastResearch.ToArray();
        Assert.Equal(new[] { "2030-01-07T12:32:00", "2030-01-07T07:47:00" }, lIts.Take(2).Select(i => i.Legs[1]["arrival"].Value));
        Assert.All(lIts.Skip(2), i => Assert.Equal(new DateTime(2030, 1, 7, 13, 0, 0), i.ArrivalTime));
    }
}
