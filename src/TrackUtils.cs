using System;
using UnityEngine;

/// <summary>
/// Calculs sur les points d'une trace (profil d'élévation).
/// </summary>
public class TrackUtils
{
    /// <summary>Points de la trace utilisés pour le profil</summary>
    public Vector3[] track { get; private set; }

    public TrackUtils(Vector3[] pPoints)
    {
        throw new NotImplementedException();
    }
}
