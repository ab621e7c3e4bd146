using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de simulation du parcours d'une trace (lecture, pause, vitesse).
/// </summary>
public class SimulationModuleV2 : MonoBehaviour, IModule
{
    /// <summary>Levé à la fin de la simulation</summary>
    public event EventHandler simulationEnded;

    public float speedFactor { get; private set; }
    public bool isPlaying { get; private set; }
    public bool Paused { get; private set; }

    /// <summary>Avancement sur la trace, en fraction de sa longueur</summary>
    public float animationFrac { get; private set; }
    public float CurrentElevation { get; private set; }
    public float CoveredDistanceInKilometers { get; private set; }

    public void SetTrack(DataNode pNode)
    {
        throw new NotImplementedException();
    }

    public void SetSpeedFactor(float pSpeedFactor)
    {
        throw new NotImplementedException();
    }

    public void Play()
    {
        throw new NotImplementedException();
    }

    public void Pause()
    {
        throw new NotImplementedException();
    }

    public void Stop()
    {
        throw new NotImplementedException();
    }

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        throw new NotImplementedException();
    }

    public void Activate()
    {
        throw new NotImplementedException();
    }

    public void Deactivate()
    {
        throw new NotImplementedException();
    }

    public bool SetMode(int pMode)
    {
        throw new NotImplementedException();
    }

    public void UpdateLanguage()
    {
        throw new NotImplementedException();
    }

    public void UpdateModule()
    {
        throw new NotImplementedException();
    }
    #endregion
}
