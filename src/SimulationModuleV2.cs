using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de simulation du parcours d'une trace (lecture, pause, vitesse).
/// Lecture : la caméra s'aligne sur le début de la trace, puis une cible parcourt la trace à la vitesse choisie,
/// suivie par la caméra (CamMode.FollowTarget, à la distance CameraManager.TargetFollowDistance de la vitesse).
/// </summary>
public class SimulationModuleV2 : BaseModule
{
    #region Consts
    /// <summary>Vitesse de parcours à x1, en mètres réels par seconde</summary>
    private const float cSpeed = 50f;
    #endregion

    #region Members
    private Track mTrack;
    /// <summary>Profil de la trace (TrackUtils.track)</summary>
    private Vector3[] mProfile;
    /// <summary>Cible suivie par la caméra</summary>
    private Transform mTarget;
    #endregion

    /// <summary>Levé à la fin de la simulation</summary>
    public event EventHandler simulationEnded;

    public float speedFactor { get; private set; }
    public bool isPlaying { get; private set; }
    public bool Paused { get; private set; }

    /// <summary>Avancement sur la trace, en fraction de sa longueur</summary>
    public float animationFrac { get; private set; }
    public float CurrentElevation { get; private set; }
    public float CoveredDistanceInKilometers { get; private set; }

    private static CameraManager Cam
    {
        get { return BaseApplication.GetInstance().CameraMgr; }
    }

    /// <summary>Trace à simuler (la simulation précédente s'arrête, vitesse x1) ; sans effet si la donnée n'est pas une trace</summary>
    /// <remarks>La vue d'une trace précédente n'écoute plus simulationEnded</remarks>
    public void SetTrack(DataNode pNode)
    {
        Stop();
        simulationEnded = null;
        mTrack = pNode.MapObject as Track;
        if (mTrack == null)
        {
            return;
        }
        mProfile = new TrackUtils(mTrack.Points).track;
        SetSpeedFactor(1f);
        MoveTo(0f);
    }

    public void SetSpeedFactor(float pSpeedFactor)
    {
        speedFactor = pSpeedFactor;
        Cam.SetFollowSpeed((int)pSpeedFactor);
    }

    /// <summary>Depuis l'arrêt : au départ, alignement de la caméra puis parcours ; en pause : reprise</summary>
    public void Play()
    {
        if (mTrack == null)
        {
            return;
        }
        if (!isPlaying)
        {
            isPlaying = true;
            MoveTo(0f);
            Cam.AlignWithTrackBegining(mTarget, true);
        }
        Paused = false;
    }

    public void Pause()
    {
        if (isPlaying)
        {
            Paused = true;
        }
    }

    /// <summary>Arrêt, retour au départ ; la caméra redevient libre</summary>
    public void Stop()
    {
        if (isPlaying)
        {
            FreeCamera();
            MoveTo(0f);
        }
        isPlaying = false;
        Paused = false;
    }

    private void Update()
    {
        if (!isPlaying || !Cam.alignmentCompleted)
        {
            return;
        }
        if (Cam.Mode != CamMode.FollowTarget)
        {
            Cam.SetCamMode(CamMode.FollowTarget, mTarget);
        }
        if (Paused)
        {
            return;
        }
        // fin une image après l'arrivée, affichée par la vue
        if (animationFrac >= 1f)
        {
            isPlaying = false;
            FreeCamera();
            if (simulationEnded != null)
            {
                simulationEnded(this, EventArgs.Empty);
            }
            return;
        }
        MoveTo(Mathf.Min(1f, animationFrac + Time.deltaTime * cSpeed * speedFactor / mProfile[mProfile.Length - 1].x));
    }

    /// <summary>Place la cible à la fraction pFrac de la trace, la caméra derrière elle</summary>
    private void MoveTo(float pFrac)
    {
        animationFrac = pFrac;
        int lSegment = TrackUtils.GetSegment(mProfile, pFrac, out float lT);
        Vector3 lProfile = Vector3.Lerp(mProfile[lSegment], mProfile[lSegment + 1], lT);
        CurrentElevation = lProfile.y;
        CoveredDistanceInKilometers = lProfile.x / 1000f;

        Vector3 lFrom = mTrack.Points[lSegment];
        Vector3 lTo = mTrack.Points[lSegment + 1];
        Vector3 lForward = lTo - lFrom;
        lForward.y = 0f;
        mTarget.position = Vector3.Lerp(lFrom, lTo, lT);
        float lDistance = Cam.TargetFollowDistance;
        Cam.follow_LookPosition = mTarget.position;
        Cam.follow_Position = mTarget.position - lForward.normalized * lDistance + Vector3.up * lDistance / 2f;
    }

    private static void FreeCamera()
    {
        if (Cam.Mode == CamMode.FollowTarget || Cam.Mode == CamMode.AlignWithTrack)
        {
            Cam.SetCamMode(CamMode.Basic);
        }
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        mTarget = new GameObject("SimulationTarget").transform;
        mTarget.SetParent(transform, false);
        SetSpeedFactor(1f);
        yield break;
    }
    #endregion
}
