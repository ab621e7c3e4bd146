/*
 * Shows an elevation profile and playback controls for a track simulation. CreateSimulationView
 * loads a prefab from Resources and sets it up: labels, the chart, registering the track with
 * SimulationModuleV2 and subscribing to its end event, button listeners, styles, and the back
 * button. Play, Pause, Stop and Speed forward to the module. They are ignored while a 0.3 s
 * cross-fade between the two button groups is running (simuAnimating) or while camera alignment is
 * incomplete. Each frame, Update moves a pointer along the chart from the module's animation
 * fraction and shows the elevation and covered distance. OnDestroy removes the end-event
 * subscription.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class WelvavioSimulationView : MonoBehaviour
{
    public RectTransform simuBloc;
    public RectTransform simuPlay;
    public RectTransform simuPause;
    public RectTransform simuStop;
    public RectTransform simuSpeed;
    public RectTransform graphPointer;

    public RectTransform simuOnPlayButtons;
    public RectTransform simuOnPauseButtons;

    public Text simuSpeedText;
    public Text simuPlayText;
    public Text simuPauseText;
    public Text simuStopText;
    public Text simuAltiText;
    public Text simuDistText;

    public Chart mChart;

    bool simuAnimating;
    DataNode CurrentData;

    public static WelvavioSimulationView CreateSimulationView(DataNode pNode, Transform pParent, Style pStyle)
    {
        GameObject view = Instantiate(Resources.Load<GameObject>("WelvavioSimulationView"));

        WelvavioSimulationView simView = view.GetComponent<WelvavioSimulationView>();
        simView.InitSimulation(pNode, pParent, pStyle);
        return simView;
    }

    void InitSimulation(DataNode pNode, Transform parent, Style pStyle)
    {
        transform.SetParent(parent);
        (transform as RectTransform).offsetMax = (transform as RectTransform).offsetMin = Vector2.zero;

        CurrentData = pNode;

        simuPlayText.text = LanguageManager.GetValue("Profil_Start");
        simuPauseText.text = LanguageManager.GetValue("Simulation_pause");
        simuStopText.text = LanguageManager.GetValue("Simulation_stop");

        SetElevationProfil(pStyle);
        InitSimulationButtons();

        // Play-mode buttons start fully transparent and inactive, so the view opens showing the
        // pause-group buttons.
        simuOnPlayButtons.GetComponent<CanvasGroup>().alpha = 0;
        simuOnPlayButtons.gameObject.SetActive(false);

        SetSimulationStyles(pStyle);
        simuBloc.anchoredPosition = new Vector2(0, -250);

        // GetComponentInChildren returns the first Button found in this hierarchy, and that button
        // becomes the back button.
        GetComponentInChildren<Button>().onClick.AddListener(BackClicked);
    }

    public UnityEngine.Events.UnityAction OnBack;
    /// <summary>
    /// Stops the simulation through StopClick, then invokes OnBack if a listener is set.
    /// </summary>
    void BackClicked()
    {
        if (!BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
            return;
        StopClick();
        if (OnBack != null)
            OnBack();
    }

    void InitSimulationButtons()
    {
        simuPlay.GetComponent<Button>().onClick.AddListener(PlayClick);
        simuPause.GetComponent<Button>().onClick.AddListener(PauseClick);
        simuStop.GetComponent<Button>().onClick.AddListener(StopClick);
        simuSpeed.GetComponent<Button>().onClick.AddListener(SpeedClick);
    }

    void SetElevationProfil(Style pStyle)
    {
        // Only a Track gets a profile. For other map objects, no track is sent to the module and
        // simulationEnded is not subscribed.
        if (!(CurrentData.MapObject is Track))
            return;
        TrackUtils trackUtils = new TrackUtils(((Track)CurrentData.MapObject).Points);

        mChart.SetProfile(pStyle, trackUtils.track);
        if (BaseApplication.GetModule(out SimulationModuleV2 simMod))
        {
            simMod.SetTrack(CurrentData);
            simMod.simulationEnded += SimMod_simulationEnded;

            // The speed factor is truncated to an integer for display, so 2.0 shows as "x2".
            simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
        }
    }

    /// <summary>
    /// When the module finishes on its own, the same fade back to the stopped layout runs as for a
    /// Stop click.
    /// </summary>
    private void SimMod_simulationEnded(object sender, System.EventArgs e)
    {
        StartCoroutine(SwitchSimulationStop());
    }

    void OnDestroy()
    {
        if (BaseApplication.GetModule(out SimulationModuleV2 simMod))
            simMod.simulationEnded -= SimMod_simulationEnded;
    }

    void PlayClick()
    {
        if (BaseApplication.GetModule(out SimulationModuleV2 simMod))
        {
            if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
                return;
            // Starts the fade and playback only when not playing or when paused; a click during
            // normal playback does nothing.
            if (!simMod.isPlaying || simMod.Paused)
            {
                StartCoroutine(SwitchSimulationPlay());
                simMod.Play();
                simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
            }
        }
    }

    void SpeedClick()
    {
        if (BaseApplication.GetModule(out SimulationModuleV2 simMod))
        {
            if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
                return;

            // Doubling from 1 gives x2, x4, x8, x16. The next step reaches 32, which exceeds 16,
            // so the speed wraps back to 1. Starting from 3, it goes 6, 12, then 24 wraps to 1.
            float speed = simMod.speedFactor * 2f;

            if ((int)speed > 16)
                speed = 1;
            simMod.SetSpeedFactor(speed);
            simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
        }
    }

    void StopClick()
    {
        if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
            return;
        if (BaseApplication.GetModule(out SimulationModuleV2 simMod))
        {
            // The fade is started before the module stops, and both run whatever the module's
            // current state is.
            StartCoroutine(SwitchSimulationStop());
            simMod.Stop();
        }
    }

    void PauseClick()
    {
        if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
            return;
        if (BaseApplication.GetModule(out SimulationModuleV2 simMod))
        {
            // Toggles between pause and play without any fade, so the button groups keep their
            // current alpha.
            if (simMod.Paused)
                simMod.Play();
            else
                simMod.Pause();
        }
    }

    void Update()
    {
        if (BaseApplication.GetModule(out SimulationModuleV2 simMod))
        {
            // The pointer is only updated for tracks. It is hidden whenever playback is off or
            // camera alignment is incomplete.
            if (mChart != null && CurrentData.MapObject != null && CurrentData.MapObject is Track)
            {
                bool alignmentCompleted = BaseApplication.GetInstance().CameraMgr.alignmentCompleted;
                if (simMod.isPlaying && alignmentCompleted)
                {
                    SetGraphPointer(simMod);
                }
                else
                {
                    graphPointer.gameObject.SetActive(false);
                }
            }
        }
    }

    void SetGraphPointer(SimulationModuleV2 simMod)
    {
        // A returned Vector2.zero is treated as "no point" and hides the pointer.
        Vector2 pos = mChart.GetPointPositionOnCurve(simMod.animationFrac);
        graphPointer.gameObject.SetActive(pos != Vector2.zero);
        graphPointer.anchoredPosition3D = pos;

        simuAltiText.text = (simMod.CurrentElevation).ToString("0 m");
        // The invariant culture keeps a '.' decimal separator, so 3.456 km shows as "3.5 km".
        // Elevation is rounded to whole metres with the current culture.
        simuDistText.text = (simMod.CoveredDistanceInKilometers).ToString("0.0 km", CultureInfo.InvariantCulture);
    }

    void SetSimulationStyles(Style pStyle)
    {
        // Every control icon and the graph pointer share the style's main colour.
        Color color = pStyle.GetColor(WelvavioFicheRandoStyle.mainColor);
        simuPlay.Find("Icon").GetComponent<Image>().color = color;
        simuSpeed.Find("Icon").GetComponent<Image>().color = color;
        simuPause.Find("Icon").GetComponent<Image>().color = color;
        simuStop.Find("Icon").GetComponent<Image>().color = color;
        graphPointer.GetComponent<Image>().color = color;
    }

    IEnumerator SwitchSimulationPlay()
    {
        // While this flag is set, every control click is ignored until the fade group finishes.
        simuAnimating = true;

        float time = 0.3f;
        float scale = DepartementalMenuManager.ScreenScale;

        UIAnim_Group animGroup = new UIAnim_Group(false);
        // Fades the play-mode group in and the pause-mode group out, over 0.3 s.
        animGroup.AddAnimation(new UIAnim_ChangeAlphaGroup(time, simuOnPlayButtons, 1));
        animGroup.AddAnimation(new UIAnim_ChangeAlphaGroup(time, simuOnPauseButtons, 0));
        yield return animGroup.DoAnimation();

        simuAnimating = false;
    }

    IEnumerator SwitchSimulationStop()
    {
        // Mirrors SwitchSimulationPlay: the play-mode group fades out and the pause-mode group
        // fades back in.
        simuAnimating = true;

        float time = 0.3f;
        float scale = DepartementalMenuManager.ScreenScale;

        UIAnim_Group animGroup = new UIAnim_Group(false);
        animGroup.AddAnimation(new UIAnim_ChangeAlphaGroup(time, simuOnPlayButtons, 0));
        animGroup.AddAnimation(new UIAnim_ChangeAlphaGroup(time, simuOnPauseButtons, 1));
        yield return animGroup.DoAnimation();

        simuAnimating = false;
    }
}
