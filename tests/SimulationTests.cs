/*
 * Drives the hike simulation through its view's buttons, then reads back the simulation module,
 * the camera and the on-screen labels. The constructor opens the fiche before each test. Sim and
 * Cam fetch the application-wide module and camera manager, so every test reads shared global
 * state. At() rebuilds the expected altitude or world x from the constant tables, so positions and
 * labels can be checked at any fraction. PlayAndAlign must come before any movement check, because
 * the buttons ignore clicks until the camera has flown to the track. The chart test stands alone
 * on a bare UI object.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The simulation of a hike on the Valvovo kiosk: SimulationModule opens WelvavioSimulationView on the fiche of
/// the track "ridge_trail" (west to east across the summit: real altitudes 300, 440, 680, 680, 440, 380 m at x 500..3100,
/// 2717.4 m in 3D), SimulationModuleV2 plays it at 50 m/s times the speed, the camera following; the elevation chart.
/// </summary>
public class SimulationTests : AppTest
{
    /// <summary>
    /// Path prefix of the simulation view. Every lookup appends a child path to it, and the view's
    /// own object is reached by trimming the final slash.
    /// </summary>
    private const string cView = "ValvovoMenu(Clone)/MenuZone/VtkFicheRando(Clone)/WelvavioSimulationView(Clone)/";
    /// <summary>
    /// Cumulative 3D length in metres at each track point. For example, the first leg runs 600 m
    /// east while climbing 140 m, so sqrt(600² + 140²) gives 616.12.
    /// </summary>
    private static readonly float[] cDistances = { 0f, 616.12f, 1262.34f, 1862.34f, 2508.56f, 2717.37f };
    private static readonly float[] cAltitudes = { 300f, 440f, 680f, 680f, 440f, 380f };
    /// <summary>
    /// World x of each point is the real x divided by 10, so 500 becomes 50 and 3100 becomes 310.
    /// The tests likewise divide altitudes by 10 for world y.
    /// </summary>
    private static readonly float[] cWorldX = { 50f, 110f, 170f, 230f, 290f, 310f };

    private static SimulationModuleV2 Sim => BaseApplication.GetModule(out SimulationModuleV2 m) ? m : null;

    private static CameraManager Cam => BaseApplication.GetInstance().CameraMgr;

    private static string Text(string pPath) => Engine.Find(cView + pPath).GetComponent<Text>().text;

    /// <summary>pValues (at the track's points) at the fraction pFrac of its length</summary>
    private static float At(float pFrac, float[] pValues)
    {
        // Finds the leg that holds the distance and interpolates linearly along it. For pFrac 0.5,
        // lDist is 1358.69 and the last point at or before it is index 2 (1262.34), so t = 96.35 /
        // 600 ≈ 0.16, giving altitude 680 and world x 179.6.
        float lDist = pFrac * cDistances[5];
        // Capping at 4 keeps i + 1 inside the arrays when pFrac is 1. That distance equals the
        // last point's, so the code interpolates leg 4 to 5 with t = 1.
        int i = Math.Min(Array.FindLastIndex(cDistances, d => d <= lDist), 4);
        return Mathf.Lerp(pValues[i], pValues[i + 1], (lDist - cDistances[i]) / (cDistances[i + 1] - cDistances[i]));
    }

    /// <summary>
    /// Fails with the path as message when the engine finds nothing to click.
    /// </summary>
    private static void Click(string pPath) => Assert.True(Engine.Click(cView + pPath), pPath);

    /// <summary>The kiosk, then the hike's fiche (FicheRando.Init calls SimulationModule.SetTrack)</summary>
    public SimulationTests()
    {
        StartValvovo();
        BaseApplication.GetInstance().MenuMgr.NavigateTo("/home/map/ridge_trail");
        // The 45 frames let the navigation finish and the view get built.
        Engine.Run(45);
    }

    /// <summary>Play, then the camera's flight to the track's beginning (the buttons wait for it)</summary>
    private static void PlayAndAlign()
    {
        Click("Bloc/OnPause/Play");
        // One step after Play, the flight has begun but not ended. RunUntil fails the test if
        // alignment takes more than 600 frames, and the 10 extra frames let the button blocs
        // switch.
        Engine.Step();
        Assert.False(Cam.alignmentCompleted);
        Assert.True(Engine.RunUntil(() => Cam.alignmentCompleted, 600));
        Engine.Run(10);
    }

    [Fact]
    public void Play_MovesAlongTheTrackCameraFollowingToSimulationEndedThenBackCloses()
    {
        // Before playing, only the paused bloc exists and the speed reads x1.
        Assert.Equal("Simuler", Text("Bloc/OnPause/Play/Text"));
        Assert.Equal("x1", Text("Bloc/Speed/Text"));
        Assert.Null(Engine.Find(cView + "Bloc/OnPlay"));
        Assert.Equal(21, Engine.Find(cView + "Bloc/Chart").transform.childCount);

        PlayAndAlign();
        Assert.Equal(CamMode.FollowTarget, Cam.Mode);
        Assert.NotNull(Engine.Find(cView + "Bloc/OnPlay/Pause"));
        Vector3 lCamStart = Cam.GetPos();
        float lFrac = Sim.animationFrac;
        Engine.Run(60);
        // 2 s at 50 m/s; the target on the track, the camera looking at it and going east with it
        Assert.Equal(lFrac + 100f / cDistances[5], Sim.animationFrac, 3);
        Assert.Equal(Cam.follow_LookPosition, Cam.CurrentTarget.position);
        Assert.Equal(At(Sim.animationFrac, cWorldX), Cam.CurrentTarget.position.x, 1);
        // World y is the real altitude divided by 10.
        Assert.Equal(At(Sim.animationFrac, cAltitudes) / 10f, Cam.CurrentTarget.position.y, 1);
        // The camera has moved east by more than 3 world units since following began.
        Assert.True(Cam.GetPos().x > lCamStart.x + 3f);
        Assert.NotNull(Engine.Find(cView + "Bloc/Pointer"));

        // the displayed altitude and distance: the profile in real metres at that fraction
        Click("Bloc/OnPlay/Pause");
        Engine.Step();
        // The altitude label is parsed after its " m" unit is stripped, then compared at zero
        // decimals.
        Assert.Equal(At(Sim.animationFrac, cAltitudes), float.Parse(Text("Bloc/Alti").Replace(" m", "")), 0);
        // The covered fraction times 2717.37 m is shown in kilometres with one decimal, under the
        // invariant culture, so a dot separates the decimals.
        Assert.Equal((Sim.animationFrac * cDistances[5] / 1000f).ToString("0.0 km", CultureInfo.InvariantCulture), Text("Bloc/Dist"));

        bool lEnded = false;
        // The handler is attached before resuming, and the wait below ends only once it has fired.
        Sim.simulationEnded += (s, e) => lEnded = true;
        Click("Bloc/OnPlay/Pause");
        // Four clicks step x1 up to x16, that is 800 m/s, so the rest of the track ends well
        // within the 200-frame wait.
        Click("Bloc/Speed");
        Click("Bloc/Speed");
        Click("Bloc/Speed");
        Click("Bloc/Speed");
        Assert.True(Engine.RunUntil(() => lEnded, 200));
        // The fraction stops at exactly 1, and the labels show the last point: 380 m, and 2717.37
        // m rounded to 2.7 km.
        Assert.Equal(1f, Sim.animationFrac);
        Assert.Equal("380 m", Text("Bloc/Alti"));
        Assert.Equal("2.7 km", Text("Bloc/Dist"));
        Assert.Equal(CamMode.Basic, Cam.Mode);
        // The button blocs swap only after some frames, hence the run before checking them.
        Engine.Run(15);
        Assert.Null(Engine.Find(cView + "Bloc/OnPlay"));
        Assert.NotNull(Engine.Find(cView + "Bloc/OnPause/Play"));

        Click("Back");
        Engine.Step();
        Assert.Null(Engine.Find(cView.TrimEnd('/')));
    }

    [Fact]
    public void Buttons_NothingWhileAligningSpeedCyclesPauseHoldsStopResets()
    {
        // Clicks during the camera flight are ignored: the speed stays at 1 and Back leaves the
        // view open, while the simulation itself has already started.
        Click("Bloc/OnPause/Play");
        Click("Bloc/Speed");
        Click("Back");
        Assert.Equal(1f, Sim.speedFactor);
        Assert.True(Sim.isPlaying);
        Assert.NotNull(Engine.Find(cView + "Back"));
        Assert.True(Engine.RunUntil(() => Cam.alignmentCompleted, 600));
        Engine.Run(10);

        // Each click doubles the speed up to x16, and the next click wraps back to x1.
        foreach (string lSpeed in new[] { "x2", "x4", "x8", "x16", "x1" })
        {
            Click("Bloc/Speed");
            Assert.Equal(lSpeed, Text("Bloc/Speed/Text"));
        }
        Assert.Equal(1f, Sim.speedFactor);

        Click("Bloc/OnPlay/Pause");
        float lFrac = Sim.animationFrac;
        // Thirty frames while paused leave the fraction untouched.
        Engine.Run(30);
        Assert.True(Sim.Paused);
        Assert.Equal(lFrac, Sim.animationFrac);
        Click("Bloc/OnPlay/Pause");
        Engine.Run(30);
        Assert.True(Sim.animationFrac > lFrac);

        // Stop resets at once. Fraction and distance go back to 0, the elevation to the first
        // point's 300 m, and the camera to basic mode.
        Click("Bloc/OnPlay/Stop");
        Assert.False(Sim.isPlaying);
        Assert.Equal(0f, Sim.animationFrac);
        Assert.Equal(0f, Sim.CoveredDistanceInKilometers);
        Assert.Equal(300f, Sim.CurrentElevation, 0);
        Assert.Equal(CamMode.Basic, Cam.Mode);
        Engine.Run(15);
        Assert.NotNull(Engine.Find(cView + "Bloc/OnPause/Play"));
        Assert.Null(Engine.Find(cView + "Bloc/Pointer"));

        // the fiche closes during a simulation (FicheRando.OnClose calls UnsetTrack): the view and the simulation with it
        Click("Bloc/OnPause/Play");
        // Following mode means the alignment is over.
        Assert.True(Engine.RunUntil(() => Cam.Mode == CamMode.FollowTarget, 600));
        BaseApplication.GetInstance().MenuMgr.NavigateTo("/home/map");
        Engine.Run(45);
        Assert.Null(Engine.Find(cView.TrimEnd('/')));
        Assert.False(Sim.isPlaying);
        Assert.NotEqual(CamMode.FollowTarget, Cam.Mode);
    }

    [Fact]
    public void ClosedView_NoLongerListensToTheSimulationEnd()
    {
        var lErrors = CaptureLog(LogType.Error);
        Click("Back");
        Engine.Step();
        Assert.Null(Engine.Find(cView.TrimEnd('/')));
        Sim.SetSpeedFactor(16f);
        Sim.Play();
        // The test passes only if no error is logged while the simulation runs to its end at x16
        // with the view gone.
        Assert.True(Engine.RunUntil(() => !Sim.isPlaying, 900));
        Assert.Empty(lErrors);
    }

    [Fact]
    public void Chart_PointAtStartEndAndOutside()
    {
        // An 800 by 200 chart whose curve coordinates are centred, so x spans -400..400 and y
        // -100..100. With no profile set, every point is zero.
        Chart lChart = CreateUI("Chart", new Vector2(800, 200)).gameObject.AddComponent<Chart>();
        Assert.Equal(Vector2.zero, lChart.GetPointPositionOnCurve(0.5f));
        // The profile spans x 0..4000 and altitude 200..600, and the fraction runs along x. At
        // 0.25, x is 1000, mapped to -400 + 0.25 × 800 = -200, and altitude 600 maps to the top,
        // 100. Altitude 300 maps to -100 + 100/400 × 200 = -50.
        lChart.SetProfile(new Style(), new[] { new Vector3(0, 300, 0), new Vector3(1000, 600, 0), new Vector3(4000, 200, 0) });
        Assert.Equal(new Vector2(-400, -50), lChart.GetPointPositionOnCurve(0f));
        Assert.Equal(new Vector2(-200, 100), lChart.GetPointPositionOnCurve(0.25f));
        Assert.Equal(new Vector2(400, -100), lChart.GetPointPositionOnCurve(1f));
        // Fractions outside 0..1 give zero.
        Assert.Equal(Vector2.zero, lChart.GetPointPositionOnCurve(-0.01f));
        Assert.Equal(Vector2.zero, lChart.GetPointPositionOnCurve(1.01f));
    }
}
