/*
 * Drives DepartementalApp end to end. Each test first calls StartDepartemental, which writes a
 * temporary copy of the departmental config pointing at the test service port, sets the screen
 * size, creates the app and waits for its first navigation to "/". Interaction then goes through
 * Engine clicks, NavigateTo calls and counted frames. Each check reads MenuManager.CurrentUrl, UI
 * texts, breadcrumbs or whether map objects are active. Click pairs a click with 15 frames and a
 * URL check, so a click that reaches nothing or lands on the wrong page fails right there.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// DepartementalApp started on config-departemental.json.
/// </summary>
public class DepartementalTests : AppTest
{
    /// <summary>
    /// Engine.Find paths are built from these prefixes; the root is the instantiated menu prefab,
    /// hence the "(Clone)" suffix.
    /// </summary>
    private const string cRoot = "DepartementalMenu(Clone)/";
    private const string cHome = cRoot + "Menu/Home/";
    private const string cNav = cRoot + "Menu/Navigation/";

    /// <summary>
    /// Resolved on each access from the BaseApplication instance, so it reads the menu manager of
    /// the app started by the running test.
    /// </summary>
    private static MenuManager Mgr => BaseApplication.GetInstance().MenuMgr;

    private void StartDepartemental(int pWidth = 1920, int pHeight = 1080)
    {
        // A new GUID file name on each start, so the config written for one test is never reused
        // by another.
        string lPath = Path.GetTempPath() + Guid.NewGuid() + ".json";
        // Every occurrence of "8765" in the shipped config text becomes the port of the test
        // service host; the configuration is changed before DepartementalApp is added below.
        File.WriteAllText(lPath, File.ReadAllText(Application.streamingAssetsPath + "/config-departemental.json").Replace("8765", mServices.Port.ToString()));
        Config.ChangeConfiguration(lPath);
        Engine.SetScreen(pWidth, pHeight);
        new GameObject("DepartementalApp").AddComponent<DepartementalApp>();
        // Fails the start if the navigation log line for "/" has not appeared within the limit of
        // 3000.
        Assert.True(Engine.RunUntil(() => mLogs.Contains("Navigate to : /"), 3000));
    }

    private static void Click(string pPath, string pUrl)
    {
        // The path is the assertion message, so a failed click names the object it could not
        // reach.
        Assert.True(Engine.Click(pPath), pPath);
        Engine.Run(15);
        Assert.Equal(pUrl, Mgr.CurrentUrl);
    }

    /// <summary>
    /// GetComponentsInChildren returns the Text of the object and of every descendant in hierarchy
    /// order, so nested labels appear in the array too.
    /// </summary>
    private static string[] Texts(string pPath) => Engine.Find(pPath).GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

    [Fact]
    public void Start_TheKioskAtTheCentreOfTheMapView()
    {
        StartDepartemental();
        BaseApplication.GetModule(out YouAreHerePOI lHere);
        Vector3 lScreen = BaseApplication.GetInstance().CameraMgr.WorldToScreenPoint(lHere.WorldCoordinates);
        // At the default 1920x1080 screen the kiosk must land at (1536, 540); the screen point is
        // rounded so that float noise from the projection does not break the equality.
        Assert.Equal((0.8f * 1920, 0.5f * 1080), (MathF.Round(lScreen.x), MathF.Round(lScreen.y)));
    }

    [Fact]
    public void Home_PagesOfFirstLevelMenusAndTheDepartmentButton()
    {
        StartDepartemental();
        Assert.Equal(new[] { "Accueil", "Office de tourisme", "Patrimoine", "Gastronomie" }, Texts(cHome + "Menus"));
        // Right pages the home menus without changing the URL: the second page holds only
        // "Hébergement", and on this last page Right is no longer interactable while Left is.
        Click(cHome + "Right", "/");
        Assert.Equal(new[] { "Hébergement" }, Texts(cHome + "Menus"));
        Assert.Equal(new[] { true, false }, new[] { "Left", "Right" }.Select(a => Engine.Find(cHome + a).GetComponent<Button>().interactable));
        // The department button goes to /home, after which Find no longer returns the home logo.
        Click(cHome + "DptButton", "/home");
        Assert.Null(Engine.Find(cHome + "Logo"));
    }

    [Fact]
    public void Navigation_BreadcrumbsFollowThePathBackAndHome()
    {
        StartDepartemental();
        Click(cHome + "Menus/Item(Clone)", "/home");
        // une liste ouverte d'une autre liste : ses objets sur la carte, une fois fermée celle qu'elle remplace
        bool Shown(string pId) => DataManager.GetInstance().GetNode(pId).MapObject.gameObject.activeSelf;
        Mgr.NavigateTo("/home/activities");
        Engine.Run(15);
        Assert.True(Shown("dog_trail"));
        Mgr.NavigateTo("/home/map");
        // Only a single frame runs, so the Back click below arrives while the switch from the
        // activities list to the map list is still running.
        Engine.Run(1);
        // un retour demandé avant que la liste remplacée soit fermée est ignoré
        Click(cNav + "Back", "/home/map");
        // After that switch, the map list's summit and ridge_trail are shown, and the closed
        // activities list has hidden dog_trail.
        Assert.Equal((true, true, false), (Shown("summit"), Shown("ridge_trail"), Shown("dog_trail")));
        // A bare id rather than a URL; the menu manager resolves it to the full path checked next.
        Mgr.NavigateTo("lake_tour");
        Engine.Run(15);
        Assert.Equal("/home/activities/hiking/lake_tour", Mgr.CurrentUrl);
        SimpleBreadcrumb[] lCrumbs = Engine.Find(cNav + "Breadcrumbs").GetComponentsInChildren<SimpleBreadcrumb>();
        Assert.Equal(new[] { "Accueil", "Activités", "Randonnée" }, lCrumbs.Select(c => c.CurrentData.Name));
        // The root crumb is a plain SimpleBreadcrumb; the two deeper ones are IconBreadcrumb.
        Assert.Equal(new[] { false, true, true }, lCrumbs.Select(c => c is IconBreadcrumb));
        Assert.NotNull(Engine.Find(cNav + "MenuZone/VtkFicheRando(Clone)"));
        // le point d'un circuit, montré par sa fiche une fois fermé le circuit, qui cache ses points
        Mgr.NavigateTo("chapels");
        Engine.Run(15);
        Mgr.NavigateTo("chapel");
        Engine.Run(30);
        Assert.True(Shown("chapel"));

        // The first icon crumb is "Activités": clicking it cuts the trail to two crumbs and leaves
        // only the list in MenuZone.
        Click(cNav + "Breadcrumbs/IconBreadcrumb(Clone)", "/home/activities");
        Assert.Equal(2, Engine.Find(cNav + "Breadcrumbs").transform.childCount);
        Assert.Equal(new[] { "VtkMenuList(Clone)" }, Engine.Find(cNav + "MenuZone").transform.Cast<Transform>().Select(t => t.name));
        // An unknown URL is ignored and the current URL is kept, checked without running any
        // frame.
        Mgr.NavigateTo("/home/nowhere");
        Assert.Equal("/home/activities", Mgr.CurrentUrl);

        Click(cNav + "Back", "/home");
        Click(cNav + "Back", "/");
        // The true argument includes inactive objects, so no list object remains at all after
        // backing out to "/".
        Assert.Empty(Engine.Find(cRoot + "Menu").GetComponentsInChildren<VtkMenuList>(true));
        Mgr.NavigateTo("/home/activities");
        Click(cNav + "Home", "/");
    }

    [Fact]
    public void SwitchButton_ReducesAndEnlargesTheMenu()
    {
        StartDepartemental();
        RectTransform lMenu = (RectTransform)Engine.Find(cRoot + "Menu").transform;
        Transform lArrow = Engine.Find(cRoot + "SwitchButton/Arrow").transform;
        Click(cRoot + "SwitchButton", "/");
        // Collapsed, the menu has zero width and the arrow is turned 180 degrees; a second click
        // restores width 1000 and angle 0.
        Assert.Equal((0f, 180f), (lMenu.rect.width, lArrow.localEulerAngles.z));
        Click(cRoot + "SwitchButton", "/");
        Assert.Equal((1000f, 0f), (lMenu.rect.width, lArrow.localEulerAngles.z));
    }

    [Fact]
    public void UpdateLanguage_ReappliesTheTexts()
    {
        StartDepartemental();
        // Texts come in this order: the welcome text, the department button, then the menu items
        // of the current page.
        string[] HomeTexts() => Texts(cHome + "Text").Concat(Texts(cHome + "DptButton")).Concat(Texts(cHome + "Menus")).ToArray();
        Assert.Equal(new[] { "Bienvenue en Valvovo", "Tout le département", "Accueil" }, HomeTexts().Take(3));
        LanguageManager.Load("en");
        // Texts are reapplied in English, then the French table is reloaded without another
        // UpdateLanguage call. The English values checked below were therefore set by that one
        // call, for the welcome text, the button and the four menus of the first page.
        Mgr.UpdateLanguage();
        Engine.Run(1);
        LanguageManager.Load("fr");
        Assert.Equal(new[] { "Welcome to Valvovo", "The whole department", "Home", "Tourist office", "Heritage", "Food" }, HomeTexts());
    }

    [Fact]
    public void Compass_PlacedAtTheScreenScaleAndTurnedWithTheCamera()
    {
        StartDepartemental(3840, 2160);
        RectTransform lCompass = (RectTransform)Engine.Find("DynamicCompassModule/DynamicCompass(Clone)/Compass").transform;
        // Position and size are read at the 3840x2160 screen set for this test.
        Assert.Equal((new Vector2(2920, 75), new Vector2(1840, 150)), (lCompass.anchoredPosition, lCompass.sizeDelta));
        BaseApplication.GetInstance().CameraMgr.RotateCamAround(30);
        Engine.Run(1);
        // The compass follows a 30 degree camera turn to within a tenth of a degree.
        Assert.InRange(lCompass.localEulerAngles.z, 29.9f, 30.1f);
    }
}
