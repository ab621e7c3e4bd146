/*
 * Tests drive the kiosk by finding objects by their path in the Unity UI hierarchy, clicking them
 * and running frames, then checking the menu manager's url and state, the menu zone's height and
 * the layout of items. Settle runs enough frames after each click or navigation that assertions
 * see the finished result. Go navigates by url directly, while Click goes through the UI. Each
 * test starts the application itself. One test builds a trimmed copy of the feed directory with
 * its own service host, the weather test compares the popup with JSON fetched from the same
 * service over HTTP, and the statistics test deletes the file first so it reads only its own
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = ValvovoMenuManager.State;

/// <summary>
/// The Valvovo kiosk started on config-valvovo.json (portrait screen) with the feed and weather services:
/// ValvovoMenuManager's states and url rules, the menu choice, VtkPromoteMenu, VtkMenuList's grid and pages,
/// the weather popup fed by the weather service, the statistics file.
/// </summary>
public class ValvovoTests : AppTest
{
    /// <summary>
    /// Each path ends with "/" so a child name can be appended directly, and each builds on the
    /// previous one: cZone lies under cRoot and cList under cZone.
    /// </summary>
    private const string cRoot = "ValvovoMenu(Clone)/";
    private const string cZone = cRoot + "MenuZone/";
    private const string cList = cZone + "VtkMenuList(Clone)/";

    /// <summary>
    /// The cast fails with an InvalidCastException if the running configuration uses a different
    /// menu manager type.
    /// </summary>
    private static ValvovoMenuManager Mgr => (ValvovoMenuManager)BaseApplication.GetInstance().MenuMgr;

    /// <summary>
    /// TrimEnd removes the trailing slash because the search names the zone object itself. The
    /// tests use this height to tell states apart: 0 on the screensaver, 1080 for the promoted
    /// menu, 1560 for a list and 980 alongside the map.
    /// </summary>
    private static float ZoneHeight => ((RectTransform)Engine.Find(cZone.TrimEnd('/')).transform).rect.height;

    /// <summary>Animations, menus and the camera's flight are over</summary>
    private static void Settle() => Engine.Run(45);

    /// <summary>
    /// The assertion message carries the path, so a failure shows which object was not found or
    /// could not be clicked. Settling afterwards lets the next assertion see the completed
    /// transition.
    /// </summary>
    private static void Click(string pPath)
    {
        Assert.True(Engine.Click(pPath), "click " + pPath);
        Settle();
    }

    /// <summary>
    /// Goes through the manager and skips the UI, so states can be reached that have no visible
    /// button.
    /// </summary>
    private static void Go(string pUrl)
    {
        Mgr.NavigateTo(pUrl);
        Settle();
    }

    /// <summary>
    /// Both values are checked together because one url can belong to several states, for example
    /// /home in Promote or in Navigation.
    /// </summary>
    private static void AssertAt(string pUrl, State pState)
    {
        Assert.Equal(pUrl, Mgr.CurrentUrl);
        Assert.Equal(pState, Mgr.CurrentState);
    }

    private static string Text(string pPath) => Engine.Find(pPath).GetComponent<Text>().text;

    /// <summary>
    /// GetComponentsInChildren returns the breadcrumbs in hierarchy order, so the resulting list
    /// also checks the order of the entries, not only which titles appear.
    /// </summary>
    private static List<string> Titles(string pParent) =>
        Engine.Find(pParent).GetComponentsInChildren<SimpleBreadcrumb>().Select(b => b.transform.Find("Title").GetComponent<Text>().text).ToList();

    [Fact]
    public void Navigation_ScreensaverMenuChoicePromoteBackAndLogo()
    {
        StartValvovo();
        AssertAt("/", State.Screensaver);
        // On the screensaver the menu zone is collapsed to zero height.
        Assert.Equal(0f, ZoneHeight);
        Assert.Equal("Retour", Text(cRoot + "BackButton/Text"));
        Assert.EndsWith("\nValvovo", Text(cRoot + "TimeAndInfoZone/Text"));

        // départ : choix entre les deux arborescences, chacune avec l'image de son noeud
        Click(cRoot + "StartButton");
        AssertAt("/menu_choice", State.MenuChoice);
        Assert.Null(Engine.Find(cRoot + "StartButton"));
        Assert.Equal("choice_home", Engine.Find(cZone + "VtkMenuChoice(Clone)/ButtonMain").GetComponent<Image>().sprite.name);
        Assert.Equal("choice_office", Engine.Find(cZone + "VtkMenuChoice(Clone)/ButtonOffice").GetComponent<Image>().sprite.name);

        // /home a des descendants mis en avant : menu promu, puis la liste entière, pas deux fois promu
        Click(cZone + "VtkMenuChoice(Clone)/ButtonMain");
        AssertAt("/home", State.Promote);
        // The promoted menu takes 1080; the full list that follows takes 1560.
        Assert.Equal(1080f, ZoneHeight);
        Click(cZone + "VtkPromoteMenu(Clone)/ButtonNavigation/VtkPromoteMenuItemLarge(Clone)");
        AssertAt("/home", State.Navigation);
        Assert.Equal("Accueil", Text(cList + "Title/Center/Text"));
        Assert.Equal(1560f, ZoneHeight);

        // promu seulement en venant d'un premier niveau
        Go("/home/practical");
        AssertAt("/home/practical", State.Navigation);
        Click(cRoot + "BackButton");
        AssertAt("/home", State.Navigation);

        // retour : la liste de /home revient au menu promu, qui revient au choix
        Click(cRoot + "BackButton");
        AssertAt("/home", State.Promote);
        Click(cRoot + "BackButton");
        AssertAt("/menu_choice", State.MenuChoice);

        // l'office n'a rien de mis en avant : sa liste directement
        Click(cZone + "VtkMenuChoice(Clone)/ButtonOffice");
        AssertAt("/home_office", State.Navigation);
        Assert.Equal(new[] { "Accueil et horaires", "Agenda" }, Titles(cList + "Scroll View/Viewport/MenuGrid"));

        Click(cRoot + "Logo");
        AssertAt("/", State.Screensaver);
        Assert.NotNull(Engine.Find(cRoot + "StartButton"));
        Assert.Empty(Engine.Find(cZone.TrimEnd('/')).GetComponentsInChildren<VtkMenuList>());
    }

    [Fact]
    public void Navigation_DataResultMapAndRefusedWhileTheCameraFlies()
    {
        StartValvovo();
        // pendant le vol de la caméra vers le point "vous êtes ici", la navigation est refusée
        Assert.True(Engine.Click(cRoot + "StartButton"));
        // Only 20 frames run here, fewer than Settle's 45, so the camera is still in GoTo mode
        // when the choice button is clicked. The click itself succeeds, but the navigation is
        // refused and the state stays MenuChoice.
        Engine.Run(20);
        Assert.Equal(CamMode.GoTo, BaseApplication.GetInstance().CameraMgr.Mode);
        Assert.True(Engine.Click(cZone + "VtkMenuChoice(Clone)/ButtonMain"));
        Settle();
        AssertAt("/menu_choice", State.MenuChoice);

        Go("/home/discover");
        AssertAt("/home/discover", State.NavigationDataResult);
        Assert.Equal(1560f, ZoneHeight);
        Go("/home/discover/castle");
        AssertAt("/home/discover/castle", State.NavigationWithMap);
        Assert.Equal(980f, ZoneHeight);
        Click(cRoot + "BackButton");
        AssertAt("/home/discover", State.NavigationDataResult);

        // la carte affichée : les listes de fiches restent avec la carte, une liste de menus la masque
        Mgr.SetMapNavigation(true);
        Settle();
        Go("/home/map");
        AssertAt("/home/map", State.NavigationWithMap);
        Assert.Equal(ValvovoMenuManager.sizeWithMap, Mgr.CurrentSize);
        Go("/home/practical");
        AssertAt("/home/practical", State.Navigation);
        Assert.Equal(ValvovoMenuManager.sizeWithoutMap, Mgr.CurrentSize);
    }

    [Fact]
    public void Fiche_ShowsSelectsAndViewsItsOwnObject_ThePointOfViewOfTheConfigFirst()
    {
        StartValvovo();
        CameraManager lCam = BaseApplication.GetInstance().CameraMgr;
        DataNode lLake = DataManager.GetInstance().GetNode("lake_tour");
        // Compares positions with a tolerance of 0.01 instead of exact equality, and reports both
        // vectors on failure.
        void Near(Vector3 pExpected) => Assert.True((pExpected - lCam.GetPos()).magnitude < 0.01f, "expected " + pExpected + ", got " + lCam.GetPos());
        Go("/home/activities/hiking");
        // Hides every 3D object first, so the later activeSelf check proves that opening the fiche
        // is what showed the lake.
        BaseApplication.GetInstance().Disp3D.HideAll();

        // The expected camera position is computed before navigating, from the node's own camera
        // points.
        Vector3 lView = lCam.CenteringCoordsOn(ValvovoMenuManager.GetPointsCamera(lLake));
        Go(lLake.Url);
        Assert.True(lLake.MapObject.gameObject.activeSelf);
        Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<Selector>());
        Near(lView);
        Click(cRoot + "BackButton");
        Assert.False(lLake.MapObject.gameObject.activeSelf);
        Assert.Null(UnityEngine.Object.FindFirstObjectByType<Selector>());

        Go("/home/map/ridge_trail");
        // For this fiche the expected view centres on a fixed coordinate at the camera's
        // povDistance, not on points taken from the node.
        Near(lCam.CenteringCoordsOn(new Vector3(180, 70, 200), lCam.povDistance));
        // au centre de la vue de la caméra, la moitié haute de l'écran
        Vector3 lScreen = lCam.WorldToScreenPoint(new Vector3(180, 70, 200));
        // After centring, the target point must project to within one pixel of (540, 1440) on
        // screen.
        Assert.True(Vector2.Distance(new Vector2(540, 1440), lScreen) < 1f, lScreen.ToString());
    }

    [Fact]
    public void Touches_OnTheCameraViewOnly_NotOnTheMenuBelowIt()
    {
        StartValvovo();
        CameraManager lCam = BaseApplication.GetInstance().CameraMgr;
        Go("/home/map/summit");
        Vector3 lPos = lCam.GetPos();
        // Clears the log so that only entries produced by the touches below are checked.
        mLogs.Clear();

        // tenu, glissé vers la carte, tapé : sur le menu, ni la carte ne bouge ni rien ne s'ouvre
        Engine.Drag(new[] { new Vector2(540, 480) }, new[] { new Vector2(540, 480) }, 20);
        Engine.Drag(new[] { new Vector2(540, 480) }, new[] { new Vector2(540, 1200) }, 10);
        Engine.Drag(new[] { new Vector2(540, 480) }, new[] { new Vector2(540, 480) }, 0);
        Assert.Equal(lPos, lCam.GetPos());
        Assert.Empty(mLogs);

        // le sommet, au centre de la vue
        Engine.Drag(new[] { new Vector2(540, 1440) }, new[] { new Vector2(540, 1440) }, 0);
        Assert.Contains("Navigate to : /home/map/summit", mLogs);
    }

    [Fact]
    public void MapButton_ShowsAFicheListWithTheMapOnePerPageAndBack()
    {
        StartValvovo();
        const string cFiches = cZone + "VtkFicheList(Clone)/";
        GameObject lLake = DataManager.GetInstance().GetNode("lake_tour").MapObject.gameObject;
        // The number of pages is the number of children of the scroll content.
        int Pages() => Engine.Find(cFiches + "Scroll View/Viewport/Content").transform.childCount;
        // Gathers the names of active children under the three map modules, sorted and
        // comma-joined; an empty string means nothing is shown on the map.
        string Shown() => string.Join(",", new[] { "POIModule", "TrackModule", "ZoneModule" }
            .SelectMany(m => Engine.Find(m).transform.Cast<Transform>()).Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(n => n));
        // ouverte depuis une liste de menus : rien de celle-ci sur la carte ; le bouton ignoré pendant la navigation
        Go("/home");
        Go("/home");
        Go("/home/activities");
        // NavigateTo runs for only 10 frames before the map button is clicked. The button is
        // ignored during navigation, so the state stays NavigationDataResult with 2 pages and
        // nothing on the map.
        Mgr.NavigateTo("/home/activities/hiking");
        Engine.Run(10);
        Assert.True(Engine.Click(cFiches + "MapButton"));
        Settle();
        AssertAt("/home/activities/hiking", State.NavigationDataResult);
        Assert.Equal(2, Pages());
        Assert.Equal("", Shown());

        // With the map, the zone shrinks to 980, the content goes from 2 to 3 pages, and the
        // list's two objects appear on the map.
        Click(cFiches + "MapButton");
        AssertAt("/home/activities/hiking", State.NavigationWithMap);
        Assert.Equal(980f, ZoneHeight);
        Assert.Equal(3, Pages());
        Assert.Equal("chapels,lake_tour", Shown());

        // Toggling again restores the 1560 height and the 2 pages, and hides the lake's map object
        // again.
        Click(cFiches + "MapButton");
        AssertAt("/home/activities/hiking", State.NavigationDataResult);
        Assert.Equal(1560f, ZoneHeight);
        Assert.Equal(2, Pages());
        Assert.False(lLake.activeSelf);
    }

    [Fact]
    public void WithoutOffice_StartGoesHomeAndBackToTheScreensaver()
    {
        // Copies the feed into a temporary directory. Every data-* file has its home_office entry
        // removed from the menu array, and all other files are copied unchanged. First throws if a
        // data file has no such entry.
        string lDir = Path.Combine(Path.GetTempPath(), "feed-" + Guid.NewGuid());
        Directory.CreateDirectory(lDir);
        foreach (string lFile in Directory.GetFiles(mServices.FeedDir))
        {
            // For files that are not data files, lData is null. The null-conditional chain then
            // skips the edit, and the original text is written.
            JsonNode lData = Path.GetFileName(lFile).StartsWith("data-") ? JsonNode.Parse(File.ReadAllText(lFile)) : null;
            JsonArray lMenu = lData?["menu"].AsArray();
            lMenu?.Remove(lMenu.First(n => (string)n["id"] == "home_office"));
            File.WriteAllText(Path.Combine(lDir, Path.GetFileName(lFile)), lData?.ToJsonString() ?? File.ReadAllText(lFile));
        }
        // The separate service host serves the trimmed directory and is disposed when the using
        // block ends. If an assertion fails, the directory is left in place because the Delete
        // after the block is never reached.
        using (ServiceHost lServices = ServiceHost.Start(0, lDir))
        {
            StartValvovo(null, lServices);
            Assert.Null(DataManager.GetInstance().GetNode("home_office"));
            Click(cRoot + "StartButton");
            // Without the office, Start goes straight to the promoted /home, and Back from there
            // returns to the screensaver instead of a choice screen.
            AssertAt("/home", State.Promote);
            Click(cRoot + "BackButton");
            AssertAt("/", State.Screensaver);
        }
        Directory.Delete(lDir, true);
    }

    [Fact]
    public void PromoteMenu_FourFirstHighlightedNodesAndTheWholeMenu()
    {
        StartValvovo();
        Go("/home");
        // Shows the four highlighted titles in order, plus a single whole-menu entry titled
        // Accueil.
        Assert.Equal(new[] { "Randonnée", "Vélo", "Le château", "Office de tourisme" }, Titles(cZone + "VtkPromoteMenu(Clone)/MenuGrid"));
        Assert.Equal(new[] { "Accueil" }, Titles(cZone + "VtkPromoteMenu(Clone)/ButtonNavigation"));
        Click(cZone + "VtkPromoteMenu(Clone)/MenuGrid/VtkPromoteMenuItem(Clone)");
        AssertAt("/home/activities/hiking", State.NavigationDataResult);
    }

    [Fact]
    public void MenuList_GridPagesSwipeAndSavedPage()
    {
        StartValvovo();
        // 4 enfants : 2 lignes, une page
        Go("/home");
        Go("/home");
        Transform lGrid = Engine.Find(cList + "Scroll View/Viewport/MenuGrid").transform;
        // The four items fill two columns at x 40 and 560, which is 480 wide plus a 40 gap. Rows
        // sit at 0 and −310, which is 270 high plus a 40 gap. Items fill down a column before
        // moving to the next one. One page means no Paging object.
        Assert.Equal(new[] { new Vector2(40, 0), new Vector2(40, -310), new Vector2(560, 0), new Vector2(560, -310) },
            lGrid.Cast<RectTransform>().Select(r => r.anchoredPosition));
        Assert.Null(Engine.Find(cList + "Paging"));

        // 9 enfants : 4 lignes, 3 colonnes de 480 espacées de 40, 2 pages de défilement
        Click(cList + "Scroll View/Viewport/MenuGrid/VtkMenuItem(Clone)");
        AssertAt("/home/activities", State.Navigation);
        RectTransform lGrid9 = (RectTransform)Engine.Find(cList + "Scroll View/Viewport/MenuGrid").transform;
        List<RectTransform> lItems = lGrid9.Cast<RectTransform>().ToList();
        Assert.Equal(9, lItems.Count);
        for (int i = 0; i < 9; i++)
        {
            // Item i goes to column i/4 and row i%4. For example, i=5 lands at (560, −310) and i=8
            // at (1080, 0). The width 1600 is three 480 columns plus four 40 margins.
            Assert.Equal(new Vector2(40 + 520 * (i / 4), -310 * (i % 4)), lItems[i].anchoredPosition);
            Assert.Equal(new Vector2(480, 270), lItems[i].rect.size);
        }
        Assert.Equal(1600f, lGrid9.rect.width);
        ScrollRect lScroll = Engine.Find(cList + "Scroll View").GetComponent<ScrollRect>();
        VtkPaging lPaging = Engine.Find(cList + "Paging").GetComponent<VtkPaging>();
        Assert.Equal(2, lPaging.transform.childCount);
        Assert.Equal(0, lPaging.CurrentPage);

        // glissé d'un peu plus d'un dixième de page vers la droite : page suivante
        lScroll.normalizedPosition = new Vector2(0.15f, 1);
        Engine.Run(15);
        Assert.Equal(1f, lScroll.normalizedPosition.x);
        Assert.Equal(1, lPaging.CurrentPage);
        Assert.Equal(1f, lPaging.transform.GetChild(1).Find("Deco").GetComponent<Image>().color.a);
        Assert.Equal(0.5f, lPaging.transform.GetChild(0).Find("Deco").GetComponent<Image>().color.a);
        // glissé trop court : retour
        lScroll.normalizedPosition = new Vector2(0.95f, 1);
        Engine.Run(15);
        Assert.Equal(1f, lScroll.normalizedPosition.x);

        // les puces mènent à leur page
        Click(cList + "Paging/Page(Clone)");
        Assert.Equal(0f, lScroll.normalizedPosition.x);
        lPaging.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Settle();
        Assert.Equal(1f, lScroll.normalizedPosition.x);

        // la page est gardée au retour d'un enfant, oubliée en remontant plus haut
        Go("/home/activities/skiing");
        Click(cRoot + "BackButton");
        AssertAt("/home/activities", State.Navigation);
        Assert.Equal(1, Engine.Find(cList + "Paging").GetComponent<VtkPaging>().CurrentPage);
        Assert.Equal(1f, Engine.Find(cList + "Scroll View").GetComponent<ScrollRect>().normalizedPosition.x);
        Go("/home");
        Go("/home/activities");
        Assert.Equal(0, Engine.Find(cList + "Paging").GetComponent<VtkPaging>().CurrentPage);
    }

    [Fact]
    public void WeatherPopup_ShowsTheServiceForecastOfTheNearestPlace()
    {
        StartValvovo();
        using HttpClient lHttp = new HttpClient();
        // Blocks on .Result to get the service's JSON synchronously.
        JsonNode Forecast(string pQuery) => JsonNode.Parse(lHttp.GetStringAsync(mServices.BaseUrl + "weather?" + pQuery).Result);
        // With hours=24 and step=3, the forecast has 9 hourly points, 0 to 24 every three hours,
        // and the loop below expects that count.
        JsonNode lForecast = Forecast("x=911500&y=6451000&hours=24&step=3&days=5");

        // le service : lieu le plus proche, minimum à 6 h et maximum à 15 h de chaque jour
        Assert.Equal("Col des Crêtes", (string)Forecast("x=912500&y=6452100")["city"]);
        JsonNode lHourly = Forecast("x=911500&y=6451000&hours=48");
        foreach (JsonNode lDay in lForecast["daily"].AsArray())
        {
            // For each day, selects the hourly entries whose time starts with that day's date.
            // Substring(11) keeps the HH:mm part, and the entries at 06:00 and 15:00 must match
            // the day's min and max.
            foreach (JsonNode lHour in lHourly["hourly"].AsArray().Where(h => ((string)h["time"]).StartsWith((string)lDay["date"])))
            {
                string lTime = ((string)lHour["time"]).Substring(11);
                Assert.True(lTime != "06:00" || (double)lHour["temp"] == (double)lDay["min"]);
                Assert.True(lTime != "15:00" || (double)lHour["temp"] == (double)lDay["max"]);
            }
        }

        // l'application, à jour
        Click(cRoot + "WeatherZone");
        string lPopup = cRoot + "VtkWeatherPopup(Clone)/Background/";
        JsonNode lCurrent = lForecast["current"];
        // The popup rounds temperatures with RoundToInt and adds a degree sign; the icon sprite
        // name is "weather_" followed by the service's icon code.
        Assert.Equal(Mathf.RoundToInt((float)lCurrent["temp"]) + "°", Text(lPopup + "Current/Temp"));
        Assert.Equal("weather_" + (string)lCurrent["icon"], Engine.Find(lPopup + "Current/Icon").GetComponent<Image>().sprite.name);
        JsonArray lPoints = lForecast["hourly"].AsArray();
        Assert.Equal(9, lPoints.Count);
        for (int i = 0; i < 9; i++)
        {
            Assert.Equal(Mathf.RoundToInt((float)lPoints[i]["temp"]) + "°", Text(lPopup + "WeatherProfile/Point" + i + "/Temp"));
            Assert.Equal(((string)lPoints[i]["time"]).Substring(11), Text(lPopup + "WeatherProfile/Point" + i + "/Hour"));
        }
        for (int i = 1; i <= 4; i++)
        {
            // Day1 to Day4 are the next four local calendar days. Each is looked up by its date,
            // not by its position in the array.
            string lDate = DateTime.Now.AddDays(i).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            JsonNode lDay = lForecast["daily"].AsArray().First(d => (string)d["date"] == lDate);
            Assert.Equal(((float)lDay["min"]).ToString("0°\n") + ((float)lDay["max"]).ToString("0°"), Text(lPopup + "NextDaysWeather/Day" + i + "/Temp"));
        }

        // Clicking the popup's root object closes and removes it.
        Click(cRoot + "VtkWeatherPopup(Clone)");
        Assert.Null(Engine.Find(cRoot + "VtkWeatherPopup(Clone)"));
    }

    [Fact]
    public void WeatherPopup_ClosedNoLongerUpdated()
    {
        // Keeps a reference to the popup's Temp text, closes the popup and blanks the text.
        // Rerunning the weather setup raises WeatherUpdated, but the text must stay empty.
        StartValvovo();
        Click(cRoot + "WeatherZone");
        Text lTemp = Engine.Find(cRoot + "VtkWeatherPopup(Clone)/Background/Current/Temp").GetComponent<Text>();
        Click(cRoot + "VtkWeatherPopup(Clone)");
        lTemp.text = "";
        BaseApplication.GetModule(out WeatherModule lWeather);
        bool lUpdated = false;
        lWeather.WeatherUpdated += (s, e) => lUpdated = true;
        Play(lWeather.Setup(null, null), 2);
        Assert.Equal((true, ""), (lUpdated, lTemp.text));
    }

    [Fact]
    public void Statistics_OneLinePerNavigationWithItsDate()
    {
        // Deletes the file so only this run's lines are read. Each line is "date;url", and the
        // three navigations give "/", "/menu_choice" and "/home", each dated within five minutes
        // of now.
        File.Delete(StatisticModule.FilePath);
        StartValvovo();
        Click(cRoot + "StartButton");
        Click(cZone + "VtkMenuChoice(Clone)/ButtonMain");
        string[] lLines = File.ReadAllLines(StatisticModule.FilePath);
        Assert.Equal(new[] { "/", "/menu_choice", "/home" }, lLines.Select(l => l.Split(';')[1]));
        foreach (string lLine in lLines)
        {
            DateTime lDate = DateTime.ParseExact(lLine.Split(';')[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.InRange((DateTime.Now - lDate).TotalMinutes, 0, 5);
        }
    }
}
