/*
 * Each fact starts DemoComApp from config-democom.json and waits until it has loaded the first
 * universe's configuration. The tests then read positions through the application's coordinate
 * system and find interface objects by hierarchy path. Several steps go through process-wide
 * state: the first application type is cleared by reflection, the current directory is set, and
 * DataDownloader.ignoreDownload is reset in Dispose. The last test launches a universe as the main
 * application and comes back, checking the downloaded json-fr files and the canvases on each side.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// DemoComApp on config-democom.json: the first universe framed at "/", the map switch, W/S on the terrain limits,
/// a universe launched as the main application and the way back.
/// </summary>
public class DemoComTests : AppTest
{
    /// <summary>
    /// DemoComApp's canvas is an instantiated prefab, hence the "(Clone)" name at the head of each
    /// path.
    /// </summary>
    private const string cCanvas = "DemoComCanvas(Clone)/";
    private static readonly GPSCoords cChartreuse = new GPSCoords(912000, 6452000);
    private static readonly GPSCoords cBelledonne = new GPSCoords(918000, 6452000);

    private static BaseApplication App => BaseApplication.GetInstance();
    private static string JsonFr => Path.Combine(Application.streamingAssetsPath, "json-fr");

    /// <summary>
    /// Reads 0 for a point cut off by the terrain limits, as with Belledonne while Chartreuse is
    /// loaded.
    /// </summary>
    private static float Altitude(GPSCoords pCoords) => App.CoordSystem.GPSToWorld(pCoords).y;

    private static Color Colour(string pPath) => Engine.Find(pPath).GetComponent<Image>().color;

    /// <summary>The centre of the camera's view is at pDistance from pCenter</summary>
    private static void AssertFramed(Vector3 pCenter, float pDistance)
    {
        Rect lView = App.CameraMgr.RectView;
        Camera lCam = App.CameraMgr.GetCamera();
        // RectView is normalized, so its centre is scaled by the camera's pixel size before
        // casting the ray.
        Ray lRay = App.CameraMgr.ScreenPointToRay(new Vector2(lView.center.x * lCam.pixelWidth, lView.center.y * lCam.pixelHeight));
        Assert.True(Vector3.Distance(lRay.GetPoint(pDistance), pCenter) < 0.01f);
    }

    private void StartDemoCom()
    {
        // un nouveau processus, lancé dans le dossier de l'application comme par le lecteur
        typeof(BaseApplication).GetField("mFirstAppType", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Environment.CurrentDirectory = Application.dataPath;
        string lPath = Path.Combine(Path.GetTempPath(), "config-democom-" + Guid.NewGuid() + ".json");
        // Only the port number is replaced, so every URL in the file points at this test's
        // services.
        File.WriteAllText(lPath, File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "config-democom.json")).Replace("8765", mServices.Port.ToString()));
        Config.ChangeConfiguration(lPath);
        new GameObject("DemoComApp").AddComponent<DemoComApp>();
        // Startup is over once DemoComApp has switched the configuration to the first universe's
        // file.
        Assert.True(Engine.RunUntil(() => Config.CurrentPath.EndsWith("chartreuse-config.json"), 3000));
    }

    public override void Dispose()
    {
        // ignoreDownload is static, so it is put back to false before the next test's application
        // starts.
        DataDownloader.ignoreDownload = false;
        base.Dispose();
    }

    [Fact]
    public void Start_FramesTheFirstUniverse()
    {
        StartDemoCom();
        Assert.Equal("Chartreuse", Engine.Find(cCanvas + "SwitchMap/Map0/Text").GetComponent<Text>().text);
        Assert.Equal("Belledonne", Engine.Find(cCanvas + "SwitchMap/Map1/Text").GetComponent<Text>().text);
        Assert.Equal(Color.green, Colour(cCanvas + "SwitchMap/Map0"));
        Assert.Equal(MediaManager.GetInstance().MediaFolder + "democom.mp4", Engine.Find(cCanvas + "Kalkin/Video").GetComponent<VideoPlayer>().url);

        // décalage : le centre de l'univers au même point du monde que dans sa propre configuration ; limites : terrain coupé
        Vector3 lCenter = App.CoordSystem.GPSToWorld(cChartreuse);
        Assert.Equal(new Vector3(200, 80, 200), lCenter);
        Assert.Equal(0f, Altitude(cBelledonne));
        AssertFramed(lCenter, 150f);
    }

    [Fact]
    public void SwitchMap_FramesTheOtherTerrainAndColoursTheButtons()
    {
        StartDemoCom();
        // Clicking Map1 turns it green, turns Map0 white, loads Belledonne's configuration and
        // frames it at 250 units.
        Assert.True(Engine.Click(cCanvas + "SwitchMap/Map1"));
        Assert.Equal(Color.white, Colour(cCanvas + "SwitchMap/Map0"));
        Assert.Equal(Color.green, Colour(cCanvas + "SwitchMap/Map1"));
        Assert.EndsWith("belledonne-config.json", Config.CurrentPath);
        Vector3 lCenter = App.CoordSystem.GPSToWorld(cBelledonne);
        Assert.Equal(new Vector3(200, 60, 200), lCenter);
        Assert.Equal(0f, Altitude(cChartreuse));
        AssertFramed(lCenter, 250f);
    }

    [Fact]
    public void WAndS_TurnTheTerrainLimitsOffAndOn()
    {
        StartDemoCom();
        // W lifts the limits, so Belledonne's point gets its altitude of 60; S cuts it back to 0.
        Engine.Press(KeyCode.W);
        Engine.Step();
        Assert.Equal(60f, Altitude(cBelledonne), 3);
        Engine.Press(KeyCode.S);
        Engine.Step();
        Assert.Equal(0f, Altitude(cBelledonne));
    }

    [Fact]
    public void Universe_StartsAsMainApplicationWithItsDataConfigAndStyle_BackReturnsToDemoCom()
    {
        StartDemoCom();
        // A stale file the launch must remove, leaving only chartreuse-fr.json in json-fr.
        File.WriteAllText(Path.Combine(JsonFr, "old.json"), "{}");
        Assert.Null(Engine.Find("BackCanvas(Clone)"));

        Assert.True(Engine.Click(cCanvas + "Universes/Universe0"));
        Assert.True(Engine.RunUntil(() => mLogs.Contains("Navigate to : /"), 300));
        Assert.Equal(typeof(BaseApplication), App.GetType());
        Assert.Equal(new[] { "chartreuse-fr.json" }, Directory.GetFiles(JsonFr).Select(Path.GetFileName));
        Assert.Equal("Chartreuse", DataManager.GetInstance().GetNode("home").Name);
        Assert.EndsWith("chartreuse-config.json", Config.CurrentPath);
        // The colour taken from the universe's style.
        Assert.Equal(new Color(120 / 255f, 60 / 255f, 160 / 255f), Colour("ValvovoMenu(Clone)/BackButton"));
        Assert.Null(Engine.Find(cCanvas.TrimEnd('/')));

        Assert.True(Engine.Click("BackCanvas(Clone)/Back"));
        Assert.True(Engine.RunUntil(() => Engine.Find(cCanvas.TrimEnd('/')) != null, 3000));
        // One more frame passes before the back canvas and the menu are checked as gone.
        Engine.Step();
        Assert.IsType<DemoComApp>(App);
        Assert.Null(Engine.Find("BackCanvas(Clone)"));
        Assert.Null(Engine.Find("ValvovoMenu(Clone)"));
        Assert.DoesNotContain("chartreuse-fr.json", Directory.GetFiles(JsonFr).Select(Path.GetFileName));
        // Back in DemoComApp, the universe's data file is deleted and two nodes remain.
        Assert.Equal(2, DataManager.GetInstance().GetAllNode().Count);
    }
}
