/*
 * Opens the ski-domain fiche through MenuManager and checks its texts, its activity filter, its
 * home button and the open/closed indicators. Results are read from the fiche's child breadcrumbs
 * and from whether each trail's map object is active. Go and Click each run 45 frames after
 * acting, so transitions finish before the checks. The last two tests feed OpenCloseModule: one
 * from a copied feed directory it rewrites between openings, the other by pointing the module at a
 * file the service does not have.
 */
using Guid = System.Guid;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = OpenCloseModule.OpenState;

/// <summary>
/// The Valvovo kiosk's ski-domain fiche (texts, activity filter, home button) and OpenCloseModule.
/// </summary>
public class DomainTests : AppTest
{
    private const string cRoot = "ValvovoMenu(Clone)/";
    private const string cFiche = cRoot + "MenuZone/FicheDomaine(Clone)/";

    /// <summary>
    /// Four flags in the order Shown returns them: dog_trail in the list, dog_trail on the map,
    /// bike_trail in the list, bike_trail on the map.
    /// </summary>
    private static readonly bool[] cAll = { true, true, true, true };

    private static MenuManager Mgr => BaseApplication.GetInstance().MenuMgr;

    private static DataNode Node(string pId) => DataManager.GetInstance().GetNode(pId);

    /// <summary>
    /// Navigates by the node's own Url, so the tests never spell out a fiche path.
    /// </summary>
    private static void Go(string pId)
    {
        Mgr.NavigateTo(Node(pId).Url);
        Engine.Run(45);
    }

    private static void Click(string pPath)
    {
        Assert.True(Engine.Click(pPath));
        Engine.Run(45);
    }

    /// <summary>
    /// The bracket index picks the n-th ActivityEntry of the same name, in child order.
    /// </summary>
    private static void Filter(int pEntry) => Click(cFiche + "Activities/Entries/ActivityEntry(Clone)[" + pEntry + "]");

    private static string Text(string pPath) => Engine.Find(cFiche + pPath).GetComponent<Text>().text;

    /// <summary>dog_trail, bike_trail: in the list, on the map</summary>
    private static bool[] Shown() => new[] { "dog_trail", "bike_trail" }.SelectMany(id => new[] {
        Engine.Find(cFiche + "Children").transform.Cast<Transform>().Any(t => t.gameObject.activeSelf && t.GetComponent<SimpleBreadcrumb>().CurrentData.Id == id),
        Node(id).MapObject.gameObject.activeSelf }).ToArray();

    [Fact]
    public void Fiche_TextsActivitiesSlopes()
    {
        StartValvovo();
        Go("ski_domain");
        // The slope length is shown with a decimal comma, as in "2,4 km".
        Assert.Equal(new[] { "Domaine de Valvovo", "Valvovo", "1200 m - 2400 m", "Le domaine nordique au-dessus du village.", "2,4 km" },
            new[] { "Title", "City", "Altitudes", "Description", "Slopes" }.Select(Text));
        Assert.Equal("domain", Engine.Find(cFiche + "Photo").GetComponent<Image>().sprite.name);
        // Each entry reads as the icon sprite name, a colon and the label, in child order.
        Assert.Equal(new[] { "activite_chientraineau:Chien de traîneau", "activite_randovelo:Randonnée en VTT" },
            Engine.Find(cFiche + "Activities/Entries").transform.Cast<Transform>().Select(e => e.Find("Icon").GetComponent<Image>().sprite.name + ":" + e.Find("Label").GetComponent<Text>().text));

        // a given slope_distance wins
        Node("ski_domain").ContentNode["slope_distance"] = 12.5f;
        // Leaving for skiing and coming back makes the fiche open again and read the changed
        // content node, which now gives "12,5 km".
        Go("skiing");
        Go("ski_domain");
        Assert.Equal("12,5 km", Text("Slopes"));
    }

    [Fact]
    public void ActivityFilter_KeptOnReturn_ResetFilters()
    {
        StartValvovo();
        Go("ski_domain");
        Assert.Equal(cAll, Shown());
        Filter(0);
        // Entry 0 keeps only dog_trail, in the list and on the map. Entry 1 then swaps to
        // bike_trail alone, so one click replaces the previous choice.
        Assert.Equal(new[] { true, true, false, false }, Shown());
        Filter(1);
        Assert.Equal(new[] { false, false, true, true }, Shown());
        // kept on return from a child
        Filter(0);
        Click(cFiche + "Children/SimpleBreadcrumb(Clone)");
        Assert.Equal(Node("dog_trail").Url, Mgr.CurrentUrl);
        Click(cRoot + "BackButton");
        Assert.Equal(new[] { true, true, false, false }, Shown());
        // ResetFilters on the live fiche restores all four flags.
        Object.FindFirstObjectByType<FicheDomaine>().ResetFilters();
        Assert.Equal(cAll, Shown());
    }

    [Fact]
    public void HomeButton_FromFicheAndChild()
    {
        StartValvovo();
        Go("ski_domain");
        Click(cRoot + "HomeButton");
        Assert.Equal("/", Mgr.CurrentUrl);
        // Going home from the fiche destroys the FakeHomeButton.
        Assert.Null(Object.FindFirstObjectByType<FakeHomeButton>());

        // from a child: the fiche (filter reset, 2nd button gone, touch and raycaster off), home
        Go("ski_domain");
        FakeHomeButton lButton = Object.FindFirstObjectByType<FakeHomeButton>();
        Filter(0);
        // From the child, the home button first returns to the fiche; RunUntil gives it 60 steps
        // to get there.
        Go("dog_trail");
        Assert.True(Engine.Click(cRoot + "HomeButton"));
        Assert.True(Engine.RunUntil(() => Mgr.CurrentUrl == Node("ski_domain").Url, 60));
        Engine.Run(6);
        Assert.Equal(cAll, Shown());
        // Only the button created on the first opening remains. While the fiche is passed through,
        // the raycaster is off and a drag does not move the camera.
        Assert.Equal(new[] { lButton }, Object.FindObjectsByType<FakeHomeButton>(FindObjectsSortMode.None));
        Assert.False(Mgr.GetComponent<GraphicRaycaster>().enabled);
        Transform lCamera = BaseApplication.GetInstance().CameraMgr.transform;
        Vector3 lPosition = lCamera.position;
        Engine.Drag(new[] { Vector2.one * 500 }, new[] { Vector2.one * 300 }, 10);
        Assert.Equal(lPosition, lCamera.position);

        // 120 more frames finish the way home: the raycaster is on again, the button is gone and
        // the trails are hidden.
        Engine.Run(120);
        Assert.Equal("/", Mgr.CurrentUrl);
        Assert.True(Mgr.GetComponent<GraphicRaycaster>().enabled);
        Assert.Null(Object.FindFirstObjectByType<FakeHomeButton>());
        Assert.False(Node("bike_trail").MapObject.gameObject.activeSelf);
    }

    [Fact]
    public void LeavingByBack_RemovesTheHomeButtonTheFilterAndTheTrails()
    {
        StartValvovo();
        Go("ski_domain");
        Filter(0);
        // Back from the fiche goes to the skiing node and clears the button and the trails.
        // Reopening shows every trail again, so the filter did not survive.
        Click(cRoot + "BackButton");
        Assert.Equal(Node("skiing").Url, Mgr.CurrentUrl);
        Assert.Null(Object.FindFirstObjectByType<FakeHomeButton>());
        Assert.False(Node("dog_trail").MapObject.gameObject.activeSelf);
        Go("ski_domain");
        Assert.Equal(cAll, Shown());
    }

    [Fact]
    public void SimpleList_OpenClosedIndicatorsReadAgainAtEachOpening()
    {
        // A private copy of the feed, so rewriting open-close.json below leaves the feed the other
        // tests use untouched.
        string lDir = Path.Combine(Path.GetTempPath(), "feed-" + Guid.NewGuid());
        Directory.CreateDirectory(lDir);
        foreach (string lFile in Directory.GetFiles(mServices.FeedDir))
        {
            File.Copy(lFile, Path.Combine(lDir, Path.GetFileName(lFile)));
        }
        // A second service host serves the copy; the using block disposes it before the directory
        // is deleted.
        using (ServiceHost lServices = ServiceHost.Start(0, lDir))
        {
            StartValvovo(null, lServices);
            // One entry per breadcrumb of the list: the indicator's sprite name, or "-" when the
            // crumb has no indicator child.
            string Indicators() => string.Join(",", Engine.Find(cRoot + "MenuZone/SimpleListMenu(Clone)").GetComponentsInChildren<SimpleBreadcrumb>()
                .Select(b => b.transform.Find("OpenCloseIndicator(Clone)")?.GetComponent<Image>().sprite.name ?? "-"));
            Go("slopes");
            Assert.Equal("Open,Closed", Indicators());
            // The new feed names only dog_trail, as closed, so bike_trail loses its indicator.
            File.WriteAllText(Path.Combine(lDir, "open-close.json"), "{\"dog_trail\": \"CLOSED\"}");
            // Leaving and reopening the list makes it read the states again.
            Go("skiing");
            Go("slopes");
            Assert.Equal("Closed,-", Indicators());
        }
        Directory.Delete(lDir, true);
    }

    [Fact]
    public void OpenCloseModule_StatesKeptWhenARefreshFails()
    {
        StartValvovo();
        BaseApplication.GetModule(out OpenCloseModule lModule);
        // Null when the module holds no state for the id, as for ski_domain.
        State? Get(string pId) => lModule.GetInfoIfExists(pId, out State lState) ? lState : null;
        Assert.Equal(new State?[] { State.OPEN, State.CLOSED, null }, new[] { "dog_trail", "bike_trail", "ski_domain" }.Select(Get));

        var lWarnings = CaptureLog(LogType.Warning);
        // Points the module at a file the service does not have, then runs Load again on the
        // shared coroutine host.
        Config.Root["other"]["open_close_url"] = mServices.BaseUrl + "feed/missing.json";
        CoroutineObject.GetInstance().StartCoroutine(lModule.Load());
        // Waits for the warning that names the missing file; after it, the CLOSED state of
        // bike_trail is still there.
        Assert.True(Engine.RunUntil(() => lWarnings.Any(w => w.Contains("missing.json")), 300));
        Assert.Equal(State.CLOSED, Get("bike_trail"));
    }
}
