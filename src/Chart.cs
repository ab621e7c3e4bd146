using System;
using UnityEngine;

/// <summary>
/// Graphe du profil d'élévation d'une trace.
/// </summary>
public class Chart : MonoBehaviour
{
    public void SetProfile(Style pStyle, Vector3[] pTrack)
    {
        throw new NotImplementedException();
    }

    /// <summary>Position du point de la courbe à la fraction pFrac du parcours, Vector2.zero si aucun</summary>
    public Vector2 GetPointPositionOnCurve(float pFrac)
    {
        throw new NotImplementedException();
    }
}
